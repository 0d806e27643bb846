// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Net: the Uri the intents and the content resolver take (tel:, sms:, geo:, http:, file:, content:).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
	/// <summary>android.net.Uri: an immutable URI reference, kept as the text it was parsed from.</summary>
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly string text;

		Uri (string text)
		{
			this.text = text ?? string.Empty;
			var colon = this.text.IndexOf (':');
			var slash = this.text.IndexOf ('/');
			if (colon > 0 && (slash < 0 || colon < slash)) {
				Scheme = this.text.Substring (0, colon);
				SchemeSpecificPart = this.text.Substring (colon + 1);
			} else {
				SchemeSpecificPart = this.text;
			}
			var rest = SchemeSpecificPart;
			var hash = rest.IndexOf ('#');
			if (hash >= 0) {
				rest = rest.Substring (0, hash);
				SchemeSpecificPart = rest;
			}
			var question = rest.IndexOf ('?');
			if (question >= 0)
				rest = rest.Substring (0, question);
			var hierarchical = Scheme == null || rest.StartsWith ("/", StringComparison.Ordinal);
			if (rest.StartsWith ("//", StringComparison.Ordinal)) {
				var end = rest.IndexOf ('/', 2);
				Authority = end < 0 ? rest.Substring (2) : rest.Substring (2, end - 2);
				rest = end < 0 ? string.Empty : rest.Substring (end);
			}
			if (hierarchical)
				Path = Decode (rest);
		}

		public static Uri Parse (string uriString)
		{
			if (uriString == null)
				throw new ArgumentNullException (nameof (uriString));
			return new Uri (uriString);
		}

		public string Scheme { get; }

		/// <summary>
		/// Kept as written, percent-encoded, as is Authority; Android's getSchemeSpecificPart and
		/// getAuthority decode, so "tel:%2B1" gives "%2B1" here but "+1" on Android.
		/// </summary>
		public string SchemeSpecificPart { get; }

		public string Authority { get; }

		public string Path { get; }

		public IList<string> PathSegments {
			get { return (Path ?? string.Empty).Split (new [] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList (); }
		}

		static string Decode (string value)
		{
			try {
				return System.Uri.UnescapeDataString (value);
			} catch (Exception) {
				return value;
			}
		}

		public override bool Equals (object obj)
		{
			var other = obj as Uri;
			return other != null && other.text == text;
		}

		public override int GetHashCode ()
		{
			return text.GetHashCode ();
		}

		public override string ToString ()
		{
			return text;
		}
	}
}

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
				Fragment = Decode (rest.Substring (hash + 1));
				rest = rest.Substring (0, hash);
				SchemeSpecificPart = rest;
			}
			var question = rest.IndexOf ('?');
			if (question >= 0) {
				Query = Decode (rest.Substring (question + 1));
				EncodedQuery = rest.Substring (question + 1);
				rest = rest.Substring (0, question);
			}
			IsHierarchical = Scheme == null || rest.StartsWith ("/", StringComparison.Ordinal);
			if (rest.StartsWith ("//", StringComparison.Ordinal)) {
				var end = rest.IndexOf ('/', 2);
				Authority = end < 0 ? rest.Substring (2) : rest.Substring (2, end - 2);
				rest = end < 0 ? string.Empty : rest.Substring (end);
				var at = Authority.LastIndexOf ('@');
				var hostPort = at >= 0 ? Authority.Substring (at + 1) : Authority;
				var portColon = hostPort.LastIndexOf (':');
				Host = portColon >= 0 ? hostPort.Substring (0, portColon) : hostPort;
			}
			if (IsHierarchical)
				Path = Decode (rest);
		}

		public static Uri Parse (string uriString)
		{
			if (uriString == null)
				throw new ArgumentNullException (nameof (uriString));
			return new Uri (uriString);
		}

		public static Uri WithAppendedPath (Uri baseUri, string pathSegment)
		{
			var text = baseUri.ToString ();
			return Parse (text.TrimEnd ('/') + "/" + System.Uri.EscapeDataString (pathSegment));
		}

		public string Scheme { get; }

		public string SchemeSpecificPart { get; }

		public string Authority { get; }

		public string Host { get; }

		public string Path { get; }

		public string Query { get; }

		public string EncodedQuery { get; }

		public string Fragment { get; }

		public bool IsHierarchical { get; }

		public bool IsOpaque {
			get { return !IsHierarchical; }
		}

		public IList<string> PathSegments {
			get { return (Path ?? string.Empty).Split (new [] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList (); }
		}

		public string LastPathSegment {
			get { return PathSegments.LastOrDefault (); }
		}

		public string GetQueryParameter (string key)
		{
			if (EncodedQuery == null)
				return null;
			foreach (var part in EncodedQuery.Split ('&')) {
				var equals = part.IndexOf ('=');
				var name = Decode (equals < 0 ? part : part.Substring (0, equals));
				if (name == key)
					return equals < 0 ? string.Empty : Decode (part.Substring (equals + 1).Replace ('+', ' '));
			}
			return null;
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

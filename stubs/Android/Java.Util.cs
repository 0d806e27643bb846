// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Java.Util: the Java locale (language and country), and the zip file the tracker binding names.
using System.Globalization;

namespace Java.Util
{
	/// <summary>java.util.Locale: a language and a country code, and the process's default locale.</summary>
	public sealed class Locale : Java.Lang.Object
	{
		static Locale defaultLocale;

		public Locale (string language, string country)
		{
			Language = (language ?? string.Empty).ToLowerInvariant ();
			Country = (country ?? string.Empty).ToUpperInvariant ();
		}

		public string Language { get; }

		public string Country { get; }

		/// <summary>The default locale; at start the one of the process's current culture (en_US for the invariant culture).</summary>
		public static Locale Default {
			get {
				if (defaultLocale == null)
					defaultLocale = FromCulture (CultureInfo.CurrentCulture);
				return defaultLocale;
			}
			set {
				defaultLocale = value;
			}
		}

		static Locale FromCulture (CultureInfo culture)
		{
			if (culture == null || string.IsNullOrEmpty (culture.Name))
				return new Locale ("en", "US");
			var parts = culture.Name.Split ('-');
			var country = parts.Length > 1 ? parts [parts.Length - 1] : string.Empty;
			if (country.Length != 2)
				country = string.Empty;
			return new Locale (culture.TwoLetterISOLanguageName, country);
		}

		public override bool Equals (object obj)
		{
			var other = obj as Locale;
			return other != null && other.Language == Language && other.Country == Country;
		}

		public override int GetHashCode ()
		{
			return ToString ().GetHashCode ();
		}

		public override string ToString ()
		{
			return Country.Length == 0 ? Language : Language + "_" + Country;
		}
	}
}

namespace Java.Util.Zip
{
	public class ZipFile : Java.Lang.Object
	{
	}
}

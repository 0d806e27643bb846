// Stand-in for Vernacular's Catalog: the app's strings are looked up through the implementation
// the app sets (on Android, AndroidCatalog over the string resources); without one, the key itself.
namespace Vernacular
{
	public abstract class Catalog
	{
		public static Catalog Implementation { get; set; }

		public abstract string CoreGetString (string message);

		public static string GetString (string message, string comment = null)
		{
			var value = Implementation == null ? null : Implementation.CoreGetString (message);
			return value ?? message;
		}

		public static string Format (string format, params object[] args)
		{
			return string.Format (format, args);
		}
	}
}

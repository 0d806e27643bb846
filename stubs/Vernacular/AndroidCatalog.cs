// Stand-in for Vernacular's AndroidCatalog: the app's strings are Android string resources; the key K
// is the resource named Vernacular_P0_K (its id a field of the app's Resource.String class). A key with
// no such resource gives null, so Catalog falls back to the key itself.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Vernacular
{
	public class AndroidCatalog : Catalog
	{
		const string Prefix = "Vernacular_P0_";

		readonly Android.Content.Res.Resources resources;
		readonly Dictionary<string, int> ids = new Dictionary<string, int> (StringComparer.Ordinal);

		public AndroidCatalog (Android.Content.Res.Resources resources, Type stringResourceType)
		{
			if (resources == null)
				throw new ArgumentNullException (nameof (resources));
			if (stringResourceType == null)
				throw new ArgumentNullException (nameof (stringResourceType));
			this.resources = resources;
			Android.Content.Res.ResourceTable.Register (stringResourceType);
			foreach (var field in stringResourceType.GetFields (BindingFlags.Public | BindingFlags.Static)) {
				if (field.FieldType != typeof (int) || !field.Name.StartsWith (Prefix, StringComparison.Ordinal))
					continue;
				ids [field.Name] = (int) (field.IsLiteral ? field.GetRawConstantValue () : field.GetValue (null));
			}
		}

		/// <summary>The resource name for a key: Vernacular_P0_ and the key, each character not allowed in a name an underscore.</summary>
		static string ResourceName (string key)
		{
			var name = new StringBuilder (Prefix);
			foreach (var c in key)
				name.Append (char.IsLetterOrDigit (c) || c == '_' ? c : '_');
			return name.ToString ();
		}

		public override string CoreGetString (string message)
		{
			if (string.IsNullOrEmpty (message))
				return null;
			int id;
			if (!ids.TryGetValue (ResourceName (message), out id))
				return null;
			try {
				return resources.GetString (id);
			} catch (Android.Content.Res.Resources.NotFoundException) {
				return null;
			}
		}
	}
}

// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Content.Res: the app's resources, read by the ids of the app's generated Resource class
// from the resource XML copied beside the app (Resources/values*/*.xml, Resources/drawable*/...),
// and the device's configuration (locale, screen size).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
	/// <summary>The device's configuration: its locale and its screen in dp.</summary>
	public class Configuration : Java.Lang.Object
	{
		public Configuration ()
		{
		}

		public Java.Util.Locale Locale { get; set; }

		public int ScreenWidthDp { get; set; }

		public int ScreenHeightDp { get; set; }

		public int DensityDpi { get; set; }

		public float FontScale { get; set; }

		public Orientation Orientation { get; set; }

		public override string ToString ()
		{
			return "{" + FontScale + " " + Locale + " w" + ScreenWidthDp + "dp h" + ScreenHeightDp + "dp " + DensityDpi + "dpi " + Orientation + "}";
		}
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
	}

	/// <summary>
	/// The app's resources. Ids are the ones in the app's generated Resource class (nested String, Array,
	/// Drawable, ...); a value is read from the resource XML in the folder ResourceFolder (by default
	/// "Resources" beside the app), choosing values-LL-rCC, values-LL, then values by the configuration's locale.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		/// <summary>Thrown for an id the app has no resource (or no value) for.</summary>
		public class NotFoundException : Exception
		{
			public NotFoundException (string message) : base (message)
			{
			}
		}

		static Resources app;

		internal static Resources App {
			get {
				if (app == null)
					app = new Resources ();
				return app;
			}
		}

		/// <summary>
		/// Device hook: the folder holding the app's resource folders (values*, drawable*, layout*). Unset, it is
		/// the "Resources" folder in the app's output folder (beside the executable, or beside the assembly of the app's Resource class).
		/// </summary>
		public static string ResourceFolder { get; set; }

		readonly Configuration configuration;
		readonly DisplayMetrics metrics = new DisplayMetrics ();

		Resources ()
		{
			configuration = new Configuration {
				Locale = Java.Util.Locale.Default,
				ScreenWidthDp = 360,
				ScreenHeightDp = 640,
				DensityDpi = 320,
				FontScale = 1f,
				Orientation = Orientation.Portrait,
			};
		}

		public Configuration Configuration {
			get { return configuration; }
		}

		public DisplayMetrics DisplayMetrics {
			get { return metrics; }
		}

		/// <summary>Takes the given configuration (its locale chooses the values from now on) and display metrics.</summary>
		public virtual void UpdateConfiguration (Configuration config, DisplayMetrics metrics)
		{
			if (config != null) {
				if (config.Locale != null)
					configuration.Locale = config.Locale;
				if (config.ScreenWidthDp > 0)
					configuration.ScreenWidthDp = config.ScreenWidthDp;
				if (config.ScreenHeightDp > 0)
					configuration.ScreenHeightDp = config.ScreenHeightDp;
				if (config.DensityDpi > 0)
					configuration.DensityDpi = config.DensityDpi;
				if (config.FontScale > 0)
					configuration.FontScale = config.FontScale;
				if (config.Orientation != Orientation.Undefined)
					configuration.Orientation = config.Orientation;
			}
			if (metrics != null && metrics != this.metrics) {
				this.metrics.Density = metrics.Density;
				this.metrics.ScaledDensity = metrics.ScaledDensity;
				this.metrics.DensityDpi = metrics.DensityDpi;
				this.metrics.WidthPixels = metrics.WidthPixels;
				this.metrics.HeightPixels = metrics.HeightPixels;
				this.metrics.Xdpi = metrics.Xdpi;
				this.metrics.Ydpi = metrics.Ydpi;
			}
		}

		ResourceTable Table {
			get { return ResourceTable.Get (ResourceFolder); }
		}

		ResourceTable.Entry Entry (int id, string kind)
		{
			var entry = Table.Find (id);
			if (entry == null || (kind != null && entry.Kind != kind))
				throw new NotFoundException ("Resource ID #0x" + id.ToString ("x") + (kind == null ? string.Empty : " is not a " + kind + " resource"));
			return entry;
		}

		object Value (int id, string kind)
		{
			var entry = Entry (id, kind);
			var value = Table.Value (kind, entry.Name, configuration.Locale);
			if (value == null)
				throw new NotFoundException ("No value for " + kind + "/" + entry.Name + " (Resource ID #0x" + id.ToString ("x") + ") in " + Table.Folder);
			return value;
		}

		public string GetString (int id)
		{
			return (string) Value (id, "string");
		}

		public string[] GetStringArray (int id)
		{
			return ((string[]) Value (id, "array")).ToArray ();
		}

		/// <summary>The drawable's image; a blank placeholder when its file is not in the resource folder.</summary>
		public Drawable GetDrawable (int id)
		{
			var entry = Entry (id, "drawable");
			return new BitmapDrawable (this, LoadBitmap (entry.Name, null)) { ResourceName = entry.Name };
		}

		internal Bitmap LoadBitmap (int id, BitmapFactory.Options options)
		{
			return LoadBitmap (Entry (id, "drawable").Name, options);
		}

		Bitmap LoadBitmap (string name, BitmapFactory.Options options)
		{
			var file = Table.DrawableFile (name);
			return Bitmap.Load (file, name, options);
		}

		/// <summary>The id of the resource NAME of the type ("string", "drawable", ...); 0 when there is none.</summary>
		public int GetIdentifier (string name, string defType, string defPackage)
		{
			if (string.IsNullOrEmpty (name))
				return 0;
			var type = defType;
			var colon = name.IndexOf (':');
			if (colon >= 0)
				name = name.Substring (colon + 1);
			var slash = name.IndexOf ('/');
			if (slash >= 0) {
				type = name.Substring (0, slash);
				name = name.Substring (slash + 1);
			}
			return Table.Id (type, name);
		}
	}

	/// <summary>
	/// The app's resource table: ids and names from the app's generated Resource class, values from the resource XML.
	/// </summary>
	sealed class ResourceTable
	{
		internal sealed class Entry
		{
			public string Kind;
			public string Name;
		}

		static readonly Dictionary<string, string> kinds = new Dictionary<string, string> {
			{ "String", "string" }, { "Array", "array" }, { "Drawable", "drawable" }, { "Layout", "layout" },
			{ "Id", "id" }, { "Attribute", "attr" }, { "Color", "color" }, { "Dimension", "dimen" },
			{ "Style", "style" }, { "Integer", "integer" }, { "Boolean", "bool" }, { "Mipmap", "mipmap" },
			{ "Raw", "raw" }, { "Xml", "xml" }, { "Animation", "anim" }, { "Menu", "menu" },
		};

		static readonly object gate = new object ();
		static Type registeredClass;
		static ResourceTable current;

		readonly Dictionary<int, Entry> byId = new Dictionary<int, Entry> ();
		readonly Dictionary<string, int> byName = new Dictionary<string, int> ();
		readonly Dictionary<string, Dictionary<string, object>> values = new Dictionary<string, Dictionary<string, object>> ();
		readonly Dictionary<string, string> drawables = new Dictionary<string, string> ();
		readonly Type resourceClass;
		readonly string folderSetting;

		public string Folder { get; private set; }

		ResourceTable (Type resourceClass, string folderSetting)
		{
			this.resourceClass = resourceClass;
			this.folderSetting = folderSetting;
			if (resourceClass != null)
				ReadIds (resourceClass);
			Folder = folderSetting ?? DefaultFolder (resourceClass);
			if (Folder != null && Directory.Exists (Folder))
				ReadFolder (Folder);
		}

		/// <summary>Names the app's Resource class (the app hands it in: AndroidCatalog takes typeof(Resource.String)).</summary>
		internal static void Register (Type resourceClass)
		{
			while (resourceClass != null && resourceClass.DeclaringType != null)
				resourceClass = resourceClass.DeclaringType;
			lock (gate) {
				if (resourceClass != null && registeredClass != resourceClass) {
					registeredClass = resourceClass;
					current = null;
				}
			}
		}

		public static ResourceTable Get (string folderSetting)
		{
			lock (gate) {
				var resourceClass = registeredClass ?? FindAppResourceClass ();
				if (current == null || current.resourceClass != resourceClass || current.folderSetting != folderSetting)
					current = new ResourceTable (resourceClass, folderSetting);
				return current;
			}
		}

		/// <summary>
		/// The app's generated Resource class: a top-level class named Resource with a nested String class and a
		/// static UpdateIdValues method, in the app's assembly (the launched activity's) or any loaded assembly.
		/// </summary>
		static Type foundClass;
		static int scannedAssemblies = -1;
		static System.Reflection.Assembly scannedAppAssembly;

		internal static Type FindAppResourceClass ()
		{
			lock (gate) {
				if (registeredClass != null)
					return registeredClass;
				if (foundClass != null)
					return foundClass;
				var loaded = AppDomain.CurrentDomain.GetAssemblies ();
				if (loaded.Length == scannedAssemblies && Android.App.AppInfo.Assembly == scannedAppAssembly)
					return null;
				scannedAssemblies = loaded.Length;
				scannedAppAssembly = Android.App.AppInfo.Assembly;
				var assemblies = new List<Assembly> ();
				if (Android.App.AppInfo.Assembly != null)
					assemblies.Add (Android.App.AppInfo.Assembly);
				assemblies.AddRange (loaded.Where (a => !a.IsDynamic && !IsFramework (a)));
				foreach (var assembly in assemblies) {
					var found = Android.App.AppInfo.FindTypes (assembly).FirstOrDefault (t => t.Name == "Resource" && !t.IsNested && t.GetNestedType ("String") != null
						&& t.GetMethod ("UpdateIdValues", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null) != null);
					if (found != null)
						return foundClass = found;
				}
				return null;
			}
		}

		static bool IsFramework (Assembly assembly)
		{
			var name = assembly.GetName ().Name ?? string.Empty;
			return name.StartsWith ("System", StringComparison.Ordinal) || name.StartsWith ("Microsoft", StringComparison.Ordinal)
				|| name == "mscorlib" || name == "netstandard" || name == typeof (ResourceTable).Assembly.GetName ().Name
				|| name.StartsWith ("xunit", StringComparison.Ordinal) || name == "Newtonsoft.Json";
		}

		static string DefaultFolder (Type resourceClass)
		{
			var candidates = new List<string> { Path.Combine (AppContext.BaseDirectory, "Resources") };
			if (resourceClass != null && !string.IsNullOrEmpty (resourceClass.Assembly.Location))
				candidates.Add (Path.Combine (Path.GetDirectoryName (resourceClass.Assembly.Location), "Resources"));
			return candidates.FirstOrDefault (Directory.Exists) ?? candidates [0];
		}

		void ReadIds (Type resourceClass)
		{
			foreach (var nested in resourceClass.GetNestedTypes (BindingFlags.Public)) {
				string kind;
				if (!kinds.TryGetValue (nested.Name, out kind))
					continue;
				foreach (var field in nested.GetFields (BindingFlags.Public | BindingFlags.Static)) {
					if (field.FieldType != typeof (int))
						continue;
					var id = (int) (field.IsLiteral ? field.GetRawConstantValue () : field.GetValue (null));
					if (!byId.ContainsKey (id))
						byId [id] = new Entry { Kind = kind, Name = field.Name };
					byName [kind + "/" + field.Name] = id;
				}
			}
		}

		public Entry Find (int id)
		{
			Entry entry;
			return byId.TryGetValue (id, out entry) ? entry : null;
		}

		public int Id (string kind, string name)
		{
			int id;
			return byName.TryGetValue (kind + "/" + name, out id) ? id : 0;
		}

		// Values: one map per qualifier ("" for values, "fr" for values-fr, "fr-CA" for values-fr-rCA).
		void ReadFolder (string folder)
		{
			foreach (var directory in Directory.GetDirectories (folder).OrderBy (d => d, StringComparer.Ordinal)) {
				var name = System.IO.Path.GetFileName (directory);
				var parts = name.Split ('-');
				if (parts [0] == "values") {
					var qualifier = LocaleQualifier (parts);
					if (qualifier == null)
						continue;
					Dictionary<string, object> map;
					if (!values.TryGetValue (qualifier, out map))
						values [qualifier] = map = new Dictionary<string, object> ();
					foreach (var file in Directory.GetFiles (directory, "*.xml").OrderBy (f => f, StringComparer.Ordinal))
						ReadValues (file, map);
				} else if (parts [0] == "drawable" || parts [0] == "mipmap") {
					foreach (var file in Directory.GetFiles (directory)) {
						var fileName = System.IO.Path.GetFileName (file);
						var dot = fileName.IndexOf ('.');
						var resourceName = dot < 0 ? fileName : fileName.Substring (0, dot);
						// The plain folder wins; among qualified ones the densest (sorted last) wins.
						if (parts.Length == 1 || !drawables.ContainsKey (resourceName) || !IsPlainFolder (drawables [resourceName]))
							drawables [resourceName] = file;
					}
				}
			}
		}

		static bool IsPlainFolder (string file)
		{
			var folder = System.IO.Path.GetFileName (System.IO.Path.GetDirectoryName (file));
			return folder == "drawable" || folder == "mipmap";
		}

		static string LocaleQualifier (string[] parts)
		{
			if (parts.Length == 1)
				return string.Empty;
			var language = parts [1];
			if (language.Length != 2 || !language.All (char.IsLower))
				return null;
			if (parts.Length == 2)
				return language;
			if (parts.Length == 3 && parts [2].Length == 3 && parts [2] [0] == 'r')
				return language + "-" + parts [2].Substring (1).ToUpperInvariant ();
			return null;
		}

		static void ReadValues (string file, Dictionary<string, object> map)
		{
			XElement root;
			try {
				root = XDocument.Load (file, LoadOptions.PreserveWhitespace).Root;
			} catch (System.Xml.XmlException e) {
				Console.Error.WriteLine ("Resources: cannot read " + file + ": " + e.Message);
				return;
			}
			if (root == null || root.Name.LocalName != "resources")
				return;
			foreach (var element in root.Elements ()) {
				var name = (string) element.Attribute ("name");
				if (name == null)
					continue;
				name = name.Replace ('.', '_');
				var kind = element.Name.LocalName;
				if (kind == "item")
					kind = (string) element.Attribute ("type") ?? "item";
				switch (kind) {
				case "string":
					map ["string/" + name] = Unescape (element.Value);
					break;
				case "string-array":
				case "array":
				case "integer-array":
					map ["array/" + name] = element.Elements ("item").Select (i => Unescape (i.Value)).ToArray ();
					break;
				case "color":
				case "dimen":
				case "integer":
				case "bool":
					map [kind + "/" + name] = element.Value.Trim ();
					break;
				}
			}
		}

		/// <summary>Android's string rules: outside double quotes runs of white space are one space; \n, \t, \', \", \\, \@, \uXXXX.</summary>
		static string Unescape (string raw)
		{
			var text = new StringBuilder ();
			var quoted = false;
			var space = false;
			for (var i = 0; i < raw.Length; i++) {
				var c = raw [i];
				if (c == '"') {
					quoted = !quoted;
					continue;
				}
				if (char.IsWhiteSpace (c) && !quoted) {
					space = true;
					continue;
				}
				if (space) {
					if (text.Length > 0)
						text.Append (' ');
					space = false;
				}
				if (c == '\\' && i + 1 < raw.Length) {
					var n = raw [++i];
					switch (n) {
					case 'n':
						text.Append ('\n');
						break;
					case 't':
						text.Append ('\t');
						break;
					case 'u':
						if (i + 4 < raw.Length) {
							text.Append ((char) Convert.ToInt32 (raw.Substring (i + 1, 4), 16));
							i += 4;
						}
						break;
					default:
						text.Append (n);
						break;
					}
					continue;
				}
				text.Append (c);
			}
			if (space && quoted)
				text.Append (' ');
			return text.ToString ();
		}

		/// <summary>The value of kind/name for the locale: values-LL-rCC, then values-LL, then values; @kind/name references followed.</summary>
		public object Value (string kind, string name, Java.Util.Locale locale)
		{
			return Value (kind + "/" + name, locale, 0);
		}

		object Value (string key, Java.Util.Locale locale, int depth)
		{
			var qualifiers = new List<string> ();
			if (locale != null && !string.IsNullOrEmpty (locale.Language)) {
				if (!string.IsNullOrEmpty (locale.Country))
					qualifiers.Add (locale.Language + "-" + locale.Country);
				qualifiers.Add (locale.Language);
			}
			qualifiers.Add (string.Empty);
			foreach (var qualifier in qualifiers) {
				Dictionary<string, object> map;
				object value;
				if (values.TryGetValue (qualifier, out map) && map.TryGetValue (key, out value))
					return Resolve (value, locale, depth);
			}
			return null;
		}

		object Resolve (object value, Java.Util.Locale locale, int depth)
		{
			var array = value as string[];
			if (array != null)
				return array.Select (item => (string) Resolve (item, locale, depth)).ToArray ();
			var text = value as string;
			if (text != null && text.StartsWith ("@", StringComparison.Ordinal) && text.Contains ("/") && depth < 10) {
				var reference = text.Substring (1);
				var colon = reference.IndexOf (':');
				if (colon >= 0)
					reference = reference.Substring (colon + 1);
				return Value (reference, locale, depth + 1) as string ?? text;
			}
			return value;
		}

		public string DrawableFile (string name)
		{
			string file;
			return drawables.TryGetValue (name, out file) ? file : null;
		}
	}
}

// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Content: the Context (files, preferences, resources, system services, starting activities,
// broadcasts), intents and intent filters, broadcast receivers, shared preferences kept on disk,
// the content resolver (the contacts provider over the device's address book) and dialog callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
	/// <summary>
	/// The app's view of the device. Files live in the device's data folder, the personal folder
	/// (Environment.SpecialFolder.Personal, made when missing; on Linux $HOME/Documents): FilesDir is that folder, shared preferences are
	/// shared_prefs/NAME.xml in it, the address book is addressbook.json in it.
	/// </summary>
	public abstract class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method";

		protected Context ()
		{
		}

		protected Context (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		internal static string DataFolder {
			get {
				var path = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
				if (string.IsNullOrEmpty (path))
					path = Path.Combine (AppContext.BaseDirectory, "data");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		public virtual Context ApplicationContext {
			get { return (Context) Android.App.Application.Context ?? this; }
		}

		public virtual Resources Resources {
			get { return Resources.App; }
		}

		public virtual string PackageName {
			get { return Android.App.AppInfo.PackageName; }
		}

		public virtual PackageManager PackageManager {
			get { return DevicePackageManager.Instance; }
		}

		public virtual ContentResolver ContentResolver {
			get { return new ContentResolver (this); }
		}

		static string FilePath (string name)
		{
			if (string.IsNullOrEmpty (name) || name.IndexOf ('/') >= 0 || name.IndexOf ('\\') >= 0)
				throw new ArgumentException ("File " + name + " contains a path separator");
			return Path.Combine (DataFolder, name);
		}

		/// <summary>Opens a file in FilesDir for writing (replacing it, or appending with FileCreationMode.Append).</summary>
		public virtual Stream OpenFileOutput (string name, FileCreationMode mode)
		{
			var path = FilePath (name);
			return new FileStream (path, (mode & FileCreationMode.Append) != 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
		}

		/// <summary>Opens a file in FilesDir for reading; FileNotFoundException when there is none.</summary>
		public virtual Stream OpenFileInput (string name)
		{
			return new FileStream (FilePath (name), FileMode.Open, FileAccess.Read);
		}

		/// <summary>The preferences NAME, kept in shared_prefs/NAME.xml in the data folder.</summary>
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			return new SharedPreferencesFile (name ?? "null");
		}

		/// <summary>"input_method" gives the InputMethodManager; others are not on this device (null).</summary>
		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case InputMethodService:
				return Android.Views.InputMethods.InputMethodManager.Instance;
			default:
				// Any other service name gives null in this stub, unlike Android, which returns
				// the system service for each name it knows.
				return null;
			}
		}

		/// <summary>Starts the activity the intent asks for (see Activity.ActivityStarted).</summary>
		public virtual void StartActivity (Intent intent)
		{
			Android.App.Activity.Dispatch (this, intent, -1);
		}

		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
		{
			Broadcasts.Register (this, receiver, filter);
			// This stub always returns null, unlike Android, which returns the first sticky
			// broadcast that matches the filter; no sticky broadcasts are kept here.
			return null;
		}

		public virtual void UnregisterReceiver (BroadcastReceiver receiver)
		{
			Broadcasts.Unregister (receiver);
		}

		/// <summary>Delivers the intent to each registered receiver whose filter has its action (on the main thread).</summary>
		public virtual void SendBroadcast (Intent intent)
		{
			// When called on the main thread, this stub runs each matching OnReceive before
			// SendBroadcast returns, because MainThread.Run calls it at once. In Android,
			// sendBroadcast is asynchronous and receivers run later.
			Broadcasts.Send (intent);
		}
	}

	public class ContextWrapper : Context
	{
		protected ContextWrapper ()
		{
		}

		protected ContextWrapper (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
	}

	[Flags]
	public enum FileCreationMode
	{
		Private = 0,
		Append = 32768,
	}

	/// <summary>An intent: an action on some data (or an activity class), with categories, a MIME type and extras.</summary>
	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionPick = "android.intent.action.PICK";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryHome = "android.intent.category.HOME";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraCc = "android.intent.extra.CC";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		readonly List<string> categories = new List<string> ();
		Bundle extras;

		public Intent ()
		{
		}

		public Intent (string action)
		{
			Action = action;
		}

		public Intent (string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		/// <summary>An explicit intent for an activity class of this app.</summary>
		public Intent (Context packageContext, System.Type type)
		{
			ComponentType = type;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public string Type { get; set; }

		/// <summary>The activity class an explicit intent names (null for an implicit intent).</summary>
		public System.Type ComponentType { get; set; }

		public Intent SetAction (string action)
		{
			Action = action;
			return this;
		}

		public Intent SetType (string type)
		{
			Type = type;
			Data = null;
			return this;
		}

		public Intent SetClass (Context packageContext, System.Type type)
		{
			ComponentType = type;
			return this;
		}

		public Intent AddCategory (string category)
		{
			if (!categories.Contains (category))
				categories.Add (category);
			return this;
		}

		public bool HasCategory (string category)
		{
			return categories.Contains (category);
		}

		Intent Put (string name, object value)
		{
			if (extras == null)
				extras = new Bundle ();
			extras.Put (name, value);
			return this;
		}

		public Intent PutExtra (string name, string value)
		{
			return Put (name, value);
		}

		public Intent PutExtra (string name, string[] value)
		{
			return Put (name, value);
		}

		public Intent PutExtra (string name, bool value)
		{
			return Put (name, value);
		}

		public Intent PutExtra (string name, IParcelable value)
		{
			return Put (name, value);
		}

		public Intent PutExtra (string name, Java.Lang.ICharSequence value)
		{
			return Put (name, value);
		}

		public bool HasExtra (string name)
		{
			return extras != null && extras.ContainsKey (name);
		}

		object Get (string name)
		{
			return extras == null ? null : extras.Get (name);
		}

		public string GetStringExtra (string name)
		{
			var value = Get (name);
			return value is string ? (string) value : value is Java.Lang.ICharSequence ? value.ToString () : null;
		}

		public bool GetBooleanExtra (string name, bool defaultValue)
		{
			var value = Get (name);
			return value is bool ? (bool) value : defaultValue;
		}

		public Java.Lang.Object GetParcelableExtra (string name)
		{
			return Get (name) as Java.Lang.Object;
		}

		/// <summary>An intent that asks the user to pick the activity for target (the target is the extra ExtraIntent).</summary>
		public static Intent CreateChooser (Intent target, string title)
		{
			var chooser = new Intent (ActionChooser);
			chooser.PutExtra (ExtraIntent, target);
			if (title != null)
				chooser.PutExtra (ExtraTitle, title);
			return chooser;
		}

		public override string ToString ()
		{
			var text = new StringBuilder ("Intent {");
			if (Action != null)
				text.Append (" act=").Append (Action);
			if (categories.Count > 0)
				text.Append (" cat=[").Append (string.Join (",", categories)).Append (']');
			if (Data != null)
				text.Append (" dat=").Append (Data);
			if (Type != null)
				text.Append (" typ=").Append (Type);
			if (ComponentType != null)
				text.Append (" cmp=").Append (ComponentType.FullName);
			if (extras != null && extras.Size () > 0)
				text.Append (" extras={").Append (string.Join (", ", extras.KeySet ().Select (k => k + "=" + Bundle.Format (extras.Get (k))))).Append ('}');
			return text.Append (" }").ToString ();
		}
	}

	/// <summary>The actions a receiver wants.</summary>
	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string> ();

		public IntentFilter ()
		{
		}

		public void AddAction (string action)
		{
			if (!actions.Contains (action))
				actions.Add (action);
		}

		public bool MatchAction (string action)
		{
			return action != null && actions.Contains (action);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver ()
		{
		}

		public abstract void OnReceive (Context context, Intent intent);
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions)
		{
		}
	}

	/// <summary>The receivers registered with RegisterReceiver, and the delivery of broadcasts to them.</summary>
	static class Broadcasts
	{
		class Registration
		{
			public Context Owner;
			public BroadcastReceiver Receiver;
			public IntentFilter Filter;
		}

		static readonly List<Registration> registrations = new List<Registration> ();

		public static void Register (Context owner, BroadcastReceiver receiver, IntentFilter filter)
		{
			if (receiver == null || filter == null)
				return;
			lock (registrations)
				registrations.Add (new Registration { Owner = owner, Receiver = receiver, Filter = filter });
		}

		public static void Unregister (BroadcastReceiver receiver)
		{
			lock (registrations) {
				// This stub throws System.ArgumentException for a receiver that is not registered,
				// where Android throws Java.Lang.IllegalArgumentException, so a catch for the Java
				// type does not see it here.
				if (registrations.RemoveAll (r => r.Receiver == receiver) == 0)
					throw new ArgumentException ("Receiver not registered: " + receiver);
			}
		}

		public static void UnregisterAll (Context owner)
		{
			lock (registrations)
				registrations.RemoveAll (r => r.Owner == owner);
		}

		public static void Send (Intent intent)
		{
			Registration[] targets;
			lock (registrations)
				targets = registrations.Where (r => r.Filter.MatchAction (intent.Action)).ToArray ();
			foreach (var target in targets) {
				var registration = target;
				Android.App.MainThread.Run (() => registration.Receiver.OnReceive (registration.Owner, intent));
			}
		}
	}

	public interface ISharedPreferences : Android.Runtime.IJavaObject
	{
		IDictionary<string, object> All { get; }

		bool Contains (string key);

		ISharedPreferencesEditor Edit ();

		bool GetBoolean (string key, bool defValue);

		int GetInt (string key, int defValue);

		long GetLong (string key, long defValue);

		string GetString (string key, string defValue);
	}

	public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor Clear ();

		bool Commit ();

		void Apply ();

		ISharedPreferencesEditor PutBoolean (string key, bool value);

		ISharedPreferencesEditor PutInt (string key, int value);

		ISharedPreferencesEditor PutLong (string key, long value);

		ISharedPreferencesEditor PutString (string key, string value);

		ISharedPreferencesEditor Remove (string key);
	}

	/// <summary>
	/// Shared preferences in Android's own file format (&lt;map&gt; of &lt;string name=..&gt;, &lt;boolean name=.. value=..&gt; ...),
	/// in shared_prefs/NAME.xml in the data folder. Reads see the file as it is; Commit and Apply write it at once.
	/// </summary>
	sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
	{
		static readonly object fileLock = new object ();

		readonly string name;

		public SharedPreferencesFile (string name)
		{
			this.name = name;
		}

		internal string FilePath {
			get {
				var folder = Path.Combine (Context.DataFolder, "shared_prefs");
				Directory.CreateDirectory (folder);
				return Path.Combine (folder, name + ".xml");
			}
		}

		internal Dictionary<string, object> Load ()
		{
			var values = new Dictionary<string, object> ();
			lock (fileLock) {
				var path = FilePath;
				if (!File.Exists (path))
					return values;
				var map = XDocument.Load (path).Root;
				if (map == null)
					return values;
				foreach (var element in map.Elements ()) {
					var key = (string) element.Attribute ("name");
					if (key == null)
						continue;
					var text = (string) element.Attribute ("value");
					var inv = System.Globalization.CultureInfo.InvariantCulture;
					switch (element.Name.LocalName) {
					case "string":
						values [key] = element.Value;
						break;
					case "boolean":
						values [key] = text == "true";
						break;
					case "int":
						values [key] = int.Parse (text, inv);
						break;
					case "long":
						values [key] = long.Parse (text, inv);
						break;
					case "float":
						values [key] = float.Parse (text, inv);
						break;
					case "set":
						values [key] = element.Elements ("string").Select (e => e.Value).ToList ();
						break;
					}
				}
			}
			return values;
		}

		internal void Save (Dictionary<string, object> values)
		{
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			var map = new XElement ("map");
			foreach (var pair in values) {
				var value = pair.Value;
				XElement element;
				if (value is string)
					element = new XElement ("string", new XAttribute ("name", pair.Key), (string) value);
				else if (value is bool)
					element = new XElement ("boolean", new XAttribute ("name", pair.Key), new XAttribute ("value", (bool) value ? "true" : "false"));
				else if (value is int)
					element = new XElement ("int", new XAttribute ("name", pair.Key), new XAttribute ("value", ((int) value).ToString (inv)));
				else if (value is long)
					element = new XElement ("long", new XAttribute ("name", pair.Key), new XAttribute ("value", ((long) value).ToString (inv)));
				else if (value is float)
					element = new XElement ("float", new XAttribute ("name", pair.Key), new XAttribute ("value", ((float) value).ToString ("R", inv)));
				else
					element = new XElement ("set", new XAttribute ("name", pair.Key), ((IEnumerable<string>) value).Select (s => new XElement ("string", s)));
				map.Add (element);
			}
			lock (fileLock) {
				var path = FilePath;
				var temporary = path + ".tmp";
				new XDocument (new XDeclaration ("1.0", "utf-8", "yes"), map).Save (temporary);
				File.Move (temporary, path, true);
			}
		}

		T Get<T> (string key, T defValue)
		{
			object value;
			// Each read loads and parses the whole XML file again in this stub, unlike Android,
			// which keeps the preferences in memory after the first load.
			if (!Load ().TryGetValue (key, out value))
				return defValue;
			if (value is T)
				return (T) value;
			throw new InvalidCastException ("The preference " + key + " is a " + value.GetType ().Name + ", not a " + typeof (T).Name);
		}

		public IDictionary<string, object> All {
			get { return Load (); }
		}

		public bool Contains (string key)
		{
			return key != null && Load ().ContainsKey (key);
		}

		public ISharedPreferencesEditor Edit ()
		{
			return new Editor (this);
		}

		public bool GetBoolean (string key, bool defValue)
		{
			return Get (key, defValue);
		}

		public int GetInt (string key, int defValue)
		{
			return Get (key, defValue);
		}

		public long GetLong (string key, long defValue)
		{
			return Get (key, defValue);
		}

		public string GetString (string key, string defValue)
		{
			object value;
			if (!Load ().TryGetValue (key, out value))
				return defValue;
			if (value is string)
				return (string) value;
			throw new InvalidCastException ("The preference " + key + " is a " + value.GetType ().Name + ", not a String");
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferencesFile preferences;
			readonly List<KeyValuePair<string, object>> changes = new List<KeyValuePair<string, object>> ();
			static readonly object removed = new object ();
			bool clear;

			public Editor (SharedPreferencesFile preferences)
			{
				this.preferences = preferences;
			}

			ISharedPreferencesEditor Put (string key, object value)
			{
				lock (changes)
					changes.Add (new KeyValuePair<string, object> (key, value ?? removed));
				return this;
			}

			public ISharedPreferencesEditor Clear ()
			{
				clear = true;
				return this;
			}

			public bool Commit ()
			{
				lock (fileLock) {
					var values = clear ? new Dictionary<string, object> () : preferences.Load ();
					lock (changes) {
						foreach (var change in changes) {
							if (change.Value == removed)
								values.Remove (change.Key);
							else
								values [change.Key] = change.Value;
						}
						changes.Clear ();
					}
					clear = false;
					preferences.Save (values);
				}
				// Commit always returns true in this stub, and a failed write throws from Save
				// instead, whereas Android's commit returns false when the write fails.
				return true;
			}

			public void Apply ()
			{
				// Apply writes the file at once on the calling thread here, unlike Android, whose
				// apply updates memory at once and writes to disk in the background.
				Commit ();
			}

			public ISharedPreferencesEditor PutBoolean (string key, bool value)
			{
				return Put (key, value);
			}

			public ISharedPreferencesEditor PutInt (string key, int value)
			{
				return Put (key, value);
			}

			public ISharedPreferencesEditor PutLong (string key, long value)
			{
				return Put (key, value);
			}

			public ISharedPreferencesEditor PutString (string key, string value)
			{
				return Put (key, value);
			}

			public ISharedPreferencesEditor Remove (string key)
			{
				return Put (key, null);
			}
		}
	}

	/// <summary>Answers queries on content: uris. The contacts provider (content://com.android.contacts/...) answers over the address book.</summary>
	public class ContentResolver : Java.Lang.Object
	{
		readonly Context context;

		public ContentResolver (Context context)
		{
			this.context = context;
		}

		/// <summary>A cursor over the rows of uri that match selection (null for a uri no provider serves).</summary>
		public Android.Database.ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			if (uri == null)
				throw new ArgumentNullException (nameof (uri));
			if (uri.Scheme == "content" && uri.Authority == Android.Provider.ContactsContract.Authority)
				return Android.Provider.ContactsProvider.Query (uri, projection, selection, selectionArgs, sortOrder);
			return null;
		}
	}

	public static class ContentUris
	{
		public static Android.Net.Uri WithAppendedId (Android.Net.Uri contentUri, long id)
		{
			return Android.Net.Uri.Parse (contentUri.ToString ().TrimEnd ('/') + "/" + id.ToString (System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public interface IDialogInterface : Android.Runtime.IJavaObject
	{
		void Cancel ();

		void Dismiss ();
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3,
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (IDialogInterface dialog, int which)
		{
			Dialog = dialog;
			Which = which;
		}

		public IDialogInterface Dialog { get; }

		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	/// <summary>What the device knows of the installed app, and the device's features.</summary>
	public abstract class PackageManager : Java.Lang.Object
	{
		public const string FeatureTelephony = "android.hardware.telephony";

		public virtual ApplicationInfo GetApplicationInfo (string packageName, PackageInfoFlags flags)
		{
			// This stub makes an ApplicationInfo for any package name and ignores flags, unlike
			// Android, which throws NameNotFoundException for a package that is not installed.
			return new ApplicationInfo { PackageName = packageName };
		}

		public virtual PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			// The version fields are always this app's, whatever package name is asked for, while
			// Android reports the named package and throws NameNotFoundException when it is not
			// installed.
			return new PackageInfo {
				PackageName = packageName,
				VersionName = Android.App.AppInfo.VersionName,
				VersionCode = Android.App.AppInfo.VersionCode,
			};
		}

		/// <summary>The device is a phone: it has telephony.</summary>
		public virtual bool HasSystemFeature (string name)
		{
			// Fixed answer in this stub: only telephony is reported present, unlike Android, where
			// the answer depends on the device's features.
			return name == FeatureTelephony;
		}
	}

	sealed class DevicePackageManager : PackageManager
	{
		public static readonly DevicePackageManager Instance = new DevicePackageManager ();
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }

		/// <summary>The app's label: the launcher activity's (or the application's) Label.</summary>
		public string LoadLabel (PackageManager pm)
		{
			// The pm argument and PackageName are ignored here and the label is always this app's,
			// whereas Android loads the label of the package this info describes.
			return Android.App.AppInfo.Label;
		}
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }

		public string VersionName { get; set; }

		public int VersionCode { get; set; }
	}

	[Flags]
	public enum PackageInfoFlags
	{
		// no flag named: the app passes 0
	}

	[Flags]
	public enum ConfigChanges
	{
		Locale = 4,
		Orientation = 128,
		ScreenSize = 1024,
		LayoutDirection = 8192,
	}

	public enum ScreenOrientation
	{
		Landscape = 0,
		Portrait = 1,
	}
}

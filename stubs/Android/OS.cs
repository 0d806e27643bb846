// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.OS: bundles of values, what the device says about itself (Build), the external storage and binders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
	/// <summary>A map of values kept for an activity or carried by an intent.</summary>
	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public Bundle ()
		{
		}

		internal void Put (string key, object value)
		{
			values [key] = value;
		}

		/// <summary>The value under key as it was put, or null.</summary>
		public object Get (string key)
		{
			object value;
			return key != null && values.TryGetValue (key, out value) ? value : null;
		}

		public bool ContainsKey (string key)
		{
			return key != null && values.ContainsKey (key);
		}

		public ICollection<string> KeySet ()
		{
			return values.Keys.ToList ();
		}

		public int Size ()
		{
			return values.Count;
		}

		public void PutString (string key, string value)
		{
			Put (key, value);
		}

		public override string ToString ()
		{
			return "Bundle[{" + string.Join (", ", values.Select (p => p.Key + "=" + Format (p.Value))) + "}]";
		}

		internal static string Format (object value)
		{
			var array = value as string[];
			if (array != null)
				return "[" + string.Join (", ", array) + "]";
			return value == null ? "null" : value.ToString ();
		}
	}

	/// <summary>What the device says about itself. Unset, it is a generic (emulator) build; the device stand-in sets a plain phone's fingerprint.</summary>
	public static class Build
	{
		public static string Fingerprint { get; set; } = "generic/sdk_phone/generic:6.0/MRA58K/1:userdebug/test-keys";
	}

	/// <summary>The external storage: the folder "sdcard" in the device's data folder (made when asked for).</summary>
	public static class Environment
	{
		public static Java.IO.File ExternalStorageDirectory {
			get {
				var path = System.IO.Path.Combine (Android.Content.Context.DataFolder, "sdcard");
				System.IO.Directory.CreateDirectory (path);
				return new Java.IO.File (path);
			}
		}
	}

	/// <summary>A token naming a window (View.WindowToken).</summary>
	public interface IBinder : Android.Runtime.IJavaObject
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	public interface IParcelable : Android.Runtime.IJavaObject
	{
	}
}

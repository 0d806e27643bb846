using System;
using Android.App;
using Android.Content;
using Sage.BelviVan.VelbeLix.Support.DependencyService;

[assembly: Xamarin.Forms.Dependency(typeof(Sage.BelviVan.VelbeLix.Android.DependencyService.Preferences_Android))]
namespace Sage.BelviVan.VelbeLix.Android.DependencyService
{
	/// <summary>
	/// Everything lives in one private SharedPreferences file named PREF_NAME. It is reopened from
	/// the application context on each call, so no activity is needed.
	/// </summary>
	public class Preferences_Android:IPreferences
	{

		const string PREF_NAME = "BelviVan";

		public Preferences_Android ()
		{

		}

		/// <summary>
		/// Gets the preferences.
		/// </summary>
		/// <returns>The preferences.</returns>
		ISharedPreferences GetPreferences()
		{
			return global::Android.App.Application.Context.GetSharedPreferences(PREF_NAME, FileCreationMode.Private);
		}
		/// <summary>
		/// Gets the string value.
		/// </summary>
		/// <returns>The string value.</returns>
		/// <param name="key">Key.</param>
		public string GetStringValue(string key)
		{
			// A missing key returns an empty string rather than null.
			string value = string.Empty;
			var pref = GetPreferences ();
			if(pref.Contains(key))
			{
				value = pref.GetString (key, string.Empty);
			}
			return value;
		}
		/// <summary>
		/// Gets the boolean value.
		/// </summary>
		/// <returns>The boolean value.</returns>
		/// <param name="key">Key.</param>
		public bool GetBooleanValue(string key)
		{
			var pref = GetPreferences ();
			// A missing key reads as false.
			return pref.GetBoolean (key, false);
		}
		/// <summary>
		/// Gets the array value.
		/// </summary>
		/// <returns>The array value.</returns>
		/// <param name="key">Key.</param>
		public Array GetArrayValue(string key)
		{
			// Array values are not supported here, and both array members always throw.
			throw new NotSupportedException ();
		}
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void SetValue(string key, string value)
		{
			var pref = GetPreferences ();
			var editor = pref.Edit ();
			editor.PutString (key, value);
			// Commit writes synchronously, so a read straight after, such as AppBackgroundTime in
			// OnResume, sees the new value.
			editor.Commit ();
		}
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void SetValue(string key, bool value)
		{
			var pref = GetPreferences ();
			var editor = pref.Edit ();
			editor.PutBoolean (key, value);
			editor.Commit ();
		}
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void SetValue(string key, Array value)
		{
			throw new NotSupportedException ();
		}
		/// <summary>
		/// Clears all.
		/// </summary>
		public  void ClearAll() 
		{ 
			var pref = GetPreferences ();
			// Removes every key in this file, including the stored background time.
			pref.Edit ().Clear ().Commit ();
		}


	}
}

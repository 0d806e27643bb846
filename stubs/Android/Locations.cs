// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
namespace Android.Locations
{
	/// <summary>
	/// Empty in this stub; the Mono.Android Location carries latitude, longitude and more.
	/// </summary>
	public class Location : Java.Lang.Object
	{
	}
}

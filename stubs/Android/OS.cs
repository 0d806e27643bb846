// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}
}

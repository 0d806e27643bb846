// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
namespace Java.Util.Zip
{
	public class ZipFile : Java.Lang.Object
	{
	}
}

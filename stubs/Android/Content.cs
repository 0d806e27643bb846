// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
	}
}

namespace Android.Content.PM
{
	public abstract class PackageManager : Java.Lang.Object
	{
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
	}
}

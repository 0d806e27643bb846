// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
namespace Java.Lang
{
	public class Object
	{
	}
}

namespace Java.Lang.Reflect
{
	public class Method : Java.Lang.Object
	{
	}
}

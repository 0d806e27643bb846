// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Manifest: the names of the permissions an app asks for.
namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string ReadContacts = "android.permission.READ_CONTACTS";
		}
	}
}

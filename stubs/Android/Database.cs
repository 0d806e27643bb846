// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
namespace Android.Database
{
	public interface ICursor
	{
	}
}

namespace Android.Database.Sqlite
{
	public class SQLiteDatabase : Java.Lang.Object
	{
	}
}

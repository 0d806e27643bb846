// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Java.IO: a path on the device's file system.
using System.IO;

namespace Java.IO
{
	/// <summary>java.io.File: a path; the directories the Context and Environment hand out are made on demand.</summary>
	public class File : Java.Lang.Object
	{
		public File (string path)
		{
			Path = path;
		}

		public string Path { get; }

		public override string ToString ()
		{
			return Path;
		}
	}
}

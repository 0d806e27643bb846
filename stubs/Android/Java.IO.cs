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

		public File (File parent, string child) : this (System.IO.Path.Combine (parent.Path, child))
		{
		}

		public File (string parent, string child) : this (System.IO.Path.Combine (parent, child))
		{
		}

		public string Path { get; }

		public string Name {
			get { return System.IO.Path.GetFileName (Path.TrimEnd ('/')); }
		}

		public string Parent {
			get { return System.IO.Path.GetDirectoryName (Path.TrimEnd ('/')); }
		}

		public bool Exists ()
		{
			return System.IO.File.Exists (Path) || Directory.Exists (Path);
		}

		public bool Delete ()
		{
			if (System.IO.File.Exists (Path)) {
				System.IO.File.Delete (Path);
				return true;
			}
			if (Directory.Exists (Path) && Directory.GetFileSystemEntries (Path).Length == 0) {
				Directory.Delete (Path);
				return true;
			}
			return false;
		}

		public override string ToString ()
		{
			return Path;
		}
	}
}

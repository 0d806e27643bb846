// Stand-in for ModernHttpClient's generated Resource class: the app's own generated Resource class
// (UpdateIdValues) assigns the app's ids into it.
namespace ModernHttpClient
{
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name;
		}
	}
}

// Stand-in for Xamarin.Forms.Platform.Android: Forms keeps the Android context the app started with.
namespace Xamarin.Forms
{
	public static class Forms
	{
		public static Android.Content.Context Context { get; private set; }
	}
}

// Stand-in for Xamarin.Forms: Color. Members come in with the app's files that call them.
namespace Xamarin.Forms
{
	public struct Color
	{
	}
}

using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
	/// <summary>
	/// Adds no members, so it behaves like a plain StackLayout.
	/// </summary>
	public class SegRoundLayout : StackLayout
	{
		public SegRoundLayout ()
		{
		}
	}
}

/*
 * Adds nothing to ImageCell; all layout and bindings come from the base class.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	public class SlideMenuCell:ImageCell
	{
		public SlideMenuCell()
		{

		}
	}
}

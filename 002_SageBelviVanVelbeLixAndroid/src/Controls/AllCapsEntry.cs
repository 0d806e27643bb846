/*
 * An Entry subtype with no added behaviour, distinct only by type.
 */
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
	public class AllCapsEntry : Entry
	{
		public AllCapsEntry ()
		{
		}
	}
}

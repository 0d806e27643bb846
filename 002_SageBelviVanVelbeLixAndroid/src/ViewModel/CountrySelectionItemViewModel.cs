/*
 * Holds a country's display name and culture; Country is the part after the first '-', so "en-GB"
 * gives "GB".
 */
namespace Sage.BelviVan.VelbeLix.ViewModel
{
	public class CountrySelectionItemViewModel
	{
		public string DisplayName { get; set; }

		public string Culture { get; set; }

		public string Country {
			get { return Culture.Split ('-') [1]; }
		}
	}
}

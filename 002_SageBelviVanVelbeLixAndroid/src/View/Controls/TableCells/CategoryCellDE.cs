namespace Sage.BelviVan.VelbeLix.View.Controls.TableCells
{
	/// <summary>
	/// Row of the expense category list where the categories are expense types (DE, US, FR): their display name.
	/// </summary>
	public class CategoryCellDE : CategoryCell
	{
		/// <summary>
		/// Same layout as CategoryCell, but the label shows DisplayName instead of Name.
		/// </summary>
		public CategoryCellDE() : base("DisplayName")
		{
		}
	}
}

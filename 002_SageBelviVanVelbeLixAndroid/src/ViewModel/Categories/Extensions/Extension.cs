using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.ViewModel.Categories.Extensions
{
    /// <summary>
    /// Fills the expense category list: expense types where the country books expenses against them
    /// (US, DE, FR, as CategoryList shows them), else the ledger accounts for expenditure.
    /// </summary>
    public abstract class Extension
    {
        protected CategoryViewModel ViewModel;

        public abstract void GetCategory();

        public abstract Task SyncCategory();

        /// <summary>
        /// Any country not listed falls to ledger accounts.
        /// </summary>
        public static Extension CreateExtension()
        {
            switch (App.Country)
            {
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    return new ExpenseTypeCategories();
                default:
                    return new LedgerAccountCategories();
            }
        }

        /// <summary>
        /// Must be called before GetCategory or SyncCategory, which write into ViewModel.
        /// </summary>
        public void Attach(CategoryViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }
    }
}

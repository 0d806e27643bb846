/*
 * CreateNewPage returns a fresh ExpensesList on every call, and Title looks up the ExpensesTitle
 * key in the Vernacular catalog on each read.
 */
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Expenses;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class ExpensesOptionItem : OptionItem
    {

        public override BasePage CreateNewPage()
        {
            return new ExpensesList();
        }

        public override string Title
        {
            get { return Catalog.GetString("ExpensesTitle"); }
        }
    }
}

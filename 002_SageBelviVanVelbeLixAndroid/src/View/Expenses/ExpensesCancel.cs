/*
 * Callback delegates for expense cancel, delete and save outcomes. Save passes the expense id as
 * an int.
 */
namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public delegate void ExpensesCancel();
    public delegate void ExpensesDeleted();
    public delegate void ExpensesSaved(int expenseId);
}

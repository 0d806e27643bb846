namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Names of the ExpenseMethods table and its columns.
    /// </summary>
    public static class ExpenseMethodsTable
    {
        public const string Table = "ExpenseMethods";
        /// <summary>
        /// Name of the index, not a column; kept apart from the column names below.
        /// </summary>
        public const string IndexId = "ExpenseMethodsIndex";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string Code = "Code";
    }
}

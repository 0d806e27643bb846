namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Paging parameters of the API's list requests.
    /// </summary>
    public static class EntityDataAccess
    {
        /// <summary>
        /// Query parameter names for the start index and page size. The leading $ is part of each
        /// name.
        /// </summary>
        public const string START_COLUMN_NAME = "$startIndex";
        public const string COUNT_COLUMN_NAME = "$itemsPerPage";
    }
}

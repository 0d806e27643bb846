namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Names of the IdentifierType table and its columns.
    /// </summary>
    public static class IdentifierTypeTable
    {
        /// <summary>
        /// This class has no IndexId, unlike the neighbouring table-name classes.
        /// </summary>
        public const string Table = "IdentifierType";
        public const string Id = "Id";
        public const string Name = "Name";
    }
}

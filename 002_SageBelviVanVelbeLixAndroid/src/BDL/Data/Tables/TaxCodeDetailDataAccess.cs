/*
 * Defines the TaxCodeDetails table, which has no primary key or index. TaxCodeDataAccess writes
 * and reads its rows, linking each row to its tax code through the TaxCodeId and ProfileId
 * columns.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// TaxCodeDetail Data Access
    /// </summary>
    public class TaxCodeDetailDataAccess : DataAccessComponent
    {
        /// <summary>
        ///  Create Table
        /// </summary>
        public override string CreateTableQuery
        {
            get
            {
                // BOOL and DOUBLE are type names that SQLite accepts and maps to its own storage
                // affinities.
                return string.Format("CREATE TABLE if not exists {0} ({1} VARCHAR, {2} BOOL, {3} BOOL, {4} DOUBLE, {5} INTEGER, {6} INTEGER)",
                                     Tables.TaxCodeDetails, Columns.TaxName, Columns.IsFederal, Columns.IsProvincial, Columns.Percentage,
                                        Columns.TaxCodeId, Columns.ProfileId);
            }
        }
        /// <summary>
        /// Create Table Index
        /// </summary>
        public override string CreateTableIndex
        {
            get
            {
                return null;
            }
        }
    }
}

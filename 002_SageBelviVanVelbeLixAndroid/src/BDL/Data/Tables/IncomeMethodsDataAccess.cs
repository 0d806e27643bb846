/*
 * Supplies the schema of the IncomeMethods table: an integer primary key Id, with Name and Code
 * text columns, and no index.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// The IncomeMethods table, which VelbeLixDatabase.SaveIncomeMethods writes.
    /// </summary>
    public class IncomeMethodsDataAccess : DataAccessComponent
    {
        public const string TableName = "IncomeMethods";

        public override string CreateTableQuery
        {
            get
            {
                return string.Format("Create Table if not exists {0} (Id INTEGER PRIMARY KEY, Name VARCHAR, Code VARCHAR)", TableName);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                // No index statement is given for this table.
                return null;
            }
        }
    }
}

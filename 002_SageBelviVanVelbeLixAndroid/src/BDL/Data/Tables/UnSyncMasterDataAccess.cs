/*
 * Defines a table with an integer Id key and a Name string, created only if it does not already
 * exist.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class UnsyncedMasterDataAccess:DataAccessComponent
    {
        public UnsyncedMasterDataAccess() { }

        #region Create Database Table Properties
        public override string CreateTableQuery
        {
            get
            {
                return
                    string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)",
                                Tables.UnSyncMasterData, Columns.Id, Columns.Name);
            }
        }

        /// <summary>
        /// Returns null, so no index statement is defined for this table.
        /// </summary>
        public override string CreateTableIndex
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}

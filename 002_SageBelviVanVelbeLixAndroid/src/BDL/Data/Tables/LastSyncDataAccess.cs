/*
 * Declares the schema of the LastSync table. It has an integer key, an entity column, last-sync
 * and server-response times stored as TEXT, a count and three BOOLEAN flags. It adds no query
 * methods of its own.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class LastSyncDataAccess : DataAccessComponent
    {
        #region Fields

        public const string TableName = "LastSync";
        public const string FieldId = "Id";
        public const string FieldEntity = "Entity";
        public const string FieldLastSyncDate = "LastSyncDate";
        public const string FieldLastServerResponseTime = "LastServerResponseTime";
        public const string FieldLastCount = "LastCount";
        public const string FieldIsSyncInProgress = "IsSyncInProgress";
        public const string FieldIsMasterDataSync = "IsMasterDataSync";
        public const string FieldIsMasterData = "IsMasterData";

        #endregion

        #region Properties

        public override string CreateTableQuery
        {
            get
            {
                // The times go into TEXT columns and the flags into BOOLEAN, which SQLite keeps by
                // type affinity, so code reading this table has to convert them back to dates and
                // bools.
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} TEXT, {4} TEXT, {5} INTEGER, {6} BOOLEAN, {7} BOOLEAN, {8} BOOLEAN)",
                                     TableName,
                                     FieldId,
                                     FieldEntity,
                                     FieldLastSyncDate,
                                     FieldLastServerResponseTime,
                                     FieldLastCount,
                                     FieldIsSyncInProgress,
                                     FieldIsMasterDataSync,
                                     FieldIsMasterData);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                // Returns null instead of an index statement, unlike the other tables shown here,
                // which index their Id column.
                return null;
            }
        }

        #endregion
    }
}

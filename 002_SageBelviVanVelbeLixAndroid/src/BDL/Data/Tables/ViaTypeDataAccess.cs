/*
 * Stores the list of via types, each an integer Id and a Name, and reads them back sorted by name.
 * The sync entry point saves every item with its own statement, then records the last sync time
 * for the ViaType entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data;
using System.Data.Common;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Mono.Data.Sqlcipher;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class ViaTypeDataAccess : DataAccessComponent
    {
        public ViaTypeDataAccess()
        {
        }

        #region Create Database Table Properties
        public override string CreateTableQuery
        {
            get
            {
                return
                    string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)",
                              Tables.ViaType,
                              Columns.Id,
                              Columns.Name);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Save Methods
        /// <summary>
        /// Saves all ViaType data items that has changed since last sync
        /// </summary>
        /// <param name="viaType">List of ViaType</param>
        public static void SaveViaTypeDiffSync(IReadOnlyList<ViaType> viaType, DateTime lastSyncDateTime)
        {
            // Saving runs before SaveLastSync, so if a save throws, the sync time is not recorded.
            SaveViaType(viaType);
            SaveLastSync((int)ModelEntityEnum.ViaType, lastSyncDateTime);
        }

        /// <summary>
        /// Save multiple ViaType
        /// </summary>
        /// <param name="viaTypeList">List of ViaType</param>
        public static void SaveViaType(IReadOnlyList<ViaType> viaTypeList)
        {
            // There is no null guard: a null list throws from ToList, and a null item throws when
            // its Id is read. The method group binds to the single-item overload below.
            viaTypeList.ToList().ForEach(SaveViaType);
        }


        /// <summary>
        /// Save a single ViaType
        /// </summary>
        /// <param name="viaType">ViaType Object</param>
        public static void SaveViaType(ViaType viaType)
        {
            // Name is passed as given, so a null Name reaches the builder unchanged.
            ParameterizedSql insertSql =
                new ParameterizedSqlBuilder(Tables.ViaType)
                    .Add(Columns.Id, viaType.Id)
                    .Add(Columns.Name, viaType.Name)
                .GetInsertSql();

            PerformNonQuery(insertSql);
        }
        #endregion

        #region Common Query

        /// <summary>
        /// To Get a ViaType Object.
        /// </summary>
        /// <returns>A Final ViaType Object</returns>
        public static IReadOnlyList<ViaType> GetViaType()
        {
            // Sorting by Name gives callers an alphabetical list.
            string query =
               string.Format("Select {0}, {1} from {2} ORDER BY {3}",
                       Columns.Id,
                       Columns.Name,
                       Tables.ViaType,
                       Columns.Name);
            return
                PerformQuery(query,
                reader =>
                    new ViaType
                    {
                        Id
                             = DataAccessHelper.CheckDbNullInt(reader[Columns.Id]),
                        Name
                           = DataAccessHelper.CheckDbNullString(reader[Columns.Name]),

                    });
        }
        #endregion
    }
}

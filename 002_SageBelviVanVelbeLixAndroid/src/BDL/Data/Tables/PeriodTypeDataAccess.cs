/*
 * Keeps the local PeriodType table of Id, Name and Symbol. Diff sync inserts rows and then records
 * the sync time for ModelEntityEnum.PeriodType, and both readers share one select. The list reader
 * reformats Name for display, while the single-id reader returns it as stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class PeriodTypeDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Public because MasterEntityDataAccess.SaveMasterDataSync uses it for entity id 10; it
        /// must stay non-empty for that update to run.
        /// </summary>
        public const string PeriodTypeTableName = "PeriodType";
        private const string Id = "Id";
        private const string Name = "Name";
        private const string Symbol = "Symbol";

        public override string CreateTableQuery
        {
            get { return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR)", PeriodTypeTableName, Id, Name, Symbol); }
        }

        public override string CreateTableIndex
        {
            get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", PeriodTypeTableName + "Index", PeriodTypeTableName, Id); }
        }

        /// <summary>
        /// Savings the period type diff sync.
        /// </summary>
        /// <param name="periodTypeList">The period type list.</param>
        /// <param name="lastSyncDateTime">The last sync date time.</param>
        public static void SavePeriodTypeDiffSync(IReadOnlyList<PeriodType> periodTypeList, DateTime lastSyncDateTime)
        {
            SavePeriodType(periodTypeList);            
            SaveLastSync((int)ModelEntityEnum.PeriodType, lastSyncDateTime);            
        }

        /// <summary>
        /// SavePeriodType
        /// </summary>
        /// <param name="periodTypeList"></param>
        public static void SavePeriodType(IReadOnlyList<PeriodType> periodTypeList)
        {
            if (periodTypeList == null)
            {
                return;
            }

            // The model's PeriodId is written to the Id column, and both readers map Id back to
            // PeriodId.
            PerformNonQuery(periodTypeList.Select(periodType => new ParameterizedSqlBuilder(PeriodTypeTableName)
                .Add(Id, periodType.PeriodId)
                .Add(Name, periodType.Name)
                .Add(Symbol, periodType.Symbol)
                .GetInsertSql()).ToArray());
        }

        static string SelectGetPeriodTypeSql()
        {
            return string.Format("Select {0}, {1}, {2} from {3}", Id, Name, Symbol, PeriodTypeTableName);
        }

        public static IReadOnlyList<PeriodType> GetPeriodType()
        {
            // Name is lowercased, underscores become spaces, and then each word is title-cased
            // with a fixed en-US culture that ignores user overrides, so device settings do not
            // change the result: a stored 'ABC_DEF' comes back as 'Abc Def'.
            return PerformQuery(SelectGetPeriodTypeSql(),
                                reader => new PeriodType
                                {
                                    PeriodId = DataAccessHelper.CheckDbNullInt(reader[Id]),
                                    Symbol = DataAccessHelper.CheckDbNullString(reader[Symbol]),
                                    Name = new CultureInfo("en-US", false).TextInfo.ToTitleCase(
                                                            DataAccessHelper.CheckDbNullString(reader[Name])
                                                            .Replace('_', ' ')
                                                            .ToLower())
                                });
        }

        public static PeriodType GetPeriodType(int id)
        {
            // The int id is formatted straight into the clause, so id 3 gives WHERE Id = 3.
            var strSqlSelect = Sql(
                SelectGetPeriodTypeSql(),
                String.Format("WHERE {0} = {1}", Id, id));

            // Unlike the list overload, this reader does not reformat Name. A new PeriodType is
            // passed as the last argument to PerformLastQuery.
            return PerformLastQuery(strSqlSelect,
                reader => new PeriodType
                {
                    PeriodId = DataAccessHelper.CheckDbNullInt(reader[Id]),
                    Name = DataAccessHelper.CheckDbNullString(reader[Name]),
                    Symbol = DataAccessHelper.CheckDbNullString(reader[Symbol])
                }, new PeriodType());
        }
    }
}

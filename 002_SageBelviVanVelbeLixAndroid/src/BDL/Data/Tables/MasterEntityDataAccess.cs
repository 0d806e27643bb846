using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class MasterEntityDataAccess : DataAccessComponent
    {
        private const string MasterEntity = "MasterEntity";
        private const string Id = "Id";
        private const string Name = "Name";

        public override string CreateTableQuery
        {
            get { return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)", MasterEntity, Id, Name); }
        }

        public override string CreateTableIndex
        {
            get { return null; }
        }

        /// <summary>
        /// SaveMasterDataSync
        /// </summary>
        /// <param name="modelEntityEnumId"></param>
        /// <param name="success"></param>
        public static void SaveMasterDataSync(int modelEntityEnumId, bool success)
        {

            var lastSyncTable = string.Empty;

            switch (modelEntityEnumId)
            {
                case 1:
                    lastSyncTable = "Contact";
                    break;
                case 2:
                    lastSyncTable = "Address";
                    break;
                case 3:
                    lastSyncTable = "BusinessProfile";
                    break;
                case 4:
                    lastSyncTable = "ContactTypes";
                    break;
                case 5:
                    lastSyncTable = "Country";
                    break;
                case 6:
                    lastSyncTable = "IncomeTypes";
                    break;
                case 7:
                    lastSyncTable = "LedgerAccounts";
                    break;
                case 8:
                    lastSyncTable = "LineItem";
                    break;
                case 9:
                    lastSyncTable = PaymentStatusDataAccess.PaymentStatusTableName;
                    break;
                case 10:
                    lastSyncTable = PeriodTypeDataAccess.PeriodTypeTableName;
                    break;
                case 11:
                    lastSyncTable = "Products";
                    break;
                case 12:
                    lastSyncTable = "ServiceSubscriptions";
                    break;
                case 13:
                    lastSyncTable = "Services";
                    break;
                case 14:
                    lastSyncTable = "TaxRates";
                    break;
                case 15:
                    lastSyncTable = "SalesInvoiceSummary";
                    break;
                case 16:
                    lastSyncTable = "ExpenseTypes";
                    break;
                case 17:
                    lastSyncTable = "ExpenseMethods";
                    break;
                case 18:
                    lastSyncTable = "Expenditures";
                    break;
                case 19:
                    lastSyncTable = "IncomeMethods";
                    break;
                case 20:
                    lastSyncTable = "AccountTypes";
                    break;
                case 21:
                    lastSyncTable = "BankAccounts";
                    break;
                case 22:
                    lastSyncTable = "CurrentVatScheme";
                    break;
                case 23:
                    lastSyncTable = "LedgerAccountTypes";
                    break;
                case 24:
                    lastSyncTable = "TaxProfiles";
                    break;
                case 25:
                    lastSyncTable = PaymentMethodDataAccess.PaymentMethodTableName;
                    break;
                case 26:
                    lastSyncTable = "SalesInvoicePayment";
                    break;
                case 27:
                    lastSyncTable = "ServiceSubscriptions";
                    break;
                case 28:
                    lastSyncTable = "FinancialSettings";
                    break;
                case 29:
                    lastSyncTable = "User";
                    break;
                case 30:
                    lastSyncTable = "Business";
                    break;
                case 33:
                    lastSyncTable = "TaxCodes";
                    break;
                case 34:
                    lastSyncTable = "TaxLocations";
                    break;
                default:
                    lastSyncTable = string.Empty;
                    break;
            }

            if (!string.IsNullOrEmpty(lastSyncTable))
            {
#if OTHER_APP_VERSION // the constants LastSync and IsMasterDataSync exist nowhere in the tree; LastSyncDataAccess.TableName and LastSyncDataAccess.FieldIsMasterDataSync (BDL/Data/Tables/LastSyncDataAccess.cs) are built in their place
                var strSqlInsert = string.Format("Update {0} set {1} = '{2}' , {3} = {4}  WHERE {5} = {6}", LastSync, IsMasterDataSync, success, "IsMasterData", 1,
#else
                var strSqlInsert = string.Format("Update {0} set {1} = '{2}' , {3} = {4}  WHERE {5} = {6}", LastSyncDataAccess.TableName, LastSyncDataAccess.FieldIsMasterDataSync, success, "IsMasterData", 1,
#endif
                    Id, modelEntityEnumId);
                PerformNonQuery(new string[] {strSqlInsert});
            }
        }

        static ModelEntityEnum? GetNullableModelEntityEnumFromReader(SqliteDataReader reader)
        {
            if (DataAccessHelper.CheckDbNullInt(reader[Id]) == 0)
            {
                return null;
            }
            return (ModelEntityEnum) Enum.ToObject(typeof (ModelEntityEnum), DataAccessHelper.CheckDbNullInt(reader[Id]));
        }

        static List<ModelEntityEnum> GetEntitiesBySql(string sql)
        {
            return PerformQuery(sql, GetNullableModelEntityEnumFromReader).Where(i => i.HasValue).Cast<ModelEntityEnum>().ToList();
        }

        public static List<ModelEntityEnum> GetUnSyncedEntities()
        {
#if OTHER_APP_VERSION // the constants LastSync and LastServerResponseTime exist nowhere in the tree; LastSyncDataAccess.TableName and LastSyncDataAccess.FieldLastServerResponseTime (BDL/Data/Tables/LastSyncDataAccess.cs) are built in their place
            var sql = string.Format("Select {0} from {1} WHERE {2} = ''", Id, LastSync, LastServerResponseTime);
#else
            var sql = string.Format("Select {0} from {1} WHERE {2} = ''", Id, LastSyncDataAccess.TableName, LastSyncDataAccess.FieldLastServerResponseTime);
#endif
            return GetEntitiesBySql(sql);
        }

        /// <summary>
        /// SaveMasterEntity
        /// </summary>
        /// <param name="modelEntityEnumsList"></param>
        public static void SaveMasterEntity(List<ModelEntityEnum> modelEntityEnumsList)
        {
            PerformNonQuery(modelEntityEnumsList.Select(modelEntityEnums => new ParameterizedSqlBuilder(MasterEntity)
                .Add(Id, (int) modelEntityEnums)
                .Add(Name, modelEntityEnums)
                .GetInsertSql()).ToArray());
        }

        public static List<ModelEntityEnum> GetMasterEntity()
        {
            var strSqlSelect = string.Format("Select {0} from {1}", Id, MasterEntity);
            return GetEntitiesBySql(strSqlSelect);
        }
    }
}

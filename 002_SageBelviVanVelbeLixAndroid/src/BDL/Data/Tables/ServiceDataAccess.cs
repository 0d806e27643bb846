/*
 * Stores services in the Services table and reads them back joined with their ledger account and
 * tax rate. Saving a list tags each service as a service and raises ProductServiceEventHandler
 * with the list as sender. It then writes each service with its own insert, and
 * SaveServiceDiffSync stores the entity's last sync time afterwards. Reads go through
 * SelectServiceSql and GetServiceFromReader. These fill the tax and VAT flags according to the
 * current country from CountryHelper and load the period type with a separate lookup. GetService
 * returns all services or one by id, and DeleteService removes one by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{

    public class ServiceDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Public static delegate. Subscribers receive the list of services as sender, with null
        /// event args, after tagging and before any insert.
        /// </summary>
        public static EventHandler<EventArgs> ProductServiceEventHandler;

        public override string CreateTableQuery
        {
            get
            {
                // Placeholder 12 is the table name. TaxRatesId and LedgerAccountsId are foreign
                // keys to the Id column of TaxRates and LedgerAccounts.
                return string.Format("Create Table if not exists {12} ({0} INTEGER PRIMARY KEY, {1} VARCHAR,  {2} VARCHAR, {3} DECIMAL, {4} INTEGER, {5} DECIMAL,{6} BOOLEAN, {7} INTEGER, {8} INTEGER, {13} VARCHAR, {14} BOOLEAN, FOREIGN KEY({8} ) REFERENCES {9}({10}), FOREIGN KEY({7} ) REFERENCES {11}({10}))",
                    "Id", "description", "ExtraInfo", "PeriodRatePrice", "PeriodTypeID", "LastCostPrice", "RateIncludesTax", "LedgerAccountsId", "TaxRatesId", "TaxRates", "Id", "LedgerAccounts", "Services", "ServiceCode", "PeriodRateIncludesTax");
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "ServicesIndex", "Services", "Id");
            }
        }

        public static void SaveServiceDiffSync(IReadOnlyList<Service> serviceTypeList, DateTime lastSyncDateTime)
        {

            // The services are written before the last sync time for the Service entity is stored.
            SaveService(serviceTypeList);
            SaveLastSync((int)ModelEntityEnum.Service, lastSyncDateTime);
        }

        public static void SaveService(IReadOnlyList<Service> serviceList)
        {
            // A null or empty list returns at once, so neither the event nor any insert happens.
            if (serviceList == null || serviceList.Count == 0)
            {
                return;
            }

            foreach (var service in serviceList)
            {
                // The localized "Service" label from Catalog is set on every item before handlers
                // see the list.
                service.ProductServiceType = Catalog.GetString("Service");
            }

            if (ProductServiceEventHandler != null)
            {
                ProductServiceEventHandler(serviceList, null);
            }

            // Each service gets its own PerformNonQuery call rather than one batch.
            serviceList.ToList().ForEach(SaveService);
        }

        public static void SaveService(Service service)
        {

            // The ExtraInfo column takes service.ExtraInfo when the country is ZA and
            // service.Notes otherwise. A missing PeriodType or SaleType is written as 0, and both
            // tax flags go through DataAccessHelper.GetBoolean.
            var parameterizedSql = new ParameterizedSqlBuilder("Services")
                .Add("Id", service.Id)
                .Add("description", service.Description)
                .Add("ExtraInfo", CountryHelper.CurrentCountry == CountryEnum.ZA ? service.ExtraInfo : service.Notes)
                .Add("PeriodRatePrice", service.PeriodRatePrice)
                .Add("PeriodTypeID", service.PeriodType == null ? 0 : service.PeriodType.PeriodId)
                .Add("RateIncludesTax", DataAccessHelper.GetBoolean(service.RateIncludesTax))
                .Add("LedgerAccountsId", service.SaleType == null ? 0 : service.SaleType.Id)
                .Add("TaxRatesId", service.GetTaxRateId())
                .Add("ServiceCode", service.ServiceCode)
                .Add("PeriodRateIncludesTax", DataAccessHelper.GetBoolean(service.PeriodRateIncludesTax))
                .GetInsertSql();

            PerformNonQuery(new[] { parameterizedSql });
        }



        static string SelectServiceSql()
        {
            string[] serviceFields = { "Id", "description", "ExtraInfo", "PeriodRatePrice", "PeriodTypeID", "RateIncludesTax", "LedgerAccountsId", "TaxRatesId", "PeriodRateIncludesTax", "ServiceCode" };
            // Name exists in both LedgerAccounts and TaxRates, so each is aliased, to
            // LedgerAccountName and TaxRatesName, which are the names GetServiceFromReader reads.
            string[] ledgerFields = { As("Name", "LedgerAccountName"), "NominalCode" };
            string[] taxRatefields = { As("Name", "TaxRatesName"), "Percentage" };

            var ServiceTable = new TableForSelect("Services", serviceFields);
            var ledgerTable = new TableForSelect("LedgerAccounts", ledgerFields);
            var taxRateTable = new TableForSelect("TaxRates", taxRatefields);
            var periodTypeTable = new TableForSelect("PeriodType", null);

            // All joins are LEFT joins, so a service with no matching ledger account or tax rate
            // is still returned. PeriodType is joined but not in the select list; its data is
            // loaded later by PeriodTypeDataAccess.
            return Sql(Select(ServiceTable, ledgerTable, taxRateTable), From(ServiceTable), LeftJoin(periodTypeTable), On(ServiceTable, "PeriodTypeID", periodTypeTable, "Id"), LeftJoin(ledgerTable), On(ServiceTable, "LedgerAccountsId", ledgerTable, "Id"), LeftJoin(taxRateTable), On(ServiceTable, "TaxRatesId", taxRateTable, "Id"));
        }

        /// <summary>
        /// Reads a service from the current row
        /// </summary>
        static Service GetServiceFromReader(Mono.Data.Sqlcipher.SqliteDataReader reader)
        {
            // Expects the column names and aliases produced by SelectServiceSql.
            var service = new Service();
            service.Id = DataAccessHelper.CheckDbNullString(reader["Id"]);
            service.Description = DataAccessHelper.CheckDbNullString(reader["description"]);
            service.ExtraInfo = DataAccessHelper.CheckDbNullString(reader["ExtraInfo"]);
            service.PeriodRatePrice = DataAccessHelper.CheckDbNullDecimal(reader["PeriodRatePrice"]);
            service.PeriodTypeId = DataAccessHelper.CheckDbNullInt(reader["PeriodTypeID"]);
            service.PeriodRateIncludesTax = DataAccessHelper.CheckDbNullBool(reader["PeriodRateIncludesTax"]);
            // PeriodRateIncludesTax is read first because for DE, ES and FR RateIncludesTax is
            // copied from it. For every other country RateIncludesTax comes from its own column.
            service.RateIncludesTax = CountryHelper.CurrentCountry == CountryEnum.DE ||
                                      CountryHelper.CurrentCountry == CountryEnum.ES ||
                                      CountryHelper.CurrentCountry == CountryEnum.FR
                ? service.PeriodRateIncludesTax.Value // - DE, ES, FR
                : DataAccessHelper.CheckDbNullBool(reader["RateIncludesTax"]);
            // SalesPriceIncludesTax always mirrors RateIncludesTax.
            service.SalesPriceIncludesTax = service.RateIncludesTax;
            service.LedgerAccountId = DataAccessHelper.CheckDbNullInt(reader["LedgerAccountsId"]);
            service.TaxId = DataAccessHelper.CheckDbNullInt(reader["TaxRatesId"]);

            // The period type is fetched with a separate query for each row, and only when
            // PeriodTypeId is above 0.
            if (service.PeriodTypeId > 0)
            {
                service.PeriodType = PeriodTypeDataAccess.GetPeriodType(service.PeriodTypeId);
            }

            // SaleType is rebuilt from the joined ledger columns, and FormattedSaleType ends up
            // holding the ledger account name.
            service.SaleType = new LedgerAccount
            {
                Id = DataAccessHelper.CheckDbNullInt(reader["LedgerAccountsId"]),
                Name = service.FormattedSaleType = DataAccessHelper.CheckDbNullString(reader["LedgerAccountName"]),
                NominalCode = DataAccessHelper.CheckDbNullInt(reader["NominalCode"])
            };
            service.FormattedSaleType = service.SaleType.Name;

            service.TaxCode = new TaxRate
            {
                Id = DataAccessHelper.CheckDbNullInt(reader["TaxRatesId"]),
                Name = DataAccessHelper.CheckDbNullString(reader["TaxRatesName"]),
                Percentage = DataAccessHelper.CheckDbNullDecimal(reader["Percentage"]),
            };

            // With a TaxCode Id of 0, the joined name is replaced by DefaultTaxRateName and the
            // percentage is forced to 0.
            if (service.TaxCode.Id == 0)
            {
                service.TaxCode.Name = service.DefaultTaxRateName();
                service.TaxCode.Percentage = 0;
            }

            service.ProductServiceType = Catalog.GetString("Service");
            // VatStatus is set only for ZA, ES, DE and FR, and other countries get an empty
            // string. It is the included text when either rate flag is true and the not-included
            // text otherwise. For example, an FR service with PeriodRateIncludesTax true gets the
            // included text.
            service.VatStatus = CountryHelper.CurrentCountry == CountryEnum.ZA ||
                                CountryHelper.CurrentCountry == CountryEnum.ES ||
                                CountryHelper.CurrentCountry == CountryEnum.DE ||
                                CountryHelper.CurrentCountry == CountryEnum.FR ?
                (service.RateIncludesTax || service.PeriodRateIncludesTax.Value) ?
                ProductDataAccess.GetProductServiceVatIncludedString() :
                ProductDataAccess.GetProductServiceVatNotIncludedString()
                : string.Empty;
            service.ServiceCode = DataAccessHelper.CheckDbNullString(reader["ServiceCode"]);

            return service;
        }

        /// <summary>
        /// Gets a list of services
        /// </summary>
        public static IReadOnlyList<Service> GetService()
        {
            string sql = SelectServiceSql();
            // PerformQuery maps each row of the joined select through GetServiceFromReader.
            return PerformQuery(sql, GetServiceFromReader);
        }

        /// <summary>
        /// Gets the service with the given id
        /// </summary>
        public static Service GetService(int id)
        {
            // The id is formatted into a WHERE on Services.Id that follows the joins. A new
            // Service is passed to PerformLastQuery as the fallback value.
            string sql = Sql(SelectServiceSql(), string.Format("WHERE {0}.{1} = {2}", "Services", "Id", id));
            return PerformLastQuery(sql, GetServiceFromReader, new Service());
        }

        /// <summary>
        /// Deletes a service
        /// </summary>
        public static void DeleteService(int id)
        {
            // Removes the Services row with this Id through the shared DeleteById helper.
            DeleteById("Services", id);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// TaxOffice Data Access
    /// </summary>
    public class TaxOfficeDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Creates Tax Office Table
        /// </summary>
        public override string CreateTableQuery
        {
            get
            {
                // Id is the rowid alias. OfficeNumber is stored as an integer because GetTaxOffice
                // sorts on it.
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} INTEGER)",
                    Tables.TaxOffice, Columns.ID, Columns.Name, Columns.OfficeNumber);
            }
        }

        /// <summary>
        /// Create Tax OfficeTable Index
        /// </summary>
        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)",
                    Tables.TaxOfficeIndex, Tables.TaxOffice, Columns.ID);
            }
        }

        /// <summary> 
        /// Save tax office
        /// </summary>
        /// <param name="taxOffice">Tax office</param> 
        public static void SaveTaxOfficeDiffSync(IReadOnlyList<TaxOffice> taxOffice, DateTime lastSyncDateTime)
        {
            // The offices are saved first, so a failed save leaves the last sync time unchanged.
            SaveTaxOffice(taxOffice);
            SaveLastSync((int)Support.Common.ModelEntityEnum.TaxOffice, lastSyncDateTime);
        }

        /// <summary> 
        /// Save tax office
        /// </summary>
        /// <param name="taxOfficeList">Tax office</param>
        public static void SaveTaxOffice(IReadOnlyList<TaxOffice> taxOfficeList)
        {
            // Each office is inserted with its own statement, in list order. An empty list inserts
            // nothing.
            taxOfficeList.ToList().ForEach(SaveTaxOffice);
        }

        /// <summary> 
        /// Save tax office
        /// </summary>
        /// <param name="taxOffice">taxoffice</param>
        public static void SaveTaxOffice(TaxOffice taxOffice)
        {
            // Name is passed through as given. Unlike the tax rate saves, no empty-string
            // substitute is made for null.
            ParameterizedSql taxOfficeInsertSQL = new ParameterizedSqlBuilder(Tables.TaxOffice)
                .Add(Columns.ID, taxOffice.Id)
                .Add(Columns.Name, taxOffice.Name)
                .Add(Columns.OfficeNumber, taxOffice.OfficeNumber)
                .GetInsertSql();
            PerformNonQuery(taxOfficeInsertSQL);
        }

        /// <summary>
        /// Get TaxOffice From Reader
        /// </summary>
        /// <param name="reader">Block data</param>
        /// <returns>TaxOffice</returns>
        private static TaxOffice GetTaxOfficeFromReader(SqliteDataReader reader)
        {
            return new TaxOffice
            {
                Id = reader[Columns.ID].CheckDbNullInt(),
                Name = reader[Columns.Name].CheckDbNullString(),
                OfficeNumber = reader[Columns.OfficeNumber].CheckDbNullInt()
            };
        }

        /// <summary>
        /// Sql query to SELECT Tax Office table fields
        /// </summary>
        /// <returns>Select Tax Office</returns>
        private static string SelectTaxOfficeSql()
        {
            // This is the shared column list; GetTaxOffice appends its ORDER BY to it.
            return Sql(
                Select(Columns.ID, Columns.Name, Columns.OfficeNumber),
                From(Tables.TaxOffice));
        }

        /// <summary>
        ///  Get Tax Office
        /// </summary>
        /// <returns>List of office</returns>
        public static System.Collections.Generic.List<TaxOffice> GetTaxOffice()
        {
            string sql = Sql(
                SelectTaxOfficeSql(),
                OrderBy(Columns.OfficeNumber));
            // ToList hands callers a mutable List rather than the read-only result.
            return PerformQuery(sql, GetTaxOfficeFromReader).ToList();
        }
    }
}

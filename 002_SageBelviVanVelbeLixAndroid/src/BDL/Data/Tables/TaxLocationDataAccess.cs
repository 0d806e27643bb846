/*
 * Saves tax locations as id/name rows and lists the ones that are not yet tied to a tax profile.
 * The diff-sync save inserts every location and then records the entity's last sync time. Unlike
 * tax codes, saving does not clear the table first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// TaxLocation Data Access
    /// </summary>
    public class TaxLocationDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Create table
        /// </summary>
        public override string CreateTableQuery
        {
            get
            {
                // ID is the integer primary key, so inserting an id that is already stored hits
                // the key constraint.
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)",
                    Tables.TaxLocations, Columns.ID, Columns.Name);
            }
        }

        /// <summary>
        /// Create index for table
        /// </summary>
        public override string CreateTableIndex
        {
            get
            {
                // The table and column names are single-quoted, which SQLite accepts as
                // identifiers in this position.
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)",
                    Tables.TaxLocationsIndex, Tables.TaxLocations, Columns.ID);
            }
        }

        /// <summary> 
        /// Save tax location
        /// </summary>
        /// <param name="taxLocations">Tax locations</param> 
        public static void SaveTaxLocationsDiffSync(IReadOnlyList<TaxLocations> taxLocations, DateTime lastSyncDateTime)
        {
            // The sync time is saved only after every insert has run.
            SaveTaxLocations(taxLocations);
            SaveLastSync((int)Support.Common.ModelEntityEnum.TaxLocations, lastSyncDateTime);
        }

        /// <summary> 
        /// Save tax locations
        /// </summary>
        /// <param name="taxLocationsList">Tax locations</param>
        public static void SaveTaxLocations(IReadOnlyList<TaxLocations> taxLocationsList)
        {
            // ToList on a null list throws ArgumentNullException, because there is no guard here
            // as there is in the tax code save.
            taxLocationsList.ToList().ForEach(SaveTaxLocations);
        }

        /// <summary> 
        /// Save tax locations
        /// </summary>
        /// <param name="taxLocations">taxlocations</param>
        public static void SaveTaxLocations(TaxLocations taxLocations)
        {
            ParameterizedSql taxLocationsInsertSQL = new ParameterizedSqlBuilder(Tables.TaxLocations)
                .Add(Columns.ID, taxLocations.Id)
                .Add(Columns.Name, taxLocations.Name)
                .GetInsertSql();
            PerformNonQuery(taxLocationsInsertSQL);
        }

        /// <summary>
        /// Get TaxLocations From Reader
        /// </summary>
        /// <param name="reader">Block data</param>
        /// <returns>TaxLocationsas</returns>
        private static TaxLocations GetTaxLocationsFromReader(SqliteDataReader reader)
        {
            return new TaxLocations
            {
                Id = reader[Columns.ID].CheckDbNullInt(),
                Name = reader[Columns.Name].CheckDbNullString()
            };
        }

        /// <summary>
        /// Get tax locations
        /// </summary>
        /// <returns>List of taxLocation as list</returns>
        public static IReadOnlyList<TaxLocations> GetTaxLocations()
        {
            // Returns locations whose ID does not appear as a TaxLocationId in the tax profiles
            // subquery, which keeps only TaxProfiles rows with a nonzero ID. The results are
            // sorted by name. Placeholder {0} is used both in the outer query and inside the
            // subquery.
            string sql = string.Format("SELECT {0}, {1} FROM {2} WHERE {0} NOT IN (SELECT {4} FROM {3} WHERE {0} !=0) ORDER BY {1}",
                Columns.ID, Columns.Name, Tables.TaxLocations, Tables.TaxProfiles, Columns.TaxLocationId);
            return PerformQuery(sql, GetTaxLocationsFromReader);
        }
    }
}

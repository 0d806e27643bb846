/*
 * Stores and reads tax codes per tax profile in three SQLite tables: one row per profile in
 * TaxCodes, its tax codes in ProfileTaxCodes, and each code's tax components in TaxCodeDetails.
 * Saving a list wipes all three tables and then writes each TaxCodes object's tree, parent rows
 * before child rows. Reading by profile id rebuilds the same tree with one query per level. The
 * name lookups build on that read and return an empty string when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Tax Code Data Access
    /// </summary>
    public class TaxCodeDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Create table
        /// </summary>
        public override string CreateTableQuery
        {
            // ProfileId is the primary key, so the table holds at most one row per tax profile.
            get
            {
                return string.Format("CREATE TABLE if not exists {0} ({1} INTEGER PRIMARY KEY  NOT NULL , {2} VARCHAR)",
                    Tables.TaxCodes, Columns.ProfileId, Columns.ProvinceName);
            }
        }
        
        /// <summary>
        /// Create index for table
        /// </summary>
        public override string CreateTableIndex
        {
            // Returning null means no extra index is created for this table.
            get
            {
                return null;
            }
        }
        
        /// <summary> 
        /// Save tax codes
        /// </summary>
        /// <param name="taxCodesList">Tax Codes List</param> 
        public static void SaveTaxCodesDiffSync(IReadOnlyList<TaxCodes> taxCodesList, DateTime lastSyncDateTime)
        {
            // The sync time is recorded even when the list is null or empty and the save below
            // does nothing.
            SaveTaxCodes(taxCodesList);
            SaveLastSync((int)Support.Common.ModelEntityEnum.TaxCodes, lastSyncDateTime);
        }

        /// <summary> 
        /// Save tax codes
        /// </summary>
        /// <param name="taxCodesList">Tax Codes List</param>
        public static void SaveTaxCodes(IReadOnlyList<TaxCodes> taxCodesList)
        {
            // A null or empty list returns before the delete, so the rows already stored are kept
            // rather than wiped.
            if ((taxCodesList == null) || (taxCodesList.Count <= 0))
                return;

            // The three tables are cleared together so that no child rows are left pointing at
            // profiles that are no longer in the new list.
            DeleteAll(Tables.TaxCodes);
            DeleteAll(Tables.ProfileTaxCodes);
            DeleteAll(Tables.TaxCodeDetails);
            //Tax Codes
            taxCodesList.ToList().ForEach(SaveTaxCodes);
        }

        /// <summary>
        /// Save tax codes
        /// </summary>
        /// <param name="taxCodes">TaxCodes</param>
        public static void SaveTaxCodes(TaxCodes taxCodes)
        {
            // Each TaxCodes object writes its own row first, then one row per profile tax code,
            // then one row per detail of that code. The child rows repeat ProfileId (and TaxCodeId
            // for details) because those columns are what the reads filter on.
            ParameterizedSql taxCodesInsertSQL = new ParameterizedSqlBuilder(Tables.TaxCodes)
                .Add(Columns.ProfileId, taxCodes.ProfileId)
                .Add(Columns.ProvinceName, taxCodes.ProvinceName)
                .GetInsertSql();
            PerformNonQuery(taxCodesInsertSQL);

            foreach (ProfileTaxCode profileTaxCodes in taxCodes.ProfileTaxCodes)
            {
                // The ID packs the profile id into the high 32 bits and the tax code id into the
                // low 32 bits. For example, ProfileId 3 and TaxCodeId 5 give 3 × 4294967296 + 5 =
                // 12884901893. The uint cast keeps a negative tax code id from sign-extending over
                // the profile bits.
                ParameterizedSql profileTaxCodesInsertSQL = new ParameterizedSqlBuilder(Tables.ProfileTaxCodes)
                    .Add(Columns.ID, ((long)taxCodes.ProfileId << 32) | (uint)profileTaxCodes.TaxCodeId)
                    .Add(Columns.TaxCodeId, profileTaxCodes.TaxCodeId)
                    .Add(Columns.TaxCodeName, profileTaxCodes.TaxCodeName)
                    .Add(Columns.ContainGST, DataAccessHelper.GetBoolean(profileTaxCodes.ContainGST))
                    .Add(Columns.ContainPST, DataAccessHelper.GetBoolean(profileTaxCodes.ContainPST))
                    .Add(Columns.ProfileId, taxCodes.ProfileId)
                    .GetInsertSql();
                PerformNonQuery(profileTaxCodesInsertSQL);

                // Details have no key of their own and are tied to their code only by the
                // TaxCodeId and ProfileId pair written below.
                foreach (TaxCodeDetails taxCodeDetails in profileTaxCodes.TaxCodeDetails)
                {
                    ParameterizedSql taxCodeDetailsInsertSQL = new ParameterizedSqlBuilder(Tables.TaxCodeDetails)
                        .Add(Columns.TaxName, taxCodeDetails.TaxName)
                        .Add(Columns.IsFederal, DataAccessHelper.GetBoolean(taxCodeDetails.IsFederal))
                        .Add(Columns.IsProvincial, DataAccessHelper.GetBoolean(taxCodeDetails.IsProvincial))
                        .Add(Columns.Percentage, taxCodeDetails.Percentage)
                        .Add(Columns.TaxCodeId, profileTaxCodes.TaxCodeId)
                        .Add(Columns.ProfileId, taxCodes.ProfileId)
                        .GetInsertSql();

                    PerformNonQuery(taxCodeDetailsInsertSQL);
                }
            }
        }
        
        /// <summary>
        /// Performs the select statement
        /// </summary>
        /// <returns>select statement queru</returns>
        private static string SelectTaxCodeSql()
        {
            // The columns selected here match what GetTaxCodesFromReader reads.
            return string.Format("SELECT {0}, {1} FROM {2}",
                Columns.ProfileId,
                Columns.ProvinceName,
                Tables.TaxCodes);
        }

        /// <summary>
        /// Get Tax Codes From Reader
        /// </summary>
        /// <param name="reader">Block data</param>
        /// <returns>TaxCodes</returns>
        private static TaxCodes GetTaxCodesFromReader(SqliteDataReader reader)
        {
            return new TaxCodes
            {
                ProfileId = reader[Columns.ProfileId].CheckDbNullInt(),
                ProvinceName = reader[Columns.ProvinceName].CheckDbNullString()
            };
        }
        
        /// <summary>
        /// Performs the select statement
        /// </summary>
        /// <returns>select statement queru</returns>
        private static string SelectProfileTaxCodeSql()
        {
            // ProfileId is filtered on by callers but not selected, so ProfileTaxCode objects read
            // back leave it unset.
            return Sql(
                Select(Columns.TaxCodeId, Columns.TaxCodeName, Columns.ContainGST, Columns.ContainPST),
                From(Tables.ProfileTaxCodes));
        }

        /// <summary>
        /// Gets profiletaxcode from reader
        /// </summary>
        /// <param name="reader">Block data</param>
        /// <returns>ProfileTaxCode</returns>
        private static ProfileTaxCode GetProfileTaxCodeFromReader(SqliteDataReader reader)
        {
            return new ProfileTaxCode
            {
                TaxCodeId = reader[Columns.TaxCodeId].CheckDbNullInt(),
                TaxCodeName = reader[Columns.TaxCodeName].CheckDbNullString(),
                ContainGST = reader[Columns.ContainGST].CheckDbNullBool(),
                ContainPST = reader[Columns.ContainPST].CheckDbNullBool()
            };
        }

        /// <summary>
        /// Gets the tax codes by tax profile id
        /// </summary>
        /// <param name="taxProfileId">taxprofileid</param>
        /// <returns>taxcodes</returns>
        public static TaxCodes GetTaxCodesByTaxProfileId(int taxProfileId)
        {
            // taxProfileId is an int, so formatting it straight into the WHERE clause yields a
            // plain number.
            string sql = Sql
               (SelectTaxCodeSql(),
                string.Format("WHERE {0} = {1}", Columns.ProfileId, taxProfileId));
            // A fresh TaxCodes is passed as the default, so the result used below is never null.
            TaxCodes taxCodes = PerformLastQuery(sql, GetTaxCodesFromReader, new TaxCodes());

            string profileTaxCodeSql = Sql(
                SelectProfileTaxCodeSql(),
               string.Format("WHERE {0} = {1}", Columns.ProfileId, taxProfileId));
            // The list is materialized with ToList because the loop below assigns into each
            // element.
            taxCodes.ProfileTaxCodes = PerformQuery(profileTaxCodeSql, GetProfileTaxCodeFromReader).ToList();

            foreach (ProfileTaxCode profileTaxCode in taxCodes.ProfileTaxCodes)
            {
                // The filter is on both TaxCodeId and ProfileId because the same tax code id can
                // appear under several profiles in TaxCodeDetails.
                string profileTaxCodeDetailsSql = Sql(
                    Select(Columns.TaxName, Columns.IsFederal, Columns.IsProvincial, Columns.Percentage),
                    From(Tables.TaxCodeDetails),
                    string.Format("WHERE {0} = {1}", Columns.TaxCodeId, profileTaxCode.TaxCodeId),
                    string.Format("AND {0} = {1}", Columns.ProfileId, taxProfileId));
                profileTaxCode.TaxCodeDetails = PerformQuery(profileTaxCodeDetailsSql, GetProfileTaxCodeDetailsFromReader).ToList();
            }

            // Building the result costs one query for the profile, one for its codes, and one more
            // for each code.
            return taxCodes;
        }

        /// <summary>
        /// Gets tax code details from reader
        /// </summary>
        /// <param name="reader">Block data</param>
        /// <returns>TaxCodeDetails</returns>
        private static TaxCodeDetails GetProfileTaxCodeDetailsFromReader(SqliteDataReader reader)
        {
            // Percentage is stored in a DOUBLE column and converted to decimal here.
            return new TaxCodeDetails
            {
                TaxName = reader[Columns.TaxName].CheckDbNullString(),
                IsFederal = reader[Columns.IsFederal].CheckDbNullBool(),
                IsProvincial = reader[Columns.IsProvincial].CheckDbNullBool(),
                Percentage = reader[Columns.Percentage].CheckDbNullDecimal()
            };
        }
        
        /// <summary>
        /// Gets taxcodename by filter
        /// </summary>
        /// <param name="taxProfileId">taxprofileid</param>
        /// <param name="filter">filter</param>
        /// <returns>string</returns>
        private static string GetTaxCodeNameByProfileId(int taxProfileId, Func<ProfileTaxCode, bool> filter)
        {
            // A profile id of zero or less returns an empty string without touching the database.
            // Otherwise the name of the first code that passes the filter is returned, or an empty
            // string when none does.
            return taxProfileId > 0
                ? GetTaxCodesByTaxProfileId(taxProfileId).ProfileTaxCodes.
                                FirstOrDefault(filter)?.TaxCodeName ??
                    string.Empty
                : string.Empty;
        }

        /// <summary>
        /// Gets taxcodename by id
        /// </summary>
        /// <param name="taxProfileId">taxprofileid</param>
        /// <param name="taxCodeId">taxCodeId</param>
        /// <returns>string</returns>
        public static string GetTaxCodeNameByProfileId(int taxProfileId, int taxCodeId)
        {
            // Convert.ToInt32 on an int returns the same value, so this is a plain equality test
            // on TaxCodeId.
            return GetTaxCodeNameByProfileId(taxProfileId, x => x.TaxCodeId == Convert.ToInt32(taxCodeId));
        }

        /// <summary>
        /// Gets default taxcodename
        /// </summary>
        /// <param name="taxProfileId">taxprofileid</param>
        /// <returns>string</returns>
        public static string GetDefaultTaxCodeNameByProfileId(int taxProfileId)
        {
            // Because the filter accepts every code, the default is whichever code the unordered
            // ProfileTaxCodes query returns first.
            return GetTaxCodeNameByProfileId(taxProfileId, x => true);
        }
    }
}

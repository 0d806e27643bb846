/*
 * Stores tax profiles in the local TaxProfiles table and reads them back in one of two shapes,
 * chosen by CountryHelper.CurrentCountry. For CA, profiles carry tax location, PST/GST numbers and
 * a primary flag. For other countries, they carry a name, a rate and a ledger account, joined from
 * LedgerAccounts. The read methods take the shared Locker and swallow any exception, so callers
 * get partial or empty results rather than errors. SaveTaxProfiles treats the incoming list as the
 * full set: it inserts each row, then deletes every other row except Id 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Both country shapes share one table, so each row has CA columns (tax numbers, location,
    /// IsPrimary) and non-CA columns (LedgerAccountsId, Rate), and a read fills only one group.
    /// </summary>
    public class TaxProfileDataAccess : DataAccessComponent
    {
        public override string CreateTableQuery => string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} INTEGER, {4} DECIMAL ,{5} VARCHAR, {6} BOOLEAN, {7} VARCHAR, {8} BOOLEAN, {9} INTEGER, {10} BOOLEAN, {11} VARCHAR)",
            "TaxProfiles", "Id", "Name", "LedgerAccountsId", "Rate", "ProvincialTaxNumber", "CollectPST", "FederalTaxNumber", "CollectGST", "TaxLocationId", "IsPrimary", "TaxLocationName");

        /// <summary>
        /// Ascending index on Id, the primary key column.
        /// </summary>
        public override string CreateTableIndex => string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "TaxProfilesIndex", "TaxProfiles", "Id");

		/// <summary>
		/// Save the diff synced tax profile
		/// </summary>
		public static void SaveTaxProfilesDiffSync(IReadOnlyList<TaxProfiles> taxProfilesList, DateTime lastSyncDateTime)
		{
			// Save the data to database
			SaveTaxProfiles(taxProfilesList);
			// Save the last sync date time
			SaveLastSync((int)ModelEntityEnum.TaxProfiles, lastSyncDateTime);
		}

        /// <summary>
        /// Returns every profile, sorted for display, in the current country's shape; an empty or
        /// partly filled list comes back if a query throws.
        /// </summary>
        public static IReadOnlyList<TaxProfiles> GetTaxProfiles()
        {
            var ret = new List<TaxProfiles>();

            lock (Locker)
            {
                try
                {
                    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
						string query = string.Empty;
						// The CA branch returns from inside the lock with its own ordering, so the
						// Id 0 reordering at the end of the method only runs for other countries
						// or after an exception.
						if(CountryHelper.CurrentCountry == CountryEnum.CA)
						{
							// Derived table TCD holds one ProfileTaxCodes row per ProfileId, from
							// rows whose TaxCodeId is not 1, to supply TaxCodeName. Because of the
							// inner JOIN, a profile with no such tax code row is left out.
							query = string.Format(
								"SELECT TP.{0}, TP.{1}, TP.{2}, TP.{3}, TP.{4} ,TP.{5}, TP.{6} , TP.{7}, TP.{8}, TCD.{9}  " +
								"FROM (SELECT * FROM (SELECT * FROM {11} WHERE {12} !=1 ORDER BY {0}  DESC) AS B1 GROUP BY {13} ) AS TCD " +
								"JOIN {10} AS TP ON TCD.{13} =TP.{0} ",
								"Id", "Name", "ProvincialTaxNumber", "CollectPST", "FederalTaxNumber", "CollectGST", "TaxLocationId", "IsPrimary", "TaxLocationName",
								"TaxCodeName", "TaxProfiles", "ProfileTaxCodes", "TaxCodeId", "ProfileId");
							
							command.CommandText = query;
							var reader = command.ExecuteReader();
							while (reader.Read())
							{
								var taxProfile = new TaxProfiles
								{
									Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
									LedgerAccount = new LedgerAccount(),
									ProvincialTaxNumber = DataAccessHelper.CheckDbNullString(reader["ProvincialTaxNumber"]),
									CollectPST = DataAccessHelper.CheckDbNullBool(reader["CollectPST"]),
									FederalTaxNumber = DataAccessHelper.CheckDbNullString(reader["FederalTaxNumber"]),
									CollectGST = DataAccessHelper.CheckDbNullBool(reader["CollectGST"]),
									Primary = DataAccessHelper.CheckDbNullBool(reader["IsPrimary"]),
									TaxLocation = new TaxLocations
									{
										Id = DataAccessHelper.CheckDbNullInt(reader["TaxLocationId"]),
										Name = DataAccessHelper.CheckDbNullString(reader["TaxLocationName"])
									},
									TaxCodeName = DataAccessHelper.CheckDbNullString(reader["TaxCodeName"])
								};
								// Primary profiles get the localized default label appended to the
								// location name, and this happens before the sort, so the label is
								// part of the sort key.
								if (taxProfile.Primary)
								{
									taxProfile.TaxLocation.Name = taxProfile.TaxLocation.Name + Catalog.GetString("TaxProfile_List_Default_label");
								}
								ret.Add(taxProfile);
							}
							// Drops the first Id 0 row in the CA list; if there is none,
							// Remove(null) finds nothing and the list is unchanged.
							ret.Remove(ret.FirstOrDefault(x => x.Id == 0));
							return ret.OrderBy(x => x.TaxLocation.Name).ToList();
						}

						// LEFT JOIN keeps profiles whose LedgerAccountsId matches no ledger
						// account; LedgerAccountName then comes back as DB null and goes through
						// CheckDbNullString.
						query = string.Format("Select TF.{0}, TF.{1}, TF.{2}, LA.Name as  {3}, {4}  from {5} TF LEFT Join {6} LA on TF.{7} = LA.{0}", 
							"Id", "Name", "LedgerAccountsId", "LedgerAccountName", "Rate", "TaxProfiles", "LedgerAccounts", "LedgerAccountsId");

					    command.CommandText = query;

                        var profileReader = command.ExecuteReader();

                        while (profileReader.Read())
						{
							var taxProfile = new TaxProfiles();
							taxProfile.Id = DataAccessHelper.CheckDbNullInt(profileReader["Id"]);
							taxProfile.Name = DataAccessHelper.CheckDbNullString(profileReader["Name"]);
							taxProfile.LedgerAccount = new LedgerAccount();
							taxProfile.LedgerAccount.Id = DataAccessHelper.CheckDbNullInt(profileReader["LedgerAccountsId"]);
							taxProfile.LedgerAccount.Name = DataAccessHelper.CheckDbNullString(profileReader["LedgerAccountName"]);
							taxProfile.Rate = DataAccessHelper.CheckDbNullDecimal(profileReader["Rate"]);
							// Names longer than 7 characters are cut to 7 plus "..". For example,
							// Name "Standard Rate" with Rate 20 gives "Standar.. (20)%", and "VAT"
							// with 5 gives "VAT (5)%".
							taxProfile.FormatTaxProfile = string.Format("{0} ({1})%", taxProfile.Name.Length > 7 ? taxProfile.Name.Substring(0, 7) + ".." : taxProfile.Name, taxProfile.Rate);
							taxProfile.FormatToPercentage = string.Format("{0}%", taxProfile.Rate);
							ret.Add(taxProfile);
						}
                    }
                }
                catch (Exception) { }
            }

			// Moves the Id 0 profile to the front and sorts the rest by Name. If no Id 0 row was
			// read, FirstOrDefault yields null, and that null is what gets inserted at index 0.
			var defaultProfile = ret.FirstOrDefault(x => x.Id == 0);
	        ret.Remove(defaultProfile);
	        ret = ret.OrderBy(x => x.Name).ToList();
	        ret.Insert(0, defaultProfile);
	        return ret;
        }

	    /// <summary>
	    /// Reads one profile by primary key in the current country's shape. When nothing matches or
	    /// a query throws, it returns a new, unfilled TaxProfiles instead of null.
	    /// </summary>
	    public static TaxProfiles GetTaxProfiles(int id)
	    {
			var taxProfile = new TaxProfiles();

		    lock (Locker)
		    {
			    try
			    {
				    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
				    {
						string query = string.Empty;
						if(CountryHelper.CurrentCountry == CountryEnum.CA)
						{
							// The int id is formatted straight into the WHERE clause.
							query =
								string.Format(
									"Select {0}, {1}, {2}, {3}, {4} ,{5}, {6} , {7} , {8} from {9} Where {0} = {10} ",
									"Id", "Name", "ProvincialTaxNumber", "CollectPST", "FederalTaxNumber",
									"CollectGST", "TaxLocationId", "IsPrimary", "TaxLocationName", "TaxProfiles", id);

							command.CommandText = query;
							var reader = command.ExecuteReader();

							while (reader.Read())
							{
								taxProfile.Id = DataAccessHelper.CheckDbNullInt(reader["Id"]);
								taxProfile.LedgerAccount = new LedgerAccount();
								taxProfile.ProvincialTaxNumber = DataAccessHelper.CheckDbNullString(reader["ProvincialTaxNumber"]);
								taxProfile.CollectPST = DataAccessHelper.CheckDbNullBool(reader["CollectPST"]);
								taxProfile.FederalTaxNumber = DataAccessHelper.CheckDbNullString(reader["FederalTaxNumber"]);
								taxProfile.CollectGST = DataAccessHelper.CheckDbNullBool(reader["CollectGST"]);
								taxProfile.TaxLocation = new TaxLocations();
								taxProfile.TaxLocation.Id = DataAccessHelper.CheckDbNullInt(reader["TaxLocationId"]);
								taxProfile.TaxLocation.Name =DataAccessHelper.CheckDbNullString(reader["TaxLocationName"]);
								taxProfile.Primary = DataAccessHelper.CheckDbNullBool(reader["IsPrimary"]);
								// Unlike the list query, the CA tax code name here comes from
								// TaxCodeDataAccess, which is called while Locker is still held.
								taxProfile.TaxCodeName = TaxCodeDataAccess.GetDefaultTaxCodeNameByProfileId(taxProfile.Id);
							}
						}else
						{
							query =
								string.Format(
									"Select TF.{0}, TF.{1}, TF.{2}, LA.Name as  {3}, {4}  from {5} TF LEFT Join {6} LA on TF.{7} = LA.{0} Where TF.{0} = {8}",
									"Id", "Name", "LedgerAccountsId", "LedgerAccountName", "Rate", "TaxProfiles", "LedgerAccounts", "LedgerAccountsId", id);

							command.CommandText = query;
							var reader = command.ExecuteReader();

							while (reader.Read())
							{
								taxProfile.Id = DataAccessHelper.CheckDbNullInt(reader["Id"]);
								taxProfile.Name = DataAccessHelper.CheckDbNullString(reader["Name"]);
								taxProfile.LedgerAccount = new LedgerAccount();
								taxProfile.LedgerAccount.Id = DataAccessHelper.CheckDbNullInt(reader["LedgerAccountsId"]);
								taxProfile.LedgerAccount.Name = DataAccessHelper.CheckDbNullString(reader["LedgerAccountName"]);
								taxProfile.Rate = DataAccessHelper.CheckDbNullDecimal(reader["Rate"]);
								// Same 7-character truncation and percent formatting as the list
								// read, so both reads produce matching display strings.
								taxProfile.FormatTaxProfile = string.Format("{0} ({1})%", taxProfile.Name.Length > 7 ? taxProfile.Name.Substring(0, 7) + ".." : taxProfile.Name, taxProfile.Rate);
								taxProfile.FormatToPercentage = string.Format("{0}%", taxProfile.Rate);
							}
						}
				    }
			    }
			    catch (Exception) { }
		    }

		    return taxProfile;
	    }

        /// <summary>
        /// Writes all columns of both country shapes through ParameterizedSqlBuilder. A null
        /// LedgerAccount or TaxLocation is stored as id 0, with an empty location name.
        /// </summary>
        private static void SaveOneTaxProfile(TaxProfiles taxProfiles)
        {
            var insert = new ParameterizedSqlBuilder("TaxProfiles")
                .Add("Id", taxProfiles.Id)
                .Add("Name", taxProfiles.Name)
                .Add("LedgerAccountsId", taxProfiles.LedgerAccount == null ? 0 : taxProfiles.LedgerAccount.Id)
                .Add("Rate", taxProfiles.Rate)
                .Add("ProvincialTaxNumber", taxProfiles.ProvincialTaxNumber)
                .Add("CollectPST", DataAccessHelper.GetBoolean(taxProfiles.CollectPST))
                .Add("FederalTaxNumber", taxProfiles.FederalTaxNumber)
                .Add("CollectGST", DataAccessHelper.GetBoolean(taxProfiles.CollectGST))
                .Add("TaxLocationId", taxProfiles.TaxLocation == null ? 0 : taxProfiles.TaxLocation.Id)
                .Add("IsPrimary", DataAccessHelper.GetBoolean(taxProfiles.Primary))
                .Add("TaxLocationName", taxProfiles.TaxLocation == null ? string.Empty : taxProfiles.TaxLocation.Name)
                .GetInsertSql();

            PerformNonQuery(insert);
        }

	    /// <summary>
	    /// Saves one profile; a null argument does nothing. GST settings are then copied to every
	    /// row.
	    /// </summary>
	    public static void SaveTaxProfile(TaxProfiles taxProfiles)
	    {
		    if (taxProfiles != null)
		    {
				// Clearing IsPrimary on all rows before the insert means the profile being saved
				// is the only primary one afterward.
				if (taxProfiles.Primary)
				{
					var query = string.Format("UPDATE {0} SET {1} = 0", "TaxProfiles", "IsPrimary");
					PerformNonQuery(query);
				}

			    SaveOneTaxProfile(taxProfiles);

			    try
			    {
				    using (var command = VelbeLixDatabase.DbConnection.CreateCommand())
				    {
					    // This UPDATE has no WHERE clause, so CollectGST and FederalTaxNumber of
					    // this profile overwrite those columns on every profile. GST registration
					    // is kept identical across all rows.
					    var query = string.Format("UPDATE {0} SET  {1} = @{1} , {2} = @{2} ", 
							"TaxProfiles", "CollectGST", "FederalTaxNumber");
					    command.CommandText = query;
						command.Parameters.Add(AddParameter("CollectGST", DbType.Boolean,DataAccessHelper.GetBoolean(taxProfiles.CollectGST)));
						command.Parameters.Add(AddParameter("FederalTaxNumber", DbType.String, taxProfiles.FederalTaxNumber));
						command.ExecuteNonQuery();
				    }
			    }
				catch (Exception e)
				{
					throw e;
				}
		    }
	    }

        /// <summary>
        /// Makes the table mirror the given list; a null list leaves the table unchanged. Any
        /// exception from the inserts or the delete is not caught here.
        /// </summary>
        public static void SaveTaxProfiles(IReadOnlyList<TaxProfiles> taxProfilesList)
        {
            if (taxProfilesList != null)
            {
                taxProfilesList.ToList().ForEach(SaveOneTaxProfile);

                var ids = taxProfilesList.Select(x => x.Id.ToString(CultureInfo.InvariantCulture)).ToList();
                // Id 0 is always kept. For ids 3 and 5 the statement is "DELETE FROM TaxProfiles
                // WHERE Id NOT IN (3,5,0)". An empty list leaves only "0", so every row except Id
                // 0 is deleted.
                ids.Add("0"); // Add the Website defined Default Tax Profile Id

                // Aggregate has no seed, which works because ids always holds at least the "0"
                // entry.
                var idsStr = ids.Aggregate((a, b) => a + "," + b); //Convert to csv string
                var delete = string.Format("DELETE FROM {0} WHERE {1} NOT IN ({2})", "TaxProfiles", "Id", idsStr);
                PerformNonQuery(delete);
            }
        }

        public static void DeleteTaxProfile(int id)
        {
            DeleteById("TaxProfiles", id);
        }

        /// <summary>
        /// Returns the first row flagged IsPrimary, read in the CA shape, with the default label
        /// appended to the location name as in the CA list. Name and Rate are not mapped. An empty
        /// TaxProfiles is passed to PerformLastQuery as its last argument.
        /// </summary>
        public static TaxProfiles GetDefaultTaxProfiles()
        {
            var query = string.Format("Select  {0}, {1}, {2}, {3}, {4} ,{5}, {6} , {7} , {8} from {9} Where {7} = 1 LIMIT 1 ", "Id", "Name", "ProvincialTaxNumber", "CollectPST", "FederalTaxNumber",
                                        "CollectGST", "TaxLocationId", "IsPrimary", "TaxLocationName", "TaxProfiles");

            return PerformLastQuery(query, reader => new TaxProfiles
            {
                Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
                LedgerAccount = new LedgerAccount(),
                ProvincialTaxNumber = DataAccessHelper.CheckDbNullString(reader["ProvincialTaxNumber"]),
                CollectPST = DataAccessHelper.CheckDbNullBool(reader["CollectPST"]),
                FederalTaxNumber = DataAccessHelper.CheckDbNullString(reader["FederalTaxNumber"]),
                CollectGST = DataAccessHelper.CheckDbNullBool(reader["CollectGST"]),
                TaxLocation = new TaxLocations
                {
                    Id = DataAccessHelper.CheckDbNullInt(reader["TaxLocationId"]),
                    Name = DataAccessHelper.CheckDbNullString(reader["TaxLocationName"]) + Catalog.GetString("TaxProfile_List_Default_label")
                },
                Primary = DataAccessHelper.CheckDbNullBool(reader["IsPrimary"])
            }, new TaxProfiles());
        }
	}
}

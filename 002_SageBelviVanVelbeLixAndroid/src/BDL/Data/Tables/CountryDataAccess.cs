/*
 * Maps the Country table (integer Id, text Code and Name) and builds it with an index on Id. A
 * synced list is saved as one batch of parameterized inserts, after which the sync time for the
 * Country entity is recorded. GetCountry reads every row back, with no ordering applied.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
	public class CountryDataAccess : DataAccessComponent
	{
	    public override string CreateTableQuery
	    {
			get
			{
				return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR)",
					"Country", "Id", "Code", "Name");
			}
		}

		public override string CreateTableIndex
		{
			get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "CountryIndex", "Country", "Id"); }
		}

		public static void SaveCountryDataSync(IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.Country> countryList, System.DateTime lastSyncDateTime)
		{
			SaveCountry(countryList);
			SaveLastSync((int)Support.Common.ModelEntityEnum.Country, lastSyncDateTime);
		}

		private static void SaveCountry(IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.Country> countryList)
		{
			// The list is used without a null check, and an empty list only produces the warning
			// in PerformNonQuery. All inserts share one transaction, so a failure on any row
			// throws before the commit, and the sync time is then not saved.
			PerformNonQuery(countryList.Select(country => new ParameterizedSqlBuilder("Country")
				.Add("Id", country.Id)
				.Add("Code", country.Code)
				.Add("Name", country.Name)
				.GetInsertSql())
				.ToArray());
		}

		public static IReadOnlyList<Sage.BelviVan.VelbeLix.BDL.Model.Country> GetCountry()
		{
			var sql = Sql(Select("Id", "Code", "Name"), From("Country"));
			return PerformQuery(sql, reader => new Sage.BelviVan.VelbeLix.BDL.Model.Country
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
				Code = DataAccessHelper.CheckDbNullString(reader["Code"]),
				Name = DataAccessHelper.CheckDbNullString(reader["Name"])
			});
		}
	}
}

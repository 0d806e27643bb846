/*
 * Maps the ContactTypes table, which has an integer Id and a text Name, and builds it with an
 * index on Id. A synced list is saved as one batch of parameterized inserts, and then the sync
 * time is recorded in a second transaction. Reads return the rows ordered by Id with each name in
 * upper case. In the Canadian configuration, the row with Id 5 is moved to the end.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
	public class ContactTypeDataAccess : DataAccessComponent
	{
		public override string CreateTableQuery
		{
		    get
		    {
				return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)", "ContactTypes", "Id", "Name");
			}
		}

		public override string CreateTableIndex
		{
			get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "ContactTypesIndex", "ContactTypes", "Id"); }
		}

		public static void SaveContactTypeDataSync(IReadOnlyList<ContactTypes> contactTypeList, System.DateTime lastSyncDateTime)
		{
			SaveContactType_US(contactTypeList);
			SaveLastSync((int) ModelEntityEnum.ContactTypes, lastSyncDateTime);
		}

		private static void SaveContactType_US(IReadOnlyList<ContactTypes> contactTypeList)
		{
			// A null list skips the insert entirely, but SaveContactTypeDataSync still records the
			// sync time. An empty list reaches PerformNonQuery, which only logs a warning.
			if (contactTypeList != null)
			{
				PerformNonQuery(
					contactTypeList.Select(
						contactType =>
							new ParameterizedSqlBuilder("ContactTypes").Add("Id", contactType.Id)
								.Add("Name", contactType.Name)
								.GetInsertSql())
						.ToArray());
			}
		}

		public static IReadOnlyList<ContactTypes> GetContactType()
		{
			var sql = Sql(Select("Id", "Name"), From("ContactTypes"), OrderBy("Id"));

			var contactTypes = PerformQuery(sql,
				reader => new ContactTypes
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
					Name = DataAccessHelper.CheckDbNullString(reader["Name"]).ToUpper()
				});

			// Rows 1 to 6 come back in the order 1, 2, 3, 4, 6, 5. Every row with Id 5 is removed
			// and only the first one is appended, so any further Id 5 rows are dropped.
			if (contactTypes.Count > 0 && CountryHelper.CurrentCountry == CountryEnum.CA)
			{
				var newList = contactTypes.Where(x => x.Id != 5 || x.Id == null).ToList();
				var lastContactType = contactTypes.FirstOrDefault(x => x.Id == 5 && x.Id != null);
				if (lastContactType != null)
				{
					newList.Add(lastContactType);
				}
				contactTypes = newList.ToList();
			}
			return contactTypes;
		}
	}
}

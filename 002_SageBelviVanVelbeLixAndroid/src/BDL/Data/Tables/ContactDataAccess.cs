/*
 * Stores contacts and their main and delivery addresses in a local SQLite database and reads them
 * back, using the Mono.Data.Sqlcipher provider. Incoming contact lists go through SaveContact,
 * which drops deleted or voided entries. For each remaining contact it builds one parameterized
 * insert for the Contact row and up to two for Address rows, then runs them together;
 * SaveContactDataSync then records the sync time. Reads use GetContactBaseSql, which left-joins
 * both addresses, their countries and the contact type under prefixed column aliases; GetContact
 * and GetContactBycontactTypeId map those aliases back onto Contact objects. Several stored
 * columns depend on CountryHelper.CurrentCountry, so the same input is stored differently per
 * country.
 */
using Mono.Data.Sqlcipher;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Static data access for the Contact table. It overrides the schema properties of
    /// DataAccessComponent and uses that class's static helpers to build and run SQL.
    /// </summary>
    public class ContactDataAccess : DataAccessComponent
    {
		/// <summary>
		/// Raised by SaveContact(list) before the list is checked, with the list as sender and null
		/// event args, so subscribers are notified even for a null or empty batch. It is a public
		/// static field, so any code can replace its subscribers.
		/// </summary>
		public static EventHandler<EventArgs> ContactListEvent;
		public static EventHandler<EventArgs> ContactGetListEventHandler;
		public static EventHandler<EventArgs> ContactEditEventHandler;

		#region Create Scripts

		/// <summary>
		/// Table name and column names are filled in by position: placeholder {15} is the table
		/// name "Contact", so the column list uses {0} to {14} and then jumps to {16} to {24}. For
		/// example, {9} is MainAddressId, which the first foreign key ties to Address(Id).
		/// </summary>
		public override string CreateTableQuery
		{
			get
			{
				// The three foreign keys link MainAddressId ({9}) and DeliveryAddressId ({10}) to
				// Address(Id) and ContactTypeId ({11}) to ContactTypes(Id). Any new column must
				// get a new placeholder number and a matching argument appended at the end, or the
				// indexes shift.
				return string.Format(
					 "Create table if not exists {15} ({0} INTEGER PRIMARY KEY, {1} VARCHAR, {2} VARCHAR, {3} VARCHAR, {4} VARCHAR, {5} VARCHAR, {6} VARCHAR, {7} VARCHAR, {8} VARCHAR, {9} INTEGER, {10} INTEGER, {11} INTEGER, {12} INTEGER, {13} VARCHAR, {14} VARCHAR, {16} VARCHAR, {17} BOOLEAN,{18} BOOLEAN, {19} BOOLEAN, {20} INTEGER, {21} VARCHAR,  {22} INTEGER, {23} BOOLEAN, {24} BOOLEAN, FOREIGN KEY({9}) REFERENCES Address({0}), FOREIGN KEY({10}) REFERENCES Address({0}), FOREIGN KEY({11}) REFERENCES ContactTypes({0}) )",
					 "Id",
					 "Name",
					 "CompanyName",
					 "NameAndCompanyName",
					 "Email",
					 "Telephone",
					 "Mobile",
					 "Notes",
					 "TaxReference",
					 "MainAddressId",
					 "DeliveryAddressId",
					 "ContactTypeId",
					 "TaxProfileId",
					 "FirstName",
					 "LastName",
					 "Contact",
					 "TaxAuthNumber",
					 "IsTaxEligible",
					 "IsEquivalenceBilledSurcharge",
					 "IsCashCriteria",
					 "TaxationTypeId",
					 "TaxNumber",
					 "TaxRateId",
					 "IsTypeChangeable",
					 "IsEditable");
			}
		}

		/// <summary>
		/// Index script run alongside the table script; it indexes Contact by Id in ascending order
		/// under the name ContactIndex.
		/// </summary>
		public override string CreateTableIndex
		{
			get
			{
				// The index, table and column names are wrapped in single quotes; SQLite accepts
				// these as identifiers in this position.
				return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)",
					 "ContactIndex", "Contact", "Id");
			}
		}
		#endregion

		/// <summary>
		/// Save a list of contacts synchronously
		/// </summary>
		/// <param name="contactList">list of contacts</param>
		/// <param name="lastSyncDateTime">last sync date/time</param>
		public static void SaveContactDataSync(IReadOnlyList<Contact> contactList, DateTime lastSyncDateTime)
		{
            // Contacts are written before the sync time, so if saving throws, the last-sync mark
            // for the Contact entity is not advanced. The mark is still written when every contact
            // in the list was skipped as deleted or voided.
            SaveContact(contactList);
			SaveLastSync((int)ModelEntityEnum.Contact, lastSyncDateTime);
		}

		/// <summary>
		/// Save a list of contacts, skipping deleted and voided ones
		/// </summary>
		/// <param name="contactList">list of contacts</param>
		internal static void SaveContact(IReadOnlyList<Contact> contactList)
		{
			// The event fires before the null and empty check, so it also reports batches that are
			// then ignored.
			if (ContactListEvent != null)
			{
				ContactListEvent(contactList, null);
			}
			// A null or empty list ends here after the event; nothing is written and nothing is
			// removed.
			if (contactList == null || contactList.Count <= 0)
			{
				return;
			}

			// Only contacts with an empty DeletedAt and Voided false are kept. Skipped contacts
			// are just not written by this path; their existing rows are left untouched here.
			IEnumerable<Contact> enumerable = contactList.Where(x => string.IsNullOrEmpty(x.DeletedAt) && !x.Voided);
			// The method group resolves to the single-contact overload, so each contact runs its
			// own PerformNonQuery batch rather than one batch for the whole list.
			enumerable.ToList().ForEach(SaveContact);
		}

		/// <summary>
		/// Returns the VAT identifier, or an empty string when there is no VAT number, so the
		/// TaxNumber column gets text instead of a null value.
		/// </summary>
		private static string GetTaxNumber(VatNumber vatNumber)
		{
			return vatNumber != null ? vatNumber.Identifier : string.Empty;
		}

		/// <summary>
		/// Yields 0 when either the VAT number or its identifier type is missing; otherwise the
		/// type's Id is passed through GetZeroOrInteger before being stored as TaxationTypeId.
		/// </summary>
		private static int GetTaxationTypeId(VatNumber vatNumber)
		{
			return (vatNumber != null && vatNumber.IdentifierType != null) ? DataAccessHelper.GetZeroOrInteger(vatNumber.IdentifierType.Id) : 0;
		}

		/// <summary>
		/// Save a contact with its main and delivery addresses
		/// </summary>
		/// <param name="contact">contact</param>
		public static void SaveContact(Contact contact)
		{
			// Contacts without an Id (0) are ignored, because Id is the table's primary key and
			// the value every other read uses.
			if (contact == null || contact.Id == 0)
			{
				return;
			}

			// These two assignments replace missing ContactType and TaxRate with empty objects on
			// the caller's contact. The later contact.TaxRate.Id read then does not dereference
			// null, and the instance passed in keeps the placeholders.
			contact.ContactType = contact.ContactType ?? new ContactTypes();
            contact.TaxRate = contact.TaxRate ?? new TaxRate();

			// Column values depend on the current country. CompanyName comes from CompanyName in
			// the US and from Company elsewhere. TaxReference comes from TaxNumber in DE and from
			// TaxReference elsewhere. TaxNumber comes from contact.TaxNumber in FR and from the
			// VAT identifier elsewhere. For example, a DE contact with TaxNumber "X" and
			// TaxReference "Y" stores "X" as TaxReference.
			ParameterizedSql contactSql =
				 new ParameterizedSqlBuilder("Contact")
						.Add("Id", contact.Id)
						.Add("Name", contact.Name)
                        .Add("CompanyName", CountryHelper.CurrentCountry == CountryEnum.US ? contact.CompanyName : contact.Company)
						.Add("NameAndCompanyName", contact.NameAndCompanyName)
						.Add("Email", contact.Email)
						.Add("Telephone", contact.Telephone)
						.Add("Mobile", contact.Mobile)
						.Add("Notes", contact.Notes)
						.Add("TaxReference", CountryHelper.CurrentCountry == CountryEnum.DE ? contact.TaxNumber : contact.TaxReference)
						.Add("MainAddressId", contact.MainAddress == null ? 0 : DataAccessHelper.GetZeroOrInteger(contact.MainAddress.Id))
						.Add("DeliveryAddressId", contact.DeliveryAddress == null ? 0 : DataAccessHelper.GetZeroOrInteger(contact.DeliveryAddress.Id))
						.Add("ContactTypeId", GetContactTypeIdByLocale(contact))
						.Add("TaxProfileId", contact.TaxProfileUs == null ? 0 : DataAccessHelper.GetZeroOrInteger(contact.TaxProfileUs.Id))
						.Add("FirstName", contact.FirstName)
						.Add("LastName", contact.LastName)
						.Add("TaxAuthNumber", contact.TaxAuthNumber)
						.Add("IsTaxEligible", DataAccessHelper.GetBoolean(contact.IsTaxEligible))
						.Add("IsEquivalenceBilledSurcharge", DataAccessHelper.GetBoolean(contact.IsEquivalenceBilledSurcharge))
						.Add("IsCashCriteria", DataAccessHelper.GetBoolean(contact.IsCashCriteria))
						.Add("TaxationTypeId", GetTaxationTypeId(contact.VatNumber))
						.Add("TaxNumber", (CountryHelper.CurrentCountry == CountryEnum.FR ? contact.TaxNumber : GetTaxNumber(contact.VatNumber)))
                        .Add("TaxRateId", contact.TaxRate.Id)
                        .Add("IsTypeChangeable", contact.IsTypeChangeable ? 1 : 0)
                        .Add("IsEditable", contact.IsEditable)
						.GetInsertSql();

			// Builds the insert for one address, or returns null when the address is missing or
			// has a null Id. Empty Country and ViaType objects are assigned first so their Id,
			// Name and Symbol can be read without null checks. This also changes the caller's
			// address object.
			Func<Address, ParameterizedSql> addressInsert = addr =>
			{
				if (addr != null)
				{
					if (addr.Id != null)
					{
						addr.Country = addr.Country ?? new Country();
						addr.ViaType = addr.ViaType ?? new ViaType();

						// The Address column names written here, including the lowercase floor,
						// staircase, door and province, must match the names aliased in
						// GetContactBaseSql and read in GetContactForListBycontactTypeId.
						return
							 new ParameterizedSqlBuilder("Address")
								  .Add("Id", DataAccessHelper.GetZeroOrInteger(addr.Id))
								  .Add("Street1", addr.Street1)
								  .Add("Street2", addr.Street2)
								  .Add("Town", addr.Town)
								  .Add("County", addr.County)
								  .Add("Postcode", addr.Postcode)
								  .Add("CountryId", DataAccessHelper.GetZeroOrInteger(addr.Country.Id))
								  .Add("Line1", addr.Line1)
								  .Add("Line2", addr.Line2)
								  .Add("Line3", addr.Line3)
								  .Add("Line4", addr.Line4)
								  .Add("ViaTypeId", DataAccessHelper.GetZeroOrInteger(addr.ViaType.Id))
								  .Add("ViaTypeName", addr.ViaType.Name ?? string.Empty)
								  .Add("ViaTypeCode", addr.ViaType.Symbol ?? string.Empty)
								  .Add("StreetName", addr.ViaName)
								  .Add("StreetNumber", addr.ViaNumber)
								  .Add("floor", addr.Floor)
								  .Add("staircase", addr.Staircase)
								  .Add("door", addr.Door)
								  .Add("City", addr.City)
								  .Add("province", addr.Province)
								  .GetInsertSql();
					}
				}
				// A null result means "no address statement"; it is filtered out before execution
				// instead of producing an empty insert.
				return null;
			};

			// Both addresses share the same builder, so a contact whose main and delivery address
			// have the same Id produces two inserts for that Address row.
			ParameterizedSql mainAddressSql = addressInsert(contact.MainAddress);
			ParameterizedSql deliveryAddressSql = addressInsert(contact.DeliveryAddress);

			#region DataAccessComponent.PerformNonQuery


			// The contact insert comes first, followed by whichever address inserts are not null.
			// For example, a contact with a main address but no delivery address yields two
			// statements.
			ParameterizedSql[] parameterizedSqls = DataAccessComponent.ArrayOf(contactSql, mainAddressSql, deliveryAddressSql)
							 .Where(sql => sql != null)
							 .ToArray();

			DataAccessComponent.PerformNonQuery(parameterizedSqls);


			#endregion
		}

		/// <summary>
		/// Builds the shared SELECT for detailed reads: Contact, two joins to Address, two joins to
		/// Country, and one join to ContactTypes. The Address and Country tables appear twice, so
		/// their columns are renamed with Main or Delivery prefixes, and the readers look the
		/// values up by these aliased names.
		/// </summary>
		private static string GetContactBaseSql()
		{
			// Columns read unchanged from Contact; the readers access them by these names.
			// ContactTypeId is not listed here because it comes from the ContactTypes join alias
			// below.
			string[] contactFields =
				 new[]
            {
                  "Id",
                  "Name",
                  "CompanyName",
                  "NameAndCompanyName",
                  "Email",
                  "Telephone",
                  "Mobile",
                  "Notes",
                  "TaxReference",
                  "MainAddressId",
                  "TaxRateId",
                  "IsTypeChangeable",
						"IsEditable",
                  "DeliveryAddressId",
						"TaxProfileId",
						"FirstName",
						"LastName",
						"TaxAuthNumber",
						"IsTaxEligible",
						"IsEquivalenceBilledSurcharge",
						"IsCashCriteria",
						"TaxationTypeId",
						"TaxNumber"
            };

			// Every main-address column gets a Main prefix, for example Street1 becomes
			// MainStreet1, so it cannot collide with the same Address column selected for the
			// delivery address.
			string[] mainAddressFields = new[]
				{
					DataAccessComponent.As("Street1", "MainStreet1"),
					DataAccessComponent.As("Street2", "MainStreet2"),
					DataAccessComponent.As("Town", "MainTown"),
					DataAccessComponent.As("County", "MainCounty"),
					DataAccessComponent.As("Postcode", "MainPostcode"),
					DataAccessComponent.As("Line1", "MainLine1"),
					DataAccessComponent.As("Line2", "MainLine2"),
					DataAccessComponent.As("Line3", "MainLine3"),
					DataAccessComponent.As("Line4", "MainLine4"),
					DataAccessComponent.As("CountryId", "MainCountryId"),
					DataAccessComponent.As("ViaTypeId", "MainViaTypeId"),
					DataAccessComponent.As("ViaTypeName", "MainViaTypeName"),
					DataAccessComponent.As("ViaTypeCode", "MainViaTypeCode"),
					DataAccessComponent.As("StreetName", "MainStreetName"),
					DataAccessComponent.As("StreetNumber", "MainStreetNumber"),
					DataAccessComponent.As("floor", "MainFloor"),
					DataAccessComponent.As("staircase", "MainStaircase"),
					DataAccessComponent.As("door", "MainDoor"),
					DataAccessComponent.As("City", "MainCity"),
					DataAccessComponent.As("province", "MainProvince")
				};

			// Same columns as the main address, prefixed with Delivery instead; the two lists must
			// stay in step with the two Address blocks in the readers.
			string[] deliveryAddressFields = new[]
				{
					DataAccessComponent.As("Street1", "DeliveryStreet1"),
					DataAccessComponent.As("Street2", "DeliveryStreet2"),
					DataAccessComponent.As("Town", "DeliveryTown"),
					DataAccessComponent.As("County", "DeliveryCounty"),
					DataAccessComponent.As("Postcode", "DeliveryPostcode"),
					DataAccessComponent.As("Line1", "DeliveryLine1"),
					DataAccessComponent.As("Line2", "DeliveryLine2"),
					DataAccessComponent.As("Line3", "DeliveryLine3"),
					DataAccessComponent.As("Line4", "DeliveryLine4"),
					DataAccessComponent.As("CountryId", "DeliveryCountryId"),
					DataAccessComponent.As("ViaTypeId", "DeliveryViaTypeId"),
					DataAccessComponent.As("ViaTypeName", "DeliveryViaTypeName"),
					DataAccessComponent.As("ViaTypeCode", "DeliveryViaTypeCode"),
					DataAccessComponent.As("StreetName", "DeliveryStreetName"),
					DataAccessComponent.As("StreetNumber", "DeliveryStreetNumber"),
					DataAccessComponent.As("floor", "DeliveryFloor"),
					DataAccessComponent.As("staircase", "DeliveryStaircase"),
					DataAccessComponent.As("door", "DeliveryDoor"),
					DataAccessComponent.As("City", "DeliveryCity"),
					DataAccessComponent.As("province", "DeliveryProvince")
				};

			// The joined ContactTypes Id is exposed as ContactTypeId, so readers get the type id
			// from the joined row, not from the Contact column of the same name.
			string[] contactTypeFields = new[] { DataAccessComponent.As("Id", "ContactTypeId"), DataAccessComponent.As("Name", "ContactTypeName") };
			string[] mainCountryFields =
				 new[]                     
						  { DataAccessComponent.As("Id", "MainCountryId"), DataAccessComponent.As("Name", "MainCountryName"), DataAccessComponent.As("Code", "MainCountryCode") };

			string[] deliveryCountryFields =
				 new[]
						  { DataAccessComponent.As("Id", "DeliveryCountryId"), DataAccessComponent.As("Name", "DeliveryCountryName"), DataAccessComponent.As("Code", "DeliveryCountryCode") };

			TableForSelect contactTable = new TableForSelect("Contact", contactFields);
			TableForSelect mainAddressTable = new TableForSelect("Address", mainAddressFields);
			TableForSelect mainCountryTable = new TableForSelect("Country", mainCountryFields);
			TableForSelect deliveryAddressTable = new TableForSelect("Address", deliveryAddressFields);
			TableForSelect deliveryCountryTable = new TableForSelect("Country", deliveryCountryFields);
			TableForSelect contactTypeTable = new TableForSelect("ContactTypes", contactTypeFields);

			string selectString = DataAccessComponent.Select(contactTable, mainAddressTable, mainCountryTable,
				 deliveryAddressTable, deliveryCountryTable, contactTypeTable);

			// All joins are LEFT JOINs, so a contact without addresses, countries or a type is
			// still returned, with null values in those columns. The country joins come after the
			// address joins because their ON clauses use the already joined address tables'
			// CountryId.
			string sql = DataAccessComponent.Sql(
             selectString,
             DataAccessComponent.From(contactTable),
				 DataAccessComponent.LeftJoin(mainAddressTable),
				 DataAccessComponent.On(contactTable, "MainAddressId", mainAddressTable, "Id"),
				 DataAccessComponent.LeftJoin(deliveryAddressTable),
				 DataAccessComponent.On(contactTable, "DeliveryAddressId", deliveryAddressTable, "Id"),
				 DataAccessComponent.LeftJoin(contactTypeTable),
				 DataAccessComponent.On(contactTable, "ContactTypeId", contactTypeTable, "Id"),
				 DataAccessComponent.LeftJoin(mainCountryTable),
				 DataAccessComponent.On(mainAddressTable, "CountryId", mainCountryTable, "Id"),
				 DataAccessComponent.LeftJoin(deliveryCountryTable),
				 DataAccessComponent.On(deliveryAddressTable, "CountryId", deliveryCountryTable, "Id")
			);
			return sql;
		}

		/// <summary>
		/// Retrieve contact details
		/// </summary>
		/// <returns></returns>
		public static Contact GetContact(int id)
		{
			// Appends a WHERE clause on Contact.Id to the shared select. The id is formatted into
			// the text as an int, not passed as a parameter.
			string sql = DataAccessComponent.Sql(
				GetContactBaseSql(),
				string.Format("WHERE {0}.Id = {1}", "Contact", id)
				);

			// Maps one joined row to a full Contact. Missing joined rows yield nulls, which the
			// CheckDbNull helpers turn into their default values, so MainAddress, DeliveryAddress
			// and ContactType objects are always created even when nothing was joined.
			Func<SqliteDataReader, Contact> readFunc = reader =>
			{
			// The VAT number is rebuilt from the stored TaxNumber and TaxationTypeId. Its
			// identifier type is fetched through IdentifierTypeDataAccess, which is one further
			// lookup per row. The contact type name is upper-cased here, unlike in
			// GetContactBycontactTypeId.
			Contact contact = new Contact
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
				Name = DataAccessHelper.CheckDbNullString(reader["Name"]),
				CompanyName = DataAccessHelper.CheckDbNullString(reader["CompanyName"]),
				NameAndCompanyName = DataAccessHelper.CheckDbNullString(reader["NameAndCompanyName"]),
				Email = DataAccessHelper.CheckDbNullString(reader["Email"]),
				Telephone = DataAccessHelper.CheckDbNullString(reader["Telephone"]),
				Mobile = DataAccessHelper.CheckDbNullString(reader["Mobile"]),
				Notes = DataAccessHelper.CheckDbNullString(reader["Notes"]),
				TaxReference = DataAccessHelper.CheckDbNullString(reader["TaxReference"]),
				FirstName = DataAccessHelper.CheckDbNullString(reader["FirstName"]),
				LastName = DataAccessHelper.CheckDbNullString(reader["LastName"]),
				TaxAuthNumber = DataAccessHelper.CheckDbNullString(reader["TaxAuthNumber"]),
				IsTaxEligible = DataAccessHelper.CheckDbNullBool(reader["IsTaxEligible"]),
				IsEquivalenceBilledSurcharge = DataAccessHelper.CheckDbNullBool(reader["IsEquivalenceBilledSurcharge"]),
				IsCashCriteria = DataAccessHelper.CheckDbNullBool(reader["IsCashCriteria"]),
				TaxationTypeId = DataAccessHelper.CheckDbNullInt(reader["TaxationTypeId"]),
				TaxNumber = DataAccessHelper.CheckDbNullString(reader["TaxNumber"]),
				
                VatNumber = new VatNumber
                {
                    Identifier = DataAccessHelper.CheckDbNullString(reader["TaxNumber"]),
                    IdentifierType = IdentifierTypeDataAccess.GetIdentifierType(DataAccessHelper.CheckDbNullInt(reader["TaxationTypeId"]))
                },

                IsTypeChangeable = DataAccessHelper.CheckDbNullBool(reader["IsTypeChangeable"]),
                IsEditable = DataAccessHelper.CheckDbNullableBool(reader["IsEditable"]),
                MainAddress = new Address
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["MainAddressId"]),
					Street1 = DataAccessHelper.CheckDbNullString(reader["MainStreet1"]),
					Street2 = DataAccessHelper.CheckDbNullString(reader["MainStreet2"]),
					Town = DataAccessHelper.CheckDbNullString(reader["MainTown"]),
					County = DataAccessHelper.CheckDbNullString(reader["MainCounty"]),
					Postcode = DataAccessHelper.CheckDbNullString(reader["MainPostcode"]),
					ViaType = new ViaType
					{
						Id = DataAccessHelper.CheckDbNullInt(reader["MainViaTypeId"]),
						Name = DataAccessHelper.CheckDbNullString(reader["MainViaTypeName"]),
						Symbol = DataAccessHelper.CheckDbNullString(reader["MainViaTypeCode"]),
					},
					ViaName = DataAccessHelper.CheckDbNullString(reader["MainStreetName"]),
					ViaNumber = DataAccessHelper.CheckDbNullString(reader["MainStreetNumber"]),
					Floor = DataAccessHelper.CheckDbNullString(reader["MainFloor"]),
					Staircase = DataAccessHelper.CheckDbNullString(reader["MainStaircase"]),
					Door = DataAccessHelper.CheckDbNullString(reader["MainDoor"]),
					City = DataAccessHelper.CheckDbNullString(reader["MainCity"]),
					Province = DataAccessHelper.CheckDbNullString(reader["MainProvince"]),
				},
				DeliveryAddress = new Address
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["DeliveryAddressId"]),
					Street1 = DataAccessHelper.CheckDbNullString(reader["DeliveryStreet1"]),
					Street2 = DataAccessHelper.CheckDbNullString(reader["DeliveryStreet2"]),
					Town = DataAccessHelper.CheckDbNullString(reader["DeliveryTown"]),
					County = DataAccessHelper.CheckDbNullString(reader["DeliveryCounty"]),
					Postcode = DataAccessHelper.CheckDbNullString(reader["DeliveryPostcode"]),
					ViaType = new ViaType
					{
						Id = DataAccessHelper.CheckDbNullInt(reader["DeliveryViaTypeId"]),
						Name = DataAccessHelper.CheckDbNullString(reader["DeliveryViaTypeName"]),
						Symbol = DataAccessHelper.CheckDbNullString(reader["DeliveryViaTypeCode"]),
					},
					ViaName = DataAccessHelper.CheckDbNullString(reader["DeliveryStreetName"]),
					ViaNumber = DataAccessHelper.CheckDbNullString(reader["DeliveryStreetNumber"]),
					Floor = DataAccessHelper.CheckDbNullString(reader["DeliveryFloor"]),
					Staircase = DataAccessHelper.CheckDbNullString(reader["DeliveryStaircase"]),
					Door = DataAccessHelper.CheckDbNullString(reader["DeliveryDoor"]),
					City = DataAccessHelper.CheckDbNullString(reader["DeliveryCity"]),
					Province = DataAccessHelper.CheckDbNullString(reader["DeliveryProvince"])
				},
				ContactType = new ContactTypes
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["ContactTypeId"]),
					Name = DataAccessHelper.CheckDbNullString(reader["ContactTypeName"]).ToUpper(),
				}
			};
			// Countries are set after the initializer because they hang off the address objects
			// just created. The Id uses the MainCountryId and DeliveryCountryId aliases.
			contact.MainAddress.Country = new Country
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["MainCountryId"]),
				Name = DataAccessHelper.CheckDbNullString(reader["MainCountryName"]),
				Code = DataAccessHelper.CheckDbNullString(reader["MainCountryCode"])
			};

			contact.DeliveryAddress.Country = new Country
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["DeliveryCountryId"]),
				Name = DataAccessHelper.CheckDbNullString(reader["DeliveryCountryName"]),
				Code = DataAccessHelper.CheckDbNullString(reader["DeliveryCountryCode"])
			};

			// Line1 to Line4 are read from the same row as the other address fields, just assigned
			// outside the initializer.
			contact.MainAddress.Line1 = DataAccessHelper.CheckDbNullString(reader["MainLine1"]);
			contact.MainAddress.Line2 = DataAccessHelper.CheckDbNullString(reader["MainLine2"]);
			contact.MainAddress.Line3 = DataAccessHelper.CheckDbNullString(reader["MainLine3"]);
			contact.MainAddress.Line4 = DataAccessHelper.CheckDbNullString(reader["MainLine4"]);

			contact.DeliveryAddress.Line1 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine1"]);
			contact.DeliveryAddress.Line2 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine2"]);
			contact.DeliveryAddress.Line3 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine3"]);
			contact.DeliveryAddress.Line4 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine4"]);

			// TaxProfileUs starts as an empty object so callers never see null. A positive stored
			// id loads the full profile through TaxProfileDataAccess, and the row's id is then
			// written back onto it.
			contact.TaxProfileUs = new TaxProfiles();
			if (DataAccessHelper.CheckDbNullInt(reader["TaxProfileId"]) > 0)
			{
				contact.TaxProfileUs = TaxProfileDataAccess.GetTaxProfiles(DataAccessHelper.CheckDbNullInt(reader["TaxProfileId"]));
				contact.TaxProfileUs.Id = DataAccessHelper.CheckDbNullInt(reader["TaxProfileId"]);
			}

			// TaxRate is replaced only for a positive id; otherwise the Contact keeps whatever
			// TaxRate its constructor gives it.
			if (DataAccessHelper.CheckDbNullInt(reader["TaxRateId"]) > 0 )
			{
				contact.TaxRate = TaxRateDataAccess.GetTaxRate(DataAccessHelper.CheckDbNullInt(reader["TaxRateId"]));
			}
			return contact;
			};



			// A fresh Contact is passed to PerformLastQuery alongside the SQL and the row mapper,
			// as the value to use when there is no row to map.
			return DataAccessComponent.PerformLastQuery<Contact>(sql, readFunc, new Contact());
		}
		public static IReadOnlyList<Contact> GetContactBycontactTypeId(int contactTypeId)
		{
			// SQLite matches column names without regard to case, so ContactTypeID here refers to
			// the ContactTypeId column.
			var sql = DataAccessComponent.Sql(
				GetContactBaseSql(),
				string.Format("WHERE {0}.ContactTypeID =  {1}", "Contact", contactTypeId)
				);

			// Row mapper for the type filter. Unlike GetContact, it builds IdentifierType with
			// only its Id (no lookup), keeps the contact type name as stored, does not read
			// IsTypeChangeable, and does not reassign TaxProfileUs.Id.
			Func<SqliteDataReader, Contact> readFunc = reader =>
			{
			Contact contact = new Contact
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
				Name = DataAccessHelper.CheckDbNullString(reader["Name"]),
				CompanyName = DataAccessHelper.CheckDbNullString(reader["CompanyName"]),
				NameAndCompanyName = DataAccessHelper.CheckDbNullString(reader["NameAndCompanyName"]),
				Email = DataAccessHelper.CheckDbNullString(reader["Email"]),
				Telephone = DataAccessHelper.CheckDbNullString(reader["Telephone"]),
				Mobile = DataAccessHelper.CheckDbNullString(reader["Mobile"]),
				Notes = DataAccessHelper.CheckDbNullString(reader["Notes"]),
				TaxReference = DataAccessHelper.CheckDbNullString(reader["TaxReference"]),
				FirstName = DataAccessHelper.CheckDbNullString(reader["FirstName"]),
				LastName = DataAccessHelper.CheckDbNullString(reader["LastName"]),
				TaxAuthNumber = DataAccessHelper.CheckDbNullString(reader["TaxAuthNumber"]),
				IsTaxEligible = DataAccessHelper.CheckDbNullBool(reader["IsTaxEligible"]),
				IsEquivalenceBilledSurcharge = DataAccessHelper.CheckDbNullBool(reader["IsEquivalenceBilledSurcharge"]), 
				IsCashCriteria = DataAccessHelper.CheckDbNullBool(reader["IsCashCriteria"]),
				TaxationTypeId = DataAccessHelper.CheckDbNullInt(reader["TaxationTypeId"]),
				TaxNumber = DataAccessHelper.CheckDbNullString(reader["TaxNumber"]),
				
                VatNumber = new VatNumber
                {
                    Identifier = DataAccessHelper.CheckDbNullString(reader["TaxNumber"]),
                    IdentifierType = new IdentifierType { Id = DataAccessHelper.CheckDbNullInt(reader["TaxationTypeId"])}
                },

				IsEditable = DataAccessHelper.CheckDbNullableBool(reader["IsEditable"]),

                MainAddress = new Address
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["MainAddressId"]),
					Street1 = DataAccessHelper.CheckDbNullString(reader["MainStreet1"]),
					Street2 = DataAccessHelper.CheckDbNullString(reader["MainStreet2"]),
					Town = DataAccessHelper.CheckDbNullString(reader["MainTown"]),
					County = DataAccessHelper.CheckDbNullString(reader["MainCounty"]),
					Postcode = DataAccessHelper.CheckDbNullString(reader["MainPostcode"]),
					ViaType = new ViaType
					{
						Id = DataAccessHelper.CheckDbNullInt(reader["MainViaTypeId"]),
						Name = DataAccessHelper.CheckDbNullString(reader["MainViaTypeName"]),
						Symbol = DataAccessHelper.CheckDbNullString(reader["MainViaTypeCode"])
					},
					ViaName = DataAccessHelper.CheckDbNullString(reader["MainStreetName"]),
					ViaNumber = DataAccessHelper.CheckDbNullString(reader["MainStreetNumber"]),
					Floor = DataAccessHelper.CheckDbNullString(reader["MainFloor"]),
					Staircase = DataAccessHelper.CheckDbNullString(reader["MainStaircase"]),
					Door = DataAccessHelper.CheckDbNullString(reader["MainDoor"]),
					City = DataAccessHelper.CheckDbNullString(reader["MainCity"]),
					Province = DataAccessHelper.CheckDbNullString(reader["MainProvince"])
				},

				DeliveryAddress = new Address
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["DeliveryAddressId"]),
					Street1 = DataAccessHelper.CheckDbNullString(reader["DeliveryStreet1"]),
					Street2 = DataAccessHelper.CheckDbNullString(reader["DeliveryStreet2"]),
					Town = DataAccessHelper.CheckDbNullString(reader["DeliveryTown"]),
					County = DataAccessHelper.CheckDbNullString(reader["DeliveryCounty"]),
					Postcode = DataAccessHelper.CheckDbNullString(reader["DeliveryPostcode"]),

					ViaType = new ViaType
					{
						Id = DataAccessHelper.CheckDbNullInt(reader["DeliveryViaTypeId"]),
						Name = DataAccessHelper.CheckDbNullString(reader["DeliveryViaTypeName"]),
						Symbol = DataAccessHelper.CheckDbNullString(reader["DeliveryViaTypeCode"])
					},
					ViaName = DataAccessHelper.CheckDbNullString(reader["DeliveryStreetName"]),
					ViaNumber = DataAccessHelper.CheckDbNullString(reader["DeliveryStreetNumber"]),
					Floor = DataAccessHelper.CheckDbNullString(reader["DeliveryFloor"]),
					Staircase = DataAccessHelper.CheckDbNullString(reader["DeliveryStaircase"]),
					Door = DataAccessHelper.CheckDbNullString(reader["DeliveryDoor"]),
					City = DataAccessHelper.CheckDbNullString(reader["DeliveryCity"]),
					Province = DataAccessHelper.CheckDbNullString(reader["DeliveryProvince"])
				},
				ContactType = new ContactTypes
				{
					Id = DataAccessHelper.CheckDbNullInt(reader["ContactTypeId"]),
					Name = DataAccessHelper.CheckDbNullString(reader["ContactTypeName"]),
				}
			};
			// Country objects are attached to the address objects created above, using the same
			// Main and Delivery aliases as GetContact.
			contact.MainAddress.Country = new Country
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["MainCountryId"]),
				Name = DataAccessHelper.CheckDbNullString(reader["MainCountryName"]),
				Code = DataAccessHelper.CheckDbNullString(reader["MainCountryCode"])
			};

			contact.DeliveryAddress.Country = new Country
			{
				Id = DataAccessHelper.CheckDbNullInt(reader["DeliveryCountryId"]),
				Name = DataAccessHelper.CheckDbNullString(reader["DeliveryCountryName"]),
				Code = DataAccessHelper.CheckDbNullString(reader["DeliveryCountryCode"])
			};

			// Address Line1 to Line4 are copied from the aliased columns exactly as in GetContact.
			contact.MainAddress.Line1 = DataAccessHelper.CheckDbNullString(reader["MainLine1"]);
			contact.MainAddress.Line2 = DataAccessHelper.CheckDbNullString(reader["MainLine2"]);
			contact.MainAddress.Line3 = DataAccessHelper.CheckDbNullString(reader["MainLine3"]);
			contact.MainAddress.Line4 = DataAccessHelper.CheckDbNullString(reader["MainLine4"]);

			contact.DeliveryAddress.Line1 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine1"]);
			contact.DeliveryAddress.Line2 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine2"]);
			contact.DeliveryAddress.Line3 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine3"]);
			contact.DeliveryAddress.Line4 = DataAccessHelper.CheckDbNullString(reader["DeliveryLine4"]);

			// An empty profile by default; a positive TaxProfileId replaces it with the one loaded
			// from TaxProfileDataAccess.
			contact.TaxProfileUs = new TaxProfiles();
			if (DataAccessHelper.CheckDbNullInt(reader["TaxProfileId"]) > 0)
			{
				contact.TaxProfileUs = TaxProfileDataAccess.GetTaxProfiles(DataAccessHelper.CheckDbNullInt(reader["TaxProfileId"]));
			}
            
            // Only a positive TaxRateId triggers a TaxRate lookup; zero or null leaves the
            // contact's default.
            if (DataAccessHelper.CheckDbNullInt(reader["TaxRateId"]) > 0)
            {
                contact.TaxRate = TaxRateDataAccess.GetTaxRate(DataAccessHelper.CheckDbNullInt(reader["TaxRateId"]));
            }
	    
		    // The icon flag depends only on the requested type, not on the row: every contact
		    // returned for type 0 gets false, any other type gets true.
		    contact.IsIconVisible = contactTypeId != 0;
			return contact;
			};

			// PerformQuery is given the SQL and the row mapper and returns the mapped contacts as
			// a read-only list.
			return DataAccessComponent.PerformQuery<Contact>(sql, readFunc);
		}

		/// <summary>
		/// Get all contacts (list and details are the same for contacts)
		/// </summary>
		/// <returns></returns>
    	public static IReadOnlyList<Contact> GetContactForList(int? contactTypeId)
		{
			// Only seven Contact columns are selected and no tables are joined. Contacts from this
			// list have no addresses, type or tax data; those need GetContact.
			string selectString = DataAccessComponent.Select(
				"Id",
				"Name",
				"CompanyName",
				"NameAndCompanyName",
				"IsEquivalenceBilledSurcharge",
				"IsCashCriteria",
				"IsEditable");

			string fromSql = DataAccessComponent.From("Contact");
			// US lists sort by CompanyName, then Name; every other country sorts by Name, then
			// CompanyName.
			string orderBySql = CountryHelper.CurrentCountry == CountryEnum.US ? DataAccessComponent.OrderBy("CompanyName", "Name") : DataAccessComponent.OrderBy("Name", "CompanyName");

			string sql = DataAccessComponent.Sql(
				selectString, fromSql, orderBySql);

			// contactTypeId does not filter the rows; it only sets IsIconVisible, which is true
			// only when the argument has a value other than 0. For example, null gives false, 0
			// gives false, and 3 gives true.
			return DataAccessComponent.PerformQuery(sql,
                reader => new Contact
                             {
                                 Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
                                 Name = DataAccessHelper.CheckDbNullString(reader["Name"]),
                                 CompanyName =
                                     DataAccessHelper.CheckDbNullString(reader["CompanyName"]),
                                 NameAndCompanyName = DataAccessHelper.CheckDbNullString(reader["NameAndCompanyName"]),
                                 IsIconVisible = contactTypeId.HasValue && (contactTypeId != 0 || !contactTypeId.HasValue),
                                 IsEquivalenceBilledSurcharge = DataAccessHelper.CheckDbNullBool(reader["IsEquivalenceBilledSurcharge"]),
                                 IsCashCriteria = DataAccessHelper.CheckDbNullBool(reader["IsCashCriteria"]),
                                 IsEditable =
                                     DataAccessHelper.CheckDbNullableBool(reader["IsEditable"])
                             }
             );
		}

		/// <summary>
		/// Get the contacts of a contact type with their main address
		/// </summary>
		/// <returns></returns>
		public static IReadOnlyList<Contact> GetContactForListBycontactTypeId(int contactTypeId)
		{
			#region sql statement to get the contact list with their address
			// Contact columns for the list, with MainAddressId included so the reader can set the
			// address Id. The address columns are not prefixed because only one Address join is
			// made here.
			string[] contactFields = new[] { "Id", "Name", "CompanyName", "NameAndCompanyName", "MainAddressId", "IsEquivalenceBilledSurcharge", "IsCashCriteria" };
			string[] addressFields = new[] { "Street1", "Street2", "Town", "County", "Postcode", "ViaTypeId", "ViaTypeName", "ViaTypeCode", "StreetName", "StreetNumber", "floor", "staircase", "door", "City", "province" };
			// The joined Country Id is exposed as CountryId; Address.CountryId is not in
			// addressFields, so the reader's CountryId comes from this alias.
			string[] mainCountryFields = new[] { DataAccessComponent.As("Id", "CountryId"), DataAccessComponent.As("Name", "MainCountryName") };

			TableForSelect contactTable = new TableForSelect("Contact", contactFields);
			TableForSelect mainAddressTable = new TableForSelect("Address", addressFields);
			TableForSelect mainCountryTable = new TableForSelect("Country", mainCountryFields);

            // Only the main address and its country are left-joined. The WHERE fragment names
            // Contact.ContactTypeId and the "= id" comparison follows as a separate fragment, with
            // the id formatted in as an int.
            string sqlBuilder = DataAccessComponent.Sql(
                 DataAccessComponent.Select(contactTable, mainAddressTable, mainCountryTable),
				 DataAccessComponent.From(contactTable),
				 DataAccessComponent.LeftJoin(mainAddressTable),
				 DataAccessComponent.On(contactTable, "MainAddressId", mainAddressTable, "Id"),
				 DataAccessComponent.LeftJoin(mainCountryTable), 
				 DataAccessComponent.On(mainAddressTable, "CountryId", mainCountryTable, "Id"),
				 DataAccessComponent.Where(contactTable, "ContactTypeId"), string.Format("= {0}", contactTypeId)
				 
			);
			#endregion
			// Each row yields a contact with a main address and country name. DeliveryAddress,
			// ContactType and tax data are not loaded, and IsIconVisible is false only when
			// contactTypeId is 0.
			return DataAccessComponent.PerformQuery(sqlBuilder,
                reader => new Contact
                             {
                                 Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
                                 Name = DataAccessHelper.CheckDbNullString(reader["Name"]),
                                 CompanyName =
                                     DataAccessHelper.CheckDbNullString(reader["CompanyName"]),
                                 NameAndCompanyName =
                                     DataAccessHelper.CheckDbNullString(reader["NameAndCompanyName"]),

                                 MainAddress =
                                     new Address
                                         {
                                             Id = DataAccessHelper.CheckDbNullInt(reader["MainAddressId"]),
                                             Street1 = DataAccessHelper.CheckDbNullString(reader["Street1"]),
                                             Street2 = DataAccessHelper.CheckDbNullString(reader["Street2"]),
                                             Town = DataAccessHelper.CheckDbNullString(reader["Town"]),
                                             County = DataAccessHelper.CheckDbNullString(reader["County"]),
                                             Postcode = DataAccessHelper.CheckDbNullString(reader["Postcode"]),
                                             ViaType = new ViaType
                                                 {
                                                     Id = DataAccessHelper.CheckDbNullInt(reader["ViaTypeId"]),
                                                     Name = DataAccessHelper.CheckDbNullString(reader["ViaTypeName"]),
                                                     Symbol =
                                                         DataAccessHelper.CheckDbNullString(reader["ViaTypeCode"]),
                                                 },
                                             ViaName = DataAccessHelper.CheckDbNullString(reader["StreetName"]),
                                             ViaNumber = DataAccessHelper.CheckDbNullString(reader["StreetNumber"]),
                                             Floor = DataAccessHelper.CheckDbNullString(reader["floor"]),
                                             Staircase = DataAccessHelper.CheckDbNullString(reader["staircase"]),
                                             Door = DataAccessHelper.CheckDbNullString(reader["door"]),
                                             City = DataAccessHelper.CheckDbNullString(reader["City"]),
                                             Province = DataAccessHelper.CheckDbNullString(reader["province"]),
                                             Country = new Country
                                                 {
                                                     Id = DataAccessHelper.CheckDbNullInt(reader["CountryId"]),
                                                     Name = DataAccessHelper.CheckDbNullString(reader["MainCountryName"]),


                                                 }
                                         },
                                 IsIconVisible = contactTypeId != 0

                             }
            );
		}

		/// <summary>
		/// Delete a specific contact by its id
		/// </summary>
		/// <param name="id">contact id</param>
		public static void DeleteContact(int id)
		{
			// Only the Contact table is named, so this call deletes the contact row by id and does
			// not itself touch the Address rows it references.
			DataAccessComponent.DeleteById("Contact", id);
		}

		/// <summary>
		/// Chooses the value stored as ContactTypeId. For the US it uses ContactType.Id, or 0 when
		/// ContactType is null. For other countries it uses the Id of the first ContactTypeUs
		/// entry, or 0 when that list is null. SaveContact replaces a null ContactType beforehand,
		/// so on that path the US branch reads the placeholder object's Id.
		/// </summary>
		private static int GetContactTypeIdByLocale(Contact contact)
		{
			return (int)CountryHelper.CurrentCountry == (int)CountryEnum.US ? contact.ContactType != null ? Convert.ToInt32(contact.ContactType.Id) : 0 : contact.ContactTypeUs != null ? Convert.ToInt32(contact.ContactTypeUs[0].Id) : 0;
		}
    }
}

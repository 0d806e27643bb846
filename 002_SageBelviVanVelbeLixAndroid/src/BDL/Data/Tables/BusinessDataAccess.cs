/*
 * Keeps the business's own details in a single Business table, with foreign keys to the ViaType
 * and IdentifierType tables. SaveBusiness flattens the nested Address, Country and VatNumber
 * objects into columns, choosing the address source by country. GetBusiness joins ViaType and
 * IdentifierType back in to restore their names and rebuilds the nested objects from the flat
 * columns. GetBusiness holds the shared Locker while it uses the shared VelbeLixDatabase
 * connection. SaveBusinessDataSync records the sync time for the Business entity.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    using System;
    using System.Collections.Generic;

    using JetBrains.Annotations;
    using Mono.Data.Sqlcipher;

    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.BDL.Model.Businesses;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.Support.Helpers;

    using DataAccessHelper = Sage.BelviVan.VelbeLix.BDL.Data.DataAccessHelper;

    /// <summary>
    /// Provides access to the Business database table
    /// </summary>
    public class BusinessDataAccess : DataAccessComponent
    {
        /// <summary>
        /// These column names are shared by the DDL, the insert and the select. Lower-case ones
        /// such as floor and door are the literal column names, and ViaType and IdentifierType are
        /// the lookup tables joined on read.
        /// </summary>
        private const string Business = "Business";
        private const string Id = "Id";
        private const string Name = "Name";
        private const string Website = "Website";
        private const string Telephone = "Telephone";
        private const string Mobile = "Mobile";
        private const string Street1 = "Street1";
        private const string Street2 = "Street2";
        private const string City = "City";
        private const string County = "County";
        private const string CountryCode = "CountryCode";
        private const string CountryName = "CountryName";
        private const string ContactEmail = "ContactEmail";
        private const string ViaTypeId = "ViaTypeId";
        private const string ViaTypeName = "ViaTypeName";
        private const string StreetName = "StreetName";
        private const string StreetNumber = "StreetNumber";
        private const string floor = "floor";
        private const string staircase = "staircase";
        private const string door = "door";
        private const string province = "province";
        private const string Identifier = "Identifier";
        private const string IdentifierTypeId = "IdentifierTypeId";
        private const string IdentifierTypeName = "IdentifierTypeName";
        private const string ViaType = "ViaType";
        private const string IdentifierType = "IdentifierType";

        #region Public Properties

        public override string CreateTableQuery
        {
            get
            {
                // Placeholders are not in column order: {0} is the table, {1} to {19} plus {22}
                // and {23} are columns, {20} and {24} are the referenced ViaType and
                // IdentifierType tables, and {21} is their Id column. The table has no primary key
                // of its own. Postcode is passed as a literal rather than a constant, so it must
                // be spelled the same way in SaveBusiness and GetBusiness.
                return string.Format(
                    "Create Table if not exists {0} ({1} VARCHAR, {2} VARCHAR, {3} VARCHAR, {4} VARCHAR, {5} VARCHAR, {6} VARCHAR, {7} VARCHAR, {8} VARCHAR, {9} VARCHAR, {10} VARCHAR , {11} VARCHAR, {12} VARCHAR,{13} INTEGER, {14} VARCHAR, {15} VARCHAR , {16} VARCHAR, {17} VARCHAR, {18} VARCHAR, {19} VARCHAR, {22} VARCHAR, {23} INTEGER,  FOREIGN KEY({13}) REFERENCES {20}({21}), FOREIGN KEY({23}) REFERENCES {24}({21}) )",
                    Business,
                    Name,
                    Website,
                    Telephone,
                    Mobile,
                    Street1,
                    Street2,
                    City,
                    County,
                    CountryCode,
                    CountryName,
                    "Postcode",
                    ContactEmail,
                    ViaTypeId,
                    StreetName,
                    StreetNumber,
                    floor,
                    staircase,
                    door,
                    province,
                    ViaType,
                    Id,
                    Identifier,
                    IdentifierTypeId,
                    IdentifierType);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                // The index is on Name because the table has no Id column.
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "BusinessIndex", Business, Name);
            }
        }
        
        #endregion Public Properties

       #region Public Methods and Operators

        public static void SaveBusinessDataSync(IReadOnlyList<Business> businessList, DateTime lastSyncDateTime)
        {
            SaveLastSync((int)ModelEntityEnum.Business, lastSyncDateTime);
        }

        /// <summary>
        /// Inserts one row built from the given business; a null argument writes nothing.
        /// </summary>
        public static void SaveBusiness(Business business)
        {
            if (business == null)
            {
                return;
            }
            // Null Country and Address are replaced with empty objects on the caller's own
            // instance, so the business.Country and business.Address member reads below do not
            // dereference null. The caller also sees these replacements afterwards.
            business.Country = business.Country ?? new Country();
            business.Address = business.Address ?? new Address();
            // For ES the city, postcode and country come from the nested Address; for other
            // countries they come from the business's own City, PostCode and Country, so the same
            // columns hold whichever source the current country uses. A missing ViaType, VatNumber
            // or IdentifierType is stored as 0, or as an empty identifier string.
            var businessDetails = new ParameterizedSqlBuilder(Business)
                                                .Add(Name, business.Name)
                                                .Add(Website, business.Website)
                                                .Add(Telephone, business.Telephone)
                                                .Add(Mobile, business.Mobile)
                                                .Add(Street1, business.Street1)
                                                .Add(Street2, business.Street2)
                                                .Add(City, CountryHelper.CurrentCountry == CountryEnum.ES ? business.Address.City : business.City)
                                                .Add(County, business.County)
                                                .Add("Postcode", CountryHelper.CurrentCountry == CountryEnum.ES ? business.Address.Postcode : business.PostCode)
                                                .Add(CountryCode, CountryHelper.CurrentCountry == CountryEnum.ES ? business.Address.Country.Code : business.Country.Code)
                                                .Add(CountryName, CountryHelper.CurrentCountry == CountryEnum.ES ? business.Address.Country.Name : business.Country.Name)
                                                .Add(ContactEmail, business.SettingsContactEmail)
                                                .Add(ViaTypeId, business.Address.ViaType == null ? 0 : business.Address.ViaType.Id)
                                                .Add(StreetName, business.Address.ViaName)
                                                .Add(StreetNumber, business.Address.ViaNumber)
                                                .Add(floor, business.Address.Floor)
                                                .Add(staircase, business.Address.Staircase)
                                                .Add(door, business.Address.Door)
                                                .Add(province, business.Address.Province)
                                                .Add(Identifier, business.VatNumber == null ? string.Empty : business.VatNumber.Identifier)
                                                .Add(IdentifierTypeId, business.VatNumber == null || business.VatNumber.IdentifierType == null ? 0 : business.VatNumber.IdentifierType.Id);

            PerformNonQuery(businessDetails.GetInsertSql());
        }

        /// <summary>
        /// Starts from an object whose Address.ViaType and VatNumber.IdentifierType are already
        /// non-null, so callers get those nested objects even when the table has no row.
        /// </summary>
        public static Business GetBusiness()
        {
            var business = new Business { Address = new Address { ViaType = new ViaType() }, VatNumber = new VatNumber { IdentifierType = new IdentifierType() } };

            // Holding Locker keeps this command's use of the shared VelbeLixDatabase.DbConnection
            // from overlapping other code that takes the same lock.
            lock (Locker)
            {
                try
                {
                    using (SqliteCommand dbcommand = VelbeLixDatabase.DbConnection.CreateCommand())
                    {
                        var sql = string.Format(
                            "Select B.{0}, {1}, {2}, {3}, {4} ,{5}, {6}, {7}, {8}, {9}, {10}, {11}, {13}, R.{0} AS {14}, {15}, {16},{17},{18}, {19},{20}, {21}, {22}, I.{0} AS {23} from {24} B  LEFT JOIN {25} R ON  R.{12} = B.{13} LEFT JOIN {26} I ON  I.{12} = B.{22}",
                            Name,
                            Website,
                            Telephone,
                            Mobile,
                            Street1,
                            Street2,
                            City,
                            County,
                            CountryCode,
                            CountryName,
                            "Postcode",
                            ContactEmail,
                            Id,
                            ViaTypeId,
                            ViaTypeName,
                            StreetName,
                            StreetNumber,
                            staircase, 
                            floor,
                            door,
                            province,
                            Identifier,
                            IdentifierTypeId,
                            IdentifierTypeName,
                            Business,
                            ViaType,
                            IdentifierType);

                        dbcommand.CommandText = sql;
                        SqliteDataReader reader = dbcommand.ExecuteReader();
                        // Each row overwrites the same object, so if several rows exist the last
                        // one read is returned. With no rows, the defaults built above are kept.
                        while (reader.Read())
                        {
                            // A fresh Country per row replaces any Country left from earlier.
                            business.Country = new Country();
                            business.Name = DataAccessHelper.CheckDbNullString(reader[Name]);
                            business.Website = DataAccessHelper.CheckDbNullString(reader[Website]);
                            business.Telephone = DataAccessHelper.CheckDbNullString(reader[Telephone]);
                            business.Mobile = DataAccessHelper.CheckDbNullString(reader[Mobile]);
                            business.Street1 = DataAccessHelper.CheckDbNullString(reader[Street1]);
                            business.Street2 = DataAccessHelper.CheckDbNullString(reader[Street2]);
                            business.City = DataAccessHelper.CheckDbNullString(reader[City]);
                            business.County = DataAccessHelper.CheckDbNullString(reader[County]);
                            business.PostCode = DataAccessHelper.CheckDbNullString(reader["Postcode"]);
                            business.Country.Code = DataAccessHelper.CheckDbNullString(reader[CountryCode]);
                            business.Country.Name = DataAccessHelper.CheckDbNullString(reader[CountryName]);
                            business.SettingsContactEmail = DataAccessHelper.CheckDbNullString(reader[ContactEmail]);
                            // City, Postcode and Country are copied into Address so it has the
                            // same shape SaveBusiness reads for ES. Address.Country is the same
                            // instance as business.Country, not a copy.
                            business.Address = new Address
                                               {
                                                   ViaType = new ViaType { Id = DataAccessHelper.CheckDbNullInt(reader[ViaTypeId]), Name = DataAccessHelper.CheckDbNullString(reader[ViaTypeName]) },
                                                   ViaName = DataAccessHelper.CheckDbNullString(reader[StreetName]),
                                                   ViaNumber = DataAccessHelper.CheckDbNullString(reader[StreetNumber]),
                                                   Staircase = DataAccessHelper.CheckDbNullString(reader[staircase]),
                                                   Floor = DataAccessHelper.CheckDbNullString(reader[floor]),
                                                   Door = DataAccessHelper.CheckDbNullString(reader[door]),
                                                   Province = DataAccessHelper.CheckDbNullString(reader[province]),
                                                   City = business.City,
                                                   Postcode = business.PostCode,
                                                   Country = business.Country
                                               };
                            // Rebuilding VatNumber here keeps IdentifierType non-null even when
                            // the identifier columns are null.
                            business.VatNumber = new VatNumber
                                                 {
                                                     Identifier = DataAccessHelper.CheckDbNullString(reader[Identifier]),
                                                     IdentifierType =
                                                         new IdentifierType
                                                         {
                                                             Id = DataAccessHelper.CheckDbNullInt(reader[IdentifierTypeId]),
                                                             Name = DataAccessHelper.CheckDbNullString(reader[IdentifierTypeName])
                                                         }
                                                 };
                        }
                    }
                }
                catch (Exception)
                {
                }

                return business;
            }
        }

        #endregion Public Methods and Operators
    }
}

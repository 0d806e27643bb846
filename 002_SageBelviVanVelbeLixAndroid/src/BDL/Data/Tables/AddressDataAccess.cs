/*
 * Supplies the SQLite statements that create the Address table and its index on Id; of its 21
 * columns, Id, CountryId and ViaTypeId are INTEGER and the other 18 are VARCHAR.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class AddressDataAccess : DataAccessComponent
    {
        public AddressDataAccess() { }

        public override string CreateTableQuery
        {
            get
            {
                // The k-th argument fills {k}, so {0} is the table name and inserting a column
                // shifts every later type; for example {7} is CountryId, declared INTEGER.
                return
                    string.Format(
                        @"Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR, {4} VARCHAR, {5} VARCHAR , {6} VARCHAR, {7} INTEGER, {8} VARCHAR, {9} VARCHAR, {10} VARCHAR, {11} VARCHAR, {12} INTEGER, {13} VARCHAR, {14} VARCHAR, {15} VARCHAR, {16} VARCHAR, {17} VARCHAR, {18} VARCHAR, {19} VARCHAR, {20} VARCHAR, {21} VARCHAR)",
                        "Address", "Id", "Street1", "Street2", "Town", "County", "Postcode", "CountryId", "Line1", "Line2"
                        , "Line3", "Line4", "ViaTypeId", "ViaTypeName", "ViaTypeCode", "StreetName", "StreetNumber", "floor", "staircase", "door"
                        , "City", "province");
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return String.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "AddressIndex", "Address", "Id");
            }
        }
    }
}

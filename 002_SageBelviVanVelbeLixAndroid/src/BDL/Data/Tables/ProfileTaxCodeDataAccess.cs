/*
 * Defines the ProfileTaxCodes table, with an integer Id key, TaxCodeId, TaxCodeName, ContainGST
 * and ContainPST flags, and ProfileId. It supplies only schema text, and CreateTableIndex returns
 * null instead of index SQL.
 */
using System;
using System.Data.Common;
using Mono.Data.Sqlcipher;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class ProfileTaxCodeDataAccess : DataAccessComponent
    {
        #region TABLE CREATION

        public override string CreateTableQuery
        {
            get
            {
                return String.Format(@"CREATE TABLE if not exists {0} ({1} INTEGER PRIMARY KEY, {2} INTEGER ,{3} VARCHAR, {4} BOOL, {5} BOOL, {6} INTEGER)", "ProfileTaxCodes", "Id", "TaxCodeId", "TaxCodeName", "ContainGST", "ContainPST", "ProfileId");
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}

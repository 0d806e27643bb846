/*
 * Defines the SubTaxRates table, which links a tax rate to a parent tax rate, both identified by
 * Id in TaxRates.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class SubTaxRateDataAccess : DataAccessComponent
    {

        public override string CreateTableQuery
        {
            get
            {

                // The pair (Id, ParentTaxId) is the primary key, so one tax can sit under several
                // parents. ParentTaxId defaults to 0, and both columns reference TaxRates.Id.
                return string.Format("Create table if not exists {0}", "SubTaxRates")
                    + string.Format("({0} INTEGER, ", "Id")
                    + string.Format("{0} INTEGER DEFAULT 0, ", "ParentTaxId")
                    + string.Format("PRIMARY KEY ({0}, {1}), ", "Id", "ParentTaxId")
                    + string.Format("FOREIGN KEY({0}) REFERENCES {1}({2}), ", "ParentTaxId", "TaxRates", "Id")
                    + string.Format("FOREIGN KEY({0}) REFERENCES {1}({2}))", "Id", "TaxRates", "Id");
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                // No index statement is given, so the composite primary key is the table's only
                // key.
                return null;
            }
        }
    }
}

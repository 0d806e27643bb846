using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    /// <summary>
    /// Gives the tax rates a contact can be given
    /// </summary>
    public class TaxRateHandler
    {
        /// <summary>
        /// The US tax rates of the local table
        /// </summary>
        /// <param name="syncFirst">Whether to sync the tax rates with the server first</param>
        public async Task<List<TaxRate>> GetContactTaxRates(bool syncFirst)
        {
            if (syncFirst)
            {
                // Syncing first makes the local table hold the server's rates. With syncFirst
                // false, the table is read as it stands.
                await EntitiesSyncHelper.SyncEntity<TaxRate>(true);
            }

            // ToList copies the query result into a new list the caller owns.
            return TaxRateDataAccess.GetTaxRatesUS().ToList();
        }
    }
}

/*
 * Fills Xamarin.Forms pickers for the product and service form from read-only lists: ledger
 * accounts (with a service flag), tax rates, and a default period type.
 */
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.ProductsAndServices
{
    public interface IProductAndServiceCreateEditCompanion
    {

        void UpdateLedgerAccountPicker(Picker ledgerAccountPicker, IReadOnlyList<LedgerAccount> ledgerAccounts, bool isService);

        void UpdateTaxRatePicker(Picker taxRatePicker, IReadOnlyList<TaxRate> taxRates);

        void SetDefaultPeriodType(Picker frequencyPicker, IReadOnlyList<PeriodType> periodType);
    }
}

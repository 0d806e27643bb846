/*
 * Holds a carriage charge as an invariant-culture decimal string plus a tax rate.
 */
using System;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System.Globalization;

namespace  Sage.BelviVan.VelbeLix.BDL.Model
{
    public class Carriage
    {
        public Carriage()
        {
            Amount = "0.00";
        }

        public string Amount { get; set; }
        public TaxRate TaxRate { get; set; }
        public string FormatAmount
        {
            get
            {
                // Amount is parsed with the invariant culture, so "12.50" reads as twelve and a
                // half whatever the device culture is.
                return CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(Amount, CultureInfo.InvariantCulture));
            }
        }

        public Carriage GetRestoreData()
        {
            var item = (Carriage)MemberwiseClone();
            // A null TaxRate is replaced by a new one, so the restore copy never has a null
            // TaxRate.
            item.TaxRate = TaxRate == null ? new TaxRate() : (TaxRate) TaxRate.ShallowCopy();
            return item;
        }
    }
}

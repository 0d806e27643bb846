using System;
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.Support.Managers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    /// <summary>
    ///     Base country specific extension
    /// </summary>
    public abstract class Extension : CountryExtension<SalesInvoice>
    {
        #region Properties

        public override string EntityAPIURL
        {
            get { return "sales_invoices"; }
        } // end property EntityAPIURL

        public virtual string FormatedSalesInvoiceNumber
        {
            // Plain concatenation, e.g. prefix "SI-" with number 42 gives "SI-42". A null prefix
            // adds nothing.
            get { return Model.ArtefactNumberPrefix + Model.ArtefactNumber; }
        } // end property FormatedSalesInvoiceNumber

        /// <summary>
        /// Gets the total of the sales invoice.
        /// 
        /// TotalNet + TotalTax
        /// </summary>
        /// <seealso cref="SalesInvoice.TotalNet"/>
        /// <seealso cref="SalesInvoice.TotalTax"/>
        public virtual decimal Total
        {
            get { return Model.TotalNet + Model.TotalTax; }
        } // end property Total

        /// <summary>
        /// Gets the formated total of the sales invoice.
        /// 
        /// CultureUtilities.FormatCurrencyCulture(Model.TotalNet + Model.TotalTax);
        /// </summary>
        /// <seealso cref="Total" />
        public virtual string CurrencyTotal
        {
            // This is the same sum as Total, formatted for the current culture. Trim drops any
            // leading or trailing padding the formatter adds.
            get { return CultureUtilities.FormatCurrencyCulture(Model.TotalNet + Model.TotalTax).Trim(); }
        } // end property CurrencyTotal

        #endregion Properties

        #region Methods

        public override string GetPostString()
        {
            // Returns an empty post string unless a country extension overrides it.
            return string.Empty;
        } // end method GetPostString

        #region Generic

        /// <summary>
        ///     set the totals
        /// </summary>
        public virtual void Recalculate()
        {
            // Net starts from the carriage charge, so carriage is always part of the net total.
            // Tax, surcharge and discount restart at zero.
            Model.TotalNet = Model.Carriage;
            Model.TotalTax = 0;
            Model.EquivalenceSurchargeAmount = 0;
            Model.TotalDiscount = 0;
        } // end method Recalculate

        /// <summary>
        ///     Each country has a specific format for the post string. This method generates
        ///     those line item strings based on the given delegate method used per each country.
        /// </summary>
        /// <param name="lineItems">
        ///     The list of <see cref="LineItem" />(s) for which the post string will be
        ///     generated.
        /// </param>
        /// <param name="func">
        ///     A function used to determine the post string for each <see cref="LineItem" /> dependent on
        ///     the countries specific methodology.
        /// </param>
        /// <returns>The line item post string for each country.</returns>
        /// <seealso cref="LineItem" />
        public string LineItemPostString(List<LineItem> lineItems,
                                                     Func<LineItem, string, int[], int, string> func)
        {
            // The position i follows list order and is passed with every call. An empty list
            // returns string.Empty without calling func.
            int i = 0;
            string lineItemString = string.Empty;
            // Indices are computed once from the item count and the same array is shared by every
            // call to func.
            int[] indices = SalesInvoice.GetSortedIndices(lineItems.Count());

            foreach (LineItem itemDetail in lineItems)
            {
                // Each call receives the string built so far and returns its replacement, so func
                // decides how each item is appended.
                lineItemString = func(itemDetail, lineItemString, indices, i);
                i++;
            } // end foreach

            return lineItemString;
        } // end method LineItemPostString

        #endregion Generic

        #endregion Methods
    } // end class Extension
} // end namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions

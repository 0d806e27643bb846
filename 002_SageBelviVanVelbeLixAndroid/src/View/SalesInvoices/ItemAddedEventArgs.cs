/*
 * Event arguments that pass a single LineItem to an event's handlers.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    using System;

    public class ItemAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null until the raiser assigns it, since no constructor sets it.
        /// </summary>
        public LineItem ItemAdded { get; set; }
    }
}

/*
 * Declares cancel and save callback types for the invoice page, plus two handlers that start
 * tax-location navigation and line-item adding.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices;
using Sage.BelviVan.VelbeLix.ViewModel;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
	public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
	{
        public delegate void SalesInvoiceCancel();
        /// <summary>
        /// Receives the invoice that was just saved.
        /// </summary>
        public delegate void SalesInvoiceSaved(SalesInvoice salesInvoiceSaved);

        private enum AddressType
        {
            USMain, UKMain, ESMain, USDelivery, UKDelivery, ESDelivery
        }

        /// <summary>
        /// Being async void, it fits a no-argument void handler, and whoever invokes it carries on
        /// before the navigation finishes.
        /// </summary>
        private async void OnTaxLocationSelected()
        {
            await NavigateToTaxLocation();
        }

        private async void OnNewLineItemAdded()
        {
            await AddNewLineItemToInvoice();
        }
    }
}

/*
 * Exposes one sales invoice as read-only properties for a list cell. Most values are passed
 * through from the invoice on each read. Status text and color are delegated to a
 * SalesInvoiceViewModelHelper built from the same invoice.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Vernacular;
using System;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
	public class SalesInvoiceListCellViewModel
	{
		private BDL.Model.SalesInvoices.SalesInvoice _salesInvoice;
		private Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.SalesInvoiceViewModelHelper _helper;

		public SalesInvoiceListCellViewModel(BDL.Model.SalesInvoices.SalesInvoice salesInvoice)
		{
			_salesInvoice = salesInvoice;
			// The helper shares the same invoice object, so status and color reflect its current
			// state at the time they are read.
			_helper	= new Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices.SalesInvoiceViewModelHelper(salesInvoice);
		}

		public int Id
		{
			get{ return _salesInvoice.Id; }
		}

		public string CurrencyTotal
		{
			get{ return _salesInvoice.CurrencyTotal; }
		}

		public DateTime CreationDate
		{
			get{ return _salesInvoice.CreationDate; }
		}

		public string FormattedInvoiceDate
		{
			get{ return _salesInvoice.FormattedInvoiceDate; }
		}

		public string FormattedCompanyName
		{
			get{ return _salesInvoice.FormattedCompanyName; }
		}

		public string FormattedContactName
		{
			get{ return _salesInvoice.FormattedContactName; }
		}

		public string StatusString
		{
			get{ return _helper.StatusString; }
		}

		public Color Color
		{
			get{ return _helper.Color; }
		}
	}
}

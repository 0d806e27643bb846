/*
 * Derives a localized status label and a display color from a sales invoice's status, outstanding
 * amounts and due date.
 */
using System;
using Vernacular;
using Sage.BelviVan.VelbeLix.BDL;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices
{
	public class SalesInvoiceViewModelHelper
	{		
		private BDL.Model.SalesInvoices.SalesInvoice _salesInvoice;

		public SalesInvoiceViewModelHelper(BDL.Model.SalesInvoices.SalesInvoice salesInvoice)
		{
			_salesInvoice	= salesInvoice;
		}

		public string StatusString
		{
			get 
			{ 
				var statusString = String.Empty;

				// With no status or no due date, the label is empty before any overdue test.
				if ( _salesInvoice.Status == null || String.IsNullOrEmpty(_salesInvoice.DueDate) ){
					return statusString;
				}

				// Enum names uppercased give "PAID" and "VOID"; for example, an UNPAID invoice
				// with 50 outstanding, due yesterday, reads Overdue. DueDate is parsed with the
				// current culture and throws on bad text.
				if( _salesInvoice.Status.StatusSymbol != Enum.GetName(typeof(PaymentStatusEnum) , PaymentStatusEnum.Paid).ToUpperInvariant() && 
					_salesInvoice.Status.StatusSymbol != Enum.GetName(typeof(PaymentStatusEnum) , PaymentStatusEnum.Void).ToUpperInvariant() &&
					(( _salesInvoice.OutstandingAmount > 0 ) || ( _salesInvoice.Outstanding > 0 )) &&
					DateTime.Parse(_salesInvoice.DueDate).Date < DateTime.Now.Date){
					return Catalog.GetString("SalesInvoice_Status_Overdue");
				}
					
				// Symbols other than these three, VOID included, leave the empty string.
				switch (_salesInvoice.Status.StatusSymbol) {
					case "UNPAID" : statusString = Catalog.GetString("SalesInvoice_Status_Unpaid"); break;
					case "PART_PAID" : statusString = Catalog.GetString("SalesInvoice_Status_PartPaid"); break;
					case "PAID" : statusString = Catalog.GetString("SalesInvoice_Status_Paid"); break;
				}
				return statusString; 
			}
		}

		public Color Color
		{
			get 
			{ 
				var status = _salesInvoice.Status;

				// Id 0 is treated like a missing status and shows white.
				if(status == null || status.Id == 0) {
					return Color.White;
				}

				// This is the same overdue test as StatusString, but an empty due date only skips
				// it. For example, a PART_PAID invoice with no due date gets an empty label but
				// still a blue color.
				if(status.StatusSymbol != Enum.GetName(typeof(PaymentStatusEnum) , PaymentStatusEnum.Paid).ToUpperInvariant() && 
					status.StatusSymbol != Enum.GetName(typeof(PaymentStatusEnum) , PaymentStatusEnum.Void).ToUpperInvariant() &&
					(( _salesInvoice.OutstandingAmount > 0 ) || ( _salesInvoice.Outstanding > 0 )) &&
					!String.IsNullOrEmpty(_salesInvoice.DueDate) &&
					DateTime.Parse(_salesInvoice.DueDate).Date < DateTime.Now.Date){
					return Color.FromRgb (225, 35, 35);
				}

				switch(status.StatusSymbol) {
					case "UNPAID" : return Color.FromRgb (253, 132, 0);
					case "PART_PAID" : return Color.FromRgb(1, 159, 218);
					case "PAID" : return Color.FromRgb(65, 165, 64);
					default : return Color.White;
				} 
			}
		}
	}
}

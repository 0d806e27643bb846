/*
 * Shows a page listing correction reasons from a new SalesInvoiceViewModel, optionally flagging
 * one as already selected by its id, and passes the tapped reason to subscribers of
 * CorrectionReasonSelectedEvent before navigating back. Both constructors run the same
 * initialization, which loads the reasons and sets the view model as binding context before
 * building the view. A tap lock lets only one tap be handled until the page has popped.
 */
using System;
using System.Linq;
using Vernacular;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
using Sage.BelviVan.VelbeLix.ViewModel;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public class CorrectionReasonList : ListPage, ITapLock
    {
        public delegate void CorrectionReasonSelectedHandler(object sender, ItemTappedEventArgs args);

        public event CorrectionReasonSelectedHandler CorrectionReasonSelectedEvent;
        private SalesInvoiceViewModel _salesInvoiceViewModel;
        public TapLock TapLock { get; set; }

        public CorrectionReasonList(int correctionId)
        {
            InitializeCorrectionReasonList();

            // Only the first reason whose Id matches is flagged, because the loop breaks after it;
            // if no reason matches, none is flagged.
            foreach (var correctionReason in _salesInvoiceViewModel.CorrectionReasonList.Where(correctionReason => correctionReason.Id == correctionId))
            {
                correctionReason.IsReasonSelected = true;
                break;
            }
        }

        public CorrectionReasonList()
        {
            InitializeCorrectionReasonList();
        }

        protected override void BuildView(StackLayout layout)
        {
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.Children.Add(GetList());
        }

        protected override ListView GetList()
        {
            var resultList = new CustomListView();
            resultList.ItemTapped += async (sender, e) => await this.ItemTapped(e);
            // The items come from the CorrectionReasonList property of the current BindingContext,
            // which is the view model.
            resultList.SetBinding(ListView.ItemsSourceProperty, "CorrectionReasonList");
            resultList.HasUnevenRows = true;
            var tempDataTemplate = new DataTemplate(typeof(CorrectionReasonCell)) { };
            resultList.ItemTemplate = tempDataTemplate;
            return resultList;
        }

        protected async override Task ItemTapped(ItemTappedEventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Copying the event to a local keeps a handler removed after the null check from
                // making the call fail.
                var correctionReasonSelected = CorrectionReasonSelectedEvent;
                if (correctionReasonSelected != null)
                {
                    correctionReasonSelected(this, args);
                }
                // The lock is released only after the pop finishes, so taps made during navigation
                // are ignored.
                await Navigation.PopAsync();
                this.ReleaseTapLock();
            }
        }

        void InitializeCorrectionReasonList()
        {
            Title = Catalog.GetString("SalesInvoice_CreateEdit_CorrectionReason_Label");
            _salesInvoiceViewModel = new SalesInvoiceViewModel();
            _salesInvoiceViewModel.GetCorrectionReasonList();
            BindingContext = _salesInvoiceViewModel;
            InitalizeView();
        }
    }
}

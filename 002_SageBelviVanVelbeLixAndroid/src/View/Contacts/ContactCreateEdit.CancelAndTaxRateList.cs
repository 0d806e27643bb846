using System;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View.TaxProfile;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    internal partial class ContactCreateEdit : CreateEditPage
    {
        #region private methods

        private async Task GetSalesInvoicesToFilter()
        {
            //get the list of associated sales invoices
#if OTHER_APP_VERSION // the fields _invoicesService and _contactId exist nowhere in the tree; Using<ISalesInvoiceService>() in View/Contacts/ContactCreateEdit.TaxTypeAndSurcharge.cs and the view model's contact's Id are built in their place
            _associatedInvoices = await Task.Run(() => _invoicesService.GetSalesInvoiceByContact(_contactId.ToString()));
#else
            _associatedInvoices = await Task.Run(() => Using<ISalesInvoiceService>().GetSalesInvoiceByContact(_contactViewModel.Contact.Id.ToString()));
#endif

            #region keep only the invoices that are not paid

            _associatedInvoices = _associatedInvoices.Where(salesInvoice => salesInvoice.Status.Status != BelviVanEnum.Paid.ToString()).ToList();

            #endregion
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        protected override async void BackButtonClicked()
        {
            _deviceDetails.HideKeyboard();

            #region set temp contact into view model if we are editing

            if (_tempContact != null && _contactViewModel.IsExistingContact)
                _contactViewModel.Contact = _tempContact;

            #endregion

            if (_contactCancelDelegate != null)
                _contactCancelDelegate();
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// call the tax Rate list page.
        /// </summary>
        protected override async void SelectTaxRate()
        {
            if (!_contactViewModel.IsClicked)
            {
                _contactViewModel.IsClicked = true;
                var taxRateList = new TaxRateList(_contactViewModel.Contact.TaxRate);
                taxRateList.SetTaxRateSaveDelegate(OnNewTaxRateSelected);
#if OTHER_APP_VERSION // TaxSelected exists nowhere in this class (only ProductAndServiceCreateEdit has one); TaxRateItemTapped in View/Contacts/ContactCreateEdit.CountrySaveAndDelete.cs is built in its place
                taxRateList.TaxRateSelectedEvent += TaxSelected;
#else
                taxRateList.TaxRateSelectedEvent += TaxRateItemTapped;
#endif

                await Navigation.PushAsync(taxRateList);
            }
        }

        #endregion
    }
}

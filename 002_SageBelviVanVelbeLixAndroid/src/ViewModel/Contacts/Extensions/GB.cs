/*
 * Builds GB contact address lines from the street lines, town, county, postcode and country name.
 * A contact needs a name and, for sales invoice contacts when the culture requires it, a main
 * address with street, town, postcode and a country. The contact type is hidden when the screen is
 * opened from an invoice or expense.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using BDL.Model;
    using Helpers;
    using Support.Common;

    public class GB : Extension
    {
        public GB()
        {
        }

        public override string GetAddressString(Address address)
        {
            string countryName = null;
            if (address.Country != null)
            {
                countryName = address.Country.Name;
            }

            return this.GetFinalAddressString(countryName, address.Postcode, address.Street1, address.Street2, address.Town, address.County);
        }

        public override bool CheckRequiredFields()
        {
            // && short-circuits, so the address is checked only once the name passes.
            return this.IsValidNameAndBusinessName() && this.IsValidMainAddress(this.ViewModel.Contact.MainAddress);
        }

        public override bool IsContactTypeVisible()
        {
            return !this.ViewModel.IsFromInvoiceOrExpense;
        }

        private bool IsValidMainAddress(Address address)
        {
            //the main address is required only for a contact of a sales invoice
            if (this.ViewModel.RootPage != ModelEntityEnum.SalesInvoice || !App.Instance.CultureSettings.AddressRequiredForInvoice)
            {
                return true;
            }

            return ValidatorHelper.AllStringFieldsPresent(address.Street1, address.Town, address.Postcode) &&
                   (address.Country != null && address.Country.Id > 0);
        }
    }
}

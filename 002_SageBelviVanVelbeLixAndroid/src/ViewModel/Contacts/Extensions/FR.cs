/*
 * Applies the FR contact rules: addresses are formatted from country, postcode, streets, town and
 * county, and the required-field check combines the name check with the address checks. The main
 * address is forced to be complete only when the root page is a sales invoice. A delivery address,
 * when provided, is checked only if it holds data. The contact type is hidden when the contact
 * comes from an invoice or expense.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using BDL.Model;
    using Helpers;
    using Support.Common;

    public class FR : Extension
    {
        public FR()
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
            return this.IsValidNameAndBusinessName() && this.IsValidMainAndDeliveryAddress();
        }

        public override bool IsContactTypeVisible()
        {
            return !this.ViewModel.IsFromInvoiceOrExpense;
        }

        private bool IsValidMainAndDeliveryAddress()
        {
            bool isValid = false;
            
            //validate the required field for the main address
            if ((isValid = this.IsValidAddress(this.ViewModel.Contact.MainAddress, this.ViewModel.RootPage == ModelEntityEnum.SalesInvoice)))
            {
                if (this.ViewModel.IsDeliveryAddressProvided)
                {
                    //validate the required field for the delivery address
                    return this.IsValidAddress(this.ViewModel.Contact.DeliveryAddress, false);
                }
            }

            return isValid;
        }

        private bool IsValidAddress(Address address, bool IsAddressRequired)
        {
            bool isValid = false;
            // A required address is checked even when blank; otherwise it is checked only if
            // street, postcode, town or county holds data. For example, an all-blank delivery
            // address passes, while a blank main address on a sales invoice fails.
            if (IsAddressRequired ||
                ValidatorHelper.AnyStringFieldsPresent(address.Street1, address.Street2, address.Postcode, address.Town, address.County))
            {
                //if the main address contains some data, the required field for main address must be provided
                isValid = ValidatorHelper.AllStringFieldsPresent(address.Street1, address.Town, address.Postcode) &&
                                          (address.Country != null && (address.Country.Id != 0 || address.Country.Id == null));
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }
    }
}

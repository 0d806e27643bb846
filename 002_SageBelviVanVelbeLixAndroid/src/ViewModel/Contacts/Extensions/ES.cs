/*
 * Applies the ES contact rules: addresses are formatted from via, floor, staircase, city, province
 * and postcode fields, and the required-field check chains the name, identifier type, tax ID and
 * address checks. When the root page is a sales invoice, the main address must hold every required
 * field. Elsewhere, the main address and, when one is provided, the delivery address are checked
 * only if they hold some data.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using BDL.Model;
    using Helpers;
    using Support.Common;

    public class ES : Extension
    {
        public ES()
        {
        }

        public override string GetAddressString(Address address)
        {
            string countryName = null;
            if (address.Country != null)
            {
                countryName = address.Country.Name;
            }

            return this.GetFinalAddressString(countryName, string.Empty, address.ViaName, address.ViaNumber, address.Floor, address.Staircase, address.City, address.Province, address.Postcode);
        }

        public override bool CheckRequiredFields()
        {
            // The identifier type check must run first, since it is the one that rejects a null
            // VatNumber, and IsValidTaxID reads VatNumber.Identifier without a null test.
            return this.IsValidNameAndBusinessName() && this.IsValidIdentifierType() && 
                this.IsValidTaxID() &&  
                (this.ViewModel.RootPage == ModelEntityEnum.SalesInvoice ? this.IsValidRequiredAddressField(this.ViewModel.Contact.MainAddress) : this.IsValidMainAndDeliveryAddress());
        }

        public override bool IsContactTypeVisible()
        {
            return this.ViewModel.IsNewContact && !this.ViewModel.IsFromInvoiceOrExpense;
        }

        private bool IsValidIdentifierType()
        {
            return this.ViewModel.Contact.VatNumber != null && this.ViewModel.Contact.VatNumber.IdentifierType != null && 
                this.ViewModel.Contact.VatNumber.IdentifierType.Id > 0;
        }

        private bool IsValidTaxID()
        {
            return !string.IsNullOrEmpty(this.ViewModel.Contact.VatNumber.Identifier);
        }

        private bool IsValidRequiredAddressField(Address address)
        {
            // A country must be set and its Id must not be zero; a null Id passes.
            return ValidatorHelper.AllStringFieldsPresent(address.ViaType.Name, address.ViaName, address.ViaNumber, address.City, address.Province, address.Postcode) &&
                                              (address.Country != null && (address.Country.Id != 0 || address.Country.Id == null));
        }

        private bool IsValidMainAndDeliveryAddress()
        {
            if (this.ViewModel.IsDeliveryAddressProvided)
            {
                return this.IsValidAddress(this.ViewModel.Contact.MainAddress) && this.IsValidAddress(this.ViewModel.Contact.DeliveryAddress);
            }
            
            // Without a delivery address, only the main one is checked, and an entirely blank main
            // address passes.
            return this.IsValidAddress(this.ViewModel.Contact.MainAddress);
        }

        private bool IsValidAddress(Address address)
        {
            bool isValid = false;
            // Door counts toward deciding that the address holds data but is not among the
            // required fields, so an address filled only with a door value goes on to the
            // required-field check.
            if (ValidatorHelper.AnyStringFieldsPresent(address.ViaType.Name, address.ViaName, address.ViaNumber, address.Floor, address.Staircase, address.Door, address.City, address.Province, address.Postcode))
            {
                //if the main address contains some data, the required field for main address must be provided
                 isValid = this.IsValidRequiredAddressField(address);
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }
    }
}

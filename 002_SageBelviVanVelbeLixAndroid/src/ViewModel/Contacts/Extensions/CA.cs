/*
 * Supplies the CA contact rules: an address is formatted from its country name (null when no
 * country is set), postcode and four lines; the required-field check passes when any of first
 * name, last name or company name is given; and the contact type is always visible.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using BDL.Model;
    using Helpers;
    using Support.Common;

    public class CA : Extension
    {
        public CA()
        {
        }

        public override string GetAddressString(Address address)
        {
            string countryName = null;
            if (address.Country != null)
            {
                countryName = address.Country.Name;
            }

            return this.GetFinalAddressString(countryName, address.Postcode, address.Line1, address.Line2, address.Line3, address.Line4);
        }

        public override bool CheckRequiredFields()
        {
            return ValidatorHelper.AnyStringFieldsPresent(this.ViewModel.Contact.FirstName, this.ViewModel.Contact.LastName, this.ViewModel.Contact.CompanyName);
        }

        public override bool IsContactTypeVisible()
        {
            return true;
        }
    }
}

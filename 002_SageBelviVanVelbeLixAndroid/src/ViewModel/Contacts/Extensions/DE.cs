namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using BDL.Model;
    using Helpers;

    public class DE : Extension
    {
        public DE()
        {
        }

        /// <summary>
        /// Supplier contacts always count as having the same main and delivery address, whatever
        /// fields they hold. Other contact types use the field-by-field base comparison.
        /// </summary>
        public override bool CompareAddress(Address mainAddress, Address deliveryAddress)
        {
            if (this.ViewModel.Contact.ContactType.Id == (int)Support.Common.ContactTypeEnum.Supplier)
            {
                //if it is a prospective client and main address including any deliveryAddress is hidden, its ok to assume that the main and delivery are the same
                return true;
            }
            
            return base.CompareAddress(mainAddress, deliveryAddress);
        }

        public override string GetAddressString(Address address)
        {
            string countryName = null;
            if (address.Country != null)
            {
                countryName = address.Country.Name;
            }

            // The postcode argument is empty, so Postcode never appears in this string.
            return this.GetFinalAddressString(countryName, string.Empty, address.Street1, address.Street2, address.Town, address.County);
        }

        public override bool CheckRequiredFields()
        {
            // Uses IsNullOrEmpty, so a name of only spaces passes here, while
            // IsValidNameAndBusinessName would reject it.
            return !string.IsNullOrEmpty(this.ViewModel.Contact.Name);
        }

        public override bool IsContactTypeVisible()
        {
            // Only shown for a new contact not opened from an invoice or expense.
            return this.ViewModel.IsNewContact && !this.ViewModel.IsFromInvoiceOrExpense;
        }
    }
}

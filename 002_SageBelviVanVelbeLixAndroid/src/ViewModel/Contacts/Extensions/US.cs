/*
 * Gives US contacts the same address line as GB. It requires only a company name and hides the
 * contact type when the screen is opened from an invoice or expense. It also adds tax rates to the
 * master data synced for the contact screens.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using System.Collections.Generic;
    using BDL.Model;
    using Support.Common;

    public class US : Extension
    {
        public US()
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
            //the company name is the required name of a US contact
            return !string.IsNullOrWhiteSpace(this.ViewModel.Contact.CompanyName);
        }

        public override bool IsContactTypeVisible()
        {
            return !this.ViewModel.IsFromInvoiceOrExpense;
        }

        public override List<ModelEntityEnum> GetMasterEntities()
        {
            List<ModelEntityEnum> masterEntities = base.GetMasterEntities();
            // Appended after the base entities, so the list reads Country, ContactTypes, TaxRate.
            masterEntities.Add(ModelEntityEnum.TaxRate);
            return masterEntities;
        }
    }
}

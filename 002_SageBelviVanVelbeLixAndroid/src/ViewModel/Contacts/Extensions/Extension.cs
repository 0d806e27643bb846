/*
 * Base of the per-country contact behaviour. CreateExtension picks a subclass from App.Country,
 * Attach hands it the ContactViewModel it reads, and each subclass supplies the address line, the
 * required-field check and contact type visibility. Shared helpers compare two addresses field by
 * field, join address parts into one line and check the contact name.
 */
namespace Sage.BelviVan.VelbeLix.ViewModel.Contacts.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BDL.Model;
    using Support.Common;

    public abstract class Extension
    {
        protected ContactViewModel ViewModel;

        public static Extension CreateExtension()
        {
            switch (App.Country)
            {
                case CountryEnum.CA:
                    return new CA();
                case CountryEnum.DE:
                    return new DE();
                case CountryEnum.ES:
                    return new ES();
                case CountryEnum.FR:
                    return new FR();
                case CountryEnum.GB:
                    return new GB();
                case CountryEnum.US:
                    return new US();
                default:
                    // There is no fallback: any country other than CA, DE, ES, FR, GB or US throws
                    // here.
                    throw new NotSupportedException("Country not supported");
            }
        }

        public void Attach(ContactViewModel viewModel)
        {
            // ViewModel stays null until this runs, and the subclasses' CheckRequiredFields and
            // IsContactTypeVisible read it, as does IsValidNameAndBusinessName.
            this.ViewModel = viewModel;
        }

        public abstract string GetAddressString(Address address);

        public abstract bool CheckRequiredFields();

        public abstract bool IsContactTypeVisible();

        /// <summary>
        /// The master data the contact screens need: countries for the address pickers and the contact types.
        /// </summary>
        public virtual List<ModelEntityEnum> GetMasterEntities()
        {
            // A new list is built on each call, so an override such as US can append to it without
            // affecting other callers.
            return new List<ModelEntityEnum> { ModelEntityEnum.Country, ModelEntityEnum.ContactTypes };
        }

        /// <summary>
        /// Compares if two addresses are equal or not.
        /// </summary>
        public virtual bool CompareAddress(Address mainAddress, Address deliveryAddress)
        {
            if (mainAddress == null || deliveryAddress == null)
            {
                // When either side is null, the two count as equal only if both are null.
                return mainAddress == deliveryAddress;
            }

            string[] mainFields = GetAddressFields(mainAddress);
            string[] deliveryFields = GetAddressFields(deliveryAddress);
            // Compares the normalised fields position by position with ordinal string equality.
            // For example, Street2 null versus "" is equal, but "Main St" versus "Main St "
            // differs, because nothing is trimmed.
            return mainFields.SequenceEqual(deliveryFields);
        }

        /// <summary>
        /// Joins the filled address parts into one line: the address lines, then the postcode and the country.
        /// </summary>
        protected string GetFinalAddressString(string countryName, string postcode, params string[] addressLines)
        {
            // Drops null or whitespace parts and trims the rest, keeping the order: address lines,
            // then postcode, then country. For example, ("UK", "AB1 2CD", " 1 High St", null,
            // "Town") gives "1 High St, Town, AB1 2CD, UK". If every part is blank, the result is
            // an empty string.
            return string.Join(", ", addressLines.Concat(new[] { postcode, countryName }).Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
        }

        protected bool IsValidNameAndBusinessName()
        {
            // Only Contact.Name is tested, and it must contain a non-whitespace character.
            return !string.IsNullOrWhiteSpace(this.ViewModel.Contact.Name);
        }

        private static string[] GetAddressFields(Address address)
        {
            // The fixed order matters because CompareAddress matches fields by position. Null and
            // empty both become "", so they match each other. ViaType and Country compare by Id
            // only.
            return new[]
            {
                address.Street1, address.Street2, address.Town, address.County, address.Postcode,
                address.Line1, address.Line2, address.Line3, address.Line4,
                address.ViaType == null ? null : address.ViaType.Id.ToString(), address.ViaName, address.ViaNumber,
                address.Floor, address.Staircase, address.Door, address.City, address.Province,
                address.Country == null ? null : address.Country.Id.ToString()
            }.Select(s => string.IsNullOrEmpty(s) ? string.Empty : s).ToArray();
        }
    }
}

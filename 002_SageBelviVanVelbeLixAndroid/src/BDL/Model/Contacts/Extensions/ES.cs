/*
 * Turns an attached Contact into a post string for the ES contacts endpoint, and formats an
 * address into two display lines. An ES address is posted in via-based parts: ViaType, ViaName and
 * ViaNumber, then Floor, Staircase, Door, City and Province. Two invoice flags are sent only for
 * certain contact types. GetPostString reads Model, so a Contact must be passed to Attach first.
 * The address methods take only their Address argument.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions
{
    /// <summary>
    /// Model class for ES extended countries
    /// </summary>
    public class ES : Extension
    {
        /// <summary>
        /// Leaves Model unset, so Attach must be called with a Contact before GetPostString.
        /// </summary>
        public ES()
        {
        }

		/// <summary>
		/// Gets the post string.
		/// </summary>
		/// <returns>The post string.</returns>
		public override string GetPostString()
		{
			// The cc_invoice entry carries a condition that holds only when the contact type Id
			// equals Supplier. The e_s_invoice entry holds only for Customer. If ContactType is
			// null, the lifted comparison is false for both. A null ContactType is replaced by an
			// empty ContactTypes for contact_type_id. Each address block adds via_type_id from
			// ViaType.Id. The VatNumber identifier and its identifier_type_id are posted under
			// contact[vat_number].
			var str = new PostStringBuilder<Contact>("contact", Model)
					  .AddNullable(x => x.IsCashCriteria, "cc_invoice", false, Model.ContactType?.Id == (int)Support.Common.ContactTypeEnum.Supplier)
					  .Add(x => x.CompanyName, "company")
					  .AddPairs(new PostStringBuilder<ContactTypes>("contact", Model.ContactType ?? new ContactTypes())
								.AddNullable(y => y.Id, "contact_type_id"))
						.AddPairs(new PostStringBuilder<Address>($"{"contact"}[{"delivery_address"}]", Model.DeliveryAddress)
								.Add(y => y.City)
								.AddNullable(y => y.Country.Id, "country_id")
								.Add(y => y.Door)
								.Add(y => y.Floor)
								.AddNullable(y => y.Id, "id", isDirty: Model.IsDirty)
								.Add(y => y.Postcode)
								.Add(y => y.Province)
								.Add(y => y.Staircase)
								.Add(y => y.ViaName)
								.Add(y => y.ViaNumber)
								.AddValue(y => y.ViaType.Id, "via_type_id"))
						.AddNullable(x => x.IsEquivalenceBilledSurcharge, "e_s_invoice", false, Model.ContactType?.Id == (int)Support.Common.ContactTypeEnum.Customer)
						.Add(x => x.Email)
						.AddPairs(new PostStringBuilder<Address>($"{"contact"}[{"main_address"}]", Model.MainAddress)
								.Add(y => y.City)
								.AddNullable(y => y.Country.Id, "country_id")
								.Add(y => y.Door)
								.Add(y => y.Floor)
								.AddNullable(y => y.Id, "id", isDirty: Model.IsDirty)
								.Add(y => y.Postcode)
								.Add(y => y.Province)
								.Add(y => y.Staircase)
								.Add(y => y.ViaName)
								.Add(y => y.ViaNumber)
								.AddValue(y => y.ViaType.Id, "via_type_id"))
						.Add(x => x.Mobile)
					  .Add(x => x.Name)
					  .Add(x => x.Notes)
					  .Add(x => x.Telephone)
					  .AddPairs(new PostStringBuilder<VatNumber>($"{"contact"}[{"vat_number"}]", Model.VatNumber)
								.Add(y => y.Identifier)
								.AddValue(y => y.IdentifierType.Id, "identifier_type_id"));

			// Returns the text the chained builder accumulated, in the order the entries were
			// chained.
			return str.ToString();
		}

		/// <summary>
		/// Gets the address line1.
		/// </summary>
		/// <returns>The address line1.</returns>
		/// <param name="address">Address.</param>
		public override string GetAddressLine1(Address address)
		{
			// Door is posted but left out of this line. Example: ViaName "Mayor", ViaNumber "5", a
			// null Floor and Staircase "B". The join gives "Mayor 5", then trims "Mayor 5 " back
			// to "Mayor 5", and ends with "Mayor 5 B".
			return GetFinalAddressString(new[] { address.ViaName, address.ViaNumber, address.Floor, address.Staircase });
		}

		/// <summary>
		/// Gets the address line2.
		/// </summary>
		/// <returns>The address line2.</returns>
		/// <param name="address">Address.</param>
		public override string GetAddressLine2(Address address)
		{
			// City comes first and Postcode last. For example, City "Soria" with an empty Province
			// and Postcode "42001" gives "Soria 42001".
			return GetFinalAddressString(new[] { address.City, address.Province, address.Postcode });
		}
	}
}

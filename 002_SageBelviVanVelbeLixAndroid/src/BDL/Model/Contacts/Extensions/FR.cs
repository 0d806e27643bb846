/*
 * Turns an attached Contact into a post string for the FR contacts endpoint, and formats an
 * address into two display lines. FR addresses post County and send no address id. GetPostString
 * reads Model, so a Contact must be passed to Attach first. The address methods read only their
 * Address argument.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions
{
    /// <summary>
    /// Model class for FR extended countries
    /// </summary>
    public class FR : Extension
    {
        /// <summary>
        /// Leaves Model unset, so Attach must be called with a Contact before GetPostString.
        /// </summary>
        public FR()
        {
        }

		/// <summary>
		/// Gets the post string.
		/// </summary>
		/// <returns>The post string.</returns>
		public override string GetPostString()
		{
			// The isDirty flag for contact_type_id depends on Model.IsDirty. For a contact that
			// isn't dirty, the flag is true. For a dirty contact, it is true only when
			// GetContactTypeId(Model.Id) differs from the current ContactType.Id, so an unchanged
			// type is flagged false. TaxNumber is posted, not TaxReference.
			var str = new PostStringBuilder<Contact>("contact", Model)
					  .Add(x => x.CompanyName, "company")
					  .AddPairs(new PostStringBuilder<ContactTypes>("contact", Model.ContactType ?? new ContactTypes())
								.AddNullable(y => y.Id, "contact_type_id", isDirty: Model.IsDirty ? Model.GetContactTypeId(Model.Id) != Model.ContactType.Id : true))
						.AddPairs(new PostStringBuilder<Address>($"{"contact"}[{"delivery_address"}]", Model.DeliveryAddress)
								.AddNullable(y => y.Country.Id, "country_id")
								.Add(y => y.County)
								.Add(y => y.Postcode)
								.Add(y => y.Street1)
								.Add(y => y.Street2)
								.Add(y => y.Town))
								.Add(x => x.Email)
						.AddPairs(new PostStringBuilder<Address>($"{"contact"}[{"main_address"}]", Model.MainAddress)
								.AddNullable(y => y.Country.Id, "country_id")
								.Add(y => y.County)
								.Add(y => y.Postcode)
								.Add(y => y.Street1)
								.Add(y => y.Street2)
								.Add(y => y.Town))
								.Add(x => x.Mobile)
					  .Add(x => x.Name)
					  .Add(x => x.Notes)
					  .Add(x => x.TaxNumber)
					  .Add(x => x.Telephone);

			// Returns the text the chained builder accumulated.
			return str.ToString();
		}

		/// <summary>
		/// Gets the address line1.
		/// </summary>
		/// <returns>The address line1.</returns>
		/// <param name="address">Address.</param>
		public override string GetAddressLine1(Address address)
		{
			// Street1 and Street2 are joined by one space. If Street2 is null or empty, the result
			// is Street1 alone.
			return GetFinalAddressString(new[] { address.Street1, address.Street2 });
		}

		/// <summary>
		/// Gets the address line2.
		/// </summary>
		/// <returns>The address line2.</returns>
		/// <param name="address">Address.</param>
		public override string GetAddressLine2(Address address)
		{
			// County comes last. For example, Postcode "75001", Town "Paris" and a null County
			// give "75001 Paris".
			return GetFinalAddressString(new[] { address.Postcode, address.Town, address.County });
		}
	}
}

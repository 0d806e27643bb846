/*
 * Turns an attached Contact into a post string for the US contacts endpoint, and formats an
 * address into two display lines. Address parts are posted as numbered lines, and a tax rate id is
 * included. GetPostString reads Model, so a Contact must be passed to Attach first. The address
 * methods read only their Address argument.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions
{
    /// <summary>
    /// Model class for US eextended countries
    /// </summary>
    public class US : Extension
    {
        /// <summary>
        /// Leaves Model unset, so Attach must be called with a Contact before GetPostString.
        /// </summary>
        public US()
        {
        }

		/// <summary>
		/// Gets the post string.
		/// </summary>
		/// <returns>The post string.</returns>
		public override string GetPostString()
		{
			// The isDirty flag for contact_type_id is the negation of Model.IsDirty. Name is
			// flagged only when it holds non-whitespace text. Street1, Street2, Town and County
			// are posted under line_1 through line_4. A missing TaxRate or ContactType is replaced
			// by an empty instance before its Id is read.
			var str = new PostStringBuilder<Contact>("contact", Model)
					  .Add(x => x.CompanyName, "company")
					  .AddPairs(new PostStringBuilder<ContactTypes>("contact", Model.ContactType ?? new ContactTypes())
								.AddNullable(y => y.Id, "contact_type_id", isDirty: !Model.IsDirty))
						.AddPairs(new PostStringBuilder<Address>($"{"contact"}[{"delivery_address"}]", Model.DeliveryAddress)
								.AddNullable(y => y.Country.Id, "country_id")
								.Add(y => y.Street1, "line_1")
								.Add(y => y.Street2, "line_2")
								.Add(y => y.Town, "line_3")
								.Add(y => y.County, "line_4")
								.Add(y => y.Postcode))
								.Add(x => x.Email)
						.AddPairs(new PostStringBuilder<Address>($"{"contact"}[{"main_address"}]", Model.MainAddress)
								.AddNullable(y => y.Country.Id, "country_id")
								.Add(y => y.Street1, "line_1")
								.Add(y => y.Street2, "line_2")
								.Add(y => y.Town, "line_3")
								.Add(y => y.County, "line_4")
								.Add(y => y.Postcode))
								.Add(x => x.Mobile)
					  .Add(x => x.Name, isDirty: !string.IsNullOrWhiteSpace(Model.Name))
					  .Add(x => x.Notes)	
					  .AddPairs(new PostStringBuilder<TaxRate>("contact", Model.TaxRate ?? new TaxRate())
								.AddNullable(y => y.Id, "tax_rate_id"))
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
			// Street1 and Street2 are joined by one space. A null Street2 leaves Street1 alone.
			return GetFinalAddressString(new[] { address.Street1, address.Street2 });
		}


		/// <summary>
		/// Gets the address line2.
		/// </summary>
		/// <returns>The address line2.</returns>
		/// <param name="address">Address.</param>
		public override string GetAddressLine2(Address address)
		{
			// Example: Town "Austin", County "TX" and Postcode "73301" give "Austin TX 73301". An
			// empty County gives "Austin 73301".
			return GetFinalAddressString(new[] { address.Town, address.County, address.Postcode });
		}
	}
}

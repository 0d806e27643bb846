/*
 * Contact extension for CA that builds the post body field by field and forms two address lines
 * from Line1 to Line4 and Postcode.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions
{
    public class CA : Extension
    {
        public CA()
        {

        }

        public override string GetPostString()
        {
            // All pairs are keyed under "contact", and the address pairs nest one level further as
            // contact[delivery_address] and contact[main_address].
            var contactPrimaryData = new PostStringBuilder<Contact>("contact", Model);

            // A null ContactType is swapped for an empty one so the builder always has an object
            // to read Id from.
            var typePart = new PostStringBuilder<ContactTypes>("contact", Model.ContactType ?? new ContactTypes());

            var address = new PostStringBuilder<Address>(string.Format("{0}[{1}]", "contact", "delivery_address"), Model.DeliveryAddress);

            var address2 = new PostStringBuilder<Address>(string.Format("{0}[{1}]", "contact", "main_address"), Model.MainAddress);

            // Parts are added as company, contact type, delivery address, email, first and last
            // name, main address, mobile, notes and telephone; within each address, country_id and
            // id come before the lines and postcode.
            var fullPostStr = contactPrimaryData
                .Add(x => x.CompanyName, "company")
                .AddPairs(typePart.AddNullable(y => y.Id, "contact_type_form_proxy_id"))
                .AddPairs(address.AddNullable(y => y.Country.Id, "country_id")
                    .AddNullable(y => y.Id, "id", true, Model.IsDirty)
                    .Add(y => y.Line1)
                    .Add(y => y.Line2)
                    .Add(y => y.Line3)
                    .Add(y => y.Line4)
                    .Add(y => y.Postcode))
                .Add(x => x.Email)
                .Add(x => x.FirstName)
                .Add(x => x.LastName)
                .AddPairs(address2.AddNullable(y => y.Country.Id, "country_id")
                    .AddNullable(y => y.Id, "id", true, Model.IsDirty)
                    .Add(y => y.Line1)
                    .Add(y => y.Line2)
                    .Add(y => y.Line3)
                    .Add(y => y.Line4)
                    .Add(y => y.Postcode))
                .Add(x => x.Mobile)
                .Add(x => x.Notes)
                .Add(x => x.Telephone)
                .ToString();
            return fullPostStr;
        }


        /// <summary>
        /// Line1 and Line2 are combined by GetFinalAddressString into the street line.
        /// </summary>
        public override string GetAddressLine1(Address address)
        {
            return GetFinalAddressString(address.Line1, address.Line2);
        }

        public override string GetAddressLine2(Address address)
        {
            // The second line carries Line3, Line4 and Postcode.
            return GetFinalAddressString(address.Line3, address.Line4, address.Postcode);
        }
    }
}

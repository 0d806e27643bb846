/*
 * Replaces Extension's GetPostString with a URL-encoded form body for a business. The body holds
 * the address fields, name, telephone and VAT number, each under a business[...] key and read from
 * Model.
 */
using System;
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Businesses.Extensions
{
    public class ES : Extension
    {
        public ES()
        {
        }

      public override string GetPostString()
		{
			// Keys and Model fields differ in two places: {4} stair takes Address.Staircase, and
			// {5} state takes Address.Province.
			var format = "business[address][city]={0}";
			format += "&business[address][door]={1}";
			format += "&business[address][floor]={2}";
			format += "&business[address][postcode]={3}";
			format += "&business[address][stair]={4}";
			format += "&business[address][state]={5}";
			format += "&business[address][via_name]={6}";
			format += "&business[address][via_number]={7}";
			format += "&business[address][via_type_id]={8}";
			format += "&business[name]={9}";
			format += "&business[telephone]={10}";
			format += "&business[vat_number][identifier]={11}";
			format += "&business[vat_number][identifier_type_id]={12}";
			// EscapeDataString percent-encodes each value, so a City of "A&B" becomes "A%26B" and
			// cannot split a pair. Null strings become empty, but Address, ViaType, VatNumber and
			// IdentifierType are dereferenced unchecked and throw if null.
			format = string.Format(format,
									Uri.EscapeDataString(Model.Address.City ?? string.Empty),
									Uri.EscapeDataString(Model.Address.Door ?? string.Empty),
									Uri.EscapeDataString(Model.Address.Floor ?? string.Empty),
									Uri.EscapeDataString(Model.Address.Postcode ?? string.Empty),
									Uri.EscapeDataString(Model.Address.Staircase ?? string.Empty),
									Uri.EscapeDataString(Model.Address.Province ?? string.Empty),
									Uri.EscapeDataString(Model.Address.ViaName ?? string.Empty),
									Uri.EscapeDataString(Model.Address.ViaNumber ?? string.Empty),
									Uri.EscapeDataString(Convert.ToString(Model.Address.ViaType.Id) ?? string.Empty),
									Uri.EscapeDataString(Model.Name ?? string.Empty),
									Uri.EscapeDataString(Model.Telephone ?? string.Empty),
									Uri.EscapeDataString(Model.VatNumber.Identifier ?? string.Empty),
									Uri.EscapeDataString(Convert.ToString(Model.VatNumber.IdentifierType.Id) ?? string.Empty));
			return format;
		}
    }
}

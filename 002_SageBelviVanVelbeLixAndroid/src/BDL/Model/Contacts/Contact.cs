/*
 * Models a contact as mapped from JSON, plus derived display and status fields, and plugs it into
 * APIObject sync with diff sync enabled and Id as the primary key. A country Extension obtained in
 * the constructor formats the address lines and builds the post body, so both address display and
 * uploads depend on it. Synced batches go to ContactDataAccess.SaveContactDataSync and single
 * saves to ContactDataAccess.SaveContact, and GetRestoreData returns a copy whose nested objects
 * are never null.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions;
using Sage.BelviVan.VelbeLix.Support.Managers;
using System;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts
{
    public class Contact : APIObject
    {
        public Contact()
        {
            var countryHelper = new ExtensionCountryHelper();
            // The address properties and GetPostString call Extension without a null check, so
            // they rely on this assignment.
            Extension = (Extension)CountryExtensionFactory<Contact, ExtensionCountryHelper>.GetExtension(this, countryHelper);
        }
        private Extension Extension { get; set; }


		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("first_name")]
		public string FirstName { get; set; }

		[JsonProperty("last_name")]
		public string LastName { get; set; }

		[JsonProperty("company_name")]
		public string CompanyName { get; set; }

		[JsonProperty("name_and_company_name")]
		public string NameAndCompanyName { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }

		[JsonProperty("telephone")]
		public string Telephone { get; set; }

		[JsonProperty("mobile")]
		public string Mobile { get; set; }

		[JsonProperty("notes")]
		public string Notes { get; set; }

		[JsonProperty("tax_reference")]
		public string TaxReference { get; set; }

		[JsonProperty("main_address")]
		public Address MainAddress { get; set; }

		[JsonProperty("delivery_address")]
		public Address DeliveryAddress { get; set; }

		[JsonProperty("contact_type")]
		public ContactTypes ContactType { get; set; }

        [JsonProperty("contact_types")]
        public List<ContactTypes> ContactTypeUs { get; set; }

		[JsonProperty("tax_rate")]
		public TaxRate TaxRate { get; set; }

        [JsonProperty("us_tax_profile")]
        public TaxProfiles TaxProfileUs { get; set; }

		[JsonProperty("company")]
		public String Company { get; set; }

		[JsonProperty("tax_authentication_number")]
		public string TaxAuthNumber { get; set; }

		[JsonProperty("tax_number")]
		public string TaxNumber { get; set; }

		[JsonProperty("tax_eligible")]
		public bool? IsTaxEligible { get; set; }

        [JsonProperty("customer_id")]
        public string CustomerID { get; set; }

        [JsonProperty(PropertyName = "vat_number")]
        public VatNumber VatNumber { get; set; }

        [JsonProperty(PropertyName = "type_changeable")]
        public bool IsTypeChangeable { get; set; }

        [JsonProperty("deleted_at")]
        public string DeletedAt { get; set; }

        [JsonProperty("voided")]
        public bool Voided { get; set; }

        [JsonProperty("e_s_invoice")]
        public bool? IsEquivalenceBilledSurcharge { get; set; }

        [JsonProperty("cc_invoice")]
        public bool? IsCashCriteria { get; set; }

        [JsonProperty("editable")]
        public bool? IsEditable { get; set; }

        public int TaxationTypeId { get; set; }

        public bool IsIconVisible { get; set; }

        public int? TaxRateId { get; set; }

        /// <summary>
        /// The tax rates a new US contact can be given
        /// </summary>
        public List<TaxRate> TaxRateList { get; set; }

        /// <summary>
        /// The contact's state for the screen tracking: 0 new, 1 held on the server, 2 voided or deleted on the server
        /// </summary>
        public int Status
        {
            // Id 0 gives 0 whatever Voided or DeletedAt say; Id 12 with Voided false and an empty
            // DeletedAt gives 1, and any non-empty DeletedAt gives 2.
            get { return Id == 0 ? 0 : (Voided || !string.IsNullOrEmpty(DeletedAt) ? 2 : 1); }
        }

		public string StreetAddress
		{
			get
			{
				if (MainAddress != null)
				{
					// Which address fields make up each line is up to the country extension; CA
					// uses Line1 and Line2 here.
					return Extension.GetAddressLine1(MainAddress);
				}
				return string.Empty;
			}
		}

		public string CountyAddress
		{
			get
			{
				if (MainAddress != null)
				{
					return Extension.GetAddressLine2(MainAddress);
				}
				return string.Empty;
			}
		}

		public string DeliveryStreetAddress
		{
			get { 
				if (DeliveryAddress != null)
				{
					return Extension.GetAddressLine1 (DeliveryAddress);
				}
				return string.Empty;
			}
		}

		public string DeliveryCountyAddress
		{
			get { 
				if (DeliveryAddress != null)
				{
					return Extension.GetAddressLine2 (DeliveryAddress);
				}
				return string.Empty;
			}
		}

		protected override string PrimaryKey()
		{
			return this.Id.ToString();
		}

		protected override bool SupportsDiffSync()
		{
			// Unlike BusinessProfile, Business and ContactTypes, contacts are synced by
			// differences rather than in full.
			return true;
		}

		protected override ISyncStrategy SyncStrategy
		{
			get { return MutexSyncStrategyFactory.InstanceFor<Contact>(this); }
		}

		protected override string SingleAPIURL()
		{
			return "contact";
		}

		protected override string EntityAPIURL()
		{
			return "contacts";
		}

		public override int GetEntityId()
		{
			return 1;
		}

		/// <summary>
		/// These strings are the keys for batch and single sync completion of contacts, and
		/// anything matching on them must use these exact values.
		/// </summary>
		public override string BatchSyncCompletionKey()
		{
			return "ContactBatchSyncCompleted";
		}

		public override string SyncCompletionKey()
		{
			return "ContactSyncCompleted";
		}

		protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
		{
			// The cast requires the sync list to hold only Contact objects, and true is returned
			// whatever the save does.
			ContactDataAccess.SaveContactDataSync((IReadOnlyList<Contact>)syncList, serverLastResponseTime);
			return true;
		}

		protected override bool SaveToDatabase(APIObject apiObject)
		{
			ContactDataAccess.SaveContact((Contact)apiObject);
			return true;
		}

		protected override string GetPostString()
		{
		    return Extension.GetPostString();
		}

        public Contact GetRestoreData()
        {
            // Each nested object is replaced by its own ShallowCopy, or by a new empty one when
            // null, so the returned item has a non-null ContactType, both addresses and each
            // address's Country.
            var item = (Contact)ShallowCopy();
            item.ContactType = ContactType == null
                ? new ContactTypes()
                : (ContactTypes) ContactType.ShallowCopy();

            item.MainAddress = MainAddress == null ? new Address() : (Address) MainAddress.ShallowCopy();
            // The Country is taken from the already copied address, which is why the address must
            // be assigned first.
            item.MainAddress.Country = item.MainAddress.Country == null ? new Country() : (Country) item.MainAddress.Country.ShallowCopy();

            item.DeliveryAddress = DeliveryAddress == null ? new Address() : (Address)DeliveryAddress.ShallowCopy();
            item.DeliveryAddress.Country = item.DeliveryAddress.Country == null ? new Country() : (Country)item.DeliveryAddress.Country.ShallowCopy();

            return item;
        }

        public string GetContactName(int id)
	    {
	        // Reads the stored contact with the given id, not this instance, and returns null when
	        // none is found.
	        return ContactDataAccess.GetContact(id)?.Name;
	    }

        public int GetContactTypeId(int ContactId)
        {
          // Falls back to 0 when the contact, its type or the type's Id is missing.
          return ContactDataAccess.GetContact(ContactId)?.ContactType?.Id ?? 0;
        }

		public string Label
		{
			get
			{
				// Takes only the first character, so "Zoe" gives "Z"; a null or empty Name gives
				// an empty string.
				return string.IsNullOrEmpty(Name) ? string.Empty : Name[0].ToString();
			}
		}

		public string PrimaryField
		{
			get
			{
                // A company name wins over the person's name: with CompanyName "Acme" and Name
                // "Jo" this is "Acme", and with a blank CompanyName it is Name, which may be null.
                return string.IsNullOrWhiteSpace(CompanyName) ? Name : CompanyName;
			}
		}

		public string SecondaryField
		{
			get
			{
                // Complements PrimaryField: the person's name appears here only when the company
                // took the primary slot, so "Acme" and "Jo" give "Jo" and a blank company gives an
                // empty string.
                return string.IsNullOrWhiteSpace(CompanyName) ? string.Empty : Name ?? string.Empty;
			}
		}

		public string DisplayName
		{
			get
			{
				// Same as PrimaryField, so it can be null when CompanyName is blank and Name is
				// null.
				return PrimaryField;
			}
		}

    }
}

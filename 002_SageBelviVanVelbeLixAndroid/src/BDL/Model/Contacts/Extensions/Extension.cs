using System.Linq;
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions
{
    /// <summary>
    /// Model class for extensions
    /// </summary>
    public abstract class Extension : CountryExtension<Contact>
    {
		/// <summary>
		/// Gets the address func delegate.
		/// </summary>
		/// <value>The address func.</value>
		private static System.Func<string, string, string> addressFunc = (a, b) => { return (a + " " + b).Trim(); };

		/// <summary>
		/// Gets the entity API URL.
		/// </summary>
		/// <value>The entity API URL.</value>
		public override string EntityAPIURL
		{
			get
			{
				// This single relative path is used by every contact country subclass.
				return "contacts";
			}
		}

		/// <summary>
		/// Gets the final address string.
		/// </summary>
		/// <returns>The final address string.</returns>
		/// <param name="addressFields">Address fields.</param>
		protected string GetFinalAddressString(params string[] addressFields)
		{
			// Aggregate has no seed, so it starts from the first field, and each step trims the
			// joined pair. A null or empty field leaves no stray space: "A", "", "B" give "A B". A
			// one-element array is returned untouched, null included. An empty array throws.
			return addressFields.Aggregate(addressFunc);
		}

		/// <summary>
		/// Gets the address line1.
		/// </summary>
		/// <returns>The address line1.</returns>
		/// <param name="address">Address.</param>
		public abstract string GetAddressLine1(Address address);

		/// <summary>
		/// Gets the address line2.
		/// </summary>
		/// <returns>The address line2.</returns>
		/// <param name="address">Address.</param>
		public abstract string GetAddressLine2(Address address);
	}
}

namespace Sage.BelviVan.VelbeLix.BDL.Model.Contacts.Extensions
{
    /// <summary>
    /// Model class for extension country helper
    /// </summary>
    public class ExtensionCountryHelper : ICountryExtensionHelper<Contact>
    {
		/// <summary>
		/// Gets US extension.
		/// </summary>
		/// <value>US extension.</value>
		public CountryExtension<Contact> USExtension
        {
            get
            {
                // Each read builds a fresh instance with no Model attached. Attach must be called
                // before GetPostString, because the builder dereferences Model.
                return new US();
            }
        }

		/// <summary>
		/// Gets CA extension.
		/// </summary>
		/// <value>CA extension.</value>
		public CountryExtension<Contact> CAExtension
        {
            get
            {
                // This is also a new instance per read, so state set on one result is not seen by
                // the next read.
                return new CA();
            }
        }

		/// <summary>
		/// Gets FR extension.
		/// </summary>
		/// <value>FR extension.</value>
		public CountryExtension<Contact> FRExtension
        {
            get
            {
                return new FR();
            }
        }
        
		/// <summary>
		/// Gets DE extension.
		/// </summary>
		/// <value>DE extension.</value>
		public CountryExtension<Contact> DEExtension
        {
            get
            {
                // Each call returns a separate instance, so attaching a contact here never changes
                // another caller's extension.
                return new DE();
            }
        }

		/// <summary>
		/// Gets ES extension.
		/// </summary>
		/// <value>ES extension.</value>
		public CountryExtension<Contact> ESExtension
        {
            get
            {
                return new ES();
            }
        }

		/// <summary>
		/// Gets GB extension.
		/// </summary>
		/// <value>GB extension.</value>
		public CountryExtension<Contact> GBExtension
		{
			get
			{
				return new GB();
			}
		}
	}
}

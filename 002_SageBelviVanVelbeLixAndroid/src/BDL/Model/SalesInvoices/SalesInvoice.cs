namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Newtonsoft.Json;
    using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
    using Sage.BelviVan.VelbeLix.BDL.Managers;
    using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
    using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
    using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
    using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments;
    using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.Support.Managers;
    using Xamarin.Forms;

    /// <summary>
    /// The sales invoice API object. Posting and recalculation are handed to a country Extension
    /// that is chosen when the object is built.
    /// </summary>
    public class SalesInvoice : APIObject
    {
        #region Constants

        /// <summary>
        /// These are the status strings used for invoice payment state.
        /// </summary>
        public const string InvoiceStatus_Unpaid = "UNPAID";
        public const string InvoiceStatus_PartPaid = "PART_PAID";
        public const string InvoiceStatus_Paid = "PAID";
        public const string InvoiceStatus_Void = "VOID";
        public const string InvoiceStatus_Draft = "DRAFT";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the invoice
        /// </summary>
        public SalesInvoice()
        {
            this.LineItems = new List<LineItem>();
            // Default dates are written with the current culture. CreationDate parses them back
            // using the locale, so both must use the same culture.
            this.InvoiceDate = DateTime.Now.ToString();
            this.DueDate = DateTime.Now.ToString();

            // The Extension is picked once here and has a private setter, so an instance keeps the
            // same country rules for its whole lifetime.
            var c = new ExtensionCountryHelper();
            this.Extension = (Extension)CountryExtensionFactory<SalesInvoice, ExtensionCountryHelper>.GetExtension(this, c);
        }

        #endregion

        // Should look exactly like the API Object
        #region Properties

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("invoice_number")]
        public string InvoiceNumber { get; set; }

        [JsonProperty("status")]
        public PaymentStatus Status { get; set; }

        [JsonProperty("due_date")]
        public string DueDate { get; set; }

        [JsonProperty("date")]
        public string InvoiceDate { get; set; }

        [JsonProperty("void_reason")]
        public string VoidReason { get; set; }

        [JsonProperty("outstanding_amount")]
        public decimal OutstandingAmount { get; set; }

        #region Chile - CHIC 3 changes
        [JsonProperty("outstanding")]        
        public decimal? Outstanding{ get; set; }
       
        #endregion
        #region Australian Properties

        [JsonProperty("total_net_amount")]
        public decimal TotalNet { get; set; }

        [JsonProperty("total_tax_amount")]
        public decimal TotalTax { get; set; }
             
        #region [Malaysia]
        
        [JsonProperty("tax_scheme_period_id")]
        public int? TaxSchemePeriodId { get; set; }

        #endregion   

        [JsonProperty("carriage")]
        public decimal Carriage { get; set; }
        
        public int? CarriageTaxId { get; set; }
        
        [JsonProperty("carriage_tax_rate_percentage")]
        public decimal? CarriageTaxRatePercentage { get; set; }

        [JsonProperty("contact")]
        public Contact Contact { get; set; }

        [JsonProperty("contact_id")]
        public int? ContactId { get; set; }

        [JsonProperty("contact_name")]
        public string ContactName { get; set; }

        [JsonProperty("main_address")]
        public string MainAddress { get; set; }

        [JsonProperty("delivery_address")]
        public string DeliveryAddress { get; set; }

        [JsonProperty("delivery_address_same_as_main")]
        public bool DeliveryAddressSameAsMain { get; set; }

        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("terms_and_conditions")]
        public string TermsAndConditions { get; set; }

        [JsonProperty("lock_version")]
        public string LockVersion { get; set; }

        [JsonProperty("line_items")]
        public List<LineItem> LineItems { get; set; }

        [JsonProperty("carriage_tax_code")]
        public TaxRate TaxRate { get; set; }

        #endregion

        #region US Properties

        [JsonProperty("payment_method_id")]
        public int? PaymentMethodId { get; set; }

        public SalesInvoicePayment SalesInvoicePayment { get; set; }

        public IReadOnlyList<SalesInvoicePayment> SalesInvoicePaymentList { get; set; }

        [JsonProperty("artefact_number_prefix")]
        public string ArtefactNumberPrefix { get; set; }

        [JsonProperty("artefact_number")]
        public string ArtefactNumber { get; set; }

        [JsonProperty("us_tax_profile")]
        public TaxProfiles TaxProfileUs { get; set; }

        #endregion

        #region Chile Properties

        [JsonProperty("tax_profile")]
        public TaxProfiles TaxProfile { get; set; }

        [JsonProperty("corrective_reason")]
        public CorrectionReason CorrectionReason { get; set; }

        #endregion

        #region Hongkong Properties
        [JsonProperty("tax_profile_id")]
        public string TaxProfileId { get; set; }
        #endregion

        #region Extension Methods

        /// <returns>Total Discount</returns>
        public decimal TotalDiscount { get; set; }

        public string FormatedSalesInvoiceNumber
        {
            get { return this.Extension.FormatedSalesInvoiceNumber; }
        }

        public decimal Total
        {
            get { return this.Extension.Total; }
        }

        public string CompanyName { get; set; }

        public string CurrencyTotal
        {
            get { return this.Extension.CurrencyTotal; }
        }

        public DateTime CreationDate
        {
            // InvoiceDate is parsed again on every read, so changes to the string show up straight
            // away.
            get { return this.InvoiceDate.GetDateTimeByLocale(); }
        }

        public DateTime DueDateTime { get; set; }

        public string FormattedInvoiceDate
        {
            get { return GetDateFormat(this.CreationDate); }
        }

        public string FormattedDueDate { get; set; }

        public string FormattedCompanyName
        {
            get { return this.GetSalesInvoiceFormattedCompanyname(); }
        }

        public string FormattedContactName
        {
            get { return this.GetSalesInvoiceFormattedContactname(); }
        }

        public decimal UsTaxPercentage { get; set; }

        public decimal UsTaxProfileId { get; set; }

        #endregion

        #region Chile Properties
        /// <summary>
        /// Used to show the VAT name in the closing total window
        /// </summary>
        [JsonProperty("tax_code_id")]
        public TaxProfiles TaxCodeId { get; set; }

        public decimal? TaxAmount1 { get; set; }

        public decimal? TaxAmount2 { get; set; }

        /// <summary>
        /// Gets or sets if the Invoice is Corrective or not- Chile Changes
        /// </summary>
        [JsonProperty("is_corrective")]
        public bool IsCorrectiveInvoice { get; set; }

        /// <summary>
        /// Gets or sets the type of the Invoice - Chile Changes
        /// </summary>
        public InvoiceTypeEnum InvoiceType { get; set; }

        #endregion
        
        #region Spain Properties
         /// <summary>
        /// Gets or sets the I.R.P.F. Percentage
        /// </summary>
        [JsonProperty("w_tax_percentage")]
        public decimal IRPFPercentage { get; set; }

        /// <summary>
        /// Gets or sets the I.R.P.F. Amount -Spain
        /// </summary>
        [JsonProperty("w_tax_amount")]
        public decimal IRPFAmount { get; set; }

        /// <summary>
        /// Gets or sets the Equivalence S.C. Amount -Spain
        /// </summary>
        [JsonProperty("total_e_s_amount")]
        public decimal EquivalenceSurchargeAmount { get; set; }
        
        #endregion

        #region HongKong Properties
        /// <summary>
        /// correction Reason ID for credit and corrective Invoices
        /// </summary>
        public int CorrectionReasonId { get; set; }
        #endregion

        #region [Malaysia]
        public InvoiceSettings InvoiceSettings { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Sync downloads this entity 20 records per page.
        /// </summary>
        protected override int Sdata_Page_Size
        {
            get { return 20; }
        }

        protected Extension Extension { get; private set; }

        protected override bool SupportsDiffSync()
        {
            return true;
        }

        protected override string EntityAPIURL()
        {
            return "sales_invoices";
        }

        protected override string SingleAPIURL()
        {
            return "sales_invoice";
        }

        /// <summary>
        /// This value must match the sales invoice entry of the SyncState enum, or the sync state
        /// will be recorded against the wrong entity.
        /// </summary>
        public override int GetEntityId()
        {
            // HACK: SyncState Enum is HardCoded.
            return 12;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<SalesInvoice>(this); }
        }

        /// <summary>
        /// this method is call when downloading items from the api (diff sync)
        /// keep in mind that serverLastResponseTime is different for batch, normal and collection sync
        /// </summary>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            // At runtime the list must really be a list of SalesInvoice, or the cast throws
            // InvalidCastException.
            SalesInvoiceDataAccess.SaveSalesInvoiceDiffSync((IReadOnlyList<SalesInvoice>)syncList, serverLastResponseTime);
            return true;
        }

        /// <summary>
        /// this method is called when uploading items to the api (diff sync)
        /// do a check if the IsDirty field in the api object is true
        /// </summary>
        protected override bool SaveToDatabase(APIObject apiObject)
        {
            // The dirty check reads this instance, not apiObject. Deleted lines are removed by id
            // first, and then every line of the invoice is removed. The save that follows stores
            // the current lines again instead of adding to the old ones.
            if (IsDirty)
            {
                // handle all deleted line items seperately (delete and don't save to database)
                foreach (var lineItem in this.LineItems.Where(x => x.IsDeleted))
                {
                    //Call Delete the Database
                    LineItemDataAccess.DeleteLineItems(lineItem.Id);
                }

                //Delete all line Items for the Sales Invoice before Insert the new one. 
                LineItemDataAccess.DeleteLineItembySalesInvoiceId(this.Id);

            }

            SalesInvoiceDataAccess.SaveSalesInvoice((SalesInvoice)apiObject);
            return true;
        }

        protected override string PrimaryKey()
        {
            return this.Id.ToString(CultureInfo.InvariantCulture);
        }

        public override string BatchSyncCompletionKey()
        {
            return "SalesInvoiceBatchSyncCompleted";
        }

        public override string SyncCompletionKey()
        {
            return "SalesInvoiceSyncCompleted";
        }

        protected override string GetPostString()
        {
            return this.Extension.GetPostString();
        }

        /// <summary>
        /// Returns the total amount on all the discount % on all linitems - Used for Header Data on Quote Preview
        /// </summary>
        /// <returns>decimal total discount amount</returns>
        public decimal GetTotalDiscount()
        {
            // Only non-deleted lines are counted, and an empty list gives 0. The TotalDiscount
            // property is not updated here.
            var discount = new decimal(0);
            foreach (var totalDiscount in this.LineItems.Where(x => !x.IsDeleted))
            {
                discount += totalDiscount.Discount;
            }

            return discount; // total discount
        }

        /// <summary>
        /// Serialization Checker, Do not serilalize Color 
        /// </summary>
        /// <returns>Serialization of Color</returns>
        public bool ShouldSerializeColor()
        {
            // By naming convention, Json.NET calls ShouldSerialize plus the property name and
            // leaves out the member when it returns false.
            return false; //don't allow color to be serialized
        }

        /// <summary>
        /// Checks the serialization if the contact is null
        /// </summary>
        /// <returns>Contact Serialization Null</returns>
        public bool ShouldSerializeContact()
        {
            // Contact is never written when serializing. Only contact_id carries the link.
            return false;
        }

        /// <summary>
        /// Recalculate the values of LineItems againts new entered  data
        /// </summary>
        public void Recalculate()
        {
            Extension.Recalculate();
        }

        /// <summary>
        /// Return the Restore Sales Invoice Data
        /// </summary>
        public SalesInvoice GetRestoreData()
        {
            // This is a snapshot for undo. The nested objects are copied one level deep. A null
            // Contact, TaxRate or tax profile comes back as a new empty instance, so a restored
            // copy never has those set to null.
            var invoice = (SalesInvoice)this.ShallowCopy();
            invoice.Contact = this.Contact == null ? new Contact() : (Contact)this.Contact.ShallowCopy();
            invoice.TaxRate = this.TaxRate == null ? new TaxRate() : (TaxRate)this.TaxRate.ShallowCopy();
            invoice.TaxProfileUs = this.TaxProfileUs == null ? new TaxProfiles() : (TaxProfiles)this.TaxProfileUs.ShallowCopy();
            invoice.TaxProfile = this.TaxProfile == null ? new TaxProfiles() : (TaxProfiles)this.TaxProfile.ShallowCopy();
            // ToList forces the lazy iterator, so the copy holds its own list. Null or empty
            // LineItems give an empty list.
            invoice.LineItems = this.GetLineItems().ToList();
            return invoice;
        }

        /// <summary>
        /// Each item is shallow-copied, so any objects the items reference are still shared with
        /// the original.
        /// </summary>
        private IEnumerable<LineItem> GetLineItems()
        {
            if (this.LineItems != null && this.LineItems.Count > 0)
            {
                foreach (var item in this.LineItems)
                {
                    yield return (LineItem)item.ShallowCopy();
                }
            }
        }

        /// <summary>
        /// Returns a list of sorted Sales Invoice indices
        /// </summary>
        /// <param name="count">Number of indices</param>
        /// <returns>Sales Invoice sorted indices</returns>
        public static int[] GetSortedIndices(int count)
        {
            // The indices are sorted as text, not as numbers. For count 12 the result is
            // 0,1,10,11,2,3,…,9. A count of 0 gives an empty array, and a negative count throws
            // ArgumentOutOfRangeException.
            var strings = Enumerable.Range(0, count).ToArray().ToList().ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();
            Array.Sort(strings);
            return Array.ConvertAll(strings, Convert.ToInt32);
        }

        /// <summary>
        /// This method returns the contact name given in brackets of the full name
        /// </summary>
        /// <returns>Contact Name</returns>
        private string GetSalesInvoiceFormattedContactname()
        {
            try
            {
                // A name in the form "Company (Contact)" returns the part in brackets. A name
                // without "(" is returned unchanged. Any failure, including a null name, gives an
                // empty string.
                if (!string.IsNullOrEmpty(this.ContactName) && this.ContactName.Contains("("))
                {
                    return ExtractString(this.ContactName);
                }

                return this.ContactName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the text between the brackets of the name
        /// </summary>
        private static string ExtractString(string name)
        {
            // This uses the first "(" and the first ")". For "Acme Ltd (Sales)" the result is
            // "Sales". If ")" is missing or comes before "(", Substring throws.
            var start = name.IndexOf("(", StringComparison.Ordinal) + 1;
            var end = name.IndexOf(")", StringComparison.Ordinal);
            return name.Substring(start, end - start);
        }

        /// <summary>
        /// This method splits company and contact names and return only company name.
        /// </summary>
        /// <returns>Company Name</returns>
        private string GetSalesInvoiceFormattedCompanyname()
        {
            try
            {
                // Without a "(" there is no company part, so the result is empty.
                if (!string.IsNullOrEmpty(this.ContactName) && this.ContactName.Contains("("))
                {
                    // The "- 1" drops the space before the bracket, so "Acme Ltd (Sales)" gives
                    // "Acme Ltd". A "(" at position 0 gives a length of -1, which throws and ends
                    // in the empty result.
                    return this.ContactName.Substring(0, this.ContactName.IndexOf("(", StringComparison.Ordinal) - 1);
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetDateFormat(DateTime date)
        {
            return date.FormatCurrentDateForDisplay();
        }
    }
}

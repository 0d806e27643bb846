using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Extensions;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Expenditures
{
    /// <summary>
    /// Class for catching the JSON response from the server to get the single expense.
    /// </summary>    
    public class Expenditures : APIObject
    {
        #region Extensions object

        /// <summary>
        /// The Expenditure extension
        /// </summary>
        protected Extensions.Extension Extension { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// The country extension is chosen once, here. EntityAPIURL, GetPostString and
        /// CurrencyGrossAmount all read Extension, so it must be set before any of them run.
        /// </summary>
        public Expenditures()
            : base()
        {
            // Get the extension to use for this country
            var countryHelper = new ExtensionCountryHelper();
            this.Extension = (Extensions.Extension)CountryExtensionFactory<Expenditures, ExtensionCountryHelper>.GetExtension(this, countryHelper);
        }

        /// <summary>
        /// Just to facilitate to identify as a expense in case of having a multi-line expense
        /// </summary>
        public string USLedgerDisplayName
        {
            get
            {
                // Destination is read only for single-line expenses, so it must be non-null
                // whenever IsMultilineExpense is false, or this getter throws.
                return this.IsMultilineExpense ? Vernacular.Catalog.GetString("Expense_MultiItemExpenseText") : this.Destination.Name;
            }
        }

        public string FormattedTaxAmount { get; set; }

        #endregion

        #region Inherited from APIObject

        /// <summary>
        /// ID of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        #region Date

        /// <summary>
        /// Date of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "date")]
        public string Date { get; set; }
        
        /// <summary>
        /// Invoice date of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "invoice_date")]
        public string InvoiceDate { get; set; }

        #endregion Date

        #region Amounts

        /// <summary>
        /// Amount (ex Tax) of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Amount { get; set; }

		/// <summary>
		/// Expense includes tax received from the JSON Response
		/// </summary>
		[JsonProperty(PropertyName = "expenses_includes_tax")]
		public bool ExpensesIncludesTax { get; set; }

		/// <summary>
        /// Gross Amount of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "gross_amount")]
        public decimal GrossAmount { get; set; }

        /// <summary>
        /// Tax Amount of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "tax_amount")]
        public decimal TaxAmount { get; set; }
		
		// Tax percentage rate
		[JsonProperty(PropertyName = "tax_percentage_rate")]
		public decimal? TaxPercentageRate { get; set; }

        /// <summary>
        /// Tax Rate Information
        /// </summary>        
        [JsonProperty(PropertyName = "tax_code")]
        public TaxRate TaxRate { get; set; }

		// Tax Schemeperiod ID
		[JsonProperty(PropertyName = "tax_scheme_period_id")]
		public int TaxSchemePeriodId { get; set; }

        /// <summary>
        /// Reference of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "reference")]
        public string Reference { get; set; }

        /// <summary>
        /// Vendor Information
        /// </summary>        
        [JsonProperty(PropertyName = "contact")]
        public Contacts.Contact Contact { get; set; }

        /// <summary>
        /// Source Information
        /// </summary>        
        [JsonProperty(PropertyName = "source")]
        public LedgerAccount Source { get; set; }

        /// <summary>
        /// Ledger Account Information
        /// </summary>        
        [JsonProperty(PropertyName = "ledger_account")]
        public LedgerAccount LedgerAccountUs { get; set; }

        /// <summary>
        /// Destination Information
        /// </summary>
        [JsonProperty(PropertyName = "destination")]
        public ExpenseTypes Destination { get; set; }

        /// <summary>
        /// PaymentMethod Information
        /// </summary>
        [JsonProperty(PropertyName = "payment_method")]
        public ExpenseMethods PaymentMethod { get; set; }


        /// <summary>
        /// US PaymentMethod Information
        /// </summary>
        public PaymentMethods PaymentMethodUs { get; set; }

        /// <summary>
        /// Voided Amount of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "voided")]
        public bool Voided { get; set; }

        /// <summary>
        /// ConatactId of Expenditure received from the JSON Response
        /// </summary>    
        [JsonProperty(PropertyName = "contact_id")]
        public int? ContactId { get; set; }

        /// <summary>
        /// ContactName of Expenditure received from the JSON Response
        /// </summary>    
        [JsonProperty(PropertyName = "contact_name")]
        public string ContactName { get; set; }

        /// <summary>
        /// Bank Account Information
        /// </summary>        
        [JsonProperty(PropertyName = "bank_account")]
        public BankAccounts BankAccount { get; set; }

        /// <summary>
        /// Expenditure Total
        /// </summary>    
        [JsonProperty(PropertyName = "total")]
        public decimal Total { get; set; }

        /// <summary>
        /// Expenditure Gross Total
        /// </summary>    
        [JsonProperty(PropertyName = "gross_total")]
        public decimal GrossTotal { get; set; }

        /// <summary>
        /// Description of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Details { get; set; }

        /// <summary>
        /// Deletion date of Expenditure received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "deleted_at")]
        public string DeletedAt { get; set; }

        #endregion Amounts       

        #endregion

        #region Own

        /// <summary>
        /// Holds the TaxLocationId
        /// </summary>
        public int? TaxLocationId { get; set; }

        /// <summary>
        /// Holds the Tax Code Name
        /// </summary>
        public string TaxCodeName { get; set; }

        /// <summary>
        /// Contains the Profile Id
        /// </summary>
        [JsonProperty(PropertyName = "tax_profile_id")]
        public string TaxProfileId { get; set; }

        /// <summary>
        /// Contains the Profile Information
        /// </summary>        
        [JsonProperty(PropertyName = "tax_profile")]
        public TaxProfiles TaxProfile { get; set; }

        /// <summary>
        /// Contains the Tax Code
        /// </summary>
        [JsonProperty(PropertyName = "tax_code_id")]
        public int? TaxCodeId { get; set; }

        /// <summary>
        /// Tax Amount 1
        /// </summary>    
        [JsonProperty(PropertyName = "tax_amount1")]
        public decimal? TaxAmount1 { get; set; }

        /// <summary>
        /// Tax Amount 2
        /// </summary>   
        [JsonProperty(PropertyName = "tax_amount2")]
        public decimal? TaxAmount2 { get; set; }

        /// <summary>
        /// Contains the Sub Total
        /// </summary>
        [JsonProperty(PropertyName = "sub_total")]
        public decimal SubTotal { get; set; }

        /// <summary>
        /// Just to identify whether it is a multiline expense
        /// </summary>
        [JsonProperty(PropertyName = "multiple_line_items")]
        public bool IsMultilineExpense { get; set; }

        /// <summary>
        /// VAT amount to facilitate to get the VAT amount for GBP localization
        /// </summary>
        [JsonProperty(PropertyName = "vat_value")]
        public decimal? VatAmount { get; set; }

        /// <summary>
        /// capture tax rate object to show the tax rate description for germany 
        /// </summary>
        [JsonProperty(PropertyName = "tax_rate")]
        public TaxRate TaxRateDE { get; set; }

        /// <summary>
        /// IrpfPercent of Expenditure received from API
        /// </summary>
        [JsonProperty(PropertyName = "w_tax_percentage")]
        public decimal IrpfPercent { get; set; }

		/// <summary>
        /// DeductionPercent of Expenditure received from API
        /// </summary>
		[JsonProperty(PropertyName = "deductible_percentage")]
		public decimal DeductionPercent { get; set; }

		/// <summary>
        /// IrpfAmount of Expenditure received from API
        /// </summary>
		[JsonProperty(PropertyName = "w_tax_amount")]
		public decimal IrpfAmount { get; set; }

		/// <summary>
        /// DeductionAmount of Expenditure received from API
        /// </summary>
		[JsonProperty(PropertyName = "deductible_amount")]
		public decimal DeductionAmount { get; set; }

        /// <summary>
        /// Gets the currency formatted amount
        /// </summary>
        public string CurrencyAmount
        {
            get
            {
                // Trim removes any padding the culture formatter puts around the currency text.
                return CultureUtilities.FormatCurrencyCulture(this.Amount).Trim();
            }
        }

        /// <summary>
        /// Gets the currency formatted gross amount
        /// </summary>
        public string CurrencyGrossAmount
        {
            get
            {
                // The gross figure comes from the country extension, not from GrossAmount. For
                // Canada it is Total.
                return CultureUtilities.FormatCurrencyCulture(this.Extension.CurrencyGrossAmount).Trim();
            }
        }

        /// <summary>
        /// Gets the currency formatted total (gross total)
        /// </summary>
        public string CurrencyGrossTotal
        {
            get
            {
                return CultureUtilities.FormatCurrencyCulture(this.GrossTotal).Trim();
            }
        }

        /// <summary>
        /// Used to return the formatted creation date/time.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                // Date is kept as the raw server string and parsed again on every read, using the
                // user's locale.
                return CultureUtilities.GetDateTimeByLocale(this.Date);
            }
        }

        /// <summary>
        /// Returns the Expenses Date correctly formatted according to the culture setting of the user
        /// </summary>
        public string FormattedExpensesDate
        {
            get
            {
                return CultureUtilities.FormatCurrentDateForDisplay(this.CreationDate);
            }
        } 

        #region Tax Rates

        /// <summary>
        /// FormattedTaxAmount1
        /// </summary>
        public string FormattedTaxAmount1
        {
            get
            {
                // Convert.ToDecimal turns a null TaxAmount1 into 0, so a missing amount shows as a
                // formatted zero rather than blank.
                return CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(this.TaxAmount1)).Trim();
            }
        }

        /// <summary>
        /// FormattedTaxAmount2
        /// </summary>
        public string FormattedTaxAmount2
        {
            get
            {
                // Same null-to-zero rule as FormattedTaxAmount1.
                return CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(this.TaxAmount2)).Trim();
            }
        }        

        #endregion

        /// <summary>
        /// formatted VAT amount for display with appropriate culture
        /// </summary>
        public string FormattedVatAmount
        {
            get
            {
                // A null VatAmount shows as a formatted zero. Unlike the other amounts, the result
                // is not trimmed.
                return CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(this.VatAmount));
            }
        }

        /// <summary>
        /// formatted net amount for display with appropriate culture
        /// </summary>
        public string FormattedNetAmount
        {
            get
            {
                // GrossTotal minus a nullable VatAmount gives a nullable result. Example: 120 and
                // 20 give 100. If VatAmount is null, the difference is null and shows as zero, not
                // as 120.
                return CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(this.GrossTotal - this.VatAmount));
            }
        }

        /// <summary>
        /// FormattedIrpfAmount
        /// </summary>
        public string FormattedIrpfAmount
        {
            get
            {
                return CultureUtilities.FormatCurrencyCulture(this.IrpfAmount);
            }
        }

        /// <summary>
        /// FormattedIrpfPercent
        /// </summary>
        public string FormattedIrpfPercent
        {
            get
            {
                // The raw decimal is written with current-culture separators and keeps its scale.
                // Example: 15.00 gives "15.00%", and 15.5 may give "15,5%".
                return $"{this.IrpfPercent}%";
            }
        }

        /// <summary>
        /// FormattedDeductionPercent
        /// </summary>
        public string FormattedDeductionPercent
        {
            get
            {
                return $"{this.DeductionPercent}%";
            }
        }

        /// <summary>
        /// Get Irpf or Deduction Value string
        /// </summary>
        public string IrpfDeductionValue
        {
            get
            {
                string irpfDeductionValue;

                // IRPF takes precedence. Deduction text appears only when IrpfAmount is zero or
                // negative. The amount is the plain decimal, not currency-formatted. Example: 15%
                // and 30.00 give "<label> @ 15% = 30.00".
                if (this.IrpfAmount > 0)
                {
                    irpfDeductionValue = $"{Vernacular.Catalog.GetString("ExpensesList_Irpf_Label")} {"@"} {this.FormattedIrpfPercent} {"="} {this.IrpfAmount}";
                }
                else if (this.DeductionPercent > 0 || this.DeductionAmount > 0)
                {
                    irpfDeductionValue = $"{Vernacular.Catalog.GetString("ExpensesList_Deduction_Label")} {"@"} {this.FormattedDeductionPercent} {"="} {this.DeductionAmount}";
                }
                else { irpfDeductionValue = null; }

                return irpfDeductionValue;
            }
        }

        public ProfileTaxCode ProfileTaxCode { get; set; }

        /// <summary>
        /// Builds a restore copy in which each of the seven members below is replaced by its own
        /// ShallowCopy, or by a new empty instance when null. Those members are never null in the
        /// result. Destination, TaxProfile, TaxRateDE and ProfileTaxCode are not replaced and keep
        /// what this object's ShallowCopy holds.
        /// </summary>
        public Expenditures GetRestoreData()
        {
            var retval = (Expenditures)this.ShallowCopy();
            retval.LedgerAccountUs = this.LedgerAccountUs == null ? new LedgerAccount() : (LedgerAccount)this.LedgerAccountUs.ShallowCopy(); 
            retval.BankAccount = this.BankAccount == null ? new BankAccounts() : (BankAccounts)this.BankAccount.ShallowCopy();
            retval.Source = this.Source == null ? new LedgerAccount() : (LedgerAccount)this.Source.ShallowCopy();
            retval.PaymentMethod = this.PaymentMethod == null ? new ExpenseMethods() : (ExpenseMethods)this.PaymentMethod.ShallowCopy();
            retval.PaymentMethodUs = this.PaymentMethodUs == null ? new PaymentMethods() : (PaymentMethods)this.PaymentMethodUs.ShallowCopy();
            retval.Contact = this.Contact == null ? new Contacts.Contact() : (Contacts.Contact)this.Contact.ShallowCopy();
            retval.TaxRate = this.TaxRate == null ? new TaxRate() : (TaxRate)this.TaxRate.ShallowCopy();
            return retval;
        }

        #endregion

        #region Abstract  Overrides

        /// <summary>
        /// Gets the Entity ID for Expenditures
        /// </summary>
        /// <returns></returns>
        public override int GetEntityId()
        {
            return (int)(Support.Common.ModelEntityEnum.Expenditures);
        }

        /// <summary>
        /// Batch sync completion key implementation for Expenditures
        /// </summary>
        /// <returns></returns>
        public override string BatchSyncCompletionKey()
        {
            return "ExpensesBatchSyncCompleted";
        }

        /// <summary>
        /// Sync completion key implementation for Expenditures
        /// </summary>
        /// <returns></returns>
        public override string SyncCompletionKey()
        {
            return "ExpensesSyncCompleted";
        }

        /// <summary>
        /// Overrides to return a single Id (for Expenditures)
        /// </summary>
        /// <returns></returns>
        protected override string PrimaryKey()
        {
            // Key is the server Id as text. An expense that has no Id yet yields "0".
            return this.Id.ToString();
        }

        /// <summary>
        /// Override to indicate that Expenses support DiffSync
        /// </summary>
        /// <returns></returns>
        protected override bool SupportsDiffSync()
        {
            // Unlike CurrentVatScheme, expenses take part in diff sync.
            return true;
        }

        /// <summary>
        /// Override to return the specialised sync strategy for Expense
        /// </summary>
        protected override ISyncStrategy SyncStrategy
        {
            // One mutex-guarded strategy per type, shared by all Expenditures instances.
            get { return MutexSyncStrategyFactory.InstanceFor<Expenditures>(this); }
        }

        /// <summary>
        /// gets the URL for the Expenditure single API
        /// </summary>
        /// <returns></returns>
        protected override string SingleAPIURL()
        {
            // The URL for the single is the same as the entity url
            return EntityAPIURL();
        }

        /// <summary>
        /// gets the URL for the Expenditure end point
        /// </summary>
        /// <returns></returns>
        protected override string EntityAPIURL()
        {
            // The endpoint differs by country, so it is taken from the extension chosen in the
            // constructor.
            return Extension.EntityAPIURL;
        }

        /// <summary>
        /// Save the expenses from the API into the DB
        /// </summary>
        /// <param name="expendituresList"></param>
        /// <param name="serverLastResponseTime"></param>
        /// <returns></returns>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> expendituresList, DateTime serverLastResponseTime)
        {
            // This cast succeeds only if the list object itself implements
            // IReadOnlyList<Expenditures>. A List<APIObject> holding only Expenditures still
            // throws InvalidCastException.
            ExpenditureDataAccess.SaveExpendituresDataSync((IReadOnlyList<Expenditures>)expendituresList, serverLastResponseTime);
            return true;
        }

        /// <summary>
        /// Saves individual expenditures call from API into the DB
        /// </summary>
        /// <param name="apiObject"></param>
        /// <returns></returns>
        protected override bool SaveToDatabase(APIObject apiObject)
        {
            // Throws InvalidCastException if given any other APIObject type.
            ExpenditureDataAccess.SaveExpenditures((Expenditures)apiObject);            
            return true;
        }

        /// <summary>
        /// Override to return the json object to post
        /// </summary>
        /// <returns></returns>
        protected override string GetPostString()
        {
            // The post body is country-specific and is built by the extension.
            return Extension.GetPostString();
        }
        #endregion

        
    }
}

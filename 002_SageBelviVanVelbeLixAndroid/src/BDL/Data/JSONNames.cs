/*
 * Holds JSON key names as string constants: each member is a literal, and nothing here is computed
 * or checked. The group comments sort the constants by the object they belong to. Several groups
 * appear more than once, and a few key strings sit under more than one constant name with the same
 * value. Most values are snake_case. The dashboard keys are camelCase, and the error-data keys
 * plus a few others begin with a dollar sign.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data
{
    /// <summary>
    /// Members are const, so the compiler copies each value into every place that uses it. After
    /// changing a value, any separately compiled assembly that uses it must be rebuilt to see the
    /// new string. Because the value is the key itself, a changed value reads or writes a different
    /// field wherever the constant appears, even though no call site changes.
    /// </summary>
    public static class JSONNames
    {
        // APIObject
        public const string Description = "description";

        // Product / service
        public const string SalesPrice = "sales_price";
        public const string SalesPriceIncludesTax = "sales_price_includes_tax";
        public const string ExpensesIncludesTax = "expenses_includes_tax";
        /// <summary>
        /// TypeOfSale holds 'ledger_account', the same string as LedgerAccount further down.
        /// Changing one of the two without the other splits what is one key today into two
        /// different keys.
        /// </summary>
        public const string TypeOfSale = "ledger_account";
        public const string LedgerAccountId = "ledger_account_id";
        /// <summary>
        /// TaxID holds 'tax_code_id', the same value as TaxCodeId in the TaxCode group, so a lookup
        /// by either constant reaches the same field.
        /// </summary>
        public const string TaxID = "tax_code_id";
        public const string Notes = "notes";

        public const string Id = "id";
        public const string Name = "name";
        public const string FirstName = "first_name";
        public const string LastName = "last_name";
        public const string Nominal = "nominal_code";
        public const string TaxCode = "tax_code";
        /// <summary>
        /// Amount is 'amount', which is also the value of SalesInvoicePaymentAmount in the
        /// PaymentMethods group.
        /// </summary>
        public const string Amount = "amount";
        public const string Count = "count";
        /// <summary>
        /// Symbol starts with a dollar sign, as do Key and the error-data keys. The sign is part of
        /// the key string, and StatusSymbol repeats this exact value.
        /// </summary>
        public const string Symbol = "$symbol";
        public const string OfficeNumber = "office_number";
        public const string VatChangeable = "vat_changeable";

        // Dashboard
        public const string DueTotal = "dueTotal";
        public const string Overdue = "overdue";
        /// <summary>
        /// The dashboard keys are camelCase rather than snake_case. Case is part of the string, so
        /// 'due_this_month' would not equal this value.
        /// </summary>
        public const string DueThisMonth = "dueThisMonth";
        public const string DueNextMonth = "dueNextMonth";
        public const string DueLater = "dueLater";

        // PERIOD TYPE
        public const string PeriodType = "period_type";
        public const string PeriodTypeID = "period_type_id";
        public const string PeriodRatePrice = "period_rate_price";

        // Base Invoice
        public const string Status = "status";
        public const string TotalNet = "total_net_amount";
        public const string TotalTax = "total_tax_amount";
        public const string Date = "date";
        public const string DueDate = "due_date";
        public const string CompanyName = "company_name";
        public const string Contact = "contact";

        // LineItem
        public const string UnitPrice = "unit_price";
        public const string Quantity = "quantity";
        public const string ProductCode = "product_code";
        public const string ProductId = "product_id";
        public const string ServiceId = "service_id";
        public const string Product = "product";
        public const string Service = "service";
        /// <summary>
        /// LineItemsAttrs and LineItems are two distinct keys, 'line_items_attributes' and
        /// 'line_items'. They do not stand in for each other.
        /// </summary>
        public const string LineItemsAttrs = "line_items_attributes";
        public const string LineItems = "line_items";

        // Sales invoice
        public const string Carriage = "carriage";
        /// <summary>
        /// CarriageTaxId holds 'carriage_tax_code', with no '_id' suffix, unlike TaxID's
        /// 'tax_code_id'.
        /// </summary>
        public const string CarriageTaxId = "carriage_tax_code";
        public const string Percentage = "percentage";
        public const string TaxAmount = "tax_amount";

        // Invoice Contact
        public const string ContactId = "contact_id";
        public const string ContactName = "contact_name";

        // Address
        public const string MainAddress = "main_address";
        public const string DeliveryAddress = "delivery_address";
        public const string Street1 = "street_one";
        public const string Street2 = "street_two";
        public const string Town = "town";
        public const string County = "county";
        public const string Postcode = "postcode";
        /// <summary>
        /// BusinessStreet1 and BusinessStreet2 use 'street_1' and 'street_2', whereas Street1 and
        /// Street2 above use 'street_one' and 'street_two'. The two spellings are not
        /// interchangeable, so pick the pair whose strings the object being handled carries.
        /// </summary>
        public const string BusinessStreet1 = "street_1";
        public const string BusinessStreet2 = "street_2";

        // Expenditure
        public const string IsMultilineExpense = "multiple_line_items";

        // Corrective invoice
        public const string IsCorrectiveInvoice = "is_corrective";

        // Contact
        public const string Details = "description";
        public const string SubTaxRates = "sub_tax_rates";
        /// <summary>
        /// IsEditable holds 'editable', the same value as Editable in the user settings group.
        /// Details, just above, also equals Description: both are 'description'.
        /// </summary>
        public const string IsEditable = "editable";
        public const string IsDeletable = "deletable";

        // Token
        public const string AccessToken = "access_token";
        /// <summary>
        /// Together with AccessToken, the five token constants match the field names of an OAuth
        /// 2.0 token response.
        /// </summary>
        public const string RefreshToken = "refresh_token";
        public const string Scope = "scope";
        public const string TokenType = "token_type";
        public const string ExpiresIn = "expires_in";

        // Contact
        public const string Phone = "phone";
        public const string Mobile = "mobile";
        public const string Email = "email";
        public const string VATNumber = "vat_number";
        public const string Key = "$key";
        public const string Code = "code";
        public const string Country = "country";
        public const string Telephone = "telephone";
        public const string TaxReference = "tax_reference";
        public const string CustomerId = "customer_id";
        public const string NameAndCompanyName = "name_and_company_name";
        public const string ContactType = "contact_type";
        public const string ContactTypes = "contact_types";
        public const string EquivalenceSurcharge = "e_s_invoice";
        public const string CashCriteria = "cc_invoice";
        public const string IsTypeChangeable = "type_changeable";
        /// <summary>
        /// StreetName and StreetNumber hold 'via_name' and 'via_number', the same values as ViaName
        /// and ViaNumber in the user group.
        /// </summary>
        public const string StreetName = "via_name";
        public const string StreetNumber = "via_number";
        public const string DefaultTaxPercentage = "default_w_tax_percentage";

        // LedgerAccount
        public const string Expense = "expense";
        public const string Expenditure = "expenditure";

        // Address
        public const string CountryId = "country_id";

        //TaxRate
        public const string TaxRateId = "tax_rate_id";

        // Contact
        public const string ContactTypeId = "contact_type_id";
        public const string ContactTypeFormProxyId = "contact_type_form_proxy_id";
        public const string SalesInvoice = "sales_invoice";
        public const string SalesInvoicePayment = "sales_invoice_payment";

        //Product / service
        public const string IsTaxIncluded = "is_tax_included";
        public const string ViaTypeId = "via_type_id";

        //Business
        public const string IdentifierTypeId = "identifier_type_id";

        // Expenditure
        public const string DestinationId = "destination_id";
        public const string SourceId = "source_id";

        // Base Invoice
        public const string InvoiceNumber = "invoice_number";
        public const string VoidReason = "void_reason";
        public const string OutstandingAmount = "outstanding_amount";
        public const string TaxSchemePeriodId = "tax_scheme_period_id";
        public const string CarriageTaxRatePercentage = "carriage_tax_rate_percentage";
        public const string DeliveryAddressSameAsMain = "delivery_address_same_as_main";
        public const string Reference = "reference";
        public const string TermsAndConditions = "terms_and_conditions";
        public const string LockVersion = "lock_version";

        // LineItem
        public const string NetAmount = "net_amount";
        public const string TaxRatePercentage = "tax_rate_percentage";
        public const string UnitPriceIncludesTax = "unit_price_includes_tax";

        // LedgerAccount
        public const string Current = "current";
        public const string ExtraInfo = "extra_info";

        // ProductAndInvoice
        public const string LastCostPrice = "last_cost_price";
        public const string LedgerAccount = "ledger_account";

        /// <summary>
        /// RateIncludesTax and PeriodRateIncludesTax are separate keys. The period one is
        /// 'period_rate_price_includes_tax', which pairs by spelling with PeriodRatePrice rather
        /// than with Rate.
        /// </summary>
        public const string RateIncludesTax = "rate_includes_tax";
        public const string PeriodRateIncludesTax = "period_rate_price_includes_tax";

        // Expense
        public const string InvoiceDate = "invoice_date";

        // SaleTax Rate
        public const string TaxPercentageRate = "tax_percentage_rate";

        // ChartOfAccountTransfer
        public const string Source = "source";
        public const string Destination = "destination";
        public const string PaymentMethod = "payment_method";
        public const string Voided = "voided";

        public const string Line1 = "line_1";
        public const string Line2 = "line_2";
        public const string Line3 = "line_3";
        public const string Line4 = "line_4";
        public const string Outstanding = "outstanding";

        // BankAccounts
        public const string AccountName = "account_name";
        public const string AccountNumber = "account_number";
        public const string SortCode = "sort_code";
        public const string AccountType = "account_type";
        public const string Balance = "balance";

        // Bank Account ===
        public const string Address = "address";
        public const string BankAccount = "bank_account";
        public const string Total = "total";
        public const string GrossTotal = "gross_total";
        public const string GrossAmount = "gross_amount";
        public const string DisplayName = "display_name";
        public const string CostPrice = "cost_price";
        /// <summary>
        /// VatAmount's value is 'vat_value', not 'vat_amount', and it is a separate key from
        /// TaxAmount ('tax_amount').
        /// </summary>
        public const string VatAmount = "vat_value";

        //US Taxes
        public const string IrpfPercent = "w_tax_percentage";
        public const string DeductionPercent = "deductible_percentage";
        /// <summary>
        /// IrpfAmount, and IrpfPercent above, hold the same strings as IRPFAmount and
        /// IRPFPercentage near the end of the class. Either spelling of the constant reaches the
        /// same key.
        /// </summary>
        public const string IrpfAmount = "w_tax_amount";
        public const string DeductionAmount = "deductible_amount";
        public const string DiscountPercentage = "discount_percentage";
        public const string UsTaxable = "us_taxable";

        // CurrentVatScheme
        public const string CurrentVatSchemeId = "current_vat_scheme_id";
        /// <summary>
        /// LedgerAccountTypes has a plural name but the singular value 'ledger_account_type'.
        /// </summary>
        public const string LedgerAccountTypes = "ledger_account_type";
        public const string Rate = "rate";
        public const string TaxProfileUs = "us_tax_profile";

        // PaymentMethods
        public const string SalesInvoicePaymentAmount = "amount";

        // SageInvoicePayment
        public const string PaymentMethodId = "payment_method_id";
        public const string BankAccountId = "bank_account_id";

        // User = FinancialSettings
        public const string Company = "company";
        public const string ServiceUid = "service_uid";
        public const string Active = "active";
        public const string ArtefactNumberPrefix = "artefact_number_prefix";
        public const string ArtefactNumber = "artefact_number";
        public const string DeletedAt = "deleted_at";
        public const string LastUpdated = "last_updated";
        public const string YearEndDate = "year_end_date";
        public const string AccountsStartDate = "accounts_start_date";
        public const string YearEndLockDown = "year_end_lock_down";
        public const string TaxScheme = "tax_scheme";
        public const string TaxNumber = "tax_number";
        public const string TaxSubmissionFrequencyType = "tax_submission_frequency_type";
        public const string TaxRate = "tax_rate";
        public const string TaxAuthNumber = "tax_authentication_number";
        public const string TaxType = "tax_type";
        public const string TaxOffice = "tax_office";
        public const string ChartOfAccount = "coa_template";
        public const string TaxEligible = "tax_eligible";
        /// <summary>
        /// Editable repeats IsEditable's value 'editable'.
        /// </summary>
        public const string Editable = "editable";
        public const string TaxationType = "taxation_type";
        public const string IncomeTaxPercentage = "income_tax_percentage";
        public const string SalesInvoicePrefix = "sales_invoice_prefix";
        public const string SalesInvoiceNextNumber = "sales_invoice_next_number";
        public const string CorrectiveInvoicePrefix = "corrective_sales_invoice_prefix";
        public const string CorrectiveInvoiceNextNumber = "corrective_sales_invoice_next_number";
        public const string CanCreateInvoices = "can_create_invoices";
        public const string InvoicesLeftToCreate = "invoices_left_to_create";
        public const string CustomerCreditDays = "customer_credit_days";

        // User
        public const string Website = "website";
        public const string City = "city";
        /// <summary>
        /// SettingsContactEmail's value is 'contact_mail', which is distinct from Email ('email').
        /// The two do not match each other's key.
        /// </summary>
        public const string SettingsContactEmail = "contact_mail";
        public const string Identifier = "identifier";
        public const string IdentifierType = "identifier_type";
        public const string ViaType = "via_type";
        public const string ViaName = "via_name";
        public const string ViaNumber = "via_number";
        public const string Floor = "floor";
        public const string Staircase = "staircase";
        public const string Door = "door";
        public const string Province = "province";
        public const string Business = "business";
        public const string IsDemo = "is_demo";
        public const string User = "user";
        public const string Ownerships = "ownerships";
        public const string BelvivanGuid = "belvivan_guid";
        public const string Services = "services";
        public const string Uid = "uid";

        // Error data
        public const string Diagnoses = "$diagnoses";
        /// <summary>
        /// Severity, DataCode, Message and ResponseSource complete the dollar-prefixed error-data
        /// keys that Diagnoses begins.
        /// </summary>
        public const string Severity = "$severity";
        public const string DataCode = "$dataCode";
        public const string Message = "$message";
        public const string ResponseSource = "$source";

        // TaxCode
        public const string ProfileId = "profile_id";
        public const string ProvinceName = "prov_name";
        public const string ProfileTaxCodes = "profile_tax_codes";
        /// <summary>
        /// TaxCodeId repeats TaxID's value 'tax_code_id'.
        /// </summary>
        public const string TaxCodeId = "tax_code_id";
        public const string TaxCodeName = "tax_code_name";
        public const string ContainGST = "contain_gst";
        public const string ContainPST = "contain_pst";

        // TaxCodeDetails
        public const string TaxCodeDetails = "tax_code_details";
        public const string TaxName = "tax_name";
        public const string IsFederal = "is_federal";
        public const string IsProvincial = "is_provincial";
        public const string ProvincialTaxNumber = "provincial_tax_number";
        public const string CollectPST = "collect_pst";
        public const string FederalTaxNumber = "federal_tax_number";
        public const string CollectGST = "collect_gst";

        // TaxLocation
        public const string TaxLocation = "tax_location";
        public const string Primary = "primary";

        // Invoice
        public const string TaxProfileId = "tax_profile_id";
        /// <summary>
        /// TaxAmount1 and TaxAmount2 are numbered keys, separate from TaxAmount ('tax_amount'). A
        /// field under one of these forms is not found under the other.
        /// </summary>
        public const string TaxAmount1 = "tax_amount1";
        public const string TaxAmount2 = "tax_amount2";
        public const string SubTotal = "sub_total";

        // Invoice - Status
        public const string ServiceCode = "service_code";

        public const string TaxProfile = "tax_profile";

        public const string CorrectionReason = "corrective_reason";

        //Validation result
        public const string Result = "result";
        /// <summary>
        /// StatusSymbol is '$symbol', the same value as Symbol.
        /// </summary>
        public const string StatusSymbol = "$symbol";

        public const string ESPercentage = "e_s_percentage";
        /// <summary>
        /// IRPFPercentage and IRPFAmount repeat the values of IrpfPercent and IrpfAmount.
        /// ESPercentage, SurchargeAmount and TotalSurchargeAmount share the 'e_s' prefix also seen
        /// in 'e_s_invoice'.
        /// </summary>
        public const string IRPFPercentage = "w_tax_percentage";
        public const string IRPFAmount = "w_tax_amount";
        public const string TotalSurchargeAmount = "total_e_s_amount";
        public const string Cheque = "cheque";
        public const string SurchargeAmount = "e_s_amount";
        public const string IsCheque = "is_cheque";
    }
}

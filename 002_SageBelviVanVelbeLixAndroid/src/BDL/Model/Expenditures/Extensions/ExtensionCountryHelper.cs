/*
 * Turns an Expenditures model into the form-post string for one country's API.
 * ExtensionCountryHelper hands out a new extension object for each country on every property read.
 * Each shown extension reads its Model and, in GetPostString, chains PostStringBuilder calls for
 * the expense fields, merging in pairs from side builders for related entities. FR and US post
 * under the "expense" prefix with a ledger_account_id. GB posts under "expenditure" with
 * destination_id and source_id, and overrides EntityAPIURL.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Extensions
{
    /// <summary>
    /// Every getter constructs a new extension, so state set on one returned instance is not seen
    /// through a later read of the same property.
    /// </summary>
    public class ExtensionCountryHelper : ICountryExtensionHelper<Expenditures>
    {
        public CountryExtension<Expenditures> USExtension
        {
            get { return new US(); }
        }

        public CountryExtension<Expenditures> CAExtension
        {
            get { return new CA(); }
        }

        public CountryExtension<Expenditures> FRExtension
        {
            get { return new FR(); }
        }

        public CountryExtension<Expenditures> DEExtension
        {
            get { return new DE(); }
        }

        public CountryExtension<Expenditures> ESExtension
        {
            get { return new ES(); }
        }

        public CountryExtension<Expenditures> GBExtension
        {
            get { return new GB(); }
        }
    }

    /// <summary>
    /// Posts the same core fields as US, plus the tax rate, VAT amount and tax-inclusion flag, and
    /// takes its ledger from LedgerID. It reports Model.Total as the gross amount, where US reports
    /// Model.GrossTotal.
    /// </summary>
    public class FR : Extension
    {
        public override decimal CurrencyGrossAmount
        {
            get
            {
                return Model.Total;                
            }
        }

        public override string GetPostString()
        {
            var expenseBuilder = new PostStringBuilder<Expenditures>("expense", Model);
            // Each side builder gets an empty entity when the model's reference is null, so the
            // builder always has an object to read. The side builders use the same "expense"
            // prefix as the main builder, so the pairs merged by AddPairs sit alongside the
            // expense's own fields.
            var bankAccountBuilder = new PostStringBuilder<BankAccounts>("expense", Model.BankAccount ?? new BankAccounts());
            var contactBuilder = new PostStringBuilder<BDL.Model.Contacts.Contact>("expense", Model.Contact ?? new Contact());
            var paymentMethodBuilder = new PostStringBuilder<PaymentMethods>("expense", Model.PaymentMethodUs ?? new PaymentMethods());
            var taxBuilder = new PostStringBuilder<BDL.Model.TaxRate>("expense", Model.TaxRate ?? new TaxRate());

            // Positional arguments follow the named ones used elsewhere: key name, then
            // isRequired, then includeIsCreated. So VatAmount is added with no explicit key, and
            // is_tax_included is optional.
            var result = expenseBuilder
                .AddPairs(bankAccountBuilder.AddValue(x => x.Id, "bank_account_id", isRequired:true, includeIsCreated: true))
                .AddPairs(contactBuilder.AddValue(x => x.Id, "contact_id", isRequired:true, includeIsCreated:true))
                .Add(x => x.Date, isRequired: true, includeIsCreated: true)
                .AddValue(x => LedgerID, "ledger_account_id", isRequired: true, includeIsCreated: true)
                .AddPairs(paymentMethodBuilder.AddValue(x => x.Id, "payment_method_id", isRequired: true, includeIsCreated: true))
                .Add(x => x.Reference, isRequired: true, includeIsCreated: true)
                .AddPairs(taxBuilder.AddNullable(x => x.Id, "tax_rate_id", isRequired: true, includeIsCreated: true))
                .AddValue(x => x.Amount, "total", isRequired: true, includeIsCreated: true)
                .AddNullable(x => x.VatAmount, null, false, true)
                .AddValue(x => x.ExpensesIncludesTax, "is_tax_included", false, true)
                .ToString();

            return result;
        }

        /// <summary>
        /// Prefers the destination's ledger. With Destination.Id 0 and LedgerAccountUs.Id 42 it
        /// yields 42, while Destination.Id 15 yields 15 whatever LedgerAccountUs holds.
        /// Model.Destination must be set, and LedgerAccountUs must be set whenever the destination
        /// id is 0 or below.
        /// </summary>
        private int LedgerID
        {
            get 
            {
                return Model.Destination.Id > 0 ? Model.Destination.Id : Model.LedgerAccountUs.Id;
            }
        }
    }    

    /// <summary>
    /// Posts under the "expenditure" prefix to the "expenditures" endpoint and does not override
    /// CurrencyGrossAmount.
    /// </summary>
    public class GB : Extension
    {
        public override string EntityAPIURL
        {
            get
            {
                return "expenditures";
            }
        }
        public override string GetPostString()
        {
            var expenseBuilder = new PostStringBuilder<Expenditures>("expenditure", Model);
            var contactBuilder = new PostStringBuilder<BDL.Model.Contacts.Contact>("expenditure", Model.Contact ?? new Contact());
            // source_id comes from the ledger account of the chosen bank account, not from the
            // bank account itself. An empty LedgerAccount is used only when LedgerAccount is null,
            // so Model.BankAccount itself must be set.
            var bankAccountBuilder = new PostStringBuilder<BDL.Model.LedgerAccount>("expenditure", Model.BankAccount.LedgerAccount ?? new LedgerAccount());
            // Destination, payment method and tax rate values are read through nested paths on the
            // model rather than through side builders. tax_code_id is added as nullable and
            // required, while tax_percentage_rate is optional.
            var result = expenseBuilder
                .AddValue(x => x.Amount, isRequired: true, includeIsCreated: true)
                .AddPairs(contactBuilder.AddValue(x => x.Id, "contact_id", isRequired: true, includeIsCreated: true))
                .Add(x => x.Date, isRequired: true, includeIsCreated: true)
                .AddValue(x => x.Destination.Id, "destination_id", isRequired: true, includeIsCreated: true)
                .AddValue(x => x.ExpensesIncludesTax, "is_tax_included", false, true)
                .AddValue(x => x.PaymentMethod.Id, "payment_method_id", isRequired: true, includeIsCreated: true)
                .Add(x => x.Reference, isRequired: true, includeIsCreated: true)
                .AddPairs(bankAccountBuilder.AddValue(x => x.Id, "source_id", isRequired: true, includeIsCreated: true))
                .AddValue(x => x.TaxAmount, isRequired: true, includeIsCreated: true)
                .AddValue(x => x.TaxRate.Percentage, "tax_percentage_rate", false, true)
                .AddNullable(x => x.TaxRate.Id, "tax_code_id", true, true)
                .ToString();            

            return result;
        }
    }

    /// <summary>
    /// Posts the bank account, contact, date, Details as description, destination ledger, payment
    /// method, reference and total, with no tax fields.
    /// </summary>
    public class US : Extension
    {

        public override decimal CurrencyGrossAmount
        {
            get
            {
                return Model.GrossTotal;
            }
        }

        public override string GetPostString()
        {
            var expenseBuilder = new PostStringBuilder<Expenditures>("expense", Model);
            var bankAccountBuilder = new PostStringBuilder<BankAccounts>("expense", Model.BankAccount ?? new BankAccounts());
            var contactBuilder = new PostStringBuilder<BDL.Model.Contacts.Contact>("expense", Model.Contact ?? new Contact());
            var paymentMethodBuilder = new PostStringBuilder<PaymentMethods>("expense", Model.PaymentMethodUs ?? new PaymentMethods());
            // ledger_account_id is always Destination.Id here, with no LedgerAccountUs fallback as
            // in FR.
            var result = expenseBuilder
                .AddPairs(bankAccountBuilder.AddValue(x => x.Id, "bank_account_id", isRequired: true, includeIsCreated: true))
                .AddPairs(contactBuilder.AddValue(x => x.Id, "contact_id", isRequired: true, includeIsCreated: true))
                .Add(x => x.Date, isRequired: true, includeIsCreated: true)
                .Add(x => x.Details, "description", isRequired: true, includeIsCreated: true)
                .AddValue(x => x.Destination.Id, "ledger_account_id", isRequired: true, includeIsCreated: true)
                .AddPairs(paymentMethodBuilder.AddValue(x => x.Id, "payment_method_id", isRequired: true, includeIsCreated: true))
                .Add(x => x.Reference, isRequired: true, includeIsCreated: true)
                .AddValue(x => x.Amount, "total", isRequired: true, includeIsCreated: true)
                .ToString();

            return result;
        }
    }
}

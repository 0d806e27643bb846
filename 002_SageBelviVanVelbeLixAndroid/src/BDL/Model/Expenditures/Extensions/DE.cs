/*
 * Builds the JSON body that is posted to the expenses API when an expense is saved under the
 * German country behaviour. GetPostString starts a builder over the Expenditures model under the
 * "expense" node. It merges id pairs from separate builders for the bank account, contact, expense
 * type and tax rate, and then picks the total field according to whether the expense includes tax.
 */
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Extensions
{
	/// <summary>
    /// Germany specific countryextension behaviour
    /// </summary>
    public class DE : Extension
    {
        #region Construction

        public DE()
            : base()
        {
        }

        #endregion Construction
		
		#region Json Post Creation
		
		/// <summary>
        /// Override to provide the json object to post to the API
        /// </summary>
        /// <returns></returns>
        public override string GetPostString()
        {

            // The main builder holds the expense fields, and the child builders below add their
            // pairs into it.
            var expensesPostString = new PostStringBuilder<Expenditures>(
                "expense", this.Model);

			// Each child builder falls back to a new empty object when the model's reference is
			// null, so the chain below always has an object to read Id from.
			var bankAccountPostString = new PostStringBuilder<BankAccounts>(
                    "expense", this.Model.BankAccount ?? new BankAccounts());

            var contactPostString = new PostStringBuilder<Contact>(
                    "expense", this.Model.Contact ?? new Contact());

            // The Destination expense type supplies the id that is sent as "ledger_account_id".
            var ledgerAccountPostString = new PostStringBuilder<ExpenseTypes>(
                    "expense", this.Model.Destination ?? new ExpenseTypes());

			// The tax rate id is added with AddNullable rather than AddValue, unlike the other
			// ids.
			var taxRatePostString = new PostStringBuilder<TaxRate>(
                    "expense", this.Model.TaxRate ?? new TaxRate());

            expensesPostString = expensesPostString
                                .AddPairs(
                                    bankAccountPostString.AddValue(x => x.Id, "bank_account_id")
                                )
                                .AddPairs(
                                    contactPostString.AddValue(x => x.Id, "contact_id")
                                )
                                .Add(x => x.Date)
								.AddValue(x => x.ExpensesIncludesTax, "is_tax_included", false)
                                .AddPairs(
                                    ledgerAccountPostString.AddValue(x => x.Id, "ledger_account_id")
                                )
                                .Add(x => x.Reference)
                                .AddPairs(
                                    taxRatePostString.AddNullable(x => x.Id, "tax_rate_id")
                                )
								.AddNullable(x => x.VatAmount, null, false);
								

			// When tax is included, GrossTotal is sent under the key "total". Otherwise Total is
			// added with the builder's default key.
			if(this.Model.ExpensesIncludesTax)
				expensesPostString = expensesPostString.AddValue(x => x.GrossTotal, "total");
			else
				expensesPostString = expensesPostString.AddValue(x => x.Total);
								
			string node = expensesPostString.ToString();	

            return node;


        }

        #endregion Json Post Creation
    }
}

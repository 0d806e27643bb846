/*
 * Builds the JSON post body for an expense under the Spanish country behaviour, and reports the
 * model's Total as the gross amount. GetPostString merges bank account, contact, ledger account
 * and payment method ids into one "expense" builder, along with the date, reference, deduction and
 * IRPF percentages, and the amount.
 */
using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Extensions
{
	/// <summary>
    /// Spain specific countryextension behaviour
    /// </summary>
    public class ES : Extension
    {
        #region Construction

        public ES()
            : base()
        {
        }

		/// <summary>
		/// Replaces the base Extension value, which returns Model.GrossAmount.
		/// </summary>
		public override decimal CurrencyGrossAmount
        {
            get
            {
                return this.Model.Total;
            }
        }

        #endregion Construction

        #region Json Post Creation
		
		 /// <summary>
        /// Override to provide the json object to post to the API
        /// </summary>
        /// <returns></returns>
        public override string GetPostString()
        {
            // Each builder below uses the same "expense" node so that their pairs can be merged
            // into this one.
            var expensesPostString = new PostStringBuilder<Expenditures>(
                    "expense", this.Model);

            var bankAccountPostString = new PostStringBuilder<BankAccounts>(
                    "expense", this.Model.BankAccount ?? new BankAccounts());

            var contactPostString = new PostStringBuilder<Contact>(
                    "expense", this.Model.Contact ?? new Contact());

            // The ledger account comes from LedgerAccountUs and the payment method from
            // PaymentMethodUs, each replaced by an empty object when it is null.
            var ledgerAccountPostString = new PostStringBuilder<LedgerAccount>(
                    "expense", this.Model.LedgerAccountUs ?? new LedgerAccount());

            var paymentMethodPostString = new PostStringBuilder<PaymentMethods>(
                    "expense", this.Model.PaymentMethodUs ?? new PaymentMethods()); 

            // Unlike the German version, no tax rate id is sent, and the total always comes from
            // Amount whatever the tax setting.
            return expensesPostString
                                .AddPairs(
                                    bankAccountPostString.AddValue(x => x.Id, "bank_account_id")
                                )
                                .AddPairs(
                                    contactPostString.AddValue(x => x.Id, "contact_id")
                                )
                                .Add(x => x.Date)
								.AddValue(x => x.DeductionPercent, null, false)
                                .AddPairs(
                                    ledgerAccountPostString.AddValue(x => x.Id, "ledger_account_id")
                                )
                                .AddPairs(
                                    paymentMethodPostString.AddValue(x => x.Id, "payment_method_id")
                                )
                                .Add(x => x.Reference)
                                .AddValue(x => x.Amount, "total")
								.AddValue(x => x.IrpfPercent, null, false)
                                .ToString();
			
        }
        #endregion
    }
}

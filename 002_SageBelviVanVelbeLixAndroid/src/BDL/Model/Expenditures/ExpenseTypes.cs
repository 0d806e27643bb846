using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Managers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Expenditures
{
    /// <summary>
    /// Class for catching the JSON response from the server to get the list of expense type.
    /// Await for a single call when required. 
    /// </summary>  
    public class ExpenseTypes: APIObject
    {
        public ExpenseTypes()
            : base()
        {

        }

        /// <summary>
        /// ID of ExpenseTypes received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Name of ExpenseTypes received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Nominal Code of ExpenseTypes received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "nominal_code")]
        public string Nominal { get; set; }

        /// <summary>
        /// Tax Rate Information
        /// </summary>        
        [JsonProperty(PropertyName = "tax_code")]
        public TaxRate TaxRate { get; set; }
        
        #region Abstract Overrides

        /// <summary>
        /// Gets the Entity ID for ExpenseTypes
        /// </summary>
        /// <returns></returns>
        public override int GetEntityId()
        {
            return (int)(Support.Common.ModelEntityEnum.ExpenseTypes);
        }

        /// <summary>
        /// Override to indicate that expense types does not support DiffSync
        /// </summary>
        /// <returns></returns>
        protected override bool SupportsDiffSync()
        {
            return false;
        }

        /// <summary>
        /// gets the URL for the expense types end point
        /// </summary>
        /// <returns></returns>
        protected override string EntityAPIURL()
        {
            return "expense_types";
        }

        /// <summary>
        /// gets the URL for the single expense type end point
        /// </summary>
        /// <returns></returns>
        protected override string SingleAPIURL()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Save the ExpenseTypes from the API into the DB
        /// </summary>
        /// <param name="expenseTypesList"></param>
        /// <param name="serverLastResponseTime"></param>
        /// <returns></returns>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> expenseTypesList, DateTime serverLastResponseTime)
        {
            ExpenseTypeDataAccess.SaveExpenseTypesDataSync((IReadOnlyList<ExpenseTypes>)expenseTypesList, serverLastResponseTime);
            return true;
        }

        /// <summary>
        /// Override to return the specialised sync strategy for ExpenseTypes
        /// </summary>
        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<ExpenseTypes>(this); }
        }

        #endregion

        #region Masterdata
        public override bool IsMasterData()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// DisplayName for US 
        /// </summary>
        [JsonProperty(PropertyName = "display_name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Vat Changeable on a Expense Type for UK 
        /// </summary>
        [JsonProperty(PropertyName = "vat_changeable")]
        public bool IsVatChangeable { get; set; }

        /// <summary>
        /// Holds the ledger account type object
        /// </summary>
        [JsonProperty(PropertyName = "ledger_account_type")]
        public LedgerAccountTypes LedgerAccountType { get; set; }

        /// <summary>
        /// isSelected property holds whether the destination is checked or not 
        /// </summary>
        public bool IsSelected { get; set; }
    }
}

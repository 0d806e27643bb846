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
    /// Class for catching the JSON response from the server to get the list of expense methods.
    /// Await for a single call when required. 
    /// </summary>  
    public class ExpenseMethods: APIObject
    {
        public ExpenseMethods()
            : base()
        {

        }

        #region Inherited from APIObject

        /// <summary>
        /// ID of ExpenseMethods received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Name of ExpenseMethods received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Code of ExpenseMethods received from the JSON Response
        /// </summary>
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        #endregion

        #region Abstract Overrides

        /// <summary>
        /// Override to indicate that expense methods does not support DiffSync
        /// </summary>
        /// <returns></returns>
        protected override bool SupportsDiffSync()
        {
            return false;
        }

        /// <summary>
        /// gets the URL for the expense methods end point
        /// </summary>
        /// <returns></returns>
        protected override string EntityAPIURL()
        {
            return "expense_methods";
        }

        /// <summary>
        /// gets the URL for the single expense methods end point
        /// </summary>
        /// <returns></returns>
        protected override string SingleAPIURL()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the Entity ID for ExpenseMethods
        /// </summary>
        /// <returns></returns>
        public override int GetEntityId()
        {
            return (int)(Support.Common.ModelEntityEnum.ExpenseMethods);
        }

        /// <summary>
        /// Save the ExpenseMethods from the API into the DB
        /// </summary>
        /// <param name="expenseMethodsList"></param>
        /// <param name="serverLastResponseTime"></param>
        /// <returns></returns>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> expenseMethodsList, DateTime serverLastResponseTime)
        {
            ExpenseMethodDataAccess.SaveExpenseMethodsDataSync((IReadOnlyList<ExpenseMethods>)expenseMethodsList, serverLastResponseTime);
            return true;
        }

        /// <summary>
        /// Override to return the specialised sync strategy for ExpenseMethods
        /// </summary>
        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<ExpenseMethods>(this); }
        }

        #endregion

        #region Masterdata

        public override bool IsMasterData()
        {
            return true;
        }

        #endregion
    }
}

/*
 * Creates and fills the local PaymentStatus table of Id, Name and StatusSymbol. The diff-sync
 * entry point inserts the given rows and only then records the sync time for
 * ModelEntityEnum.PaymentStatus.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class PaymentStatusDataAccess : DataAccessComponent
    {
        /// <summary>
        /// Public because MasterEntityDataAccess.SaveMasterDataSync uses it for entity id 9, where
        /// an empty name would make that method skip its update.
        /// </summary>
        public const string PaymentStatusTableName = "PaymentStatus";
        private const string Id = "Id";
        private const string Name = "Name";
        private const string StatusSymbol = "StatusSymbol";

        public override string CreateTableQuery
        {
            get { return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR)", PaymentStatusTableName, Id, Name, StatusSymbol); }
        }

        public override string CreateTableIndex
        {
            get { return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", PaymentStatusTableName + "Index", PaymentStatusTableName, Id); }
        }

        /// <summary>
        /// Savings the payment status diff sync.
        /// </summary>
        /// <param name="paymentStatus">The payment status.</param>
        /// <param name="lastSyncDateTime">The last sync date time.</param>
        public static void SavePaymentStatusDiffSync(IReadOnlyList<PaymentStatus> paymentStatus, System.DateTime lastSyncDateTime)
        {
            SavePaymentStatus(paymentStatus);            
            SaveLastSync((int)ModelEntityEnum.PaymentStatus, lastSyncDateTime);
        }

        /// <summary>
        /// SavePaymentStatus
        /// </summary>
        /// <param name="paymentStatusList"></param>
        public static void SavePaymentStatus(IReadOnlyList<PaymentStatus> paymentStatusList)
        {
            // paymentStatusList must not be null: there is no guard here, and Enumerable.Select
            // throws ArgumentNullException on a null source. Select is lazy, so the builders run
            // when ToArray is called below.
            var parameterizedSqlList = paymentStatusList.Select(paymentStatus => new ParameterizedSqlBuilder(PaymentStatusTableName)
                .Add(Id, paymentStatus.Id)
                .Add(Name, paymentStatus.Name)
                .Add(StatusSymbol, paymentStatus.StatusSymbol)
                .GetInsertSql());
            PerformNonQuery(parameterizedSqlList.ToArray());
        }
    }
}

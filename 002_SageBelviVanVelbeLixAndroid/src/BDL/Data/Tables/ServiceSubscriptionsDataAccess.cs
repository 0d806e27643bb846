/*
 * Stores service subscriptions in the ServiceSubscriptions table. Each has an integer id plus a
 * service uid and an active value, both kept as text. A sync writes the list through
 * SaveServiceSubscriptions and then stores the last sync time, and GetServiceSubscriptions reads
 * every row back.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    public class ServiceSubscriptionDataAccess : DataAccessComponent
    {

        public override string CreateTableQuery
        {
            get
            {
                // Active is VARCHAR, so it is written and read as a string, not as a boolean.
                return string.Format("Create Table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR, {3} VARCHAR)",
                    "ServiceSubscriptions", "Id", "ServiceUid", "Active");

            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "ServiceSubscriptionsIndex", "ServiceSubscriptions", "Id");
            }
        }


        /// <summary>
        /// Saves a new list of service subscriptions after a sync
        /// </summary>
        public static void SaveServiceSubscriptionsDataSync(IReadOnlyList<ServiceSubscriptions> serviceSubscriptionsList, DateTime lastSyncDateTime)
        {
            // The subscriptions are written before the last sync time for the ServiceSubscriptions
            // entity is stored.
            SaveServiceSubscriptions(serviceSubscriptionsList);
            SaveLastSync((int)Support.Common.ModelEntityEnum.ServiceSubscriptions, lastSyncDateTime);
        }

        /// <summary>
        /// Gets a list of Service Subscriptions
        /// </summary>
        public static IReadOnlyList<ServiceSubscriptions> GetServiceSubscriptions()
        {
            // There is no WHERE clause, so every stored subscription is returned.
            string sqlQuery = string.Format("Select {0}, {1}, {2} from {3}", "Id", "ServiceUid", "Active", "ServiceSubscriptions");

            return PerformQuery(sqlQuery, reader =>
                new ServiceSubscriptions
                {
                    Id = DataAccessHelper.CheckDbNullInt(reader["Id"]),
                    ServiceUid = DataAccessHelper.CheckDbNullString(reader["ServiceUid"]),
                    Active = DataAccessHelper.CheckDbNullString(reader["Active"])
                });
        }


        /// <summary>
        /// Saves ServiceSubscriptions
        /// </summary>
        public static void SaveServiceSubscriptions(IReadOnlyList<ServiceSubscriptions> serviceSubscriptionsList)
        {
            // Only null is rejected. An empty list still reaches PerformNonQuery, as an empty
            // array.
            if (serviceSubscriptionsList == null)
            {
                return;
            }

            // Builds one insert per subscription and passes them all to PerformNonQuery in a
            // single call.
            PerformNonQuery(serviceSubscriptionsList.Select
                (serviceSubscriptions =>
                    new ParameterizedSqlBuilder("ServiceSubscriptions")
                    .Add("Id", serviceSubscriptions.Id)
                    .Add("ServiceUid", serviceSubscriptions.ServiceUid)
                    .Add("Active", serviceSubscriptions.Active)
                    .GetInsertSql()).
                    ToArray());
        }

    }
}

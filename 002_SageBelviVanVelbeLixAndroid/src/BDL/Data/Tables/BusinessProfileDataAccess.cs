/*
 * Stores business profiles as Id/Name rows in the BusinessProfile table. A sync inserts the
 * received profiles, deletes local rows missing from them and then records the sync time, and
 * GetBusinessProfile reads one profile back by numeric id.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;

    using Mono.Data.Sqlcipher;

    using Sage.BelviVan.VelbeLix.BDL.Model;

    /// <summary>
    /// Provides access to the Business Profile database table
    /// </summary>
    public class BusinessProfileDataAccess : DataAccessComponent
    {
        private const string BusinessProfile = "BusinessProfile";
        private const string Id = "Id";
        private const string Name = "Name";

        #region Public Properties
        public override string CreateTableQuery
        {
            get
            {
                return string.Format("Create table if not exists {0} ({1} INTEGER PRIMARY KEY, {2} VARCHAR)", BusinessProfile, Id, Name);
            }
        }

        public override string CreateTableIndex
        {
            get
            {
                return string.Format("CREATE  INDEX '{0}' ON '{1}' ('{2}' ASC)", "BusinessProfileIndex", BusinessProfile, Id);
            }
        }
        #endregion Public Properties

       #region Public Methods and Operators
        public static void SaveBusinessProfileDataSync(IReadOnlyList<BusinessProfile> businessProfile, DateTime lastSyncDateTime)
        {
            SaveBusinessProfile(businessProfile);
            SaveLastSync((int)Support.Common.ModelEntityEnum.BusinessProfile, lastSyncDateTime);
        }

        /// <summary>
        /// Needs a non-null, non-empty list: Select throws on null, and Aggregate without a seed
        /// throws on an empty sequence, so the delete step is then never reached.
        /// </summary>
        private static void SaveBusinessProfile(IReadOnlyList<BusinessProfile> businessProfileList)
        {
            PerformNonQuery(businessProfileList.Select(businessProfile => new ParameterizedSqlBuilder(BusinessProfile).Add(Id, businessProfile.Id).Add(Name, businessProfile.Name).GetInsertSql()).ToArray());

            // delete the business profiles which are deleted on the site.
            string deleteIdList = businessProfileList.Select(t => "'" + (t.Id ?? string.Empty).Replace("'", "''") + "'").Aggregate((a, b) => a + "," + b);

            string deleteQuery = string.Format(
                "DELETE FROM {0} WHERE {1} NOT IN ({2})",
                BusinessProfile,
                Id,
                deleteIdList);

            PerformNonQuery(deleteQuery); 
        }

        /// <summary>
        /// The int id is formatted straight into the WHERE clause. The Id column is read back
        /// through Convert.ToString because the model keeps Id as a string. An empty
        /// BusinessProfile is passed to PerformLastQuery as its third argument.
        /// </summary>
        public static BusinessProfile GetBusinessProfile(int id)
        {
            string sql = string.Format(
                            "Select {0}, {1} from {2}  Where Id ={3}",
                            Id,
                            Name,
                            BusinessProfile,
                            id);

            return PerformLastQuery(
                sql,
                reader => new BusinessProfile { Id = Convert.ToString(reader[Id]), Name = DataAccessHelper.CheckDbNullString(reader[Name]) },
                new BusinessProfile());
        }
        #endregion Public Methods and Operators
    }
}

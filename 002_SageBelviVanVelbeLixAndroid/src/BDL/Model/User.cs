/*
 * Models the signed-in user's first name, last name and email, read from the single "user"
 * endpoint. It fills in the APIObject overrides: no diff sync, master data, and core status
 * through IsCore. Batches and single saves go to UserDataAccess. The strategy comes from
 * MutexSyncStrategyFactory for its own type. The POST body carries only the first and last name.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class User : APIObject
    {
        public User() { }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        protected override bool SupportsDiffSync()
        {
            return false;
        }

        protected override string EntityAPIURL()
        {
            return "user";
        }

        /// <summary>
        /// Collection and single endpoints are both "user", so a list sync and a single fetch hit
        /// the same path.
        /// </summary>
        protected override string SingleAPIURL()
        {
            return "user";
        }

        public override Int32 GetEntityId()
        {
            return (int)Support.Common.ModelEntityEnum.User;
        }

        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            UserDataAccess.SaveUserDataSync((IReadOnlyList<User>)syncList, serverLastResponseTime);
            return true;
        }

        protected override ISyncStrategy SyncStrategy
        {
            get
            {
                return MutexSyncStrategyFactory.InstanceFor<User>(this);
            }
        }

        public override bool IsMasterData()
        {
            return true;
        }

        /// <summary>
        /// Returns true, unlike the other models here that leave IsCore alone.
        /// </summary>
        protected override bool IsCore()
        {
            return true;
        }

        protected override bool SaveToDatabase(APIObject apiObject)
        {
            UserDataAccess.SaveUser((User)apiObject);
            return true;
        }

        /// <summary>
        /// Email is not posted. Each name is escaped and null becomes empty. For example, first
        /// name "a b" and a null last name give "user[first_name]=a%20b&amp;user[last_name]=".
        /// </summary>
        protected override string GetPostString()
        {
            var result = string.Empty;
            result = @"user[first_name]={0}&user[last_name]={1}";
            result = string.Format(result, Uri.EscapeDataString(FirstName ?? string.Empty)
                                         , Uri.EscapeDataString(LastName ?? string.Empty));
            return result;
        }
    }
}

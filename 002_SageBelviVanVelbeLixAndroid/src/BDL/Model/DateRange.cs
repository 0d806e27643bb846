using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Managers;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Facilitate to capture the date range
    /// </summary>
    public class DateRange : APIObject
    {
        public DateRange()
            : base()
        {
            
        }
        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public bool IsCancel { get; set; }

        /// <summary>
        /// Extends the unsupported API call method
        /// </summary>
        /// <returns></returns>
        protected override bool SupportsDiffSync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Extends the unsupported API call method
        /// </summary>
        /// <returns></returns>
        protected override string EntityAPIURL()
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Extends the unsupported API call method
        /// </summary>
        /// <returns></returns>
        protected override string SingleAPIURL()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Extends the unsupported DB save method
        /// </summary>
        /// <param name="syncList"></param>
        /// <param name="serverLastResponseTime"></param>
        /// <returns></returns>
        protected override bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime serverLastResponseTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Extends the unsupported entity ID method
        /// </summary>
        /// <returns></returns>
        public override int GetEntityId()
        {
            throw new NotImplementedException();
        }
       
        /// <summary>
        /// Override to return the specialised sync strategy for DateRange
        /// </summary>
        protected override ISyncStrategy SyncStrategy
        {
            get { return MutexSyncStrategyFactory.InstanceFor<DateRange>(this); }
        }

        public DateRange GetRestoreData()
        {
            return (DateRange)ShallowCopy();
        }
    }
}

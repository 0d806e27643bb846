/*
 * A sync strategy that never reports a sync as started; its start and end calls do nothing.
 */
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Managers
{
    public class NonblockSyncStrategy : ISyncStrategy
    {
        /// <summary>
        /// The constructor is private, so Instance is the only object.
        /// </summary>
        private NonblockSyncStrategy()
        {}

        public static readonly NonblockSyncStrategy Instance = new NonblockSyncStrategy();

        public bool IsSyncStarted()
        {
            return false;
        }

        public void SetSyncStart()
        {}

        public void SetSyncEnd()
        {}
    }
}

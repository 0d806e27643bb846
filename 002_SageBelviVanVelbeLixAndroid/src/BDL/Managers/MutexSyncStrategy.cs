/*
 * Tracks whether a sync is running, with one flag per model type. MutexSyncStrategy<T> keeps its
 * lock, flag and instance in static fields, so each closed T has its own. The factory returns that
 * shared instance for T.
 */
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.BDL.Managers
{
    public class MutexSyncStrategy<T> : ISyncStrategy where T: APIObject
    {
        private static readonly object Locker = new object();

        private static bool _synching;

        public static readonly MutexSyncStrategy<T> Instance = new MutexSyncStrategy<T>();

        /// <summary>
        /// Checking and setting are separate calls, each taking the lock on its own, so no lock is
        /// held between IsSyncStarted and SetSyncStart.
        /// </summary>
        public bool IsSyncStarted ()
        {
            lock (Locker)
            {
                return _synching;
            }
        }

        public void SetSyncStart()
        {
            lock (Locker)
            {
                _synching = true;
            }
        }

        
        public void SetSyncEnd()
        {
            lock (Locker)
            {
                _synching = false;
            }
        }
    }

    public static class MutexSyncStrategyFactory
    {
        /// <summary>
        /// Picks the instance by the static type T, not by obj's runtime type; obj itself is never
        /// read.
        /// </summary>
        public static ISyncStrategy InstanceFor<T>(T obj) where T: APIObject
        {
            return MutexSyncStrategy<T>.Instance;
        }
    }
}

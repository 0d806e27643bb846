/*
 * Contract for flagging the start and end of a sync and for querying that flag.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Managers.Abstract
{
    public interface ISyncStrategy
    {
        bool IsSyncStarted();

        void SetSyncStart();

        void SetSyncEnd();
    }
}

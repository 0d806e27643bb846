/*
 * Takes and releases a tap lock on any ITapLock by reading TapLock, changing Locked and assigning
 * it back.
 */
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    public static class TapLockExtensions
    {
        public static bool AcquireTapLock(this ITapLock obj)
        {
            var l = obj.TapLock;

            // This succeeds only when the lock is unlocked. A second acquire returns false until
            // ReleaseTapLock clears Locked.
            if (l.Locked == false && (l.Locked = true)) {
                obj.TapLock = l;
                return l.Locked;
            } else {
                return false;
            }
        }

        public static void ReleaseTapLock(this ITapLock obj)
        {
            var l = obj.TapLock;
            l.Locked = false;
            obj.TapLock = l;
        }
    }
}

/*
 * TapLock is a struct, so the property returns a copy: set Locked on that copy, then assign it
 * back.
 */
namespace Sage.BelviVan.VelbeLix.Helpers
{
    public interface ITapLock
    {
        TapLock TapLock { get; set; }
    }

    public struct TapLock
    {
        public bool Locked;
    }
}

/*
 * Message-only exception type for a sync refused as unauthorized.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Exceptions
{
    public class SyncUnauthorizedException : Exception
    {
        public SyncUnauthorizedException(string message) : base(message) { }
    }
}

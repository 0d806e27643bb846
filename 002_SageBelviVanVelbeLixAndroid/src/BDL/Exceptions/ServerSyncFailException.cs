/*
 * Message-only exception type for a failed sync with the server.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Exceptions
{
    public class ServerSyncFailException : Exception
    {
        public ServerSyncFailException(string message) : base(message) { }
    }
}

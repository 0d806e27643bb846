/*
 * Message-only exception type for a resource that cannot be found.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Exceptions
{
    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException(string message) : base(message) { }
    }
}

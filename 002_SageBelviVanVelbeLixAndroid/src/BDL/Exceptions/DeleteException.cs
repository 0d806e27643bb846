/*
 * Exception type visible only inside its assembly; it carries no message or data.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Exceptions
{
    class DeleteException : Exception
    {
        public DeleteException() { }
    }
}

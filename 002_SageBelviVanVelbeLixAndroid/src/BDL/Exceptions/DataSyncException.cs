/*
 * Base type for sync errors, created with no message or inner exception.
 */
using System;

namespace Sage.BelviVan.VelbeLix.BDL.Exceptions
{
    public class DataSyncException : Exception
    {
        public DataSyncException() { }
    }
}

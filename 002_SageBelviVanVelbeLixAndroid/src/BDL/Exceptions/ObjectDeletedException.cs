/*
 * A sync error whose Message is always the fixed text below; it can be caught as
 * DataSyncException.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Exceptions
{
    public class ObjectDeletedException :  DataSyncException
    {
        public ObjectDeletedException() { }
        public override string Message
        {
            get
            {
                return "Object has been deleted from server";
            }
        }
    }
}

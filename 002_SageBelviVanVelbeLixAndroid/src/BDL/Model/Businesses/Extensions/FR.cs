/*
 * Business extension for FR, using the base post string unchanged.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Businesses.Extensions
{
    public class FR : Extension
    {
        public FR()
        {
        }

    }
}

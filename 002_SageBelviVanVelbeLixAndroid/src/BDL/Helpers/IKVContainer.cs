/*
 * Exposes string key/value pairs as a List, which keeps their order and allows duplicate keys.
 */
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.BDL.Helpers
{
    public interface IKVContainer
    {
        List<KeyValuePair<string, string>> Pairs { get; }
    }
}

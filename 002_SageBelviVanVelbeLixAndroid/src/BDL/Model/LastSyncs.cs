/*
 * Records, for the entity named in Entity, when it last synced, the last server response time, the
 * last item count and whether a sync is running.
 */
using System;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Data;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class LastSync
    {
         public int Id { get; set; }

         public string Entity { get; set; }

         public DateTime? LastSyncTime { get; set; }

         public DateTime? LastResponseTime { get; set; }

         public int LastCount { get; set; }

         public bool IsSyncInProgress { get; set; }

    }
}

using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.Support.Common;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class Filter
    {
        /// <summary>
        /// Id of the entity being filter
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of the entity being filter
        /// </summary>
        public string Name { get; set; }

        public bool IsVisible { get; set; }

        public bool HasHeader { get; set; }

        public bool HasDetails { get; set; }

        public string HeaderTitle { get; set; }

        public bool IsDateRange { get; set; }

       public DateRange DateRange { get; set; }

        public FilterTypeEnum FilterType { get; set; }

        public FilterGroupEnum FilterGroup { get; set; }
    }
}

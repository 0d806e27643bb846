/*
 * Gives service extensions the fixed API path segment "services" and a lookup that turns the
 * model's period type into the name held in APIObject.PeriodTypes.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using System.Linq;

    public abstract class Extension : CountryExtension<Service>
    {
        protected Extension()
        {
        }

        public override string EntityAPIURL
        {
            get
            {
                return "services";
            }
        }

        public virtual string PeriodTypeName()
        {
            if (this.Model.PeriodType == null)
            {
                return string.Empty;
            }

            // Returns the name of the first entry whose PeriodId matches; if none match, the empty
            // string below is returned.
            foreach (var pt in from pt in APIObject.PeriodTypes where pt.PeriodId == this.Model.PeriodType.PeriodId select pt)
            {
                return pt.Name;
            }

            return string.Empty;
        }
    }
}

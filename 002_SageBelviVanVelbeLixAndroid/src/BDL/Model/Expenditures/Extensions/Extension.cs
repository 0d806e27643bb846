using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Extensions
{
    /// <summary>
    /// Base class for preserving the model object logic
    /// </summary>
    public abstract class Extension : CountryExtension<Expenditures>
    {
        protected Extension()
            : base()
        {
        }

        /// <summary>
        /// Property to return the entity API URL
        /// </summary>
        public override string EntityAPIURL
        {
            get { return "expenses"; }
        }

		/// <summary>
        /// Overridable property to return the gross amount value
        /// </summary>
		public virtual decimal CurrencyGrossAmount
		{
			get
            {
                return this.Model.GrossAmount;
			}
		}
    }
}

/*
 * Shared JSON model for products and services, synced through the APIObject base. The constructor
 * picks a per-country ProductServices extension through CountryExtensionFactory, and the tax
 * helpers delegate to it, so which field counts as the tax rate depends on the country. Setting
 * SaleType also fills FormattedSaleType from a ledger lookup, and the ShouldSerialize methods keep
 * the nested ledger and tax code objects out of written JSON.
 */
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Extension = Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions.Extension;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices
{
    public abstract class ProductService : APIObject
    {
        /// <summary>
        /// Backing field for SaleType, so the setter can refresh FormattedSaleType on every
        /// assignment, including during deserialization.
        /// </summary>
        private LedgerAccount _saleType;

        public ProductService()
        {
            var helper = new ExtensionCountryHelper();
            // The factory result is cast to the ProductServices Extension, and any other type
            // would throw InvalidCastException here. Product's constructor runs after this and
            // sets its own separate extension, but this one stays in use for the tax helpers.
            Extension = (Extension)CountryExtensionFactory<ProductService, ExtensionCountryHelper>.GetExtension(this, helper);
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("extra_info")]
        public string ExtraInfo { get; set; }

        [JsonProperty("ledger_account")]
        public LedgerAccount SaleType
        {
            get { return _saleType; }
            set
            {
                _saleType = value;
                // A null ledger passes 0, which GetFormattedSaleType turns into an empty string
                // without any lookup.
                FormattedSaleType = GetFormattedSaleType(_saleType != null ? _saleType.Id : 0);
            }
        }

        public string FormattedSaleType { get; set; }

        [JsonProperty("ledger_account_id")]
        public int LedgerAccountId { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonIgnore]
        public string ProductServiceType { get; set; }

        [JsonProperty("sales_price_includes_tax")]
        public bool? SalesPriceIncludesTax { get; set; }

        [JsonProperty("tax_code_id")]
        public int? TaxId { get; set; }
    
        [JsonProperty("tax_code")]
        public TaxRate TaxCode { get; set; }

        [JsonIgnore]
        public string FormattedSalesPriceProp
        {
            get { return FormattedSalesPrice(); }
        }

        public string VatStatus { get; set; }

        [JsonProperty("tax_rate")]
        public TaxRate TaxRate { get; set; }

        public Filter Filter { get; set; }

        protected Extension Extension { get; private set; }

        protected override string PrimaryKey()
        {
            return Id;
        }

        public virtual string FormattedSalesPrice()
        {
            return string.Empty;
        }

        public virtual string FormattedProductServiceType()
        {
            return string.Empty;
        }

        /// <summary>
        /// Newtonsoft's ShouldSerialize convention: returning false keeps ledger_account out of
        /// written JSON while it is still read on deserialize.
        /// </summary>
        public bool ShouldSerializeSaleType()
        {
            return false;
        }

        public bool ShouldSerializeTaxCode()
        {
            return false;
        }

        private string GetFormattedSaleType(int id)
        {
            // The lookup runs only for a nonzero id when the country is Unknown or ES, or the
            // account type is BelviVanStandard; for example, id 7 in ES yields ledger 7's name, or
            // empty if none is found.
            if (id != default(int) && (CountryHelper.CurrentCountry == CountryEnum.Unknown
                                       || CountryHelper.CurrentCountry == CountryEnum.ES
                                       || AccountSettingsHelper.GetCurrentAccountType() ==
                                       AccountTypeEnum.BelviVanStandard))
            {
                LedgerAccount ledger = LedgerAccount.GetLedgerAccountById(id);
                return ledger != null ? ledger.Name : string.Empty;
            }
            return string.Empty;
        }

        public string DefaultTaxRateName()
        {
            return Extension.DefaultTaxRateName();
        }
        public int GetTaxRateId()
        {
            // A null tax rate from the extension gives 0 instead of throwing.
            return TaxRateProperty()?.Id ?? 0;
        }

        private TaxRate TaxRateProperty()
        {
            return Extension.TaxRateProperty();
        }
    }
}

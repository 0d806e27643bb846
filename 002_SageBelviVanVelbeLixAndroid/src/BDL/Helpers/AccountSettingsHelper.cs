/*
 * Answers country-dependent account questions from locally stored data and from one account sync.
 * Each method switches on CountryHelper.CurrentCountry. ShouldShowVatFields reads the VAT scheme,
 * business profile or financial settings. GetCurrentAccountType reads expense methods or service
 * subscriptions. HasSupportedService fetches the account master and scans the owner's services.
 * The methods share no state and can be called in any order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.BDL.Helpers
{
    public static class AccountSettingsHelper
    {
        /// <summary>
        /// Returns true only for GB registered businesses, DE and FR with a qualifying tax scheme,
        /// and US or ES; any other country, CA included, gets false.
        /// </summary>
        public static bool ShouldShowVatFields()
        {
            bool retVal = false;

            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.GB:
                    CurrentVatScheme vatScheme = VatSchemeDataAccess.GetCurrentVatScheme();
                    BusinessProfile businessProfile = BusinessProfileDataAccess.GetBusinessProfile(vatScheme.CurrentVatSchemeId);
                    // The GB profile counts as registered when its name is non-empty and does not
                    // contain the case-sensitive text "Not Registered".
                    retVal = !string.IsNullOrEmpty(businessProfile.Name) && !businessProfile.Name.Contains("Not Registered");
                    break;
                case CountryEnum.DE:
                    FinancialSettings financialSettings = FinancialSettingsDataAccess.GetFinancialSettings();
                    // A missing tax scheme leaves retVal false, which hides the fields; DE shows
                    // them for any scheme symbol except NOT_REGISTERED.
                    if (financialSettings.TaxScheme != null)
                    {
                        retVal = financialSettings.TaxScheme.Symbol != TypeOfSalesTax.NOT_REGISTERED.ToString();
                    }
                    break;
                case CountryEnum.FR:
                    FinancialSettings financialSettingsFr = FinancialSettingsDataAccess.GetFinancialSettings();
                    if (financialSettingsFr.TaxScheme != null)
                    {
                        // FR shows the fields only for the STANDARD scheme and hides them for any
                        // other symbol.
                        retVal = financialSettingsFr.TaxScheme.Symbol == TaxSchemeEnum.STANDARD.ToString();
                    }
                    break;
                case CountryEnum.US:
                case CountryEnum.ES:
                    retVal = true;
                    break;
                default:
                    retVal = false;
                    break;
            }

            return retVal;
        }

        public static AccountTypeEnum GetCurrentAccountType()
        {
            // Countries other than GB, US and CA keep this AccountsUser default.
            AccountTypeEnum accountType = AccountTypeEnum.AccountsUser;
            switch (CountryHelper.CurrentCountry)
            {
                case CountryEnum.GB:
                    accountType = ExpenseMethodDataAccess.HasRowsExpenseMethods() ? AccountTypeEnum.AccountsExtraUser : AccountTypeEnum.AccountsUser;
                    break;
                case CountryEnum.US:
                    accountType = AccountTypeEnum.AccountsExtraUser;
                    break;
                case CountryEnum.CA:
                    // A subscription counts only when its ServiceUid equals the configured
                    // BelviVanStandard id and its Active text is "true" after lowercasing and
                    // trimming, so " True " matches; with no such row, CA falls back to
                    // BelviVanInvoicing.
                    var service = ServiceSubscriptionDataAccess.GetServiceSubscriptions().FirstOrDefault(x => x.ServiceUid.Equals(GlobalSettings.instance.BelviVanStandard) && x.Active.ToLower().Trim() == "true");
                    accountType = service != null ? AccountTypeEnum.BelviVanStandard : AccountTypeEnum.BelviVanInvoicing;
                    break;
            }

            return accountType;
        }

        public static async Task<bool> HasSupportedService()
        {
            // Starts as true and is cleared only by a matching service. The method therefore
            // returns true when nothing matches, when the user or ownership list is null, and when
            // the sync or the cast throws, because the catch swallows the exception.
            var isTheirServiceNotSupported = true;

            try
            {
                var me = new AccountMaster();
                var account = (AccountMaster)await me.SyncOneObject(false);
                var user = account.User;

                if (user != null && user.AccountMasterOwnership != null)
                {
                    var service = user.AccountMasterOwnership.SelectMany(t => t.Services).Select(k => k.Uid.ToLower()).ToList();

                    foreach (var name in service)
                    {
                        // The "belvivan" uid counts only in the US, while "cashbook" and "micro"
                        // count in every country; uids are lowercased first, and the first match
                        // stops the scan.
                        if (CountryHelper.CurrentCountry == CountryEnum.US && name.Equals("belvivan"))
                        {
                            isTheirServiceNotSupported = false;
                            break;
                        }

                        if (name.Equals("cashbook") || name.Equals("micro"))
                        {
                            isTheirServiceNotSupported = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return isTheirServiceNotSupported;
        }
    }
}

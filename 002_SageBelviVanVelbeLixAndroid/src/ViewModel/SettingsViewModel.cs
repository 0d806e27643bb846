/*
 * Loads financial settings, business settings, the user and the list of via types from local data
 * access for a settings screen. Each Get method replaces one property. GetCreateEditInternetData
 * syncs the business, then reloads the business and the via types. AddBlankItemToViaTypeList needs
 * GetViaType to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Businesses;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class SettingsViewModel : Notifier
    {
        private FinancialSettings _financialSettings;
        private Business _businessSettings;
        private User _userInfo;


        public FinancialSettings FinancialSettings
        {
            get { return _financialSettings; }
            set
            {
                _financialSettings = value;
                OnPropertyChanged("FinancialSettings");
            }
        }

        public Business BusinessSettings
        {
            get { return _businessSettings; }
            set
            {
                _businessSettings = value;
                OnPropertyChanged("BusinessSettings");
            }
        }

        public User UserInfo
        {
            get { return _userInfo; }
            set
            {
                _userInfo = value;
                OnPropertyChanged("UserInfo");
            }
        }

        /// <summary>
        /// Set by GetViaType and replaced whole on each load, so nothing raises a change notice for
        /// it.
        /// </summary>
        public List<ViaType> ViaTypeList { get; set; }

        public Business OldBusinessSettings { get; set; }

        public void GetFinancialInfo()
        {
               FinancialSettings = FinancialSettingsDataAccess.GetFinancialSettings();
        }

        public void GetBusinessInfo()
        {
            BusinessSettings = BusinessDataAccess.GetBusiness();
        }

        public void GetUserInfo()
        {
            UserInfo = UserDataAccess.GetUser();
        }

        public void GetViaType()
        {
            // ToList copies the results into a new list, so later reloads never change a list
            // already handed out.
            ViaTypeList = ViaTypeDataAccess.GetViaType().ToList();
        }

        /// <summary>
        /// Builds a new list with an entry whose Name is empty in first place, followed by the
        /// loaded via types. ViaTypeList itself stays as it was. If ViaTypeList is still null,
        /// AddRange throws.
        /// </summary>
        public List<ViaType> AddBlankItemToViaTypeList()
        {
            var viaTypeList = new List<ViaType> { new ViaType { Name = string.Empty } };
            viaTypeList.AddRange(ViaTypeList);
            return viaTypeList;
        }

        /// <summary>
        /// Returns false when the sync throws ObjectDeletedException, leaving the current
        /// properties as they were. Any other exception reaches the caller. On success it rereads
        /// the business and the via types, then returns true.
        /// </summary>
        public async Task<bool> GetCreateEditInternetData()
        {
            try
            {
                await EntitiesSyncHelper.Sync(BusinessSettings);
            }
            catch (ObjectDeletedException)
            {
                return false;
            }
            GetBusinessInfo();
            GetViaType();
            return true;
        }
    }
}

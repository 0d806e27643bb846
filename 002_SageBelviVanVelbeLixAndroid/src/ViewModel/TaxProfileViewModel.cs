/*
 * Holds the tax profile screen state as bindable properties and loads it through the local data
 * access classes. SyncTaxProfile runs the EntitiesSyncHelper sync for tax profiles and tax codes
 * at the same time under a progress dialog, then calls GetTaxProfiles to reload the list. The list
 * loaders mark the selected profile by setting its IsVisible flag, which TaxProfileCell binds to
 * its place icon. GetTaxProfiles also sets the empty-state flags and the message shown when no
 * profiles exist.
 */
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Helpers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Vernacular;
using Xamarin.Forms;
using Newtonsoft.Json;
using ModernHttpClient;
using Sage.BelviVan.VelbeLix.BDL.Model;
using System.Collections.Generic;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class TaxProfileViewModel : Notifier
    {
        List<TaxProfiles> _taxProfilesList;

        /// <summary>
        /// Replacing the list raises a change notification. In-place edits, such as RemoveNoTax or
        /// setting an item's IsVisible, raise none for this property.
        /// </summary>
        public List<TaxProfiles> TaxProfilesList
        {
            get { return _taxProfilesList; }
            set { _taxProfilesList = value; OnPropertyChanged("TaxProfilesList"); }
        }

        TaxProfiles _taxProfile;

        public TaxProfiles TaxProfile
        {
            get { return _taxProfile; }
            set { _taxProfile = value; OnPropertyChanged("TaxProfile"); }
        }

        List<TaxLocations> _taxLocationList;

        public List<TaxLocations> TaxLocationList
        {
            get { return _taxLocationList; }
            set { _taxLocationList = value; OnPropertyChanged("TaxLocationList"); }
        }

        bool _isPstVisible;

        /// <summary>
        /// IsPstVisible, PstQstLabel and PstQstNumberLabel skip the notification when the value is
        /// unchanged, while the other setters here always notify.
        /// </summary>
        public bool IsPstVisible
        {
            get { return _isPstVisible; }
            set { if (_isPstVisible == value) return;
                _isPstVisible = value; OnPropertyChanged("IsPstVisible"); }
        }

        string _pstQstLabel;

        public string PstQstLabel
        {
            get { return _pstQstLabel; }
            set { if (_pstQstLabel == value) return;
                _pstQstLabel = value; OnPropertyChanged("PstQstLabel"); }
        }

        string _pstQstNumberLabel;

        public string PstQstNumberLabel
        {
            get { return _pstQstNumberLabel; }
            set { if (_pstQstNumberLabel == value) return;
            _pstQstNumberLabel = value; OnPropertyChanged("PstQstNumberLabel"); }
        }

        string _isNoResult;
        /// <summary>
        /// Holds the empty-list message text, or an empty string when profiles exist.
        /// </summary>
        public string IsNoResult
        {
            get { return _isNoResult; }
            set { _isNoResult = value; OnPropertyChanged("IsNoResult"); }
        }

        bool _isEmptyData;
        public bool IsEmptyData
        {
            get { return _isEmptyData; }
            set { _isEmptyData = value; OnPropertyChanged("IsEmptyData"); }
        }

        bool _isViewVisible;
        public bool IsViewVisible
        {
            get { return _isViewVisible; }
            set { _isViewVisible = value; OnPropertyChanged("IsViewVisible"); }
        }

        bool _isEffectiveDateVisible;
        public bool IsEffectiveDateVisible
        {
            get { return _isEffectiveDateVisible; }
            set { _isEffectiveDateVisible = value; OnPropertyChanged("IsEffectiveDateVisible"); }
        }

        public TaxProfileViewModel()
        {
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or observe its completion. The
        /// dialog is shown first and hidden in finally, whether the sync succeeds or throws.
        /// </summary>
        public async void SyncTaxProfile()
        {
            Device.BeginInvokeOnMainThread(() => DependencyService.Get<IDeviceDetails>().showDialog());

            try
            {
                APIObject[] commObjects = { new TaxProfiles(), new TaxCodes() };

                // Both syncs run at once and WhenAll waits for both. If either one fails, the
                // exception is logged and the list is not reloaded.
                await Task.WhenAll((from o in commObjects let sycn = EntitiesSyncHelper.DataSync(o, true, true) select sycn).ToArray());

                // This call passes isEdit as false, so TaxProfile must already be set whenever the
                // store returns any profiles, because its Id is read.
                GetTaxProfiles();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IDeviceDetails>().HideDialog());
            }

        }

        /// <summary>
        /// Reloads the list and flags the profile whose Id equals selTaxProfile.Id, so
        /// selTaxProfile must not be null. If no Id matches, nothing is flagged.
        /// </summary>
        public void GetTaxProfile(TaxProfiles selTaxProfile)
        {
            TaxProfilesList = TaxProfileDataAccess.GetTaxProfiles().ToList();
            //Marks the tax profile as Selected
            var firstNonDefault = TaxProfilesList.FirstOrDefault(x => x.Id == selTaxProfile.Id);
            if (firstNonDefault != null)
            {
                firstNonDefault.IsVisible = true;
            }
        }

        public void RemoveNoTax()
        {
            if (TaxProfilesList.Count > 0)
            {
                // If no profile has Id 0, FirstOrDefault returns null and Remove finds nothing to
                // remove, so the list is left unchanged.
                TaxProfilesList.Remove(TaxProfilesList.FirstOrDefault(s => s.Id == 0));
            }
        }

        public void GetTaxProfiles(bool isEdit = false)
        {
            //if is new data, initialize the list; 
            TaxProfilesList = TaxProfilesList ?? new List<TaxProfiles>();

            TaxProfilesList = TaxProfileDataAccess.GetTaxProfiles().ToList();

            // For an empty list, the list view is hidden and the catalog's empty message is shown.
            // Otherwise the view is shown and the message is cleared.
            if (TaxProfilesList.Count <= 0)
            {
                IsEmptyData = true;
                IsViewVisible = false;
                IsNoResult = Catalog.GetString("TaxProfile_List_EmptyMessage"); ;
            }
            else
            {
                IsEmptyData = false;
                IsViewVisible = true;
                IsNoResult = string.Empty;

                // Edit mode skips marking, and so does a TaxProfile whose Id is 0 or less. Either
                // way, no row is flagged.
                if (!isEdit && TaxProfile.Id > 0)
                {
                    //Marks the tax profile as Selected
                    var firstNonDefault = TaxProfilesList.FirstOrDefault(x => x.Id == TaxProfile.Id);
                    if (firstNonDefault != null)
                    {
                        firstNonDefault.IsVisible = true;
                    }
                }

            }
        }

        /// <summary>
        /// This overload by Id replaces TaxProfile and raises its notification, and it leaves the
        /// list untouched.
        /// </summary>
        public void GetTaxProfile(int id)
        {
            TaxProfile = TaxProfileDataAccess.GetTaxProfiles(id);
        }


        public void GetTaxLocation()
        {
            TaxLocationList = TaxLocationDataAccess.GetTaxLocations().ToList();
        }
    }
}

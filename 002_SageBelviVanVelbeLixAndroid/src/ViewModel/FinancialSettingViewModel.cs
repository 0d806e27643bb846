/*
 * Holds the financial settings and the tax office list for binding, each loaded from local data on
 * request. Master data sync goes to a country extension created with the view model. The
 * constructor attaches that extension so it can reach this view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.ViewModel.FinancialSetting.Extensions;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class FinancialSettingViewModel : Notifier
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the extension already exists when
        /// Attach is called.
        /// </summary>
        readonly Extension _extension = Extension.CreateExtension();
        public EventHandler<EventArgs> SyncCompletedModelEvent;

        FinancialSettings _financialSetting;
        List<TaxOffice> _taxOfficeList;

        public FinancialSettingViewModel()
        {
            _extension.Attach(this);
        }

        public FinancialSettings FinancialSetting
        {
            get { return _financialSetting; }
            set
            {
                _financialSetting = value;
                // Notifies only when the whole object is replaced; changes inside the settings
                // object raise nothing here.
                OnPropertyChanged("FinancialSetting");
            }
        }

        public List<TaxOffice> TaxOfficeList
        {
            get { return _taxOfficeList; }
            set
            {
                _taxOfficeList = value;
                OnPropertyChanged("TaxOfficeList");
            }
        }

        public void GetFinancialInfo()
        {
            FinancialSetting = FinancialSettingsDataAccess.GetFinancialSettings();
        }

        public void GetTaxOfficeList()
        {
            TaxOfficeList = TaxOfficeDataAccess.GetTaxOffice();
        }

        public async Task SyncMasterData()
        {
            await _extension.SyncMasterData();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
    {
        private async void CorrectionReasonTapped()
        {
            if (this.AcquireTapLock())
            {
                var correctionReasonListView = _viewModel.SalesInvoice.CorrectionReason != null
                                                   ? new CorrectionReasonList(_viewModel.SalesInvoice.CorrectionReason.Id)
                                                   : new CorrectionReasonList();

                correctionReasonListView.CorrectionReasonSelectedEvent += CorrectionReasonSelected;
                await Navigation.PushAsync(correctionReasonListView);

                this.ReleaseTapLock();
            }
        }
        
        private async Task CarriageTapped(Label carriageAmount)
        {
            if (_viewModel.IsClicked)
            {
                return;
            }
            _viewModel.IsClicked = true;
            var carriageCreateEdit = new CarriageCreateEdit(_viewModel.Carriage);
            carriageCreateEdit.CarriageSelected += (senders, args) =>
            {
                var carriage = args.Carriage;
                _viewModel.Carriage = carriage;
                _viewModel.SalesInvoice.TaxRate = carriage.TaxRate;
                _viewModel.SalesInvoice.CarriageTaxId = carriage.TaxRate?.Id;
                _viewModel.SalesInvoice.Carriage = !string.IsNullOrEmpty(carriage.Amount)
                                                   ? decimal.Parse(carriage.Amount)
                                                   : 0;
                _viewModel.SalesInvoice.CarriageTaxRatePercentage = carriage.TaxRate != null ? carriage.TaxRate.Percentage : 0;
                CalculateTotals();
                
                carriageAmount.SetBinding(Label.TextProperty, "Carriage.FormatAmount");
            };
            await Navigation.PushAsync(carriageCreateEdit);
        }

        private async Task Save()
        {
            if (_isSaveClicked)
            {
                return;
            }
            _isSaveClicked = true;
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                _isSaveClicked = false;
                return;
            }

            if (!_customerIsValid || !_linesIsValid)
            {
                GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
                _isSaveClicked = false;
                return;
            }

            // Show Dialog
            _deviceDetails.showDialog();

            bool isDataValid = await IsDataValid();
            if (isDataValid)
            {
                if (await IsDataValidSpecificToLocale())
                {
#if OTHER_APP_VERSION // SaveSalesInvoice (View/SalesInvoices/SalesInvoiceCreateEdit.CorrectionReasonAndContactList.cs) calls classes that exist nowhere in the tree (IListDetails, ListDetails, InsightsHelper, ToastIOS.Toast); OnSaveClick in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs is built in its place
                    await SaveSalesInvoice();
#else
                    await OnSaveClick();
#endif
                }
            }
        }

        async private Task<bool> IsDataValid()
        {
            _viewModel.SalesInvoice.InvoiceDate = CultureUtilities.FormatCurrentDate(_viewModel.InvoiceCreateDateTime);
            _viewModel.SalesInvoice.DueDate = CultureUtilities.FormatCurrentDate(_viewModel.InvoiceDueDateTime);
            
            if (_viewModel.InvoiceDueDateTime.Date < _viewModel.InvoiceCreateDateTime.Date)
            {
                _deviceDetails.HideDialog();
                await DisplayAlert(string.Empty, Catalog.GetString("SalesInvoice_CreateEdit_DueDateAlertMessage"),
                                   Catalog.GetString("OKButton"));
                _isSaveClicked = false;
                return false;
            }
          
            if (_isEdit)
            {
                _viewModel.SalesInvoice.IsDirty = true;
                foreach (LineItem lineItem in _viewModel.SalesInvoice.LineItems)
                {
                    lineItem.IsDirty = true;
                }
            }

            return true;
        }

        async private Task<bool> IsDataValidSpecificToLocale()
        {
            //Check if a user can create an invoice
            switch (_countryCode)
            {
                case CountryEnum.GB:
                    if (!_canUserCreateInvoice)
                    {
                        await DisplayAlert(string.Empty, Catalog.GetString("SalesInvoice_CreateEdit_BusinessVATAlertMessage"),
                                           Catalog.GetString("OKButton"));
                        _deviceDetails.HideDialog();
                        _isSaveClicked = false;
                        return false;
                    }
                    if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.AccountsUser)
                    {
                        //Check if the invoice has an itemised novat Rates
                        if (_viewModel.SalesInvoice.LineItems.Count(x => !x.IsDeleted) > 1)
                        {
                            List<LineItem> lineItems = _viewModel.SalesInvoice.LineItems;
                            var taxRatesMixed = lineItems.Count(x => x.TaxCode.Name.ToLower().Contains(App.Instance.CultureSettings.SalesInvoiceNovat)
                                                                     && !x.IsDeleted);
                            if (taxRatesMixed != _viewModel.SalesInvoice.LineItems.Count(x => !x.IsDeleted) && taxRatesMixed > 0)
                            {
                                await DisplayAlert(Catalog.GetString("SalesInvoicesTitle"),
                                                   Catalog.GetString("SalesInvoice_CreateEdit_VatItemAlertMessage"),
                                                   Catalog.GetString("Cancel"));
                                _deviceDetails.HideDialog();
                                _isSaveClicked = false;
                                return false;
                            }
                        }
                        //Check if the carriage is not a novat rate and the items are novat
                        if (_viewModel.SalesInvoice.LineItems.Any(x => x.TaxCode.Name.ToLower().Contains(App.Instance.CultureSettings.SalesInvoiceNovat) && !x.IsDeleted)
                            && _viewModel.SalesInvoice.Carriage > 0
                            && _viewModel.SalesInvoice.TaxRate.Id != App.Instance.CultureSettings.NovatId)
                        {
                            await DisplayAlert(Catalog.GetString("SalesInvoicesTitle"),
                                               Catalog.GetString("SalesInvoice_CreateEdit_VatItemAlertMessage"),
                                               Catalog.GetString("Cancel"));
                            _deviceDetails.HideDialog();
                            _isSaveClicked = false;
                            return false;
                        }
                        //Check if the Carriage is a novat rate and the line items are not novat
                        if (!_viewModel.SalesInvoice.LineItems.Any(x => x.TaxCode.Name.ToLower().Contains(App.Instance.CultureSettings.SalesInvoiceNovat) && !x.IsDeleted)
                            && _viewModel.SalesInvoice.Carriage > 0
                            && _viewModel.SalesInvoice.TaxRate.Id == App.Instance.CultureSettings.NovatId)
                        {
                            await DisplayAlert(Catalog.GetString("SalesInvoicesTitle"),
                                               Catalog.GetString("SalesInvoice_CreateEdit_VatItemAlertMessage"),
                                               Catalog.GetString("Cancel"));
                            _deviceDetails.HideDialog();
                            _isSaveClicked = false;
                            return false;
                        }
                    }
                    break;
                case CountryEnum.CA:
                    _taxProfiles = TaxProfileDataAccess.GetTaxProfiles();
                    if (_taxProfiles.Count > 0 && (_viewModel.SalesInvoice.TaxProfile == null || _viewModel.SalesInvoice.TaxProfile.Id <= 0))
                    {
                        _deviceDetails.HideDialog();
                        await DisplayAlert(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"), Catalog.GetString("OKButton"));
                        _isSaveClicked = false;
                        return false;
                    }
                    break;
                case CountryEnum.DE:
                    if (string.IsNullOrEmpty(_viewModel.SalesInvoice.InvoiceNumber))
                    {
                        _deviceDetails.HideDialog();
                        await DisplayAlert(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"), Catalog.GetString("OKButton"));
                        _isSaveClicked = false;
                        return false;
                    }
                    break;
                case CountryEnum.ES:
                    if (!_canUserCreateInvoice)
                    {
                        await DisplayAlert(string.Empty, Catalog.GetString("SalesInvoice_CreateEdit_BusinessVATAlertMessage"),
                                           Catalog.GetString("OKButton"));
                        _deviceDetails.HideDialog();
                        _isSaveClicked = false;
                        return false;
                    }

                    //Check on Corrective Invoice
                    _viewModel.SalesInvoice.IsCorrectiveInvoice = _viewModel.IsCorrectiveInvoice;
                    if (_viewModel.IsCorrectiveInvoice
                        && (_viewModel.SalesInvoice.CorrectionReason == null || _viewModel.SalesInvoice.CorrectionReason.Id == 0))
                    {
                        _deviceDetails.HideDialog();
                        await DisplayAlert(string.Empty,
                                           Catalog.GetString("SalesInvoice_CreateEdit_CorrectiveInvoice_AlertMsg",
                                                             "You must fill out the cause of rectification if it is an amending bill"),
                                           Catalog.GetString("OKButton"));
                        _isSaveClicked = false;
                        return false;
                    }

                    // This should fire if it is not a corrective invoice and there is a negative total.
                    if (!_viewModel.IsCorrectiveInvoice
                        && _viewModel.SalesInvoice.Total < 0)
                    {
                        _deviceDetails.HideDialog();
                        await DisplayAlert(string.Empty,
                                           Catalog.GetString("SalesInvoice_CreateEdit_NegativeTotal_AlertMsg",
                                                             "You can only have negative totals in corrective invoices."),
                                           Catalog.GetString("OKButton"));
                        _isSaveClicked = false;
                        return false;
                    }
                    break;
            }

            return true;
        }
    }
}

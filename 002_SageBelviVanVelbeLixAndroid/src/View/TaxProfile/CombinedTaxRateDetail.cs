/*
 * A detail page for a combined tax rate. It shows a header with the rate's symbol and percentage,
 * a "Components" label, and one row for each sub-rate. On iOS, a deletable rate also gets a delete
 * button. After confirmation, the button deletes the rate through TaxRate.Delete and through
 * TaxRateDataAccess, calls the callback set by SetDeleteTaxRateDelegate, and closes the modal
 * page. The callback is optional. If none is set, deletion still happens without notification.
 */
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Threading.Tasks;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.TaxProfile
{
    public class CombinedTaxRateDetail : DetailPage, ITapLock
    {
        private TaxRateViewModel _taxRateViewModel;
        private readonly double _deviceWidth;
        public TapLock TapLock { get; set; }

        public delegate void TaxRateDeleted();
        private TaxRateDeleted _taxRateDeleted;

        public CombinedTaxRateDetail(TaxRateViewModel taxRateViewModel)
        {
            _taxRateViewModel = taxRateViewModel;
            // The width is read once here. Each row label requests 45% of it. On a 400-wide
            // screen, each label asks for 180, which totals 360 and leaves 40 for the row's 20+20
            // horizontal padding.
            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();
            BindingContext = _taxRateViewModel;
            Title = Catalog.GetString("Settings_CombinedTaxRate_Title", "Combined Tax Rate");
            InitalizeView();
        }

        /// <summary>
        /// Children are stacked in the order added, so the delete button, when present, sits below
        /// all component rows.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.BackgroundColor = BrandingManager.LightGrey();
            layout.Children.Add(GetHeaderView());
            layout.Children.Add(GetSectionView());
            layout.Children.Add(GetTaxRateView());

            // Rates that are not deletable get no delete button at all.
            if (_taxRateViewModel.TaxRate.IsDeletable)
            {
                AddDeleteFunctionality(layout);
            }

        }

        private void AddDeleteFunctionality(StackLayout layout)
        {
            // Only an iOS action is supplied, so on other platforms no delete button is added even
            // for deletable rates.
            Device.OnPlatform(iOS: () =>
            {
                var deleteButton = new Button
                {
                    Text = "  " + Catalog.GetString("TaxRate_DeleteTaxRate_Label"),
                    TextColor = BrandingManager.Red(),
                    FontSize = Font.SystemFontOfSize(17).FontSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                deleteButton.Clicked += async (sender, e) =>
                {
                    await GetDeleteConfirmation(_taxRateViewModel.TaxRate);
                };
                layout.Children.Add(deleteButton);
            });
        }

        /// <summary>
        /// Runs confirm, show progress, delete remotely, delete locally, notify, hide progress,
        /// then close. Any exception in these steps jumps to the catch, which hides the progress
        /// dialog and shows a failure alert.
        /// </summary>
        private async Task GetDeleteConfirmation(TaxRate taxRate)
        {
            var delete = await DisplayAlert(Catalog.GetString("TaxRate_DeleteTaxRate_Label"),
                            String.Format("{0}", Catalog.GetString("TaxRate_DeleteConfirmation_Alert_Message")),
                            Catalog.GetString("DeleteItemButton"),
                            Catalog.GetString("Cancel"));
            // DisplayAlert returns true only when the accept ("DeleteItemButton") choice is
            // pressed. Cancel returns false and nothing is deleted.
            if (delete)
            {
                try
                {
                    // Shown before the awaited delete and hidden on both the success and failure
                    // paths.
                    DependencyService.Get<IDeviceDetails>().showDialog();
                    await _taxRateViewModel.TaxRate.Delete();
                    // The local record is removed only after the remote Delete call has returned
                    // without throwing.
                    TaxRateDataAccess.DeleteTaxRate(taxRate.Id.Value);
                    // The callback runs before the page closes, so the caller can refresh while
                    // this page is still on the modal stack.
                    if (_taxRateDeleted != null) _taxRateDeleted();
                    DependencyService.Get<IDeviceDetails>().HideDialog();

                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    // The alert text comes from GetAlertMessage on the rate, given the generic
                    // failure string.
                    DisplayAlert(Catalog.GetString("TaxRate_DeleteFailureTitle_Alert_Message"),
                                        _taxRateViewModel.TaxRate.GetAlertMessage(Catalog.GetString("TaxRateDeleteFailure")),
                                        Catalog.GetString("OKButton"));
                }
            }
        }

        private StackLayout GetHeaderView()
        {
            var taxRateSymbol = new Label
            {
                TextColor = BrandingManager.Black(),
                FontSize = Font.SystemFontOfSize(25).FontSize,
                FontAttributes = FontAttributes.Bold,
                Text = _taxRateViewModel.TaxRate.Symbol
            };

            var taxRateValue = new Label
            {
                TextColor = Color.Black,
                FontSize = Font.SystemFontOfSize(25).FontSize,
                FontAttributes = FontAttributes.Bold,
                Text = _taxRateViewModel.TaxRate.FormatPercentage
            };

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { 
                    taxRateSymbol,
                    taxRateValue
                },
                Padding = new Thickness(20, 10, 20, 10),
                BackgroundColor = BrandingManager.White(),
                Spacing = 0
            };

            return headerLayout;
        }

        private StackLayout GetSectionView()
        {
            var sectionDetails = new Label
            {
                TextColor = Color.Black,
                FontSize = Font.SystemFontOfSize(15).FontSize,
                Text = "Components"
            };

            var taxRateSectionDetailLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { sectionDetails },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), 5, 0, 5),
                Spacing = 0,
            };

            return taxRateSectionDetailLayout;
        }

        private StackLayout GetTaxRateView()
        {
            var taxRateDetailsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                BackgroundColor = BrandingManager.White()
            };

            // With no sub-rates, an empty white layout is returned, so no component rows appear.
            if (_taxRateViewModel.TaxRate.SubTaxRate != null)
                _taxRateViewModel.TaxRate.SubTaxRate.ForEach((tax) =>
              {
                  taxRateDetailsLayout.Children.Add(GetTaxRateItem(tax.Symbol, tax.FormatPercentage));
              });

            return taxRateDetailsLayout;
        }

        private StackLayout GetTaxRateItem(string taxRateName, string taxRateValue)
        {
            var taxRateNameLabel = new Label
            {
                WidthRequest = _deviceWidth * 0.45,
                HeightRequest = Device.OnPlatform(18, 20, 20),
                Text = taxRateName,
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.End,
                FontAttributes = FontAttributes.Bold
            };

            var taxRateValueLabel = new Label
            {
                WidthRequest = _deviceWidth * 0.45,
                HeightRequest = Device.OnPlatform(18, 20, 20),
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.End,
                Text = taxRateValue,
            };

            var cellLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = { 
                              taxRateNameLabel,
                              taxRateValueLabel
                          },
                Padding = new Thickness(20, 5, 20, 10)
            };

            return cellLayout;
        }

        /// <summary>
        /// Replaces any earlier callback. Passing null turns notification off.
        /// </summary>
        public void SetDeleteTaxRateDelegate(TaxRateDeleted taxRateDeleted)
        {
            _taxRateDeleted = taxRateDeleted;
        }

    }
}

/*
 * Shows and edits a company's financial and VAT settings, with rows that depend on the app's
 * country. The constructor loads the view model's financial data, binds the page to it and adds
 * the toolbar. On first appearance a master-data sync runs. Its completion handler reloads the
 * data, rebuilds the toolbar and redraws the rows on the main thread. For GB every row is a
 * read-only label. For DE the VAT number and tax number are two-way bound entries, and the tax
 * office is picked on a pushed list page whose selection event writes back into the model. Saving
 * is offered only for DE and ES; it checks the tax fields first and closes the modal page on
 * success.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Settings
{
    /// <summary>
    /// Implementing ITapLock supplies the TapLock property behind the AcquireTapLock and
    /// ReleaseTapLock calls, which guard both the tax office tap and the Save button against
    /// repeated taps.
    /// </summary>
    public class FinancialInfoCreateEdit : CreateEditPage, ITapLock
    {
        /// <summary>
        /// Used to show and hide the busy dialog and the keyboard. The dialog shown in the
        /// constructor stays up until SyncCompletedEvent hides it.
        /// </summary>
        private readonly IDeviceDetails _deviceDetails;
        /// <summary>
        /// Screen width is read once in the constructor, and rows size their caption and value as
        /// fractions of it. For example, on a 360-wide screen a 0.6/0.4 split gives 216 and 144.
        /// </summary>
        private double _deviceWidth;
        /// <summary>
        /// True until the first OnAppearing, so the master-data sync runs once rather than on every
        /// return from the tax office list.
        /// </summary>
        private bool _initialLoad;
        /// <summary>
        /// Binding context for every row. Its FinancialSetting object is what the bindings, the
        /// validation methods and Save all act on.
        /// </summary>
        private readonly FinancialSettingViewModel _viewModel;
        /// <summary>
        /// Kept as a field so OnTaxOfficeSelected can set the chosen office's name directly. It is
        /// only assigned when the DE VAT rows are built.
        /// </summary>
        private Label _taxOfficeValueLabel;
        public FinancialInfoCreateEdit()
        {
            _initialLoad = true;
            // DE gets the "Financial Settings" title and every other country the "Financial Info"
            // one.
            Title = App.Country != CountryEnum.DE ? Catalog.GetString("Settings_FinancialInfo_label") : Catalog.GetString("Settings_FinancialSettings_label", "FinancialSettings label/Financial Settings");
            NavigationPage.SetBackButtonTitle(this, Catalog.GetString("BackButton_Title"));

            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            // The busy dialog shown here is hidden in SyncCompletedEvent once the master-data sync
            // has finished.
            _deviceDetails.showDialog();

            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();

            _viewModel = new FinancialSettingViewModel();
            // Financial data is loaded before the binding context is set, so the rows built next
            // bind to populated values.
            _viewModel.GetFinancialInfo();
            BindingContext = _viewModel;

            AddToolBarItems();
            // SyncCompletedEvent calls InitalizeView again once fresh data has been loaded.
            InitalizeView();
        }

        public TapLock TapLock { get; set; }

        #region Protected Methods

        /// <summary>
        /// Rebuilds all rows from scratch; clearing first makes a repeat call replace the rows
        /// rather than append duplicates. GB always gets the VAT registered row, then either the
        /// footer message alone or scheme, frequency, VAT number and the message. DE gets the chart
        /// of accounts block, plus the VAT number, tax number and tax office rows when VAT fields
        /// are shown. Any other country gets only the grey background.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.Children.Clear();

            layout.BackgroundColor = BrandingManager.LightGrey();

            switch (App.Country)
            {
                case CountryEnum.GB:
                    AddVatRegisteredUser(layout);
                    if (!AccountSettingsHelper.ShouldShowVatFields())
                    {
                        AddMessageLayout(layout);
                        // Returning here skips the scheme, frequency and VAT number rows, leaving
                        // only the registered row and the message.
                        return;
                    }

                    AddVatScheme(layout);
                    AddSubmissionFrequency(layout);
                    AddVatNumber(layout);
                    AddMessageLayout(layout);
                    break;
                case CountryEnum.DE:
                    AddChartOfAccountStackLayout(layout);

                    // The DE editable rows are separated by GreyLine; the chart of accounts block
                    // above stays read-only either way.
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        AddVATNumberEntryStackLayout(layout);
                        layout.Children.Add(GreyLine());
                        AddTaxNumberEntryStackLayout(layout);
                        layout.Children.Add(GreyLine());
                        AddTaxOfficeSelectionStackLayout(layout);
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the tax office list, passing the current office's id, or 0 when none is set. The
        /// tap lock stops a second tap from pushing another list while the push is running. The
        /// dialog and lock are released once PushAsync completes, not when an office is chosen; the
        /// choice comes back through OnTaxOfficeSelected.
        /// </summary>
        async void taxOffice_Tapped(object sender, EventArgs e)
        {
            if (this.AcquireTapLock())
            {
                _deviceDetails.showDialog();

                // The conditional makes id nullable, so an office whose Id is null yields null.
                // The ?? below turns both that and a missing office into 0.
                var id = _viewModel.FinancialSetting.TaxOffice != null ? _viewModel.FinancialSetting.TaxOffice.Id : 0;

                TaxOfficeList tol = new TaxOfficeList(id ?? 0);
                // A handler is attached to each new list instance, so each push has exactly one
                // subscription.
                tol.TaxOfficeSelectedEvent += OnTaxOfficeSelected;
                await Navigation.PushAsync(tol);

                _deviceDetails.HideDialog();
                this.ReleaseTapLock();
            }
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Builds a read-only row with a 60/40 caption/value split, then a separator below it.
        /// </summary>
        private void AddLimitedCompany(StackLayout layout)
        {
            var limitedCompanyLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_LimitedCompany_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 0.6 * _deviceWidth
            };

            var limitedCompanyValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.4 * _deviceWidth,
                XAlign = TextAlignment.End
            };
            limitedCompanyValueLabel.SetBinding(Label.TextProperty, "FinancialSettings.LimitedCompany", BindingMode.Default, null);

            // Device.OnPlatform takes iOS, Android and Windows Phone values in that order. On
            // Android this gives 20 left and right and 15 top and bottom.
            var limitedCompanyStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    limitedCompanyLabel,
                    limitedCompanyValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10), Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10)),
                BackgroundColor = BrandingManager.White()
            };

            layout.Children.Add(limitedCompanyStackLayout);
            layout.Children.Add(SingleSeperator());
        }

        /// <summary>
        /// Read-only row showing FinancialSetting.VatRegistered, split half and half with its
        /// caption and followed by a separator.
        /// </summary>
        private void AddVatRegisteredUser(StackLayout layout)
        {
            var vatRegisteredLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_VatRegistered_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 0.5 * _deviceWidth
            };

            var vatRegisteredValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.5 * _deviceWidth,
                XAlign = TextAlignment.End,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vatRegisteredValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.VatRegistered", BindingMode.Default, null);

            var vatRegisteredStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    vatRegisteredLabel,
                    vatRegisteredValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10), Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10)),
                BackgroundColor = BrandingManager.White()
            };

            layout.Children.Add(vatRegisteredStackLayout);
            layout.Children.Add(SingleSeperator());
        }

        /// <summary>
        /// GB read-only row for TaxScheme.Name; in DE the same value appears in the tax type row of
        /// the chart of accounts block.
        /// </summary>
        private void AddVatScheme(StackLayout layout)
        {
            var vatSchemeLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_VatScheme_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 0.5 * _deviceWidth
            };

            var vatSchemeValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.5 * _deviceWidth,
                XAlign = TextAlignment.End,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vatSchemeValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.TaxScheme.Name", BindingMode.Default, null);

            var vatSchemeStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    vatSchemeLabel,
                    vatSchemeValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10), Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10)),
                BackgroundColor = BrandingManager.White()
            };

            layout.Children.Add(vatSchemeStackLayout);
            layout.Children.Add(SingleSeperator());
        }

        /// <summary>
        /// The 0.6/0.4 split gives this caption more width than the other GB rows, which split
        /// 0.5/0.5.
        /// </summary>
        private void AddSubmissionFrequency(StackLayout layout)
        {
            var submissionFrequencyLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_SubmissionFrequency_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 0.6 * _deviceWidth
            };

            var submissionFrequencyValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.4 * _deviceWidth,
                XAlign = TextAlignment.End,
                LineBreakMode = LineBreakMode.WordWrap
            };
            submissionFrequencyValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.TaxSubmissionFrequencyType.Name", BindingMode.Default, null);

            var submissionFrequencyStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    submissionFrequencyLabel,
                    submissionFrequencyValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10), Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10)),
                BackgroundColor = BrandingManager.White()
            };

            layout.Children.Add(submissionFrequencyStackLayout);
            layout.Children.Add(SingleSeperator());
        }

        /// <summary>
        /// GB's VAT number row shows FinancialSetting.TaxNumber, the same property the DE VAT entry
        /// edits. TaxAuthNumber is the separate tax number.
        /// </summary>
        private void AddVatNumber(StackLayout layout)
        {
            var vatNumberLabel = new Label
            {
                Text = Catalog.GetString("VatNumber"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 0.5 * _deviceWidth
            };

            var vatNumberValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.5 * _deviceWidth,
                XAlign = TextAlignment.End,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vatNumberValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.TaxNumber", BindingMode.Default, null);

            var vatNumberStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    vatNumberLabel,
                    vatNumberValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10), Device.OnPlatform(10, 20, 20), Device.OnPlatform(10, 15, 10)),
                BackgroundColor = BrandingManager.White()
            };

            layout.Children.Add(vatNumberStackLayout);
            layout.Children.Add(SingleSeperator());
        }

        /// <summary>
        /// Footer message. EndAndExpand pushes it down into the parent layout's free space, so it
        /// sits below the rows.
        /// </summary>
        private void AddMessageLayout(StackLayout layout)
        {
            var messageLabel = new Label
            {
                TextColor = BrandingManager.TextColorGrey(),
                Text = Catalog.GetString("Settings_FinancialInfo_Message"),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.Center
            };

            var messageLayout = new StackLayout()
            {
                Children =
                {
                    messageLabel
                },
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(10, 0, 10, 10)
            };

            layout.Children.Add(messageLayout);
        }

        /// <summary>
        /// Add UI for VAT STUFF for DE
        /// </summary>
        private void AddChartOfAccountStackLayout(StackLayout layout)
        {
            // Two read-only rows, chart of accounts and tax type, stacked on a light grey
            // background unlike the white editable rows. Width requests are half the screen on iOS
            // and Android; the Windows value is 0.
            var chartOfAccountLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialCreateEdit_Charts_Of_Accounts"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = Device.OnPlatform(_deviceWidth*0.5, _deviceWidth*0.5, 0),
                XAlign = TextAlignment.Start
            };

            var chartOfAccountValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Device.OnPlatform(_deviceWidth * 0.5, _deviceWidth * 0.5, 0),
                XAlign = TextAlignment.End
            };
            chartOfAccountValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.ChartOfAccount", BindingMode.Default, null);

            var leftStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    chartOfAccountLabel,
                    chartOfAccountValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 10, 20), Device.OnPlatform(5, 5, 10), Device.OnPlatform(10, 10, 20), Device.OnPlatform(5, 10, 10))
            };

            var taxTypeLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_Tax_Type"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Device.OnPlatform(_deviceWidth * 0.5, _deviceWidth * 0.5, 0),
                XAlign = TextAlignment.Start
            };

            var taxTypeValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Device.OnPlatform(_deviceWidth * 0.5, _deviceWidth * 0.5, 0),
                XAlign = TextAlignment.End
            };
            // The tax type shown here is the TaxScheme name, the same value GB labels as its VAT
            // scheme.
            taxTypeValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.TaxScheme.Name", BindingMode.Default, null);

            var rightStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                   taxTypeLabel,
                   taxTypeValueLabel
                },
                Padding = new Thickness(Device.OnPlatform(10, 10, 20), 0, Device.OnPlatform(10, 10, 20), Device.OnPlatform(5, 10, 10))
            };

            var mainStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    leftStackLayout,
                    rightStackLayout
                },
                BackgroundColor = BrandingManager.LightGrey()
            };

            layout.Children.Add(mainStackLayout);
        }

        /// <summary>
        /// Editable VAT number row. The TwoWay binding writes every edit into
        /// FinancialSetting.TaxNumber, which both validation methods read, and TextChanged re-runs
        /// those checks on each change.
        /// </summary>
        private void AddVATNumberEntryStackLayout(StackLayout layout)
        {
            var vatTypeLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_VAT_Register"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = Device.OnPlatform(_deviceWidth * 0.5, _deviceWidth * 0.5, 0),
                XAlign = TextAlignment.Start
            };

            var vatTypeValueEntry = new AlignEntry
            {
                WidthRequest = 0.5 * _deviceWidth,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = AccountSettingsHelper.ShouldShowVatFields()
            };
            vatTypeValueEntry.SetBinding(AlignEntry.TextProperty, "FinancialSetting.TaxNumber", BindingMode.TwoWay);
            vatTypeValueEntry.TextChanged += (sender, e) => { IsFormValid(); };

            StackLayout stackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    vatTypeLabel,
                    vatTypeValueEntry
                },
                BackgroundColor = BrandingManager.White(),
                Padding = new Thickness(Device.OnPlatform(10, 20, 10), Device.OnPlatform(5, 10, 10), Device.OnPlatform(10, 20, 10), 10)
            };

            layout.Children.Add(stackLayout);
        }

        /// <summary>
        /// Tax number row bound TwoWay to TaxAuthNumber. Whenever a VAT number (TaxNumber) is
        /// filled in, this must be non-empty for IsFormValid to pass.
        /// </summary>
        private void AddTaxNumberEntryStackLayout(StackLayout layout)
        {
            var taxNumberLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialCreateEdit_TAX_Number"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Device.OnPlatform(_deviceWidth * 0.5, _deviceWidth * 0.5, 0),
                XAlign = TextAlignment.Start
            };

            var taxNumberEntry = new AlignEntry
            {
                WidthRequest = 0.5 * _deviceWidth,
                IsEnabled = AccountSettingsHelper.ShouldShowVatFields()
            };
            taxNumberEntry.SetBinding(AlignEntry.TextProperty, "FinancialSetting.TaxAuthNumber", BindingMode.TwoWay, null);
            taxNumberEntry.TextChanged += (sender, e) => { IsFormValid(); };

            StackLayout taxNumberStackLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = BrandingManager.White(),
                Children =
                {
                   taxNumberLabel,
                   taxNumberEntry
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 10), Device.OnPlatform(5, 10, 10), Device.OnPlatform(10, 20, 10), 10)
            };

            layout.Children.Add(taxNumberStackLayout);
        }

        /// <summary>
        /// Builds a one-unit-high line wrapped in a white stack. On Android the padding insets it
        /// 10 from each side with 5 above, so it lines up with the row content rather than the
        /// screen edge.
        /// </summary>
        private StackLayout GreyLine()
        {
            var separatorLine = new BoxView
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 1
            };

            var separatorStackLayout = new StackLayout
            {
                Children =
                {
                    separatorLine
                },
                Padding = new Thickness(Device.OnPlatform(0, 10, 0), Device.OnPlatform(0, 5, 0), Device.OnPlatform(0, 10, 0), 0),
                BackgroundColor = Color.White
            };

            return separatorStackLayout;
        }

        private void AddTaxOfficeSelectionStackLayout(StackLayout layout)
        {
            // This assigns the page's own IsEnabled, not a property of the row built below.
            IsEnabled = AccountSettingsHelper.ShouldShowVatFields();
            var taxOfficeLabel = new Label
            {
                Text = Catalog.GetString("Settings_FinancialInfo_Tax_Office"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Device.OnPlatform(_deviceWidth*0.45, _deviceWidth*0.45, 0),
                XAlign = TextAlignment.Start
            };

            // Bound one way to the office's DisplayName. OnTaxOfficeSelected also writes its Text
            // directly after a pick.
            _taxOfficeValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Device.OnPlatform(_deviceWidth * 0.45, _deviceWidth * 0.45, 0),
                TextColor = Color.FromRgb(119, 119, 119),
                XAlign = TextAlignment.End
            };
            _taxOfficeValueLabel.SetBinding(Label.TextProperty, "FinancialSetting.TaxOffice.DisplayName", BindingMode.Default, null);

            // The icon image name is looked up per platform from catalog strings, and its width is
            // 5% of the screen on iOS and 10% elsewhere.
            Image taxOfficeIcon = new Image
            {
                Source = Device.OnPlatform(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllContactIcon_Andr"), Catalog.GetString("AllContactIcon_Win")),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = Device.OnPlatform(0.05 * _deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
            };

            StackLayout taxOfficeStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    taxOfficeLabel,
                    _taxOfficeValueLabel,
                    taxOfficeIcon
                },
                BackgroundColor = BrandingManager.White(),
                Padding = new Thickness(Device.OnPlatform(10, 20, 20), Device.OnPlatform(5, 10, 10), Device.OnPlatform(10, 10, 20), 10)
            };

            // The tap is attached to the whole row, so tapping the caption, value or icon all open
            // the tax office list.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += taxOffice_Tapped;
            taxOfficeStackLayout.GestureRecognizers.Add(tapGesture);

            layout.Children.Add(taxOfficeStackLayout);
        }

        /// <summary>
        /// Attaches the sync handler, runs the master-data sync on the first appearance only, then
        /// re-runs validation.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The null check means a handler is attached only when none is present, so returning
            // to the page does not add a second one. SyncCompletedEvent removes itself after it
            // runs, which leaves the event null again.
            if (_viewModel.SyncCompletedModelEvent == null)
            {
                _viewModel.SyncCompletedModelEvent += SyncCompletedEvent;
            }
            if (_initialLoad)
            {
                // The flag is cleared before the await, so an OnAppearing that runs while the sync
                // is still pending does not start a second sync.
                _initialLoad = false;
                await _viewModel.SyncMasterData();
            }
            IsFormValid();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here means a sync that finishes while the page is hidden does not run
            // SyncCompletedEvent on it.
            if (_viewModel.SyncCompletedModelEvent != null)
            {
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
            }
        }

        /// <summary>
        /// Only DE and ES get toolbar items; other countries get none. Passing false leaves only
        /// Cancel, which the sync handler does when VAT fields are hidden.
        /// </summary>
        private void AddToolBarItems(bool showSave = true)
        {
            if (App.Country == CountryEnum.DE || App.Country == CountryEnum.ES)
            {
                if (showSave)
                {
                    var saveButtonTitle = Device.OnPlatform(Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));
                    ToolbarItems.Add(new ToolbarItem(saveButtonTitle, null,
                        async () =>
                        {
                            if (this.AcquireTapLock())//This prevents the page being pushed multiple times
                            {
                                await OnSaveClick();
                                this.ReleaseTapLock();
                            }
                        }, ToolbarItemOrder.Primary, _toolBarSavePriority));
                }

                // Cancel hides the keyboard, then pops the modal stack, so this page is expected
                // to have been presented modally.
                ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () =>
                {
                    _deviceDetails.HideKeyboard();
                    await Navigation.PopModalAsync();
                }, ToolbarItemOrder.Primary, _toolBarCancelPriority));
            }
        }

        /// <summary>
        /// Without internet, only the no-connection dialog is shown. Otherwise the busy dialog is
        /// shown, and the form is either saved or rejected with the required-fields error.
        /// </summary>
        private async Task OnSaveClick()
        {
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
            else
            {
                // IsDirty is set before validation, so it stays set even when the form fails the
                // checks.
                _viewModel.FinancialSetting.IsDirty = true;

                //Show my dialog
                DependencyService.Get<IDeviceDetails>().showDialog();
                // The busy dialog is already up at this point, so each branch hides it:
                // SaveFinancialInfo does so after the save, and the else branch does so before
                // showing the error.
                if (IsFormValid())
                {
                    await SaveFinancialInfo();
                }
                else
                {
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
                }
            }
        }

        /// <summary>
        /// Saves financial info.
        /// </summary>
        private async Task SaveFinancialInfo()
        {
            // A non-null outcome counts as success and closes the modal page. A null outcome keeps
            // the page open with the entered values and shows a failure alert.
            var outcome = await _viewModel.FinancialSetting.Save();

            if (outcome != null)
            {
                //Hide dialog
                _deviceDetails.HideDialog();
                await Navigation.PopModalAsync();
            }
            else
            {
                // Validation is run again against the values still on the model before the alert
                // is shown.
                IsFormValid();
                //hide dialog
                _deviceDetails.HideDialog();
                await DisplayAlert(string.Empty,
                    Catalog.GetString("FinancialSettingUpdateFailure_Alert_Message", "Update Financial setting error message/A problem occurred updating Financial setting."),
                    Catalog.GetString("OKButton"));
            }
        }

        #endregion

        #region Private Event Methods

        /// <summary>
        /// Sender's text is parsed as a bool flag, and bool.Parse throws for anything but "True" or
        /// "False" in any case. When the flag is true and there is no connection, the no-connection
        /// dialog appears; the data is reloaded either way.
        /// </summary>
        private void SyncCompletedEvent(object sender, EventArgs eventArgs)
        {
            if (bool.Parse(sender.ToString()))
            {
                if (!HasInternet)
                {
                    GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                }
            }
            // Reloads the financial data after the sync, so the rows redrawn below bind to the
            // updated values.
            _viewModel.GetFinancialInfo();
            // The Save button is kept only when VAT fields are visible; otherwise just Cancel is
            // added. Clearing first stops the constructor's items from being duplicated.
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                ToolbarItems.Clear();
                AddToolBarItems();
            }
            else
            {
                ToolbarItems.Clear();
                AddToolBarItems(false);
            }
            // Redrawing, validating and hiding the constructor's busy dialog are posted to the
            // main thread because they change the UI.
            Device.BeginInvokeOnMainThread(() => 
            {
                InitalizeView();
                IsFormValid();
                _deviceDetails.HideDialog();
            });
            // Removing the handler after its first run means each subscription handles exactly one
            // sync. OnAppearing re-attaches it when the event is null.
            if (_viewModel.SyncCompletedModelEvent != null)
            {
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// GB is always valid, as is any country whose VAT fields are hidden. Otherwise both tax
        /// checks must pass. For example, DE with TaxNumber "X" and an empty TaxAuthNumber returns
        /// false.
        /// </summary>
        private bool IsFormValid()
        {
            var valid = true;

            if (App.Country != CountryEnum.GB && AccountSettingsHelper.ShouldShowVatFields())
            {
                valid = IsValidTaxAuthNumber() && IsValidTaxOffice();
            }

            return valid;
        }

        private bool IsValidTaxOffice()
        {
            // && binds tighter than ||. The check passes when both numbers are empty, or when a
            // tax office is set and its Id is not 0. For example, a filled TaxAuthNumber with no
            // office fails.
            return (string.IsNullOrEmpty(_viewModel.FinancialSetting.TaxNumber) && string.IsNullOrEmpty(_viewModel.FinancialSetting.TaxAuthNumber)
                    || _viewModel.FinancialSetting.TaxOffice != null && _viewModel.FinancialSetting.TaxOffice.Id != 0);
        }

        private bool IsValidTaxAuthNumber()
        {
            // A VAT number requires a tax number, but an empty VAT number passes whatever the tax
            // number holds. TaxNumber "X" with TaxAuthNumber "" fails, and "" with "" passes.
            return string.IsNullOrEmpty(_viewModel.FinancialSetting.TaxNumber) || !string.IsNullOrEmpty(_viewModel.FinancialSetting.TaxAuthNumber);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Casts the tapped item to TaxOffice, stores it on the model and sets the label text, then
        /// re-runs validation so the tax office rule sees the new choice.
        /// </summary>
        private void OnTaxOfficeSelected(object senders, ItemTappedEventArgs args)
        {
            _viewModel.FinancialSetting.TaxOffice = (TaxOffice)args.Item;
            _taxOfficeValueLabel.Text = _viewModel.FinancialSetting.TaxOffice.DisplayName;
            IsFormValid();
        }
        #endregion
    }
}

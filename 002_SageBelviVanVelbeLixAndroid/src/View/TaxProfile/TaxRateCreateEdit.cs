using System;
using System.Threading.Tasks;


using Sage.BelviVan.VelbeLix.BDL.Model;

using Sage.BelviVan.VelbeLix.BDL.Data;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.View.Controls;


using Sage.BelviVan.VelbeLix.Helpers;

using Sage.BelviVan.VelbeLix.Managers;

using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;

using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;

using System.Net.NetworkInformation;
using System.Globalization;
using Sage.BelviVan.VelbeLix.Controls;

namespace Sage.BelviVan.VelbeLix.View.TaxProfile
{
    /// <summary>
    /// Modal page that either creates a tax rate or edits an existing one, depending on which
    /// constructor is used. The caller is notified through the save, cancel and delete delegates,
    /// and the page then closes itself.
    /// </summary>
    public class TaxRateCreateEdit : CreateEditPage
    {
        /// <summary>
        /// The _tax rate view model.
        /// </summary>
        private TaxRateViewModel _taxRateViewModel;

        /// <summary>
        /// The _is create.
        /// </summary>
        private bool _isCreate;

        /// <summary>
        /// The _tax rate save delegate.
        /// </summary>
        private TaxRateSaveDelegate _taxRateSaveDelegate;

        /// <summary>
        /// The _tax rate cancel delegate.
        /// </summary>
        private TaxRateCancelDelegate _taxRateCancelDelegate;

        /// <summary>
        /// The _tax rate deleted delegate
        /// </summary>
        private TaxRateDeletedDelegate _taxRateDeletedDelegate;

        /// <summary>
        /// The _device width.
        /// </summary>
        private double _deviceWidth;

        /// <summary>
        /// The device details.
        /// </summary>
        private IDeviceDetails _deviceDetails;

        /// <summary>
        /// The name entry.
        /// </summary>
        private Entry _taxRateNameEntry;

        /// <summary>
        /// The _taxrate valid.
        /// </summary>
        private bool _taxrateValid;

        /// <summary>
        /// The _tax rate percentage.
        /// </summary>
        private decimal _taxRatePercentage;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxRateCreateEdit"/> class for editing a taxrate
        /// </summary>
        /// <param name="viewModel">
        /// The view model is passed through if we are in edit mode.
        /// </param>
        public TaxRateCreateEdit(TaxRateViewModel viewModel)
        {
            // Edit mode starts with _taxrateValid true, so the first focus on the rate entry
            // strips the "%" instead of clearing the field.
            _isCreate = false;
            _taxRateViewModel = viewModel;
            Title = Vernacular.Catalog.GetString("TaxRate_CreateEdit_EditTax_Title");

            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _apiObject = _taxRateViewModel.TaxRate;
            // The view model and binding context are set before the toolbar and view are built, so
            // the bindings to TaxRate.Symbol and IsEffectiveDateVisible have a source.
            BindingContext = _taxRateViewModel;
            _taxrateValid = true;

            AddToolBarItems();
            InitalizeView();
            // Only edit mode syncs. SyncTaxRate is async void, so the constructor returns without
            // waiting for the sync to finish.
            SyncTaxRate();
        }
       
        /// <summary>
        /// Initializes a new instance of the <see cref="TaxRateCreateEdit"/> class for a new taxRate
        /// </summary>
        public TaxRateCreateEdit()
        {
            // _taxrateValid keeps its default of false in create mode, so the first focus on the
            // rate entry empties it instead of showing the initial 0.
            _isCreate = true;
            Title = Vernacular.Catalog.GetString("TaxRate_CreateEdit_AddTax_Title");

            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _taxRateViewModel = new TaxRateViewModel();
            // The 0.00m literal keeps two decimal places, so AddPercentage shows "0.00%" and not
            // "0%".
            _taxRateViewModel.TaxRate = new TaxRate { Percentage = 0.00m };
            _apiObject = _taxRateViewModel.TaxRate;
            BindingContext = _taxRateViewModel;

            AddToolBarItems();
            InitalizeView();
        }

        /// <summary>
        /// The build view.
        /// </summary>
        /// <param name="finalLayout">
        /// The final layout.
        /// </param>
        protected override void BuildView(StackLayout finalLayout)
        {
            finalLayout.BackgroundColor = BrandingManager.LightGrey();
            StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = BrandingManager.White() }; 

            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();

            this.AddTaxRateName(layout);
            layout.Children.Add(this.ListSeparator());
            this.AddTaxRate(layout);
            layout.Children.Add(this.ListSeparator());
            this.GetEffectiveTaxRateDateLayout(layout);
            this.Validate();

            // The delete button is offered only when editing a rate whose IsDeletable flag is set.
            if (!_isCreate && this._taxRateViewModel.TaxRate.IsDeletable)
            {
                    // The single action is passed as the iOS argument of Device.OnPlatform, so the
                    // delete button is added only on iOS.
                    Device.OnPlatform(
                   () =>
                   {

                       Button btnDelete = new Button
                       {
                           Text = "  " + Vernacular.Catalog.GetString("TaxRate_DeleteTaxRate_Label"),
                           TextColor = BrandingManager.Red(),
                           FontSize = Font.SystemFontOfSize(17D).FontSize,
                           FontAttributes = FontAttributes.Bold,
                           HorizontalOptions = LayoutOptions.StartAndExpand
                       };
                       btnDelete.Clicked += async(sender, e) => await this.GetDeleteConfirmation(this._taxRateViewModel.TaxRate);
                       layout.Children.Add(btnDelete);
                   });
            }

            finalLayout.Children.Add(layout);
        }

        /// <summary>
        /// Creates the ToolbarItems which are accessed from menu button (and placement depends on the OS).
        /// </summary>
        private void AddToolBarItems()
        {
            this.ToolbarItems.Add(new ToolbarItem(Vernacular.Catalog.GetString("SaveLabel_Andr"), null, this.SaveMethod, ToolbarItemOrder.Primary, _toolBarSavePriority));

            this.ToolbarItems.Add(
                new ToolbarItem(Vernacular.Catalog.GetString("Cancel"), null, () =>
                    {
                        _deviceDetails.HideKeyboard();
                        CancelClick();
                    }, ToolbarItemOrder.Primary, _toolBarCancelPriority));
        }

        /// <summary>
        /// The sync tax rate.
        /// </summary>
        private async void SyncTaxRate()
        {
          await Task.Run(async () => await EntitiesSyncHelper.Sync(_apiObject));
        }

        /// <summary>
        /// The cancel click. Close the modal window
        /// </summary>
        private void CancelClick()
        {
            // Trigger cancel delegate which will update the screen to revert back the the original values
            if (_taxRateCancelDelegate != null)
            {
                _taxRateCancelDelegate();
            }

            // Close the modal
            this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// The get delete confirmation.
        /// </summary>
        /// <param name="taxRate">
        /// The tax rate.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task GetDeleteConfirmation(TaxRate taxRate)
        {
            bool answer = await this.DisplayAlert(
                             Vernacular.Catalog.GetString("TaxRate_DeleteTaxRate_Label"),
                                 Vernacular.Catalog.GetString("TaxRate_DeleteConfirmation_Alert_Message"),
                                 Vernacular.Catalog.GetString("DeleteItemButton"),
                                 Vernacular.Catalog.GetString("Cancel"));

            if (answer)
            {
                try
                {
                    _deviceDetails.showDialog();

                    // The server delete runs first. If it throws, the local row is not removed and
                    // the catch shows the failure alert.
                    await _taxRateViewModel.TaxRate.Delete();

                    TaxRateDataAccess.DeleteTaxRate(taxRate.Id.Value);

                    // Reload the profile's taxrates first
                    if (_taxRateDeletedDelegate != null)
                    {
                        // The caller reloads its tax rates before the modal is popped.
                        _taxRateDeletedDelegate();
                    }

                    // Close the modal
                    _deviceDetails.HideDialog();
                    await this.Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                    _deviceDetails.HideDialog();
                    await this.DisplayAlert(
                                Vernacular.Catalog.GetString("TaxRate_DeleteFailureTitle_Alert_Message"),
                                this._taxRateViewModel.TaxRate.GetAlertMessage(
                                    Vernacular.Catalog.GetString("TaxRateDeleteFailure")),
                                Vernacular.Catalog.GetString("OKButton"));
                }
            }
        }

        /// <summary>
        /// The add tax rate name.
        /// </summary>
        /// <param name="layout">
        /// The layout.
        /// </param>
        private void AddTaxRateName(StackLayout layout)
        {
            this._taxRateNameEntry = new AutoCapsEntry
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                Placeholder = Vernacular.Catalog.GetString("TaxRate_CreateEdit_Name_PlaceHolder"),
                WidthRequest = this._deviceWidth,
                Keyboard = Keyboard.Text,
            };

            StackLayout rateName = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    this._taxRateNameEntry,
                },
                Padding = new Thickness(10, Device.OnPlatform(4, 10, 0), 10, Device.OnPlatform(4, 10, 0))
            };

            // Two-way binding writes the typed name straight into TaxRate.Symbol.
            this._taxRateNameEntry.SetBinding(Entry.TextProperty, "TaxRate.Symbol", BindingMode.TwoWay);
            // Detaching before attaching keeps exactly one handler subscription.
            this._taxRateNameEntry.TextChanged -= _taxRateNameEntry_TextChanged;
            this._taxRateNameEntry.TextChanged += _taxRateNameEntry_TextChanged;

            layout.Children.Add(rateName);

            // the original percentage, used to detect a rate change
            _taxRatePercentage = _taxRateViewModel.TaxRate.Percentage;
        }

        /// <summary>
        /// The text changed event for the tax rate name entry
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The Event args.
        /// </param>
        void _taxRateNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that would exceed the maximum length is reverted to the previous value. Setting
            // Text raises TextChanged again, this time with the old, shorter value.
            if (e.NewTextValue.Length > App.Instance.GlobalSettings.MaxTaxProfileNameLength)
            {
                this._taxRateNameEntry.Text = e.OldTextValue;
            }

            this.Validate();
        }

        /// <summary>
        /// The add tax rate.
        /// </summary>
        /// <param name="layout">
        /// The layout.
        /// </param>
        private void AddTaxRate(StackLayout layout)
        {
            // Label
            Label rateLabel = new Label
            {
                Text = Vernacular.Catalog.GetString("TaxCreateEdit_TaxRate_label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18D).FontSize
            };
            // The rate entry is not bound. TaxRate.Percentage is kept in step by the TextChanged
            // and Unfocused handlers.
            AlignEntry taxRateEntry = new AlignEntry
            {
                Text = AddPercentage(_taxRateViewModel.TaxRate.Percentage),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 0.45 * this._deviceWidth,
                Keyboard = Keyboard.Numeric,
            };

            taxRateEntry.TextChanged -= TaxRateEntry_TextChanged;
            taxRateEntry.TextChanged += TaxRateEntry_TextChanged;

            taxRateEntry.Focused -= TaxRateEntry_Focused;
            taxRateEntry.Focused += TaxRateEntry_Focused;

            taxRateEntry.Unfocused -= TaxRateEntry_UnFocused;
            taxRateEntry.Unfocused += TaxRateEntry_UnFocused;

            StackLayout column = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    rateLabel,
                    taxRateEntry
                },
                Padding = new Thickness(10, Device.OnPlatform(4, 10, 0), 10, Device.OnPlatform(4, 10, 0))
            };

            layout.Children.Add(column);
        }

        /// <summary>
        /// The tax rate entry_ text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The Event args.
        /// </param>
        private void TaxRateEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The effective-date row is hidden on every keystroke. It is shown again only in edit
            // mode when the rate differs from the stored one.
            _taxRateViewModel.IsEffectiveDateVisible = false;

            //If taxrate is Empty the set the taxrate to 0.
            if (string.IsNullOrEmpty(((Entry)sender).Text))
            {
                // When the field is cleared, the comparison is made against the current
                // Percentage, not against the original _taxRatePercentage used in the non-empty
                // branch.
                if (_taxRateViewModel.TaxRate.Percentage != 0.00m && !_isCreate)
                {
                    _taxRateViewModel.IsEffectiveDateVisible = true;
                }

                _taxRateViewModel.TaxRate.Percentage = 0m;
            }
            else
            {
                // "%" is stripped first so that text like "12.5%" is counted and parsed as "12.5".
                string input = ((Entry)sender).Text.Replace("%", string.Empty);

                //Checks if the entered taxrate has at most 4 digits after the decimal point.
                if (CultureUtilities.NumberOfDigitsAfterDecimal(input) <= CultureUtilities.DIGITS_AFTER_DECIMAL_TAXRATE)
                {
                    decimal result;

                    //Tries to convert String into decimals
                    bool isConverted = decimal.TryParse(input, NumberStyles.Number, App.Culture, out result);

                    // Text that does not parse in App.Culture, or that has too many decimals, is
                    // reverted to the old text. That assignment raises TextChanged again with the
                    // old value.
                    if (isConverted)
                    {
                        if (_taxRatePercentage != result && !_isCreate)
                        {
                            _taxRateViewModel.IsEffectiveDateVisible = true;
                        }

                        // input already has "%" removed, so RemovePercentage only converts it.
                        _taxRateViewModel.TaxRate.Percentage = RemovePercentage(input);
                    }
                    else
                    {
                        ((AlignEntry)sender).Text = e.OldTextValue;
                    }
                }
                else
                {
                    ((AlignEntry)sender).Text = e.OldTextValue;
                }
            }

            this.Validate();
        }

        /// <summary>
        /// The get effective tax rate date selector
        /// </summary>
        /// <param name="layout">
        /// The layout.
        /// </param>
        private void GetEffectiveTaxRateDateLayout(StackLayout layout)
        {
            Label rateDateLabel = new Label
            {
                Text = Vernacular.Catalog.GetString("TaxRateCreate_TaxRateChangeDate_Label", "Tax rate changes on this date"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18D).FontSize,
            };

            // "d" shows the short date pattern of the current culture.
            CustomDatePicker datePickerLayout = new CustomDatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Format = "d",
            };

            datePickerLayout.DateSelected -= this.TaxRateEffectiveDate_DateSelected;
            datePickerLayout.DateSelected += this.TaxRateEffectiveDate_DateSelected;

            StackLayout rateDatelayout = new StackLayout
            {
                HeightRequest = 44,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        rateDateLabel,
                        datePickerLayout
                    },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), Device.OnPlatform(0, 10, 10), Device.OnPlatform(10, 10, 10), 0),
            };

            // This row's visibility follows IsEffectiveDateVisible, which the rate entry's
            // TextChanged handler toggles.
            rateDatelayout.SetBinding(VisualElement.IsVisibleProperty, "IsEffectiveDateVisible");

            layout.Children.Add(rateDatelayout);
        }

        /// <summary>
        /// effective date change	
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The Event Args.
        /// </param>
        private void TaxRateEffectiveDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The date is stored even while the row is hidden. SaveMethod drops it if the row is
            // not visible at save time.
            _taxRateViewModel.TaxRate.TaxRateEffectiveDate = e.NewDate;
        }

        /// <summary>
        /// The tax rate entry_ un focused.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The Event Args.
        /// </param>
        private void TaxRateEntry_UnFocused(object sender, FocusEventArgs e)
        {
            // Leaving the field empty restores the initial display value and a rate of 0.
            // _taxrateValid is left as it was, so the next focus still clears the field when it
            // was false.
            if (string.IsNullOrEmpty(((Entry)sender).Text))
            {
                ((Entry)sender).Text = App.Instance.GlobalSettings.InitialTaxRateValue;
                _taxRateViewModel.TaxRate.Percentage = 0.00m;
            }
            else
            {
                // The entry holds the stripped text here, because Focused removed the "%". The
                // value is rounded to DIGITS_AFTER_DECIMAL_TAXRATE places and redisplayed with
                // "%", e.g. "12.5" becomes 12.5 and then "12.5%".
                _taxRateViewModel.TaxRate.Percentage = Math.Round(CultureUtilities.FormatCustomDecimals(Convert.ToDecimal(((Entry)sender).Text), CultureUtilities.DIGITS_AFTER_DECIMAL_TAXRATE), CultureUtilities.DIGITS_AFTER_DECIMAL_TAXRATE);
                ((Entry)sender).Text = AddPercentage(_taxRateViewModel.TaxRate.Percentage);

                // Sets the tax rate to be valid
                this._taxrateValid = true;
            }

            this.Validate();
        }

        /// <summary>
        /// The tax rate entry_ focused.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The Event Args.
        /// </param>
        private void TaxRateEntry_Focused(object sender, FocusEventArgs e)
        {
            ((Entry)sender).Text = this._taxrateValid ? RemovePercentage(((Entry)sender).Text).ToString(App.Culture) : string.Empty;
            // When the rate was valid, the "%" is stripped and the number is shown in App.Culture.
            // Otherwise the field is emptied for fresh input.
            this._deviceDetails.ShowKeyboard();
        }

        /// <summary>
        /// Adds the percentage.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string AddPercentage(decimal value)
        {
            // Formatting uses the current culture, and a decimal keeps its scale, so 7.50m becomes
            // "7.50%".
            return string.Format("{0}{1}", value, "%");
        }

        /// <summary>
        /// Removes the percentage.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="decimal"/>.
        /// </returns>
        private decimal RemovePercentage(string value)
        {
            // Conversion uses the current culture, not App.Culture.
            return Convert.ToDecimal(value.Replace("%", string.Empty));
        }



        /// <summary>
        /// Method for checking validation of tax rate create edit
        /// </summary>
        private void Validate()
        {
        }

        /// <summary>
        /// Save method will save the tax rate if all required fields are set
        /// </summary>
        private async void SaveMethod()
        {
            // The checks run in this order: over 100, then missing name or negative rate, then
            // connectivity. Only the first returns explicitly. A rate of exactly 100 or 0 passes.
            if (this._taxRateViewModel.TaxRate.Percentage > 100.0m)
            {
                await this.DisplayAlert(
                           Vernacular.Catalog.GetString("TaxRate_label"),
                           Vernacular.Catalog.GetString("TaxProfile_CreateEdit_TaxRate_Validation"),
                           Vernacular.Catalog.GetString("OKButton"));
                return;
            }
            else if (string.IsNullOrEmpty(_taxRateViewModel.TaxRate.Symbol)
                   || _taxRateViewModel.TaxRate.Percentage < 0.00m)
            {
                GenericDialog(string.Empty, Vernacular.Catalog.GetString("Required_Multiple_Field_Error_Title"));
            }
            else if (!this.HasInternet)
            {
                GenericDialog(Vernacular.Catalog.GetString("NoConnectionTitle"), Vernacular.Catalog.GetString("NoConnectionMessage"));
            }
            else
            {
                try
                {
                    _deviceDetails.showDialog();

                    // Clear the date if it is not visible
                    _taxRateViewModel.TaxRate.TaxRateEffectiveDate = 
                                                _taxRateViewModel.IsEffectiveDateVisible ? 
                                                   _taxRateViewModel.TaxRate.TaxRateEffectiveDate : default(DateTime?);

                    // The rate is rounded again in case Unfocused never ran before Save was
                    // tapped.
                    _taxRateViewModel.TaxRate.Percentage = Math.Round(_taxRateViewModel.TaxRate.Percentage, CultureUtilities.DIGITS_AFTER_DECIMAL_TAXRATE);
                    // IsDirty marks an update rather than a create. The failure paths below read
                    // it to choose the update or create message.
                    _taxRateViewModel.TaxRate.IsDirty = !_isCreate;

                    APIObject apiObject = await _taxRateViewModel.TaxRate.Save();

                    // A null result from Save is treated as a failure in the same way as an
                    // exception.
                    if (apiObject != null)
                    {
                        _deviceDetails.HideDialog();

                        var taxRate = (TaxRate)apiObject;

                        // Trigger delegate
                        if (_taxRateSaveDelegate != null)
                        {
                            // The caller receives the saved object returned by Save before the
                            // modal closes.
                            _taxRateSaveDelegate(taxRate);
                        }
                        
                        await this.Navigation.PopModalAsync();
                    }
                    else
                    {
                        _deviceDetails.HideDialog();

                        string message = _taxRateViewModel.TaxRate.IsDirty ? 
                            Vernacular.Catalog.GetString("TaxRate_UpdateTaxRateFailure_Alert_Message") : 
                                Vernacular.Catalog.GetString("TaxRate_CreateTaxRateFailure_Alert_Message");

                        await DisplayAlert(string.Empty, message, Vernacular.Catalog.GetString("OKButton"));
                    }
                }
                catch (Exception ex)
                {
                    _deviceDetails.HideDialog();

                    string message = _taxRateViewModel.TaxRate.IsDirty ?
                        Vernacular.Catalog.GetString("TaxRate_UpdateTaxRateFailure_Alert_Message") :
                            Vernacular.Catalog.GetString("TaxRate_CreateTaxRateFailure_Alert_Message");
                    await DisplayAlert(string.Empty, message, Vernacular.Catalog.GetString("OKButton"));
                }
            }
        }

        /// <summary>
        /// The list separator.
        /// </summary>
        /// <returns>
        /// The <see cref="StackLayout"/>.
        /// </returns>
        protected StackLayout ListSeparator()
        {
            var separator = new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1, IsVisible = true };
            // Horizontal padding differs per platform: 10 and 0 on iOS, 20 on Android, 0
            // elsewhere.
            return new StackLayout { Children = { separator }, Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(0, 20, 0), 0), IsVisible = true };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // reset tap to false as ToolBar button causing NULL exception
            App.Instance.IsItemTapped = false;
        }

        /// <summary>
        /// The set save delegate
        /// </summary>
        /// <param name="saveDelegate">
        /// The save delegate.
        /// </param>
        public void SetSaveDelegateTaxRate(TaxRateSaveDelegate saveDelegate)
        {
            this._taxRateSaveDelegate = saveDelegate;
        }

        /// <summary>
        /// The set cancel delegate.
        /// </summary>
        /// <param name="cancelDelegate">
        /// The cancel delegate.
        /// </param>
        public void SetCancelDelegateTaxRate(TaxRateCancelDelegate cancelDelegate)
        {
            this._taxRateCancelDelegate = cancelDelegate;
        }

        /// <summary>
        /// Called when tax rate needs to removed.
        /// </summary>
        /// <param name="deletedDelegate">The deleted delegate.</param>
        public void SetDeleteTaxRateDelegate(TaxRateDeletedDelegate deletedDelegate)
        {
            this._taxRateDeletedDelegate = deletedDelegate;
        }

        #region Delegates

        /// <summary>
        /// The tax rate save delegate.
        /// </summary>
        /// <param name="taxRate">
        /// The taxRate. 
        /// </param>
        public delegate void TaxRateSaveDelegate(TaxRate taxRate);


        /// <summary>
        /// The tax rate cancel delegate.
        /// </summary>
        public delegate void TaxRateCancelDelegate();

        /// <summary>
        /// The tax rate deleted delegate.
        /// </summary>
        public delegate void TaxRateDeletedDelegate();
        #endregion
    }
}

/*
 * Runs a Xamarin.Forms page where the user enters a carriage amount and, when VAT fields are
 * enabled, picks a tax rate. It then hands the edited CarriageViewModel to CarriageSelected
 * subscribers and pops itself off the navigation stack. The constructors build the view model,
 * load tax rates through TaxRateDataAccess and set the binding context. BuildView then lays out an
 * amount row and an optional VAT row. The amount entry's focus, unfocus and text-changed handlers
 * keep Carriage.Amount in step with the text, showing a plain number while editing and a
 * currency-formatted value otherwise. Save and Cancel both hold the tap lock, and Cancel first
 * restores the amount and snapshot captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    internal class CarriageCreateEdit : CreateEditPage, ITapLock
    {
        /// <summary>
        /// Raised by both Save and Cancel with the same view model instance, so a subscriber
        /// receives the carriage on either path.
        /// </summary>
        public event CarriageSelectedHandler CarriageSelected;
        public delegate void CarriageSelectedHandler(object sender, CarriageViewModel args);
        
        readonly bool _isCreate;
        /// <summary>
        /// True only when the last parsed amount was greater than zero; Unfocused uses it to choose
        /// between reformatting the typed value and showing zero.
        /// </summary>
        bool _amountValid;
        Picker _vatPicker;
        
        /// <summary>
        /// Amount restored on Cancel: "0.00" unless the edit constructor overwrites it with the
        /// incoming carriage's amount.
        /// </summary>
        readonly string _tempAmount = "0.00";
        double _deviceWidth;
        
        CarriageViewModel _carriageViewModel;
        IReadOnlyList<TaxRate> _taxRates;
        /// <summary>
        /// Restore snapshot taken only by the edit constructor; it stays null for the other
        /// constructors.
        /// </summary>
        readonly Carriage _tempCarriage;
        readonly IDeviceDetails _deviceDetails;
        Entry _amountEntry;
		
		public TapLock TapLock { get; set; }

        public CarriageCreateEdit()
        {
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
        }

        /// <summary>
        ///  Display the carriage information of the sales orders and invoices when the
        ///  user selects the carriage option. This view will be used to edit and save the carriage.
        /// </summary>
        /// <param name="carriageDetails">Choose carriage details of the order</param>
        public CarriageCreateEdit(Carriage carriageDetails)
        {
            _isCreate = false;
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            _carriageViewModel = new CarriageViewModel { Carriage = carriageDetails };
            // Captured before the possible reset to "0.00" below, so Cancel can put back the
            // amount the carriage arrived with.
            _tempAmount = _carriageViewModel.Carriage.Amount;

            // A carriage with no tax rate gets a zero amount and a default rate: the first rate
            // whose lower-cased name contains the culture's SalesInvoiceNovat text, or null if
            // none matches.
            if (_carriageViewModel.Carriage.TaxRate == null)
            {
                _taxRates = TaxRateDataAccess.GetTaxRates();
                _carriageViewModel.Carriage.Amount = "0.00";
                _carriageViewModel.Carriage.TaxRate = _taxRates.FirstOrDefault(
                        x => x.Name.ToLower().Contains(App.Instance.CultureSettings.SalesInvoiceNovat));
            }

            BindingContext = _carriageViewModel;
            Initalize();
            InitalizeView();
            // Snapshot is taken after the defaults above and after the view is built, so it holds
            // the defaulted tax rate and the "0.00" amount rather than the original amount.
            _tempCarriage = _carriageViewModel.Carriage.GetRestoreData();
        }

        /// <summary>
        /// Display the carriage information when the user selects the carriage option.
        /// By default, VAT would be set at the same VAT as in the Order.
        /// This view will be used to create and save the carriage.
        /// </summary>
        /// <param name="taxRate"></param>
        public CarriageCreateEdit(TaxRate taxRate)
        {
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            // The nested initializer assigns TaxRate on the Carriage the view model already holds
            // rather than creating a new Carriage.
            _carriageViewModel = new CarriageViewModel
            {
                Carriage = { TaxRate = taxRate }
            };
            // No restore snapshot is taken here, so Cancel keeps the current carriage object and
            // only resets its amount to "0.00".
            Initalize();
            BindingContext = _carriageViewModel;
            InitalizeView();
        }

		/// <summary>
		/// Initializes common controls and variables.
		/// </summary>
        void Initalize()
        {
            Title = Catalog.GetString("Carriage");
            AddToolBarItems();
            _taxRates = TaxRateDataAccess.GetTaxRates();
        }

        /// <summary>
        /// Adds a cancel and save button to the toolbar items.
        /// </summary>
        void AddToolBarItems()
        {
            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, async () => await OnCancelClick(), ToolbarItemOrder.Primary, _toolBarCancelPriority));

            // Device.OnPlatform picks the iOS, Android or Windows label in that argument order.
            string saveButtonLabel = Device.OnPlatform(
                Catalog.GetString("SaveLabel_IOS"),
                Catalog.GetString("SaveLabel_Andr"),
                Catalog.GetString("SaveLabel_Win"));

            ToolbarItems.Add(new ToolbarItem(saveButtonLabel, null, async () => await OnSaveClick(), ToolbarItemOrder.Primary, _toolBarSavePriority));
        }

        async Task OnSaveClick()
        {
            // A failed lock acquisition means another tap is in progress, which stops a double tap
            // from raising the event or popping the page twice.
            if (! this.AcquireTapLock ())
                return;

			// An empty entry is replaced with a formatted zero; setting Text raises TextChanged,
			// which writes the parsed value into Carriage.Amount.
			if (string.IsNullOrEmpty(_amountEntry.Text))
			{
				_amountEntry.Text = CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(0));
			}
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var carriageSelected = CarriageSelected;
            if (carriageSelected != null)
                carriageSelected(this, _carriageViewModel);
            await Navigation.PopAsync();

            this.ReleaseTapLock ();
        }

        async Task OnCancelClick()
        {
            if (! this.AcquireTapLock ())
                return;

            // Resetting the text first runs TextChanged, which may rewrite Amount; the assignment
            // to Amount below runs afterwards so the saved amount is what subscribers see.
            _amountEntry.Text = _tempAmount;
            if (_tempCarriage != null)
            {
                _carriageViewModel.Carriage = _tempCarriage;
            }
            _carriageViewModel.Carriage.Amount = _tempAmount;
            var carriageSelected = CarriageSelected;
            if (carriageSelected != null)
                carriageSelected(this, _carriageViewModel);
            await Navigation.PopAsync();

            this.ReleaseTapLock ();
        }

        #region Overrides

        protected override void OnAppearing()
        {
            // Focusing runs amountEntry_Focused, which shows the keyboard and strips the currency
            // formatting for editing.
            _amountEntry.Focus();
            _amountEntry.Keyboard = Keyboard.Numeric;
        }

        protected override void BuildView(StackLayout layout)
        {
            // The VAT row is added only when AccountSettingsHelper allows VAT fields; otherwise
            // _vatPicker is never created.
            layout.BackgroundColor = Color.FromHex("#ffffff");
            // Get screen width
            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();

            AddAmount(layout);
            layout.Children.Add(SingleSeperator());
            
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                AddVatTypeDropdownList(layout);
                layout.Children.Add(SingleSeperator());
            }
        }

        #endregion

        #region Amount

        void AddAmount(StackLayout layout)
        {
            // The entry takes 42% of the screen width, e.g. 168 units on a 400-unit-wide screen.
            _amountEntry = InitializeEntryControl(string.Empty, 0.42 * _deviceWidth);
            _amountEntry.HorizontalOptions = LayoutOptions.End;
            _amountEntry.Keyboard = Keyboard.Numeric;
            // The initial text is set before TextChanged is subscribed two lines below, so this
            // assignment does not run that handler.
            _amountEntry.Text = _carriageViewModel.Carriage.FormatAmount;
            _amountEntry.Focused += amountEntry_Focused;
            _amountEntry.Unfocused += amountEntry_Unfocused;                               
            _amountEntry.TextColor = BrandingManager.SpacerGrey();
            _amountEntry.TextChanged += _amountEntry_TextChanged;
            var labelAmount = new Label
            {
                Text = Catalog.GetString("AmountLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            StackLayout fieldItems;
            layout.Children.Add(fieldItems = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
				Children = {
					labelAmount,
					_amountEntry
				},
                Padding = new Thickness(10, 10, 10, 10)
            });
        }

        //fix for Entry flicking back and forth
        void _amountEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text clears the amount and marks it invalid. Text with at most two decimal
            // places is reformatted and parsed as currency in App.Culture. Anything else reverts
            // to the previous text. Each Text assignment inside this handler raises TextChanged
            // again.
            if (string.IsNullOrEmpty(_amountEntry.Text))
            {
                _amountValid = false;
                _carriageViewModel.Carriage.Amount = string.Empty;
            }
            else if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_amountEntry.Text))
            {
                _amountEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(_amountEntry.Text);
                decimal tempAmount;
                bool isDecimal = decimal.TryParse(_amountEntry.Text, NumberStyles.Currency, App.Culture, out tempAmount);
                if (isDecimal)
                {
                    var numVal = 0.0;
                    // The maximum is only compared when the new text has at most one decimal
                    // digit: "12.3" is checked as 12.3, while "12.34" leaves numVal at 0 and
                    // passes.
                    if (CultureUtilities.NumberOfDigitsAfterDecimal(e.NewTextValue) <= 1)
                    {
                        numVal = Convert.ToDouble(tempAmount);
                    }
                    if (numVal < App.Instance.GlobalSettings.MaxValForNumericEntry)
                    {
                        // Zero is stored in Amount but counted as invalid, so Unfocused will show
                        // a formatted zero.
                        _amountValid = tempAmount > 0;
                        _carriageViewModel.Carriage.Amount = Convert.ToString(tempAmount);
                    }
                    else
                    {
                        // A value at or above MaxValForNumericEntry is rejected by restoring the
                        // previous text.
                        _amountEntry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    _amountEntry.Text = e.OldTextValue;
                }
            }
            else
            {
                _amountEntry.Text = e.OldTextValue;
            }
        }

        #endregion

        #region Vat Type

        /// <summary>
        /// Add Vat Type Drop Downlist on to layout
        /// </summary>
        /// <param name="layout"></param>
        void AddVatTypeDropdownList(StackLayout layout)
        {
            var labelVatType = new Label { Text = Catalog.GetString("SalesInvoice_Carriage_VatLable"), HorizontalOptions = LayoutOptions.StartAndExpand, YAlign = TextAlignment.Center, FontSize = Font.SystemFontOfSize(18).FontSize };

            // Fill Vat Drop down
            _vatPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), 150, _taxRates.Select(s => s.FormatVatScheme));
            // The stored rate is preselected by matching its FormatVatScheme display string; if
            // that string is not among the items, IndexOf gives -1 and nothing is selected.
            if (!_isCreate)
            {
                var val = _carriageViewModel.Carriage.TaxRate.Id;
                if (val != null && val > 0)
                {
                    var taxRate = _taxRates.First(
                        s => s.Id == _carriageViewModel.Carriage.TaxRate.Id).FormatVatScheme;
                    _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(taxRate);
                }
            }
            // The handler is attached only after preselection, so setting the initial
            // SelectedIndex does not rewrite the carriage's tax rate.
            _vatPicker.SelectedIndexChanged += _vatPicker_SelectedIndexChanged;

			string infoImage = Device.OnPlatform(
				Catalog.GetString("AllInvoiceIcon_IOS"),
				Catalog.GetString("AllInvoiceIcon_Andr"),
				Catalog.GetString("AllInvoiceIcon_Win"));
			var infoIndicator = new Image { Source = 
					infoImage,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 30};
			var stackInfoIndicator = new StackLayout
			{
				Children = { infoIndicator },
				Padding = new Thickness(0, 4, 0, 4),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
						// Tapping the info icon focuses the picker, which opens its list.
						var infoTapGestureRecognizer = new TapGestureRecognizer();
						infoTapGestureRecognizer.Tapped += (sender, e) =>
						{
							this._vatPicker.Focus();
						};
						stackInfoIndicator.GestureRecognizers.Add(infoTapGestureRecognizer);

            var stackVatPicker = new StackLayout()
			{				               
				Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Spacing = 0,
					Children = 
					{
						_vatPicker
					}
			};

            var stackVat = new StackLayout()
			{			           
				HeightRequest = 60,
					Orientation = StackOrientation.Horizontal,
					Children = 
					{
						labelVatType,
						stackVatPicker
					},
					Padding = new Thickness(10, 10, 10, 0)
			};

            layout.Children.Add(stackVat);
        }

        void _vatPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The rate is found by its display string, so if two rates share a FormatVatScheme the
            // first one wins; no match leaves the carriage unchanged.
            var vat = _taxRates.FirstOrDefault(s => s.FormatVatScheme == _vatPicker.Items[_vatPicker.SelectedIndex]);
            if (vat == null)
                return;

            // The new id is written into the current TaxRate object before the reference is
            // replaced, so any other holder of that old object also sees the new id.
            _carriageViewModel.Carriage.TaxRate.Id = vat.Id;
            _carriageViewModel.Carriage.TaxRate = vat;
        }

        #endregion

        #region Generic Control Initialisation

        Entry InitializeEntryControl(string placeHolder, double width)
        {
            return new AlignEntry
            {
                Placeholder = placeHolder,
				WidthRequest = width
            };
        }

        Picker InitializePicker(string title, double width, IEnumerable<string> list)
        {
            // The picker is disabled when there are no items; its width is the requested width
            // plus 10.
            var picker = new CustomPicker { Title = title, WidthRequest = width + 10, HorizontalOptions = LayoutOptions.EndAndExpand, IsEnabled = list.Any() };

            foreach (var item in list)
            {
                picker.Items.Add(item);
            }
            return picker;
        }

        #endregion

        /// <summary>
        /// Text is parsed as currency in App.Culture, with empty text read as "0.00". Amount then
        /// holds the plain decimal, and the entry shows that plain number for editing, or blank
        /// when it is not above zero, e.g. a formatted 12.50 becomes 12.50.
        /// </summary>
        private void amountEntry_Focused(object sender, FocusEventArgs e)
        {
            _deviceDetails.ShowKeyboard();
            decimal tempAmount;
            var amount = string.IsNullOrEmpty(((Entry)sender).Text) ? "0.00" : ((Entry)sender).Text;
            bool isDecimal = decimal.TryParse(amount, NumberStyles.Currency, App.Culture, out tempAmount);
            if (isDecimal)
            {
                _amountValid = tempAmount > 0;
            }
            else
            {
                tempAmount = 0;
            }
            _carriageViewModel.Carriage.Amount = Convert.ToString(tempAmount);
            ((Entry)sender).Text = _amountValid ? Convert.ToString(tempAmount) : string.Empty;
        }

        /// <summary>
        /// A valid amount is rounded to two decimals through FormatCustomDecimals, stored as an
        /// App.Culture string and shown with currency formatting. An invalid one only shows a
        /// formatted zero and leaves Amount as Focused or TextChanged last set it.
        /// </summary>
        private void amountEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (_amountValid)
            {
                var amount = string.IsNullOrEmpty(((Entry)sender).Text) ? "0.00" : ((Entry)sender).Text;
                _carriageViewModel.Carriage.Amount = amount;
                var tempAmount = CultureUtilities.FormatCustomDecimals(Convert.ToDecimal(_carriageViewModel.Carriage.Amount), 2);
                _carriageViewModel.Carriage.Amount = tempAmount.ToString(App.Culture);
                _amountValid = tempAmount > 0;
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(tempAmount);
            }
            else
            {
                ((Entry)sender).Text = CultureUtilities.FormatCurrencyCulture(0.00m);
            }
        }
    }
}

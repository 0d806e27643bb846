/*
 * Builds a Xamarin.Forms modal page that records a payment against a sales invoice, or shows an
 * existing payment with its inputs disabled and a delete action. The constructor chooses create or
 * view mode from the payment's IsReadOnlyView flag and loads the bank account, payment method and
 * ledger account lists. BuildView then stacks sections that depend on the country: the
 * whole-or-part amount choice, date, payment method, paid-to account, expense category, cheque
 * switch and notes. On first appearance the page starts a master-data sync; SyncCompletedEvent
 * reloads the lists and calls InitalizeView again. The whole/part choice exists only as which
 * button shows the "On" image, and validation, the Save toolbar item and the amount rules all read
 * that image. Saving or deleting closes the modal and calls the delegates the caller set.
 */
namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Vernacular;

    using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
    using Sage.BelviVan.VelbeLix.BDL.Helpers;
    using Sage.BelviVan.VelbeLix.BDL.Model;
    using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments;
    using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
    using Sage.BelviVan.VelbeLix.Controls;
    using Sage.BelviVan.VelbeLix.Helpers;
    using Sage.BelviVan.VelbeLix.Managers;
    using Sage.BelviVan.VelbeLix.Support.Common;
    using Sage.BelviVan.VelbeLix.Support.DependencyService;
    using Sage.BelviVan.VelbeLix.Support.Managers;
    using Sage.BelviVan.VelbeLix.View.Controls;
    using Sage.BelviVan.VelbeLix.ViewModel;

    using Xamarin.Forms;

    /// <summary>
    /// The state this page edits is the view model's SalesInvoice.SalesInvoicePayment. The controls
    /// bind to it or write into it as the user works, and the page submits it only from
    /// OnSIPaymentSaveClick or deletes it from GetDeleteConfirmation.
    /// </summary>
    public class RecordPaymentCreate : CreateEditPage, ITapLock
    {
        #region Fields

        /// <summary>
        /// Set as BindingContext, so the binding paths in this class start from it, for example
        /// "SalesInvoice.SalesInvoicePayment.PaymentDate".
        /// </summary>
        SalesInvoiceViewModel _viewModel;

        /// <summary>
        /// True for a new payment. False means an existing payment: the inputs are disabled, Save
        /// is never added and the delete action is shown.
        /// </summary>
        bool _isCreate;

        /// <summary>
        /// Read in BuildView before any control is sized. Entry, label and picker widths are
        /// fractions of it, so it must be set before PaymentDetailLayout and AddPartialPayment run.
        /// </summary>
        double _deviceWidth;

        /// <summary>
        /// Together with _selectedImagePartPayment this acts as a radio pair. The selected mode is
        /// read back by comparing Image.File with the strings from
        /// InvoicePaymentRecordPaymentButtonOn and InvoicePaymentRecordPaymentButtonOff.
        /// </summary>
        Button _selectedImageWholePayment;

        Button _selectedImagePartPayment;

        /// <summary>
        /// Created only for CA, where it sits before the amount entry in place of a placeholder
        /// prompt.
        /// </summary>
        Label _lblPartialPayment;

        /// <summary>
        /// Amount entry bound two-way to AmountString. In create mode its focus and text handlers
        /// parse the amount, round it to two decimals and limit it before it reaches Amount.
        /// </summary>
        AlignEntry _paymentEntry;

        /// <summary>
        /// Stays null for FR, where a bound BorderlessEntry is used instead. This is why the save
        /// path copies Reference from it only outside FR.
        /// </summary>
        Editor _descEditNotes;

        /// <summary>
        /// Lists bank account names; the chosen name is mapped back to a BankAccounts entry.
        /// </summary>
        Picker _pickerPaidTo;

        /// <summary>
        /// Created in AddToolBarItems but added only by CheckEnablingSaveButton, and only in create
        /// mode.
        /// </summary>
        ToolbarItem _saveBtn;

        ToolbarItem _cancelBtn;

        /// <summary>
        /// Added to the toolbar only in view mode, by AddDeleteButton.
        /// </summary>
        ToolbarItem _deleteBtn;

        /// <summary>
        /// Outstanding amount taken at construction. Choosing whole payment puts this value back
        /// into Amount.
        /// </summary>
        decimal _wholeAmount;

        /// <summary>
        /// Filled by InitializeMasterData, which runs in the constructor and again after the sync
        /// completes.
        /// </summary>
        IReadOnlyList<BankAccounts> _bankAccounts;

        IReadOnlyList<PaymentMethods> _paymentMethods;

        /// <summary>
        /// Used for the US expense category picker and for the default ledger account chosen by
        /// name in other countries.
        /// </summary>
        IReadOnlyList<LedgerAccount> _ledgerAccount;

        /// <summary>
        /// Copied from App.Country once at construction. Some branches read App.Country directly
        /// instead; both hold the same value unless it changes while the page is open.
        /// </summary>
        CountryEnum _countryCode;

        /// <summary>
        /// Created only for ES and FR in AddCheckLayout. Elsewhere it stays null and the save path
        /// writes IsCheque as false.
        /// </summary>
        Switch _switchCheck;

        #endregion

        #region Delegate methods

        /// <summary>
        /// Called with no arguments after a successful save, just before the modal is closed.
        /// </summary>
        public delegate void PaymentSavedDelegate();

        PaymentSavedDelegate _paymentAdded;

        /// <summary>
        /// Only one callback is kept; a later call replaces the earlier one.
        /// </summary>
        public void SetPaymentAddedDelegate(PaymentSavedDelegate paymentAdded)
        {
            _paymentAdded = paymentAdded;
        }

        /// <summary>
        /// Receives the invoice after its payment has been deleted, so the caller can refresh it.
        /// </summary>
        public delegate void DeletePaymentDelegate(SalesInvoice salesInvoice);

        DeletePaymentDelegate _deletePaymentDelegate;

        /// <summary>
        /// Only one callback is kept; a later call replaces the earlier one.
        /// </summary>
        public void SetDeleteDelegatemethod(DeletePaymentDelegate deletePaymentDelegate)
        {
            this._deletePaymentDelegate = deletePaymentDelegate;
        }

        /// <summary>
        /// Called by OnClose, which runs for both the Cancel toolbar item and the hardware back
        /// button.
        /// </summary>
        public delegate void CancelPaymentDelegate();

        CancelPaymentDelegate _cancelPaymentDelegate;
        /// <summary>
        /// Ensures OnAppearing starts the master-data sync only once, not each time the page
        /// reappears after another page closes.
        /// </summary>
        bool _isInitialLoad = true;

        /// <summary>
        /// Only one callback is kept; a later call replaces the earlier one.
        /// </summary>
        public void SetCancelDelegate(CancelPaymentDelegate cancelPaymentDelegate)
        {
            _cancelPaymentDelegate = cancelPaymentDelegate;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters: the payment object is replaced before the lists are loaded and the view
        /// is built, because the builders read it and bind to it. BindingContext is set before
        /// InitalizeView is called.
        /// </summary>
        public RecordPaymentCreate(SalesInvoiceViewModel viewModel)
        {
            // Shows the busy dialog. SyncCompletedEvent hides it once the sync started in
            // OnAppearing finishes.
            DependencyService.Get<IDeviceDetails>().showDialog();
            _viewModel = viewModel;
            Title = Catalog.GetString("InvoicePayment_RecordPayment_Title_Message");

            _countryCode = App.Country;
            // Any payment not flagged IsReadOnlyView is treated as new, and its existing contents
            // are discarded just below.
            _isCreate = !_viewModel.SalesInvoice.SalesInvoicePayment.IsReadOnlyView;

            if (_isCreate)
            {
                // Create mode starts a fresh payment tied to the invoice Id, with an empty
                // BankAccounts object in place of a null one.
                _viewModel.SalesInvoice.SalesInvoicePayment = new SalesInvoicePayment(_viewModel.SalesInvoice.Id)
                {
                    BankAccount = new BankAccounts()
                };
            }

            // For example, with 100.00 outstanding, choosing whole payment later sets Amount back
            // to 100.00 even after a part amount was typed.
            _wholeAmount = _viewModel.SalesInvoice.OutstandingAmount;
            InitializeMasterData();
            BindingContext = _viewModel;
            // Adds only Cancel here; Save and Delete are added later, depending on the mode.
            AddToolBarItems();
            InitalizeView();
        }

        #endregion
        /// <summary>
        /// To make the control tap once at a time
        /// </summary>        
        public TapLock TapLock { get; set; }

        /// <summary>
        /// Create and define the UI widgets
        /// </summary>
        /// <param name="finalLayout">
        /// Stack layout holder
        /// </param>
        protected override void BuildView(StackLayout finalLayout)
        {
            /*************************************************
             * StackLayout
             *************************************************/

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = BrandingManager.White()
            };

            // Sections are appended in a fixed order to one white inner layout with separators
            // between them. Only the outer holder is grey, which shows around the inner layout.
            finalLayout.BackgroundColor = BrandingManager.LightGrey();

            /*************************************************
             * Whole Payment
             *************************************************/

            if (_countryCode != CountryEnum.CA)
            {
                // CA gets no amount section header; its part-payment row carries its own label
                // instead.
                layout.Children.Add(BuildSectionHeader(Catalog.GetString("RecordPayment_PAYMENT_AMOUNT")));
            }

            // Must be read before PaymentDetailLayout and AddPartialPayment, which size controls
            // from it.
            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();

            // PaymentDetailLayout creates _selectedImageWholePayment, which
            // SelectedImagePartPaymentClicked later switches off. It must therefore exist before
            // the part-payment button can be tapped.
            layout.Children.Add(PaymentDetailLayout());
            layout.Children.Add(SingleSeperator());

            /*************************************************
             * Part Payment
             *************************************************/
            AddPartialPayment(layout);
            layout.Children.Add(SpacedSeperator());

            /*************************************************
             * Payment Date
             *************************************************/
            AddPaymentDate(layout);
            layout.Children.Add(SingleSeperator());

            /*************************************************
             * Payment Method & Paid to & Paid From Or Category
             *************************************************/
            AddControlsSpecificToLocale(layout);

            /*************************************************
             * switchCheck - only for European Region
             *************************************************/
            if (App.Country == CountryEnum.ES || App.Country == CountryEnum.FR)            
            {
                // The cheque switch is built only for ES and FR; in every other country
                // _switchCheck stays null.
                AddCheckLayout(layout);
            }
            
            /*************************************************
             * Notes
             *************************************************/
            AddNotes(layout);
            layout.Children.Add(SingleSeperator());

            /*************************************************
             * Delete
             *************************************************/
            if (!_isCreate)
            {
                // View mode only: adds the Delete toolbar item and, on iOS, an in-page delete row.
                AddDeleteButton(layout);
            }

            finalLayout.Children.Add(layout);
        }
        /// <summary>
        /// Called when page appearing event get called
        /// </summary>
        protected override async void OnAppearing()
        {
            // The subscription below runs on each appearance but only attaches when nothing is
            // attached yet. SyncCompletedEvent detaches itself after the first sync, so handlers
            // do not pile up.
            base.OnAppearing();
            if (_viewModel.SyncCompletedModelEvent == null)
            {
                _viewModel.SyncCompletedModelEvent += SyncCompletedEvent;
            }

            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                // First appearance only. Completion is reported through SyncCompletedModelEvent,
                // which rebuilds the page with the refreshed lists.
                await _viewModel.SyncMasterData();
            }
        }
        /// <summary>
        /// Called when [disappearing].
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_viewModel.SyncCompletedModelEvent != null)
            {
                // Detaches on leaving, so a sync finishing while another page is on top does not
                // rebuild this one.
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Runs the cancel callback and hides the keyboard before the default back handling
            // closes the page.
            OnClose();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Add Controls specific to locale,  this makes it easy to change the layout of the deatails section by Country
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddControlsSpecificToLocale(StackLayout layout)
        {
            /*************************************************
            * Expense or Category
            *************************************************/
            switch (_countryCode)
            {
                // US: create mode starts with an empty LedgerAccount and view mode keeps the
                // stored one. Further down, AddExpenseCategory or the professional-fees lookup may
                // replace it.
                case CountryEnum.US:
                    {
                        _viewModel.SalesInvoice.SalesInvoicePayment.LedgerAccount = _isCreate ? new LedgerAccount() : _viewModel.SalesInvoice.SalesInvoicePayment.LedgerAccount;
                        break;
                    }
                // CA is the only country with a payment method picker. IsFormValid checks its
                // selection on save.
                case CountryEnum.CA:
                    {
                        _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod = _isCreate ? new PaymentMethods() : _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod;
                        AddPaymentMethodForCanada(layout);
                        layout.Children.Add(SingleSeperator());
                    }

                    break;
            }

            /*************************************************
            * Paid To
            *************************************************/
            if (_countryCode == CountryEnum.US && AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanInvoicing)
            {
            }
            else
            {
                // The paid-to picker appears in every case except US accounts of type
                // BelviVanInvoicing.
                AddPaidTo(layout);
                layout.Children.Add(SingleSeperator());
            }
            /*************************************************
            * Payment Method & Expend Category
            *************************************************/
            if (App.Country == CountryEnum.US && AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanStandard)
            {
                // Only US accounts of type BelviVanStandard pick an expense category. For every
                // other country and account type the ledger account is chosen by name below, in
                // both create and view mode.
                AddExpenseCategory(layout);
                layout.Children.Add(SingleSeperator());
            }
            else
            {
                // Takes the first ledger account whose name contains the configured
                // ProfessionalFees text, using an ordinal, case-sensitive match. For example, the
                // text "Fees" matches "Professional Fees". If nothing matches, the ledger account
                // is left as it was.
                var ledgerAccount = _ledgerAccount.FirstOrDefault(x => x.Name.Contains(App.Instance.GlobalSettings.ProfessionalFees));
                if (ledgerAccount != null)
                {
                    _viewModel.SalesInvoice.SalesInvoicePayment.LedgerAccount = ledgerAccount;
                }
            }
        }

        /// <summary>
        /// Adds the tool bar items.
        /// </summary>
        void AddToolBarItems()
        {
            // Device.OnPlatform takes its values in iOS, Android, Windows order; the same pattern
            // is used throughout this class.
            string saveText = Device.OnPlatform<string>(Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));

            // The save handler is awaited inside the lambda, but the toolbar does not wait for it,
            // so repeated taps can start overlapping saves.
            _saveBtn = new ToolbarItem(saveText, null, async () => await OnSIPaymentSaveClick(), ToolbarItemOrder.Primary, _toolBarSavePriority);

            // Cancel runs the cancel callback, hides the keyboard, then closes the modal without
            // waiting for the animation.
            _cancelBtn = new ToolbarItem(Catalog.GetString("Cancel"), null, () =>
                {
                    this.OnClose();
                    Navigation.PopModalAsync();
                }, ToolbarItemOrder.Primary, _toolBarCancelPriority);


            string deleteIcon = Device.OnPlatform<string>(Catalog.GetString("ToolBar_Delete_Icon_IOS"), Catalog.GetString("ToolBar_Delete_Icon_Andr"), Catalog.GetString("ToolBar_Delete_Icon_Win"));
            // Delete goes straight to the confirmation prompt for the current payment.
            _deleteBtn = new ToolbarItem(Catalog.GetString("DeleteItemButton"), deleteIcon, () => this.GetDeleteConfirmation(_viewModel.SalesInvoice.SalesInvoicePayment), ToolbarItemOrder.Primary, 1);

            // Compares by text, so a Cancel item with the same text is never added twice even if
            // the page builds its toolbar again.
            if (ToolbarItems.All(x => x.Text != _cancelBtn.Text))
            {
                ToolbarItems.Add(_cancelBtn);
            }
        }

        /// <summary>
        /// Adds the delete button.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddDeleteButton(StackLayout layout)
        {

            // The same text check as for Cancel, so rebuilding the view after a sync does not add
            // a second Delete item.
            if (ToolbarItems.All(x => x.Text != _deleteBtn.Text))
            {
                ToolbarItems.Add(_deleteBtn);
            }

            // With only the first action given, Device.OnPlatform runs it on iOS alone. The red
            // in-page delete row therefore exists only on iOS; other platforms have just the
            // toolbar item.
            Device.OnPlatform(() =>
                {
                    var deleteLayout = new StackLayout
                        {
                            Children = 
                {
                    new Label
                    {
                        Text = Catalog.GetString("RecordPayment_Delete_Title"),
                        TextColor = BrandingManager.Red(),
                        FontSize = Font.SystemFontOfSize(17).FontSize, FontAttributes = FontAttributes.Bold
                    }
                },
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = 10
                        };

                    // Tapping the row opens the same confirmation as the toolbar item.
                    deleteLayout.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => this.GetDeleteConfirmation(_viewModel.SalesInvoice.SalesInvoicePayment)) });

                    if (!_isCreate)
                    {
                        layout.Children.Add(deleteLayout);
                    }
                });
        }

        /// <summary>
        /// Syncs the completed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void SyncCompletedEvent(object sender, EventArgs e)
        {
            // Boolean.Parse needs the sender's text to be "True" or "False" and throws otherwise.
            // A true result while offline shows the no-connection dialog, but the page is
            // refreshed anyway.
            if (Boolean.Parse(sender.ToString()) && !HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }

            // Reloads the lists and calls InitalizeView again, then hides the busy dialog shown by
            // the constructor.
            InitializeMasterData();
            InitalizeView();
            DependencyService.Get<IDeviceDetails>().HideDialog();
            // One-shot handler: it detaches itself, so later syncs do not rebuild the page.
            if (_viewModel.SyncCompletedModelEvent != null)
            {
                _viewModel.SyncCompletedModelEvent -= SyncCompletedEvent;
            }
        }

        /// <summary>
        /// Initializes the master data.
        /// </summary>
        void InitializeMasterData()
        {
            // In create mode the bank-account query depends on the country. CA passes
            // ReceiptTypeEnum.All, US and FR pass null, and other countries are left to the check
            // below.
            if (_isCreate)
            {
                //// Country-specific bank accounts method module when creating new Sales Invoice Payment
                switch (_countryCode)
                {
                    case CountryEnum.US:
                    {
                        _bankAccounts = BankAccountDataAccess.GetBankAccountsForSalesInvoicePayment(null);
                        break;
                    }
                    case CountryEnum.FR:
                    {
                        _bankAccounts = BankAccountDataAccess.GetBankAccountsForSalesInvoicePayment(null);
                        break;
                    }
                    case CountryEnum.CA:
                    {
                        _bankAccounts = BankAccountDataAccess.GetBankAccountsForSalesInvoicePayment(ReceiptTypeEnum.All);
                        break;
                    }
                }
            }
            else
            {
                //// Country-specific bank accounts method module when editing Sales Invoice Payment
                _bankAccounts = BankAccountDataAccess.GetBankAccountsForSalesInvoicePayment(null);
            }

            // GB, DE and ES always reload with the null query in both modes, so for them only this
            // result counts.
            if (_countryCode == CountryEnum.GB || _countryCode == CountryEnum.DE || _countryCode ==  CountryEnum.ES)
            {
                _bankAccounts = BankAccountDataAccess.GetBankAccountsForSalesInvoicePayment(null);
            }

            // Payment methods and ledger accounts are loaded for every country, even where no
            // picker shows them.
            _paymentMethods = PaymentMethodDataAccess.GetPaymentMethodsForSalesInvoicePayment();
            _ledgerAccount = LedgerAccountDataAccess.GetAllLedgerAccounts();
        }

        /// <summary>
        /// Create/Edit a sales invoice
        /// </summary>
        async Task OnSIPaymentSaveClick()
        {
            // Part mode only: Amount is cut to two decimals by FormatCustomDecimals. Outside ES, a
            // zero or negative amount also blanks the entry so the check below fails.
            if (_selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOn())
            {
                decimal customDecimal = CultureUtilities.FormatCustomDecimals(_viewModel.SalesInvoice.SalesInvoicePayment.Amount, 2);
                _viewModel.SalesInvoice.SalesInvoicePayment.Amount = customDecimal;

                if (_viewModel.SalesInvoice.SalesInvoicePayment.Amount <= 0 && _countryCode != CountryEnum.ES)
                {
                     _paymentEntry.Text = string.Empty; 
                }
            }
    
            // Despite its name, this is true when the amount is acceptable. ES accepts any
            // non-zero amount, negatives included; others need a positive amount and non-empty
            // entry text. For example, -5 passes in ES and fails in GB.
            var isAmountEmpty = _countryCode == CountryEnum.ES ? (_viewModel.SalesInvoice.SalesInvoicePayment.Amount != 0) : (_viewModel.SalesInvoice.SalesInvoicePayment.Amount > 0 && _paymentEntry.Text != string.Empty);
           
            // Offline: only a dialog is shown and nothing is saved.
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
            else
            {
                // Saving goes ahead only when part mode has an acceptable amount or whole mode is
                // selected, the page is in create mode, and IsFormValid holds. Otherwise a
                // required-fields dialog appears.
                if (!((_selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOn() && isAmountEmpty)
                    || _selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOff()) || !_isCreate || !IsFormValid())
                {
                    GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
                }
                else
                {
                    DependencyService.Get<IDeviceDetails>().HideKeyboard();
                    // The busy dialog stays up until one of the outcomes below hides it.
                    DependencyService.Get<IDeviceDetails>().showDialog();
                    DateTime date = _viewModel.SalesInvoice.SalesInvoicePayment.PaymentDate;
                    // The Date string is built from the picker-bound PaymentDate just before
                    // saving, so the user's last date choice is what gets saved.
                    _viewModel.SalesInvoice.SalesInvoicePayment.Date = CultureUtilities.FormatCurrentDate(date);

                    if (_selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOff())
                    {
                        // Whole mode sends the invoice's current outstanding amount, not the value
                        // captured at construction.
                        _viewModel.SalesInvoice.SalesInvoicePayment.Amount = _viewModel.SalesInvoice.OutstandingAmount;
                    }
                    else
                    {
                        // Outside ES, an amount above the outstanding balance is refused with an
                        // alert and the page stays open. For example, 150 against 100 outstanding
                        // is refused; ES skips this check.
                        var checkAmount = _countryCode == CountryEnum.ES ? false : _viewModel.SalesInvoice.SalesInvoicePayment.Amount > _viewModel.SalesInvoice.OutstandingAmount;
                        if (checkAmount)
                        {
                            await DisplayAlert(string.Empty, Catalog.GetString("InvoicePayment_RecordPayment_PaymentGreaterOutstanding_Alert"), Catalog.GetString("OKButton"));
                            DependencyService.Get<IDeviceDetails>().HideDialog();
                            return;
                        }
                    }

                    if (App.Country != CountryEnum.FR)
                    {
                        // FR keeps Reference through its bound entry; elsewhere it is copied from
                        // the notes editor, with null text stored as an empty string.
                        _viewModel.SalesInvoice.SalesInvoicePayment.Reference = string.IsNullOrEmpty(_descEditNotes.Text) ? string.Empty : _descEditNotes.Text;
                    }

                    // A null switch, which is every country except ES and FR, gives false.
                    _viewModel.SalesInvoice.SalesInvoicePayment.IsCheque = _switchCheck != null && _switchCheck.IsToggled;

                    // A null result means the save failed.
                    APIObject apiObject = await _viewModel.SalesInvoice.SalesInvoicePayment.Save();

                    // Save SI Payment
                    if (apiObject != null)
                    {
                        DependencyService.Get<IDeviceDetails>().HideDialog();

                        // On success the caller is notified before the modal closes, so it can
                        // refresh its invoice.
                        if (_paymentAdded != null)
                        {
                            _paymentAdded.Invoke();
                        }

                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        // On failure an alert is shown and the page stays open with its values
                        // intact, so the user can try again.
                        string popUpMessage = Catalog.GetString("InvoicePayment_RecordPaymentFailure_Alert_Message");
                        await DisplayAlert(string.Empty, popUpMessage, Catalog.GetString("OKButton"));
                        DependencyService.Get<IDeviceDetails>().HideDialog();
                    }
                }
            }
        }

        bool IsFormValid()
        {
            if (App.Country != CountryEnum.CA) // There is no payment method in other countries along with payment method; but only in canada
            {
                return true;
            }

            // CA needs a chosen payment method with a positive Id. A null method fails, and so
            // does one with an Id of 0 or less.
            return _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod != null && _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod.Id > 0;
        }

        /// <summary>
        /// Paymentz the entry focused.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void paymentEntry_Focused(object sender, FocusEventArgs e)
        {
            // On focus, turns the formatted currency text back into a plain number for editing.
            // For example, "$1,234.50" under an en-US App.Culture becomes 1234.50, written out by
            // Convert.ToString in the thread's current culture.
            decimal decimalString;

            bool matched = decimal.TryParse(((AlignEntry)sender).Text, NumberStyles.Currency, App.Culture, out decimalString);

            // Text that does not parse is left as typed and Amount is not changed.
            if (matched)
            {
                _viewModel.SalesInvoice.SalesInvoicePayment.Amount = decimalString;
                ((AlignEntry)sender).Text = Convert.ToString(decimalString);
            }
        }

        void CheckEnablingSaveButton()
        {
            // Save is added once whole mode is selected, or part mode is selected with non-empty
            // entry text. This method never removes it again.
            if ((_selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOn() && _paymentEntry.Text != string.Empty)
                || _selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOff())
            {
                if (_isCreate)
                {
                    // Checks both the reference and the text, so Save is added at most once.
                    if (!ToolbarItems.Contains(_saveBtn) && ToolbarItems.All(x => x.Text != _saveBtn.Text))
                    {
                        ToolbarItems.Add(_saveBtn);
                    }
                }
            }
        }

        /// <summary>
        /// Descs the entry notes unfocused.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void descEntryNotes_Unfocused(object sender, FocusEventArgs e)
        {
            // Leaving the notes editor re-checks whether Save can be shown.
            this.CheckEnablingSaveButton();
        }

        /// <summary>
        /// Paymentz the entry unfocused.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void paymentEntry_Unfocused(object sender, FocusEventArgs e)
        {
            decimal decimalString;
            // Empty text counts as 0. A failed TryParse also leaves decimalString at 0, so
            // unparsable text ends up as a zero amount.
            if (string.IsNullOrEmpty(((AlignEntry)sender).Text))
            {
                decimalString = 0;
            }
            else
            {
                decimal.TryParse(((AlignEntry)sender).Text, NumberStyles.Currency, App.Culture, out decimalString);
            }

            _viewModel.SalesInvoice.SalesInvoicePayment.Amount = decimalString;
            // Amount is cut to two decimals by FormatCustomDecimals and stored again.
            decimal customDecimals = CultureUtilities.FormatCustomDecimals(_viewModel.SalesInvoice.SalesInvoicePayment.Amount, 2);
            _viewModel.SalesInvoice.SalesInvoicePayment.Amount = customDecimals;

            // The C2 format adds the currency symbol of App.Culture; for example, 12.5 under en-US
            // shows as "$12.50". Zero shows empty so the placeholder returns. Setting Text also
            // runs _paymentEntry_TextChanged on the formatted value.
            var displayString = string.Format(App.Culture, "{0:C2}", customDecimals);
            ((AlignEntry)sender).Text = customDecimals > 0 || customDecimals < 0 ? displayString : string.Empty;

            // Empty text in part mode leaves Save hidden if it was not already added.
            this.CheckEnablingSaveButton();
        }

        #region Edit View Elements

        /// <summary>
        /// Adds the payment method for canada.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddPaymentMethodForCanada(StackLayout layout)
        {
            var paymentMethodLabel = new Label
            {
                Text = Catalog.GetString("paymentmethodLabel"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(16, 18, 18)).FontSize
            };

            // InitializePicker selects index 0, then the selection is reset to -1, so in create
            // mode nothing is chosen until the user picks a method.
            var pickerPaymentMethod = InitializePicker(Catalog.GetString("RequiredPlaceholder"), _paymentMethods.Select(s => s.Name));
            // For example, with a 400-wide screen the picker is 140 wide on iOS and 160 on the
            // other platforms.
            pickerPaymentMethod.WidthRequest = Device.OnPlatform(_deviceWidth * 0.35, _deviceWidth * 0.4, _deviceWidth * 0.4);
            pickerPaymentMethod.SelectedIndex = -1;

            // View mode looks up the stored method in the loaded list by Id, keeping the stored
            // object if it is not found, and then selects it in the picker by name.
            if (_paymentMethods != null && _paymentMethods.Count > 0 && (!_isCreate))
            {
                _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod = _paymentMethods.FirstOrDefault(s => s.Id == _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod.Id) ?? _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod;
                var pickerSelectedItem = _paymentMethods.FirstOrDefault(s => s.Name == _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod.Name);
                if (pickerSelectedItem != null)
                {
                    pickerPaymentMethod.SelectedIndex = pickerPaymentMethod.Items.IndexOf(pickerSelectedItem.Name);
                }
            }

            // Attached after the initial selection, so setting SelectedIndex above does not run
            // the handler.
            pickerPaymentMethod.SelectedIndexChanged += pickerPaymentMethod_SelectedIndexChanged;
            // Disabled in view mode; in create mode this replaces the list-based setting from
            // InitializePicker.
            pickerPaymentMethod.IsEnabled = _isCreate;

            var dropImage = new Image
            {
                Source = GetAllInvoiceIconString(),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 30
            };

            var dropImageBox = new StackLayout
                {
                    Children =
                        {
                            dropImage
                        },
                    Padding = new Thickness(0, 4, 0, 4),
                    Orientation = StackOrientation.Horizontal, 
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

            dropImageBox.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => pickerPaymentMethod.Focus()) });

            var pickerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0
                };

            pickerLayout.Children.Add(pickerPaymentMethod);

            // Build wrapper layout
            var fullPaymentFromLayout = new StackLayout
                {
                    HeightRequest = Device.OnPlatform<int>(40, 60, 60),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

            fullPaymentFromLayout.Children.Add(paymentMethodLabel);
            fullPaymentFromLayout.Children.Add(pickerLayout);
            // Only the top padding varies by platform: 0 on iOS and 10 elsewhere.
            fullPaymentFromLayout.Padding = new Thickness(10, Device.OnPlatform<int>(0, 10, 10), 0, 0);

            layout.Children.Add(fullPaymentFromLayout);
        }

        /// <summary>
        /// Pickers the payment method_ selected index changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void pickerPaymentMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            var pickerPaymentMethod = sender as Picker;
            // Maps the chosen name back to a PaymentMethods entry. If names repeat, the first
            // entry wins; no match gives null, which IsFormValid rejects.
            _viewModel.SalesInvoice.SalesInvoicePayment.PaymentMethod = _paymentMethods.FirstOrDefault(s => pickerPaymentMethod != null && s.Name == pickerPaymentMethod.Items[pickerPaymentMethod.SelectedIndex]);
        }

        /// <summary>
        /// Adds the UI widgets for Part Payment
        /// </summary>
        /// <param name="layout">
        /// Stack layout holder
        /// </param>
        void AddPartialPayment(StackLayout layout)
        {
            string partPaymentText = string.Empty;
            // Outside CA the prompt goes into the placeholder and the entry takes most of the
            // width, for example 320 of 400 on iOS. CA shows a separate label, leaves the
            // placeholder empty and uses 40 percent of the width.
            if (_countryCode != CountryEnum.CA)
            {
                partPaymentText = Device.OnPlatform<string>(Catalog.GetString("InvoicePayment_RecordPayment_PlaceHolder_Message_IOS"), Catalog.GetString("InvoicePayment_RecordPayment_PlaceHolder_Message_Andr"), Catalog.GetString("InvoicePayment_RecordPayment_PlaceHolder_Message_Win"));
                _paymentEntry = InitializeEntryControl(partPaymentText, _deviceWidth * Device.OnPlatform(0.8, 0.75, 0.75));
            }
            else
            {
                _lblPartialPayment = new Label
                                        {
                                            Text = Catalog.GetString("InvoicePayment_RecordPayment_PartialPayment"),
                                            HorizontalOptions = LayoutOptions.StartAndExpand,
                                            YAlign = TextAlignment.Center,
                                            FontSize = Font.SystemFontOfSize(16).FontSize
                                        };
                _paymentEntry = InitializeEntryControl(partPaymentText, _deviceWidth * Device.OnPlatform(0.4, 0.4, 0.4));
            }

            _paymentEntry.HorizontalOptions = LayoutOptions.StartAndExpand;
            // Two-way binding to AmountString; the handlers below also write Amount directly.
            _paymentEntry.SetBinding(Entry.TextProperty, "SalesInvoice.SalesInvoicePayment.AmountString", BindingMode.TwoWay);
            _paymentEntry.IsEnabled = _isCreate;
            
            // View mode shows the stored amount as a plain number in App.Culture and attaches no
            // handlers.
            if (!_isCreate)
            {
                _paymentEntry.Text = _viewModel.SalesInvoice.SalesInvoicePayment.Amount.ToString(App.Culture);                
            }
            else
            {
                // Only create mode gets the numeric keyboard and the handlers that parse and
                // validate the amount.
                _paymentEntry.Keyboard = Keyboard.Numeric;
                _paymentEntry.Focused += paymentEntry_Focused;
                _paymentEntry.Unfocused += paymentEntry_Unfocused;
                _paymentEntry.TextChanged += _paymentEntry_TextChanged;
            }
            // Whether the keyboard allows a minus sign comes from the culture settings.
            _paymentEntry.IsNegativeDecimal = App.Instance.CultureSettings.UseNegativeDecimalKeyboard;

            _selectedImagePartPayment = new Button { BackgroundColor = BrandingManager.White() };
            // Create mode starts in whole-payment mode, with part Off here and whole On in
            // PaymentDetailLayout. View mode shows the opposite images and attaches no click
            // handlers.
            if (_isCreate)
            {
                _selectedImagePartPayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOff();
                _selectedImagePartPayment.Clicked += SelectedImagePartPaymentClicked;
            }
            else
            {
                _selectedImagePartPayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOn();
            }

            var partPaymentLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform<int>(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, Device.OnPlatform<int>(0, 10, 10), Device.OnPlatform<int>(0, 10, 10), Device.OnPlatform<int>(0, 10, 10)),
                Spacing = 0
            };

            // CA alone puts its label before the entry in this row.
            if (_countryCode == CountryEnum.CA)
            {
                partPaymentLayout.Children.Add(_lblPartialPayment);
            }

            partPaymentLayout.Children.Add(_paymentEntry);
            partPaymentLayout.Children.Add(_selectedImagePartPayment);
            
            layout.Children.Add(partPaymentLayout);
            // Whatever was set above, the entry starts disabled. Only
            // SelectedImagePartPaymentClicked enables it.
            _paymentEntry.IsEnabled = false;
        }

        private void _paymentEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text skips all checks but still re-checks Save.
            if (!string.IsNullOrEmpty(_paymentEntry.Text))
            {
                // When IsLessThanOrEqualToTwoDigitAfterDecimal rejects the text, it is put back to
                // e.OldTextValue.
                if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(_paymentEntry.Text))
                {
                    // The extra checks apply only in ES. On failure the handler stops without
                    // updating Amount or re-checking Save.
                    bool isMatch = IsMatch(e);
                    if (!isMatch)
                    {
                        return;
                    }

                    // Assigning reformatted text raises TextChanged again whenever it differs, so
                    // this handler then runs on the formatted value.
                    _paymentEntry.Text = CultureUtilities.GetFormattedCurrencyAmount(_paymentEntry.Text);

                    decimal numericTextValue;
                    // Text that does not parse as currency in App.Culture leaves Amount unchanged.
                    bool success = decimal.TryParse(_paymentEntry.Text, NumberStyles.Currency, App.Culture, out numericTextValue);
                    if (!success)
                    {
                        return;
                    }

                    var maxNumber = Convert.ToDouble(numericTextValue);
                    // Amount is updated only for values strictly below MaxValForNumericEntry.
                    // Equal or larger values put the previous text back, so the keystroke that
                    // crossed the limit is undone.
                    if (maxNumber < App.Instance.GlobalSettings.MaxValForNumericEntry)
                    {
                        _viewModel.SalesInvoice.SalesInvoicePayment.Amount = numericTextValue;        
                    }
                    else
                    {
                        _paymentEntry.Text = e.OldTextValue;
                    }
                }
                else
                {
                    _paymentEntry.Text = e.OldTextValue;
                }
            }

            CheckEnablingSaveButton();
        }

        private bool IsMatch(TextChangedEventArgs e)
        {
            // Every country except ES passes without checks.
            if (App.Country != CountryEnum.ES)
            {
                return true;
            }

            // In ES, text containing the currency symbol fails without reverting, so the caller
            // just stops and Amount keeps its previous value.
            if (_paymentEntry.Text.Contains(App.Culture.NumberFormat.CurrencySymbol))
            {
                return false;
            }

            var regex = new Regex(App.Instance.GlobalSettings.NumberValidationRegEx);
            // A lone "-" is allowed so the user can start a negative amount. Any other text must
            // match NumberValidationRegEx or it is reverted.
            if (_paymentEntry.Text != "-" && !regex.IsMatch(_paymentEntry.Text))
            {
                _paymentEntry.Text = e.OldTextValue;
                return false;
            }
            
            return true;
        }

        private void SelectedImagePartPaymentClicked(object sender, EventArgs e)
        {
            // Acts only when part mode is off, so tapping it while already selected does nothing
            // and the pair can never both be off.
            if (_selectedImagePartPayment.Image.File == this.InvoicePaymentRecordPaymentButtonOff())
            {
                _selectedImagePartPayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOn();
                _selectedImageWholePayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOff();
                _paymentEntry.IsEnabled = true;
                // Focusing runs paymentEntry_Focused, which turns any formatted text back into a
                // plain number.
                _paymentEntry.Focus();
                CheckEnablingSaveButton();
            }
        }

        private void SelectedImageWholePaymentClicked(object sender, EventArgs e)
        {
            // Clears the entry even when whole mode is already selected. In create mode that also
            // runs the TextChanged handler.
            _paymentEntry.Text = string.Empty;
            if (_selectedImageWholePayment.Image.File == this.InvoicePaymentRecordPaymentButtonOff())
            {
                _selectedImageWholePayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOn();
                _selectedImagePartPayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOff();
                // Amount ends as the outstanding value captured at construction.
                _viewModel.SalesInvoice.SalesInvoicePayment.Amount = 0.0M;
                _viewModel.SalesInvoice.SalesInvoicePayment.Amount = _wholeAmount;
                CheckEnablingSaveButton();
                // Disabled after the Save check, so the entry cannot be edited again until part
                // mode is chosen.
                _paymentEntry.IsEnabled = false;
            }
        }

        /// <summary>
        /// Adds the payment date.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddPaymentDate(StackLayout layout)
        {
            var labelText = App.Country == CountryEnum.CA ? Catalog.GetString("paymentdateLabel") : Catalog.GetString("paymentdateLabel");
            var paymentDateLabel = new Label
                {
                    Text = labelText, 
                    HorizontalOptions = LayoutOptions.StartAndExpand, 
                    YAlign = TextAlignment.Center, 
                    FontSize = Font.SystemFontOfSize(18).FontSize
                };

            // "d" is the short date pattern of the current culture.
            var paymentDatePicker = new CustomDatePicker
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand, 
                    Format = "d"
                };

            // Create mode sets Date to today. The picker binds PaymentDate, and the save path
            // rebuilds Date from PaymentDate anyway.
            if (_isCreate)
            {
                _viewModel.SalesInvoice.SalesInvoicePayment.Date = CultureUtilities.FormatCurrentDate(DateTime.Now.Date);
            }

            paymentDatePicker.SetBinding(DatePicker.DateProperty, "SalesInvoice.SalesInvoicePayment.PaymentDate", BindingMode.TwoWay);
            // The date cannot be changed in view mode.
            paymentDatePicker.IsEnabled = _isCreate;

            var fullPaymentFromLayout = new StackLayout
                {
                    HeightRequest = Device.OnPlatform<int>(40, 48, 48),
                    Orientation = StackOrientation.Horizontal,
                    Children = { paymentDateLabel, paymentDatePicker },
                    Padding = new Thickness(10, 0, 10, 0)
                };

            layout.Children.Add(fullPaymentFromLayout);
        }
        /// <summary>
        /// Create Sub header with alignment specific to the sales record element.
        /// </summary>
        /// <returns>Returns Sub header.</returns>
        /// <param name="value">value.</param>
        StackLayout BuildSectionHeader(string value)
        {
            // Fixed width of 300 whatever the screen width; only the height varies by platform.
            var labelHeader = new Label
            {
                Text = value,
                TextColor = Color.Black,
                HeightRequest = Device.OnPlatform<int>(25, 34, 34),
                WidthRequest = 300,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(14).FontSize, FontAttributes = FontAttributes.Bold
            };

            var headerLayout = new StackLayout
            {
                BackgroundColor = BrandingManager.SectionBackGround(),
                Children = { labelHeader },
                Padding = new Thickness(10, 0, 0, 0)
            };

            return headerLayout;
        }

        /// <summary>
        /// Adds the notes.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddNotes(StackLayout layout)
        {
            string labelText; 
            // The label text depends on the country: DE uses the expense description text, ES and
            // FR the reference or cheque number text, and all other countries the
            // platform-specific notes text.
            switch (App.Country)
            {
                case CountryEnum.DE:
                    {
                        labelText = Catalog.GetString("Expense_Description_Label");
                        break;
                    }

                case CountryEnum.ES:
                case CountryEnum.FR:
                    {
                        labelText = Catalog.GetString("RecordPayment_ReferenceCheckNumber_Label");
                        break;
                    }

                default:
                {
                    labelText = Device.OnPlatform(Catalog.GetString("NotesLabel_IOS"), Catalog.GetString("NotesLabel_Andr"), Catalog.GetString("NotesLabel_Win"));
                    break;
                }
            }

            var notesLabel = new Label();

            notesLabel.Text = labelText;
            notesLabel.FontSize = Font.SystemFontOfSize(16).FontSize;
            notesLabel.FontAttributes = FontAttributes.Bold;
            notesLabel.HeightRequest = 35;
            notesLabel.XAlign = TextAlignment.Start;
            notesLabel.YAlign = TextAlignment.Center;

            var notesLayout = new StackLayout
            {
                Children =
                    {
                        notesLabel
                    },
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = BrandingManager.LightGrey()
            };

            View element;
            switch (App.Country)
            {
                // FR binds a single-line entry directly to Reference; all other countries use the
                // notes editor.
                case CountryEnum.FR:
                {
                    element = new BorderlessEntry
                                  {
                                      HorizontalOptions = LayoutOptions.FillAndExpand,
                                      Placeholder = Catalog.GetString("OptionalPlaceHolder"),
                                      IsEnabled = _isCreate
                                  };

                    ((BorderlessEntry)element).SetBinding(Entry.TextProperty, "SalesInvoice.SalesInvoicePayment.Reference", BindingMode.TwoWay);
                    break;
                }

                default:
                {
                    _descEditNotes = new Editor 
                        {
                            HeightRequest = 100, 
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                    element = _descEditNotes;
                    if (_isCreate)
                    {
                        // In create mode the new editor has no text yet, so Reference starts as an
                        // empty string.
                        _viewModel.SalesInvoice.SalesInvoicePayment.Reference = string.IsNullOrEmpty(_descEditNotes.Text) ? string.Empty : _descEditNotes.Text;
                    }
                    else
                    {
                        // View mode shows the stored Reference; the editor is disabled below.
                        _descEditNotes.Text = _viewModel.SalesInvoice.SalesInvoicePayment.Reference;
                    }

                    _descEditNotes.Unfocused += descEntryNotes_Unfocused;
                    // Notes are capped at 25 characters. Longer text reverts to the previous
                    // value, so a paste that would go past 25 is refused whole rather than cut.
                    _descEditNotes.TextChanged += (sender, e) =>
                        {
                            if (_descEditNotes.Text.Length > 25)
                            {
                                _descEditNotes.Text = e.OldTextValue;
                            }

                            // Only create mode re-checks whether Save can be shown.
                            if (_isCreate)
                            {
                                this.CheckEnablingSaveButton();
                            }
                        };
                    _descEditNotes.IsEnabled = _isCreate;
                    break;
                }
            }

            var notesElementLayout = new StackLayout { Children = { element }, Padding = new Thickness(10, 0, 10, 0) };

            var fullNotesLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical, 
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { notesLayout, notesElementLayout }
                };

            layout.Children.Add(fullNotesLayout);
        }

        /// <summary>
        /// Adds the cheque layout.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddCheckLayout(StackLayout layout)
        {
            var chequeLabel = new Label
                                  {
                                      Text = Catalog.GetString("RecordPayment_Check_Label"),
                                      HorizontalOptions = LayoutOptions.StartAndExpand,
                                      YAlign = TextAlignment.Center,
                                      XAlign = TextAlignment.Center,
                                      FontSize = Font.SystemFontOfSize(18).FontSize
                                  };

            // Starts from the payment's IsCheque and is disabled in view mode. Its value is read
            // only when saving.
            _switchCheck = new Switch
                               {
                                   HorizontalOptions = LayoutOptions.EndAndExpand,
                                   VerticalOptions = LayoutOptions.CenterAndExpand,
                                   IsToggled = _viewModel.SalesInvoice.SalesInvoicePayment.IsCheque,
                                   IsEnabled = _isCreate
                               };

            var switchLayout = new StackLayout
            {
                Children = { chequeLabel, _switchCheck },
                HeightRequest = Device.OnPlatform<int>(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Device.OnPlatform<int>(10, 7, 7), 0, Device.OnPlatform<int>(10, 11, 11), 0)
            };

            layout.Children.Add(switchLayout);
        }

        /// <summary>
        /// Initializes the picker.
        /// </summary>
        /// <returns>The picker.</returns>
        /// <param name="title">Title.</param>
        /// <param name="list">List.</param>
        Picker InitializePicker(string title, IEnumerable<string> list)
        {
            // Disabled when the list is empty. The callers in this class later set IsEnabled from
            // _isCreate, replacing this value.
            var picker = new CustomPicker
            {
                Title = title,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = list.Any()
            };

            foreach (var item in list)
            {
                picker.Items.Add(item);
            }

            // Callers read Items[SelectedIndex] right after this, so the first name becomes the
            // default choice.
            picker.SelectedIndex = 0;

            return picker;
        }

        string GetAllInvoiceIconString()
        {
            // Icon name for the current platform, in iOS, Android, Windows order.
            var iconString = Device.OnPlatform<string>(Catalog.GetString("AllInvoiceIcon_IOS"), Catalog.GetString("AllInvoiceIcon_Andr"), Catalog.GetString("AllInvoiceIcon_Win"));

            return iconString;
        }

        /// <summary>
        /// Build the layout that will allow user to select Expence for payment Expence which we will followed by make payment, Specific to US.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddExpenseCategory(StackLayout layout)
        {
            var expenseCategoryLabel = new Label
                {
                    Text = Catalog.GetString("TaxCreateEdit_Category_label"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    YAlign = TextAlignment.Center,
                    FontSize = Font.SystemFontOfSize(18).FontSize
                };

            // The expense picker lists every ledger account name in load order.
            var pickerExpenseCategory = InitializePicker(Catalog.GetString("TaxCreateEdit_Category_label"), _ledgerAccount.Select(s => s.Name));

            if (_isCreate)
            {
                if (_ledgerAccount != null && _ledgerAccount.Count > 0)
                {
                    // Create mode defaults to the ledger account whose name matches the first
                    // picker item; if names repeat, the first match wins.
                    _viewModel.SalesInvoice.SalesInvoicePayment.LedgerAccount = _ledgerAccount.FirstOrDefault(s => s.Name == pickerExpenseCategory.Items[pickerExpenseCategory.SelectedIndex]);
                }
            }
            else
            {
                // View mode selects the stored ledger account in the picker by matching its Id.
                var pickerSelectedItem = _ledgerAccount.FirstOrDefault(s => s.Id == _viewModel.SalesInvoice.SalesInvoicePayment.LedgerAccount.Id);
                if (pickerSelectedItem != null)
                {
                    pickerExpenseCategory.SelectedIndex = pickerExpenseCategory.Items.IndexOf(pickerSelectedItem.Name);
                }
            }

            // Attached after the initial selection, so setting SelectedIndex above does not run
            // the handler.
            pickerExpenseCategory.SelectedIndexChanged += pickerExpenseCategory_SelectedIndexChanged;
            pickerExpenseCategory.IsEnabled = _isCreate;

            var dropImage = new Image
                {
                    Source = GetAllInvoiceIconString(),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 30
                };

            var dropImageBox = new StackLayout
                {
                    Padding = new Thickness(0, 4, 0, 4),
                    Orientation = StackOrientation.Horizontal, 
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { dropImage }
                };

            dropImageBox.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => pickerExpenseCategory.Focus()) });

            var pickerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0
                };

            pickerLayout.Children.Add(pickerExpenseCategory);

            // Build wrapper layout
            var fullExpenseCategoryLayout = new StackLayout
                {
                    HeightRequest = Device.OnPlatform<int>(40, 60, 60),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { expenseCategoryLabel, pickerLayout },
                    Padding = new Thickness(10, 10, 10, 0)
                };

            layout.Children.Add(fullExpenseCategoryLayout);
        }

        void pickerExpenseCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            var pickerExpenseCategory = sender as Picker;
            // Maps the chosen name back to the first ledger account with that name.
            _viewModel.SalesInvoice.SalesInvoicePayment.LedgerAccount = _ledgerAccount.FirstOrDefault(s => pickerExpenseCategory != null && s.Name == pickerExpenseCategory.Items[pickerExpenseCategory.SelectedIndex]);
        }

        /// <summary>
        /// Refills the paid-to picker from the current _bankAccounts and selects the first entry.
        /// Changing the selection runs _pickerPaidTo_SelectedIndexChanged, which updates
        /// BankAccount.
        /// </summary>
        void UpdateBankAccountsAsPerEnum()
        {
            IEnumerable<string> list = _bankAccounts.Select(s => s.AccountName);
            _pickerPaidTo.Items.Clear();
            foreach (var item in list)
            {
                _pickerPaidTo.Items.Add(item);
            }

            _pickerPaidTo.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds the paid-to bank account picker.
        /// </summary>
        /// <param name="layout">Layout.</param>
        void AddPaidTo(StackLayout layout)
        {
            var paidToLabel = new Label
                {
                    Text = Catalog.GetString("paidtoLabel"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    YAlign = TextAlignment.Center,
                    FontSize = Font.SystemFontOfSize(18).FontSize
                };

            // Lists bank account names in load order and starts on the first one.
            _pickerPaidTo = InitializePicker(Catalog.GetString("paidtoLabel"), _bankAccounts.Select(s => s.AccountName));

            // Fixed width per platform: 150 on iOS, 260 on Android, 200 on Windows.
            _pickerPaidTo.WidthRequest = Device.OnPlatform(150, 260, 200);
            if (_isCreate)
            {
                if (_bankAccounts != null && _bankAccounts.Count > 0)
                {
                    // Create mode defaults the payment's bank account to the first account in the
                    // list.
                    _viewModel.SalesInvoice.SalesInvoicePayment.BankAccount = _bankAccounts.FirstOrDefault(s => s.AccountName == _pickerPaidTo.Items[_pickerPaidTo.SelectedIndex]);
                }
            }
            else if (_countryCode == CountryEnum.GB)
            {
                // GB matches the stored BankAccount Id against each account's LedgerAccount.Id
                // rather than the account's own Id.
                var pickerSelectedItem = _bankAccounts.FirstOrDefault(s => s.LedgerAccount.Id == _viewModel.SalesInvoice.SalesInvoicePayment.BankAccount.Id);
                if (pickerSelectedItem != null)
                {
                    _pickerPaidTo.SelectedIndex = _pickerPaidTo.Items.IndexOf(pickerSelectedItem.AccountName);
                }
            }
            else
            {
                // Other countries match the stored BankAccount Id against the account's own Id.
                var pickerSelectedItem = _bankAccounts.FirstOrDefault(s => s.Id == _viewModel.SalesInvoice.SalesInvoicePayment.BankAccount.Id);
                if (pickerSelectedItem != null)
                {
                    _pickerPaidTo.SelectedIndex = _pickerPaidTo.Items.IndexOf(pickerSelectedItem.AccountName);
                }
            }

            // Attached after the initial selection, so setting SelectedIndex above does not run
            // the handler.
            _pickerPaidTo.SelectedIndexChanged += _pickerPaidTo_SelectedIndexChanged;
            _pickerPaidTo.IsEnabled = _isCreate;

            var dropImage = new Image
                {
                    Source = GetAllInvoiceIconString(),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 30
                };

            var dropImageBox = new StackLayout
                {
                    Children =
                        {
                            dropImage
                        },
                    Padding = new Thickness(0, 4, 0, 4),
                    Orientation = StackOrientation.Horizontal, 
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

            dropImageBox.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => _pickerPaidTo.Focus()) });

            var pickerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal, 
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0
                };

            pickerLayout.Children.Add(_pickerPaidTo);

            // Build wrapper layout
            var fullPaidtoLayout = new StackLayout
                {
                    HeightRequest = Device.OnPlatform<int>(40, 60, 60),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { paidToLabel, pickerLayout },
                    Padding = new Thickness(10, Device.OnPlatform<int>(0, 10, 10), Device.OnPlatform<int>(0, 10, 10), 0)
                };

            layout.Children.Add(fullPaidtoLayout);
        }

        void _pickerPaidTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the items in UpdateBankAccountsAsPerEnum can run this handler with an empty
            // list; the count check skips the lookup then.
            if (_pickerPaidTo.Items.Count > 0)
            {
                _viewModel.SalesInvoice.SalesInvoicePayment.BankAccount = _bankAccounts.FirstOrDefault(s => s.AccountName == _pickerPaidTo.Items[_pickerPaidTo.SelectedIndex]);
            }
        }

        /// <summary>
        /// Build where we can pick a whole payment or part payment.
        /// </summary>
        /// <returns>The detail layout.</returns>
        StackLayout PaymentDetailLayout()
        {
            var paymentDetailLayout = new StackLayout();
            var paymentOutstandingString = Catalog.GetString("InvoicePayment_RecordPayment_Label_Outstanding");
            // The label is a fraction of the screen width on iOS (0.33) and Android (0.3), and 0
            // wide on Windows.
            var paymentOutsandingAmountLabel = new Label
                {
                    Text = paymentOutstandingString, 
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    YAlign = TextAlignment.Center, 
                    XAlign = TextAlignment.Start, 
                    FontSize = Font.SystemFontOfSize(18).FontSize,
                    WidthRequest = Device.OnPlatform<double>(0.33 * _deviceWidth, 0.3 * _deviceWidth, 0)
                };

            // The outstanding amount is formatted once, at build time, by
            // CultureUtilities.FormatCurrencyCulture.
            var paymentOutsandingAmount = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    YAlign = TextAlignment.Center, 
                    XAlign = TextAlignment.End,
                    FontSize = Font.SystemFontOfSize(18).FontSize,
                    Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.OutstandingAmount),
                    WidthRequest = Device.OnPlatform<double>(0.47 * _deviceWidth, 0.5 * _deviceWidth, 0)
                };

            _selectedImageWholePayment = new Button { BackgroundColor = BrandingManager.White() };
            // Create mode starts with whole payment selected and clickable; view mode shows it off
            // and unclickable.
            if (_isCreate)
            {
                _selectedImageWholePayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOn();
                _selectedImageWholePayment.Clicked += SelectedImageWholePaymentClicked;
            }
            else
            {
                _selectedImageWholePayment.Image = (FileImageSource)InvoicePaymentRecordPaymentButtonOff();
            }

            var detailsLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform<int>(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { paymentOutsandingAmountLabel, paymentOutsandingAmount, _selectedImageWholePayment },
                Padding = new Thickness(10, Device.OnPlatform<int>(0, 10, 10), Device.OnPlatform<int>(0, 10, 10), Device.OnPlatform<int>(0, 10, 10)),
                Spacing = 0
            };

            paymentDetailLayout.Children.Add(detailsLayout);
            return paymentDetailLayout;
        }

        /// <summary>
        /// Initializes the entry control.
        /// </summary>
        /// <returns>The entry control.</returns>
        /// <param name="placeHolder">Place holder.</param>
        /// <param name="width">Width.</param>
        AlignEntry InitializeEntryControl(string placeHolder, double width)
        {
            return new AlignEntry { Placeholder = placeHolder, WidthRequest = width };
        }

        /// <summary>
        /// Gets the delete confirmation.
        /// </summary>
        /// <param name="salesInvoicePayment">Sales invoice payment.</param>
        async void GetDeleteConfirmation(SalesInvoicePayment salesInvoicePayment)
        {
            // async void: any exception from the prompt, Delete, the callback or closing the page
            // is caught here and shown as a toast, and nothing reaches the caller.
            try
            {
                // Declining the prompt leaves the page as it is.
                if (await App.Instance.Hud.ConfirmDeleteYes())
                {
                    await salesInvoicePayment.Delete();

                    if (_deletePaymentDelegate != null)
                    {
                        // The caller is notified with the invoice before the modal closes.
                        _deletePaymentDelegate.Invoke(_viewModel.SalesInvoice);
                    }

                    await Navigation.PopModalAsync();                    
                }
            }
            catch (Exception)
            {
                App.Instance.Hud.DisplayToast(Catalog.GetString("Generic_InternalErrorDeleting_Message"));
            }
        }

        /// <summary>
        /// Ons the close.
        /// </summary>
        void OnClose()
        {
            // Runs the cancel callback if one was set, then hides the keyboard. Callers close the
            // page themselves.
            if (_cancelPaymentDelegate != null)
            {
                _cancelPaymentDelegate.Invoke(); 
            }

            DependencyService.Get<IDeviceDetails>().HideKeyboard();
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Image file name that marks an unselected option. The mode checks compare Image.File with
        /// this string, so it must be the same string that was assigned.
        /// </summary>
        string InvoicePaymentRecordPaymentButtonOff()
        {
            return Device.OnPlatform<string>(Catalog.GetString("InvoicePayment_RecordPayment_Button_Off_IOS"), Catalog.GetString("InvoicePayment_RecordPayment_Button_Off_Andr"), Catalog.GetString("InvoicePayment_RecordPayment_Button_Off_Win"));
        }

        /// <summary>
        /// Image file name that marks the selected option, compared with Image.File in the same way
        /// as the Off image.
        /// </summary>
        string InvoicePaymentRecordPaymentButtonOn()
        {
            return Device.OnPlatform<string>(Catalog.GetString("InvoicePayment_RecordPayment_Button_On_IOS"), Catalog.GetString("InvoicePayment_RecordPayment_Button_On_Andr"), Catalog.GetString("InvoicePayment_RecordPayment_Button_On_Win"));
        }
        #endregion
    }
}

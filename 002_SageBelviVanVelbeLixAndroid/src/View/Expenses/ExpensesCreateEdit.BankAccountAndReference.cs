/*
 * Builds rows of the expense create/edit form and appends them to a parent StackLayout. The rows
 * are a bank account picker, two layouts of a reference entry, a description entry and a details
 * entry. Each builder writes user input back into _expensesViewModel.Expenses, either through
 * two-way bindings resolved against the page's binding context or through event handlers, and most
 * of them then call IsFormValid. BankAccount fills the shared fields _bankAccounts,
 * _bankAccountPicker and _bankAccount. The picker's change handlers keep reading those fields, so
 * they must not be replaced afterwards. BankAccount also reads _bankSeparator, so the separator
 * must exist before it is called.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;
using Picker = Xamarin.Forms.Picker;
using StackLayout = Xamarin.Forms.StackLayout;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Android.Util;
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
    {
        /// <summary>
        /// Loads the bank accounts and builds a picker whose items are their names, in list order.
        /// It chooses the initial selection according to country, account type and whether the
        /// expense already exists. It then wires change handlers that copy the chosen account back
        /// into the model, adds the row, and decides whether the row is visible.
        /// </summary>
        void BankAccount(StackLayout layout)
        {
            Label bankaccountLabel = new Label
                                     {
                                         Text = Catalog.GetString("bankaccountLabel"),
                                         HorizontalOptions = LayoutOptions.StartAndExpand,
                                         YAlign = TextAlignment.Center,
                                         FontSize = Font.SystemFontOfSize(18).FontSize
                                     };
            // Existing expenses for users who are not AccountsExtraUser, outside ES and FR, get
            // the list filtered by GetbankAccountTypeEnum(). Every other case gets the full list.
            // Every later lookup by name, Id or ledger Id searches this list.
            if (IsExistingExpense && AccountSettingsHelper.GetCurrentAccountType() != AccountTypeEnum.AccountsExtraUser && App.Country != CountryEnum.ES && App.Country != CountryEnum.FR)
                _bankAccounts = BankAccountDataAccess.GetBankAccounts(GetbankAccountTypeEnum());
            else
                _bankAccounts = BankAccountDataAccess.GetBankAccounts();

            // Falls back to the first account, or null when the list is empty. A model account
            // with a positive Id takes precedence even if it is absent from the loaded list.
            BankAccounts currentBankAccount = _bankAccounts.FirstOrDefault();
            if (_expensesViewModel.Expenses.BankAccount != null && _expensesViewModel.Expenses.BankAccount.Id > 0)
                currentBankAccount = _expensesViewModel.Expenses.BankAccount;

            if (currentBankAccount != null)
            {
                // Outside DE the picker opens with the required placeholder and selects nothing
                // here. In DE the current account name becomes the title, is selected, and is
                // written into the model. A new DE expense therefore starts with the first account
                // already assigned.
                if (App.Country != CountryEnum.DE)
                {
                    int size = 0;

                    // Only the iOS width varies by country; Android and WinPhone always get 160.
                    // For example, US yields 195 on iOS, FR 120, and any other country 150.
                    switch (App.Country)
                    {
                        case CountryEnum.US:
                            size = 195;
                            break;
                        case CountryEnum.FR:
                            size = 120;
                            break;
                        default:
                            size = 150;
                            break;
                    }
                    _bankAccountPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), Device.OnPlatform(size, 160, 160),
                                                          _bankAccounts.Select(s => s.AccountName));
                }
                else
                {
                    _bankAccountPicker = InitializePicker(currentBankAccount.AccountName, Device.OnPlatform(150, 160, 160),
                                                          _bankAccounts.Select(s => s.AccountName));
                    // IndexOf returns -1 when the name is not among the items, for example when
                    // the model's account is missing from the filtered list. The picker is then
                    // left unselected while the model keeps the account.
                    _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(currentBankAccount.AccountName);
                    _expensesViewModel.Expenses.BankAccount = currentBankAccount;
                }

            }
            else
            {
                // Reached when the list is empty and the model has no account with a positive Id,
                // so the picker has no items to choose from.
                _bankAccountPicker = InitializePicker(Catalog.GetString("RequiredPlaceholder"), Device.OnPlatform(150, 160, 160),
                                                          _bankAccounts.Select(s => s.AccountName));
            }

            // For existing expenses, this block sets the initial selection and attaches an extra
            // change handler. A later change runs both that handler and the one attached after
            // this if/else.
            if (IsExistingExpense)
            {
                // US layout and FR match the saved account by its own Id; every other case matches
                // through the ledger account recorded in Expenses.Source.
                if (App.Instance.CultureSettings.UseUSLayout || App.Country == CountryEnum.FR)
                {
                    if (_expensesViewModel.Expenses.BankAccount != null)
                    {
                        BankAccounts currentAccount = _bankAccounts.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.BankAccount.Id);

                        if (currentAccount != null)
                        {
                            string bankAccountId = currentAccount.AccountName;
                            _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(bankAccountId);
                        }
                    }

                    _bankAccountPicker.SelectedIndexChanged += (sender, e) =>
                                                                 {
                                                                     // SelectedIndex is -1 when the selection is cleared,
                                                                     // and indexing Items with -1 would throw, so the
                                                                     // handler does nothing in that case.
                                                                     if (_bankAccountPicker.Items.Count > 0 && _bankAccountPicker.SelectedIndex != -1)
                                                                     {
                                                                         // Lookup is by display name, so when two accounts
                                                                         // share a name the first one in _bankAccounts is
                                                                         // chosen.
                                                                         BankAccounts bankAccount = _bankAccounts.FirstOrDefault(s => s.AccountName == _bankAccountPicker.Items[_bankAccountPicker.SelectedIndex]);
                                                                         _expensesViewModel.Expenses.BankAccount = bankAccount;
                                                                         IsFormValid();
                                                                     }
                                                                 };

                }
                else
                {
                    // Both BankAccount and Source must be set. The match compares each account's
                    // LedgerAccount.Id with Source.Id, so LedgerAccount is dereferenced for every
                    // account scanned until a match is found.
                    if (_expensesViewModel.Expenses.BankAccount != null && _expensesViewModel.Expenses.Source != null)
                    {
                        BankAccounts currentAccount = _bankAccounts.FirstOrDefault(s => s.LedgerAccount.Id == _expensesViewModel.Expenses.Source.Id);

                        if (currentAccount != null)
                        {
                            string bankAccountId = currentAccount.AccountName;
                            _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(bankAccountId);
                        }
                    }

                    _bankAccountPicker.SelectedIndexChanged += (sender, e) =>
                                                                 {
                                                                     if (_bankAccountPicker.Items.Count > 0 && _bankAccountPicker.SelectedIndex != -1)
                                                                     {
                                                                         BankAccounts bankAccount = _bankAccounts.FirstOrDefault(s => s.AccountName == _bankAccountPicker.Items[_bankAccountPicker.SelectedIndex]);
                                                                         _expensesViewModel.Expenses.BankAccount = bankAccount;
                                                                         IsFormValid();
                                                                     }
                                                                 };
                }

            }
            else
            {
                // New expense: the full list was loaded above; a model account, when present, is
                // selected by Id.
                if (AccountSettingsHelper.GetCurrentAccountType() != AccountTypeEnum.AccountsExtraUser || App.Country == CountryEnum.ES)
                {
                    // When VAT fields are shown and at least one account exists, a saved account
                    // is selected by Id. Otherwise the default is the account whose name equals
                    // the localized "current" string.
                    if (AccountSettingsHelper.ShouldShowVatFields() && _bankAccounts.Count > 0)
                    {
                        if (_expensesViewModel.Expenses.BankAccount != null && _expensesViewModel.Expenses.BankAccount.Id > 0)
                        {
                            BankAccounts currentAccount = _bankAccounts.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.BankAccount.Id);

                            if (currentAccount != null)
                                _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(currentAccount.AccountName);
                        }
                        else
                        {

                            //Default selection for current bank account

                            _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(Catalog.GetString("current"));

                            // The default is written to the model only when the name matched and
                            // more than one account exists. With a single account the model keeps
                            // whatever it already had, for example the DE assignment above.
                            if (_bankAccountPicker.SelectedIndex >= 0 && _bankAccounts.Count > 1)
                            {
                                _expensesViewModel.Expenses.BankAccount = _bankAccounts.FirstOrDefault(s => s.AccountName == _bankAccountPicker.Items[_bankAccountPicker.SelectedIndex]);
                            }
                        }
                    }
                    else
                    {
                        // Without VAT fields or accounts, only an existing model account is
                        // reflected in the picker; no default is chosen.
                        if (_expensesViewModel.Expenses.BankAccount != null && _expensesViewModel.Expenses.BankAccount.Id > 0)
                        {
                            BankAccounts currentAccount = _bankAccounts.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.BankAccount.Id);

                            if (currentAccount != null)
                                _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(currentAccount.AccountName);
                        }
                    }
                }
                else
                {
                    // AccountsExtraUser outside ES: reflect a saved account by Id, otherwise leave
                    // the picker unselected.
                    if (_expensesViewModel.Expenses.BankAccount != null && _expensesViewModel.Expenses.BankAccount.Id > 0)
                    {
                        BankAccounts currentAccount = _bankAccounts.FirstOrDefault(s => s.Id == _expensesViewModel.Expenses.BankAccount.Id);

                        if (currentAccount != null)
                            _bankAccountPicker.SelectedIndex = _bankAccountPicker.Items.IndexOf(currentAccount.AccountName);
                    }
                }
            }

            // Attached in every case, and runs after any handler attached in the existing-expense
            // branch. When the US layout is off it also keeps Expenses.Source pointing at the
            // chosen account's ledger account.
            _bankAccountPicker.SelectedIndexChanged += (sender, e) =>
                                                         {
                                                             if (_bankAccountPicker.Items.Count > 0 && _bankAccountPicker.SelectedIndex != -1)
                                                             {
                                                                 BankAccounts bankAccount = _bankAccounts.FirstOrDefault(s => s.AccountName == _bankAccountPicker.Items[_bankAccountPicker.SelectedIndex]);
                                                                 _expensesViewModel.Expenses.BankAccount = bankAccount;

                                                                 if (!App.Instance.CultureSettings.UseUSLayout && bankAccount != null)
                                                                 {
                                                                     // Source is created only when missing; otherwise its
                                                                     // Id and Name are overwritten in place, so any other
                                                                     // holder of that LedgerAccount object sees the new
                                                                     // values.
                                                                     if (_expensesViewModel.Expenses.Source == null)
                                                                         _expensesViewModel.Expenses.Source = new LedgerAccount();

                                                                     _expensesViewModel.Expenses.Source.Id = bankAccount.LedgerAccount.Id;
                                                                     _expensesViewModel.Expenses.Source.Name = bankAccount.LedgerAccount.Name;
                                                                 }
                                                                 // Revalidates after the model has been updated, so
                                                                 // validation sees the new account and ledger source.
                                                                 IsFormValid();
                                                             }
                                                         };




            // Icon width is 5% of the device width on iOS and 10% on the other platforms, e.g. 16
            // on a 320-wide iOS screen.
            Image allInvoice = new Image
                               {
                                   Source = GetAllInvoiceIconString(),
                                   HorizontalOptions = LayoutOptions.EndAndExpand,
                                   VerticalOptions = LayoutOptions.CenterAndExpand,
                                   WidthRequest = Device.OnPlatform(0.05 * _deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
                               };

            StackLayout pickerStack = new StackLayout
                                      {
                                          Children = { allInvoice },
                                          Padding = new Thickness(0, 4, 0, 4),
                                          Orientation = StackOrientation.Horizontal,
                                          VerticalOptions = LayoutOptions.CenterAndExpand
                                      };

            TapGestureRecognizer plink = new TapGestureRecognizer();
            plink.Tapped += (sender, e) =>
                            {
                                _bankAccountPicker.Focus();
                            };
            pickerStack.GestureRecognizers.Add(plink);

            StackLayout horizontalLayout = new StackLayout
                                           {
                                               Orientation = StackOrientation.Horizontal,
                                               HorizontalOptions = LayoutOptions.EndAndExpand,
                                               VerticalOptions = LayoutOptions.CenterAndExpand,
                                               Spacing = 0,
                                               Children = { _bankAccountPicker }
                                           };
            // Row with the label on the left and the picker pushed right. It is kept in
            // _bankAccount so that its visibility can be switched below.
            _bankAccount = new StackLayout
                            {
                                HeightRequest = Device.OnPlatform(40, 48, 48),
                                Orientation = StackOrientation.Horizontal,
                                Children = { bankaccountLabel, horizontalLayout },
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(3, 0, 0))
                            };
            layout.Children.Add(_bankAccount);
            
            // The row is always shown for AccountsExtraUser, existing expenses, ES and FR. In the
            // other cases it is hidden outside DE when a payment method with Id <= 0 is present.
            // Otherwise its visibility is left unchanged.
            if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.AccountsExtraUser || IsExistingExpense || App.Country == CountryEnum.ES || App.Country == CountryEnum.FR)
            {
                _bankAccount.IsVisible = true;
                _bankSeparator.IsVisible = true;
                _bankSeparator.BackgroundColor = BrandingManager.VeryLightGrey();
            }
            else
            {
                if (App.Country != CountryEnum.DE)
                {
                    // Either payment method triggers hiding. A PaymentMethod with Id 0 hides the
                    // row, while null payment methods leave it visible.
                    if ((_expensesViewModel.Expenses.PaymentMethodUs != null && _expensesViewModel.Expenses.PaymentMethodUs.Id <= 0) ||
                        (_expensesViewModel.Expenses.PaymentMethod != null && _expensesViewModel.Expenses.PaymentMethod.Id <= 0))
                    {
                        _bankAccount.IsVisible = false;
                        _bankSeparator.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a bold grey header and a borderless entry bound two-way to Expenses.Reference,
        /// followed by a list separator.
        /// </summary>
        void AddReference(StackLayout layout)
        {
            Label referenceLabel = new Label
                                   {
                                       TextColor = BrandingManager.TextDarkGrey(),
                                       Text = Catalog.GetString("referenceLabel"),
                                       HeightRequest = 32,
                                       YAlign = TextAlignment.Center,
                                       FontAttributes = FontAttributes.Bold,
                                       FontSize = Font.SystemFontOfSize(Device.OnPlatform(16, 14, 14)).FontSize
                                   };
            StackLayout headerStack = new StackLayout
                                      {
                                          BackgroundColor = BrandingManager.LightGrey(),
                                          Children = { referenceLabel },
                                          Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, 0, 0)
                                      };
            layout.Children.Add(headerStack);

            BorderlessEntry referenceEntry = new BorderlessEntry
                                             {
                                                 HeightRequest = 35,
                                                 Placeholder = Catalog.GetString("OptionalPlaceHolder")
                                             };
            StackLayout entry = new StackLayout
                                    {
                                        Children = { referenceEntry },
                                        Padding = new Thickness(10, 0, 10, Device.OnPlatform(5, 0, 0))
                                    };
            referenceEntry.SetBinding(Entry.TextProperty, "Expenses.Reference", BindingMode.TwoWay);
            // With the UK payment method the reference is capped at 25 characters. Typing a 26th
            // character restores the previous text. That assignment raises TextChanged again, but
            // the restored value passes the check. Null text compares as false and is left alone.
            referenceEntry.TextChanged += (sender, e) =>
                                          {
                                              if (App.Instance.CultureSettings.UseUKPaymentMethod)
                                              {
                                                  if (referenceEntry.Text?.Length > 25)
                                                      referenceEntry.Text = e.OldTextValue;
                                              }
                                          };

            StackLayout referenceSection = new StackLayout
                                           {
                                               Orientation = StackOrientation.Vertical,
                                               Spacing = 0,
                                               Children = { entry, ListSeparator() },
                                               Padding = new Thickness(0, 0, 0, Device.OnPlatform(20, 0, 0))
                                           };
            layout.Children.Add(referenceSection);
        }

        /// <summary>
        /// Single-row variant: the label sits beside an entry sized to 60% of the device width. It
        /// is bound to the same Expenses.Reference path and always capped at 25 characters by the
        /// named handler below.
        /// </summary>
        void AddReferenceUSExtra(StackLayout layout)
        {
            Label referenceLabel = new Label
                              {
                                  Text = Catalog.GetString("referenceLabel"),
                                  HorizontalOptions = LayoutOptions.StartAndExpand,
                                  YAlign = TextAlignment.Center,
                                  FontSize = Font.SystemFontOfSize(18).FontSize
                              };

            Entry referenceEntry = InitializeEntryControl(Catalog.GetString("OptionalPlaceHolder"), 0.6 * _deviceWidth);
            referenceEntry.HeightRequest = 35;
            referenceEntry.SetBinding(Entry.TextProperty, "Expenses.Reference", BindingMode.TwoWay);
            referenceEntry.TextChanged += referenceEntry_TextChanged;

            StackLayout referenceStack = new StackLayout
                                    {
                                        HeightRequest = Device.OnPlatform(40, 48, 48),
                                        Orientation = StackOrientation.Horizontal,
                                        Children = { referenceLabel, referenceEntry },
                                        Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0))
                                    };

            layout.Children.Add(referenceStack);
        }

        /// <summary>
        /// Caps any Entry at 25 characters regardless of culture settings. Pasting 30 characters
        /// into an empty field reverts it to empty, because the old value is restored rather than
        /// truncated.
        /// </summary>
        void referenceEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The cast is unchecked and the result is dereferenced immediately, so this handler
            // must only be attached to Entry controls.
            var entry = sender as Entry;
            if (entry.Text?.Length > 25)
            {
                entry.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// The DE description writes through the same Expenses.Reference binding as the reference
        /// entries, so it edits the same model property. The control is kept in
        /// _expenseDescription, capped at 25 characters, and the form is revalidated on every
        /// change.
        /// </summary>
        void ExpenseDescriptonDE(StackLayout layout)
        {
            _expenseDescription = new AutoCapsEntry
                                  {
                                      HorizontalOptions = LayoutOptions.FillAndExpand,
                                      Placeholder = Catalog.GetString("Expense_Description_Label")
                                  };
            _expenseDescription.SetBinding(Entry.TextProperty, "Expenses.Reference", BindingMode.TwoWay);
            _expenseDescription.TextChanged += (sender, e) =>
                                               {
                                                   if (_expenseDescription.Text?.Length > 25)
                                                       _expenseDescription.Text = e.OldTextValue;
                                                   // Validation runs even after a revert, so the form
                                                   // state always matches the text actually kept.
                                                   IsFormValid();
                                               };
            StackLayout entry =
               new StackLayout
               {
                   Children = { _expenseDescription },
                   HeightRequest = Device.OnPlatform(40, 48, 48),
                   Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, 0)
               };
            layout.Children.Add(entry);
        }

        /// <summary>
        /// The details entry is bound two-way to Expenses.Details and capped at 50 characters by
        /// the named handler.
        /// </summary>
        void ExpenseDetailsUSExtra(StackLayout layout)
        {
            AutoCapsEntry detailsEntry = new AutoCapsEntry
                                     {
                                         HorizontalOptions = LayoutOptions.FillAndExpand,
                                         Placeholder = Catalog.GetString("Expense_CreateEdit_Description_Prompt")
                                     };
            detailsEntry.SetBinding(Entry.TextProperty, "Expenses.Details", BindingMode.TwoWay);
            detailsEntry.TextChanged += detailsEntry_TextChanged;
            StackLayout detailsStack =
                new StackLayout
                {
                    Children = { detailsEntry },
                    HeightRequest = Device.OnPlatform(25, 48, 48),
                    Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(8, 10, 0), 10, 3)
                };
            layout.Children.Add(detailsStack);
        }

        /// <summary>
        /// Restores the previous text once it exceeds 50 characters, then revalidates. The revert
        /// raises the event again, so IsFormValid runs twice for a rejected keystroke.
        /// </summary>
        void detailsEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (entry.Text?.Length > 50)
            {
                entry.Text = e.OldTextValue;
            }
            IsFormValid();
        }

    }
}

using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.ViewModel;
using System;
using System.Globalization;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
    public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
    {
        #region Methods

        #region Layout

        private void AddCategoryLayout(StackLayout layout)
        {
            string categoryText;
            switch (App.Country)
            {
                case CountryEnum.ES:
                case CountryEnum.FR:
                    categoryText = _expensesViewModel.Expenses.Destination.Name;
                    break;

                case CountryEnum.US:
                    categoryText = _expensesViewModel.Expenses.LedgerAccountUs.Name;
                    break;

                default:
                    categoryText = _expensesViewModel.Expenses.Destination.DisplayName;
                    break;
            }

            _categoryValue = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.End,
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.4 * _deviceWidth,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = IsNewExpense ? Vernacular.Catalog.GetString("RequiredPlaceholder") : categoryText
            };
           
            //To ensure we hav same color for Required-place holder
            _categoryValue.TextColor = Device.OnPlatform(
                    iOS: BrandingManager.PlaceHolderGrey(),
                    Android: BrandingManager.TextColorGrey(),
                    WinPhone: BrandingManager.TextColorGrey());

            var categoryLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                Text = Vernacular.Catalog.GetString("expenseType"),
                WidthRequest = 0.6 * _deviceWidth
            };
            Image allItemsIcon = new Image
            {
                Source = GetAllItemsIconString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = Device.OnPlatform(0.05 * _deviceWidth, 0.1 * _deviceWidth, 0.1 * _deviceWidth)
            };
            var allItemsIconLayout = new StackLayout {Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, Children = {allItemsIcon}};

            var tapCategories = new TapGestureRecognizer();
#if OTHER_APP_VERSION // OnCategoryTapped in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in place of CategoryTapped below
            tapCategories.Tapped += CategoryTapped;
#else
            tapCategories.Tapped += OnCategoryTapped;
#endif
            var categoryDetailsStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48,48),
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children = { categoryLabel, _categoryValue,allItemsIconLayout },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(5, 10, 0), Device.OnPlatform(3,0,0))
            };
            categoryDetailsStackLayout.GestureRecognizers.Add(tapCategories);
            layout.Children.Add(categoryDetailsStackLayout);
        }

#if OTHER_APP_VERSION // OnCategoryTapped in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in its place; CategoryTapped calls classes that exist nowhere in the tree (ExpenseCategoryListPage, ExpenseCategoryListPageEs, AppNavigation)
        private async void CategoryTapped(object sender, EventArgs e)
        {
            switch (App.Country)
            {
                case CountryEnum.ES:
                case CountryEnum.FR:
                    ExpenseCategoryListPageEs categoryPageEs;
                   
                    switch (_expensesViewModel.Expenses.Action)
                    {
                        case Constants.CreateOrEdit.Edit:
                            categoryPageEs = Support.Managers.PageFactory.NewExpenseCategoryListPageEs(_expensesViewModel.LedgerTypesList.FilteredCategoryList(),
                                _expensesViewModel.CurrentExpenses.Expenses.Destination.DefaultLedgerAccountId, CategoryList_CategorySelectedEventES);
                            break;

                        case Constants.CreateOrEdit.Copy:
                            categoryPageEs = Support.Managers.PageFactory.NewExpenseCategoryListPageEs(_expensesViewModel.LedgerTypesList.FilteredCategoryList(),
                                _expensesViewModel.CopiedExpenses.Expenses.Destination.DefaultLedgerAccountId, CategoryList_CategorySelectedEventES);
                            break;

                        default:
                            categoryPageEs = Support.Managers.PageFactory.NewExpenseCategoryListPageEs(_expensesViewModel.LedgerTypesList.FilteredCategoryList(),
                                _expensesViewModel.Expenses.Destination.DefaultLedgerAccountId, CategoryList_CategorySelectedEventES);
                            break;
                    }

                    await AppNavigation.PushAsync(categoryPageEs);
                    break;

                default:
                    ExpenseCategoryListPage categoryPage;
                    
                    switch (_expensesViewModel.Expenses.Action)
                    {
                        case Constants.CreateOrEdit.Edit:
                            categoryPage = Support.Managers.PageFactory.NewExpenseCategoryListPage(_expensesViewModel.ExpenseTypesList.FilteredCategoryList(),
                                _expensesViewModel.CurrentExpenses.Expenses.Destination.DefaultLedgerAccountId, CategoryList_CategorySelectedEvent);
                            break;
                       
                        case Constants.CreateOrEdit.Copy:
                            categoryPage = Support.Managers.PageFactory.NewExpenseCategoryListPage(_expensesViewModel.ExpenseTypesList.FilteredCategoryList(),
                                _expensesViewModel.CopiedExpenses.Expenses.Destination.DefaultLedgerAccountId, CategoryList_CategorySelectedEvent);
                            break;
                        
                        default:
                            categoryPage = Support.Managers.PageFactory.NewExpenseCategoryListPage(_expensesViewModel.ExpenseTypesList.FilteredCategoryList(),
                                _expensesViewModel.Expenses.Destination.DefaultLedgerAccountId, CategoryList_CategorySelectedEvent);
                            break;
                    }

                    await AppNavigation.PushAsync(categoryPage);
                    break;
            }
        }
#endif

        private void CategoryList_CategorySelectedEvent(object sender, ItemTappedEventArgs args)
        {
            var selectedCategory = (ExpenseTypes)args.Item;
            _expensesViewModel.Expenses.Destination = selectedCategory;
            _categoryValue.Text = selectedCategory.DisplayName;

            //Applying the default tax rate right appear when an expense type is selected instead of when a tax type is selected.
            TaxRate taxRate = _taxrate.FirstOrDefault(s => s.Id == selectedCategory.TaxRate.Id);

            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                if (taxRate != null)
                {
                    _vatPicker.SelectedIndex = _vatPicker.Items.IndexOf(App.Country != CountryEnum.DE ? taxRate.FormatVatScheme : taxRate.FormatPercentage);
                    
                    _vatPicker.IsEnabled = selectedCategory.IsVatChangeable;
                }
            }
            IsFormValid();
        }

        private void CategoryList_CategorySelectedEventES(object sender, ItemTappedEventArgs args)
        {
            var selectedCategory = (LedgerAccount)args.Item;
            _expensesViewModel.Expenses.LedgerAccountUs = selectedCategory;
            _categoryValue.Text = selectedCategory.Name;

            IsFormValid();
        }

        private string GetAllItemsIconString()
        {
            return Device.OnPlatform<string >(Vernacular.Catalog.GetString("AllInvoiceIcon_IOS"), Vernacular.Catalog.GetString("AllInvoiceIcon_Andr"), Vernacular.Catalog.GetString("AllInvoiceIcon_Win"));
        }



        private void AddFRTotalLayout(StackLayout layout)
        {
            var totalsStackLayout = new StackLayout {HorizontalOptions = LayoutOptions.EndAndExpand, Orientation = StackOrientation.Vertical, Children = {GrossTotalStackLayout()}, Spacing = 0, Padding = new Thickness(10, 10, 5, 10)};

            layout.Children.Add(totalsStackLayout);
        }

        private void AddTotalLayout(StackLayout layout)
        {
            var totalsStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, Orientation = StackOrientation.Vertical, Children = { NetTotalStackLayout(), VatTotalStackLayout(), GrossTotalStackLayout() }, Spacing = 0, Padding = new Thickness(10, 10, 5, 10) };

            layout.Children.Add(totalsStackLayout);
        }

        private StackLayout NetTotalStackLayout()
        {
            var label = new Label
            {
                WidthRequest = _deviceWidth * 0.5,
                Text = Vernacular.Catalog.GetString("SubTotal_Label"),
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.End
            };

            _netTotalValue = new Label
            {
                WidthRequest = _deviceWidth * 0.5,
                TextColor = BrandingManager.Display(),
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.End,
                Text = _expensesViewModel.Expenses.Total.FormatCurrencyCulture(),
                LineBreakMode = LineBreakMode.TailTruncation,
                IsEnabled = false
            };

            var netStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { label, _netTotalValue },
                Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 8, 0), Device.OnPlatform(10, 10, 0), Device.OnPlatform(8, 5, 0)),
                IsVisible = AccountSettingsHelper.ShouldShowVatFields()
            };

            return netStackLayout;
        }

        private StackLayout VatTotalStackLayout()
        {
            var label = new Label
            {
                WidthRequest = _deviceWidth * 0.5,
                Text = Vernacular.Catalog.GetString("Total_VAT_Label"),
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize
            };

            _vatTotalValue = new Label
            {
                WidthRequest = _deviceWidth * 0.5,
                TextColor = BrandingManager.Display(),
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.End,
                Text = Convert.ToDecimal(_expensesViewModel.Expenses.VatAmount).FormatCurrencyCulture(),
                LineBreakMode = LineBreakMode.TailTruncation,
                IsEnabled = false
            };

            var vatStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { label, _vatTotalValue },
                Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 8, 0), Device.OnPlatform(10, 10, 0), Device.OnPlatform(8, 5, 0)),
                IsVisible = AccountSettingsHelper.ShouldShowVatFields()
            };

            return vatStackLayout;
        }

        private StackLayout GrossTotalStackLayout()
        {
            var label = new Label
            {
                WidthRequest = _deviceWidth*0.5,
                Text = Vernacular.Catalog.GetString("Total_Amount_Label"),
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.End
            };

            _grossTotalValue = new Label
            {
                WidthRequest = _deviceWidth*0.5,
                TextColor = BrandingManager.Display(),
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.End,
                Text = _expensesViewModel.Expenses.GrossTotal.FormatCurrencyCulture(),
                LineBreakMode = LineBreakMode.TailTruncation,
                IsEnabled = false
            };

            var grossStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    label,
                    _grossTotalValue
                },
                Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 8, 0), Device.OnPlatform(10, 10, 0), Device.OnPlatform(8, 5, 0))
            };


            return grossStackLayout;
        }
        #endregion

        #region IRPF_Percent

        private void BuildIRPFPercentLayout(StackLayout layout)
        {
            double entryTextWidthRequest = 0.3 * _deviceWidth;

            _irpfPercentEntry = InitializeEntryControl(string.Empty, entryTextWidthRequest);
            _irpfPercentEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _irpfPercentEntry.Keyboard = Keyboard.Numeric;
            _irpfPercentEntry.Focus();

            _irpfPercentValue = _expensesViewModel.Expenses.IrpfPercent.ToString("F", App.Culture).GetFormattedQuantity();
            _irpfPercentEntry.Text = _irpfPercentValue;
            _irpfPercentEntry.TextColor = BrandingManager.SpacerGrey(); 

            _irpfPercentEntry.Focused += irpfPercentEntry_Focused;
            _irpfPercentEntry.Unfocused += irpfPercentEntry_UnFocused;
            _irpfPercentEntry.TextChanged += irpfPercentEntry_TextChanged;

            _irpfPercentLabel = new Label
            {
                Text = Vernacular.Catalog.GetString("IRPFPercent_Label", "IRPF Percent Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize
            };

            var deliveryDateStackLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { _irpfPercentLabel, _irpfPercentEntry },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0))
            };

            layout.Children.Add(deliveryDateStackLayout);
        }

        private void irpfPercentEntry_Focused(object sender, FocusEventArgs e)
        {
            decimal assignedValue;
            bool result = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out assignedValue);
            if (result)
            {
                _irpfPercentValid = assignedValue > 0;
                _expensesViewModel.Expenses.IrpfPercent = assignedValue;
                ((Entry)sender).Text = _irpfPercentValid ? Convert.ToString(assignedValue) : string.Empty;
            }
            _deviceDetails.ShowKeyboard();
        }

        private void irpfPercentEntry_UnFocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(((Entry)sender).Text))
            {
                ((Entry)sender).Text = "0.00".GetFormattedQuantity();
            }
            else
            {
                decimal irpf;
                decimal.TryParse(((Entry)sender).Text, NumberStyles.Number, App.Culture, out irpf);
                ((Entry)sender).Text = irpf.ToString("F", App.Culture);
            }
        }

        private void irpfPercentEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(_irpfPercentEntry.Text))
            {
                _irpfPercentEntry.Text = string.Empty;
                _irpfPercentValid = false;
                _expensesViewModel.Expenses.IrpfPercent = 0;
            }
            else if (((Entry)sender).Text.IsLessThanOrEqualToTwoDigitAfterDecimal())
            {
                ((Entry)sender).Text = ((Entry)sender).Text.GetFormattedQuantity();
                decimal assignedValue;

                bool result = decimal.TryParse(((Entry)sender).Text, NumberStyles.Number, App.Culture, out assignedValue);

                if (!result)
                {
                    return;
                }

                var value = Convert.ToDouble(assignedValue);

                if (value <= 100.0)
                {
                    _irpfPercentValid = assignedValue > 0;
                    _expensesViewModel.Expenses.IrpfPercent = Convert.ToDecimal(value);
                }
                else
                {
                    ((Entry)sender).Text = e.OldTextValue;
                }
            }
            else
            {
                ((Entry)sender).Text = e.OldTextValue;
            }

            IsFormValid();
        }

        #endregion

        #region DeductionPercent

        private void  BuildDeductionPercentLayout(StackLayout layout)
        {
            double entryTextWidthRequest = Device.OnPlatform(0.2 * _deviceWidth, 0.3 * _deviceWidth ,0.3 * _deviceWidth);

            _deductionPercentEntry = InitializeEntryControl(string.Empty, entryTextWidthRequest);
            _deductionPercentEntry.HorizontalOptions = LayoutOptions.EndAndExpand;
            _deductionPercentEntry.Keyboard = Keyboard.Numeric;
            _deductionPercentEntry.Focus();

            //Since default value showing could be -1 so need to set to 100.
            if (IsNewExpense)
            {
                _expensesViewModel.Expenses.DeductionPercent = _expensesViewModel.Expenses.DeductionPercent == -1 ? 100 : _expensesViewModel.Expenses.DeductionPercent;
            }
            _deductionPercentValue = _expensesViewModel.Expenses.DeductionPercent.ToString("F", App.Culture).GetFormattedQuantity();
            _deductionPercentEntry.Text = _deductionPercentValue;
            _deductionPercentEntry.TextColor = BrandingManager.SpacerGrey();

            _deductionPercentEntry.Focused += deductionPercentEntry_Focused;
            _deductionPercentEntry.Unfocused += deductionPercentEntry_UnFocused;
            _deductionPercentEntry.TextChanged += deductionPercentEntry_TextChanged;

            _deductionPercentLabel = new Label
                                   {
                                       Text = Vernacular.Catalog.GetString("ExpenseCreateEdit_DeductionPercent_Label", "Deduction Percent Label"),
                                       HorizontalOptions = LayoutOptions.StartAndExpand,
                                       YAlign = TextAlignment.Center,
                                       FontSize = Xamarin.Forms.Font.SystemFontOfSize(18).FontSize,
                                       WidthRequest = 0.7 * _deviceWidth,
                                   };

            var deductionPercentStackLayout = new StackLayout
                                            {
                                                HeightRequest = Device.OnPlatform(40, 48 ,48),
                                                Orientation = StackOrientation.Horizontal,
                                                Children = { _deductionPercentLabel, _deductionPercentEntry },
                                                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0))
                                            };

            layout.Children.Add(deductionPercentStackLayout);
        }

        private void deductionPercentEntry_Focused(object sender, FocusEventArgs e)
        {
            decimal assignedValue;
            bool result = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture, out assignedValue);
            if (result)
            {
                _deductionPercentValid = assignedValue > 0;
                _expensesViewModel.Expenses.DeductionPercent = assignedValue;
                ((Entry)sender).Text = _deductionPercentValid ? Convert.ToString(assignedValue) : string.Empty;
            }
            _deviceDetails.ShowKeyboard();
        }

        private void deductionPercentEntry_UnFocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(((Entry)sender).Text))
            {
                ((Entry)sender).Text = "0.00".GetFormattedQuantity();
            }
            else
            {
                decimal deductionPercent;
                decimal.TryParse(((Entry)sender).Text, NumberStyles.Number, App.Culture, out deductionPercent);
                ((Entry)sender).Text = deductionPercent.ToString("F", App.Culture);
            }
        }

        private void deductionPercentEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(_deductionPercentEntry.Text))
            {
                _deductionPercentEntry.Text = string.Empty;
                _deductionPercentValid = false;
                _expensesViewModel.Expenses.DeductionPercent = 0;
            }
            else if (((Entry)sender).Text.IsLessThanOrEqualToTwoDigitAfterDecimal())
            {
                ((Entry)sender).Text = ((Entry)sender).Text.GetFormattedQuantity();
                decimal assignedValue;

                bool result = decimal.TryParse(((Entry)sender).Text, NumberStyles.Number, App.Culture, out assignedValue);

                if (!result)
                {
                    return;
                }

                var value = Convert.ToDouble(assignedValue);

                if (value <= 100.0)
                {
                    _deductionPercentValid = assignedValue > 0;
                    _expensesViewModel.Expenses.DeductionPercent = Convert.ToDecimal(value);
                }
                else
                {
                    ((Entry)sender).Text = e.OldTextValue;
                }
            }
            else
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
        #endregion
        #endregion

    }
}

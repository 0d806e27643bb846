namespace Sage.BelviVan.VelbeLix.View.Expenses
{
	using System;
	using System.Linq;
	using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
	using Sage.BelviVan.VelbeLix.BDL.Model;
	using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
	using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
	using Sage.BelviVan.VelbeLix.Controls;
	using Sage.BelviVan.VelbeLix.Helpers;
	using Sage.BelviVan.VelbeLix.Managers;
	using Sage.BelviVan.VelbeLix.Support.Common;
	using Sage.BelviVan.VelbeLix.Support.DependencyService;
	using Sage.BelviVan.VelbeLix.Support.Managers;
	using Sage.BelviVan.VelbeLix.Support.Services;
	using Sage.BelviVan.VelbeLix.Support.Services.Analytics;
	using Sage.BelviVan.VelbeLix.View.Contacts;
	using Sage.BelviVan.VelbeLix.View.Controls.TableCells;
	using Sage.BelviVan.VelbeLix.ViewModel;
	using Vernacular;
	using Xamarin.Forms;
	using Device = Xamarin.Forms.Device;

	public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
	{
		private static readonly decimal MaximumDeductionPercent = 100;

		private void AddReferenceLayoutES(StackLayout layout)
		{
			//// 3:Reference
			_referenceEntry = new AutoCapsEntry
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 0.9 * _width,
				Placeholder =
					Catalog.GetString("ExpenseCreateEdit_Optional_Reference_Placeholder")
			};
			_referenceEntry.SetBinding(Entry.TextProperty, "Expenses.Reference", BindingMode.TwoWay);

			var referenceLayout =
				new StackLayout
				{
					HeightRequest = Device.OnPlatform(40, 48, 48),
					Orientation = StackOrientation.Horizontal,
					Children = { _referenceEntry },
					Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0)),
				};

			layout.Children.Add(referenceLayout);
		}

		private async void ContactSelected(string contactId)
		{
			if (this.AcquireTapLock())
			{
				var contactdetailpage = new ContactDetail(int.Parse(contactId), ModelEntityEnum.Expenditures, true);
				contactdetailpage.SetContactRestoreDelegate(ContactRestoredDelegate);
				contactdetailpage.SetContactDeleteDelegate(ContactDeletedDelegate);
				await Navigation.PushAsync(contactdetailpage);
				this.ReleaseTapLock();
			}
		}

		private decimal TaxCalculate()
		{
			if (!_expensesViewModel.Expenses.ExpensesIncludesTax)
			{
				_expensesViewModel.Expenses.TaxAmount = _expensesViewModel.Expenses.Amount * (_expensesViewModel.Expenses.TaxRate.Percentage / 100);
			}
			else
			{
				_expensesViewModel.Expenses.TaxAmount = _expensesViewModel.Expenses.Amount - (_expensesViewModel.Expenses.Amount / (1 + _expensesViewModel.Expenses.TaxRate.Percentage / 100));
			}

			//// Amount is rounded to 2 decimal places
			_expensesViewModel.Expenses.TaxAmount = CultureUtilities.FormatCustomDecimals(_expensesViewModel.Expenses.TaxAmount, 2);
			return _expensesViewModel.Expenses.TaxAmount;
		}

		private decimal GetTaxAmount()
		{
			if (!this._expensesViewModel.Expenses.ExpensesIncludesTax)
			{
				this._expensesViewModel.Expenses.VatAmount = this._expensesViewModel.Expenses.Amount * (this._expensesViewModel.Expenses.TaxRate.Percentage / 100);
			}
			else
			{
				this._expensesViewModel.Expenses.VatAmount = this._expensesViewModel.Expenses.Amount - (this._expensesViewModel.Expenses.Amount / (1 + this._expensesViewModel.Expenses.TaxRate.Percentage / 100));
			}

			//// Amount is rounded to 2 decimal places
			this._expensesViewModel.Expenses.VatAmount = CultureUtilities.FormatCustomDecimals(Convert.ToDecimal(this._expensesViewModel.Expenses.VatAmount), 2);
			return Convert.ToDecimal(this._expensesViewModel.Expenses.VatAmount);
		}

		private decimal GetGrossTotal()
		{
			if (!this._expensesViewModel.Expenses.ExpensesIncludesTax)
			{
				this._expensesViewModel.Expenses.GrossTotal = this._expensesViewModel.Expenses.Amount + Convert.ToDecimal(this._expensesViewModel.Expenses.VatAmount);
			}
			else
			{
				this._expensesViewModel.Expenses.GrossTotal = this._expensesViewModel.Expenses.Amount;
			}

			//// Grosstotal is rounded to 2 decimal places
			this._expensesViewModel.Expenses.GrossTotal = CultureUtilities.FormatCustomDecimals(this._expensesViewModel.Expenses.GrossTotal, 2);
			return this._expensesViewModel.Expenses.GrossTotal;
		}

		private decimal GetTotal()
		{
			if (!this._expensesViewModel.Expenses.ExpensesIncludesTax)
			{
				this._expensesViewModel.Expenses.Total = this._expensesViewModel.Expenses.Amount;
			}
			else
			{
				this._expensesViewModel.Expenses.Total = this._expensesViewModel.Expenses.Amount - Convert.ToDecimal(this._expensesViewModel.Expenses.VatAmount);
			}

			//// Total is rounded to 2 decimal places
			this._expensesViewModel.Expenses.Total = CultureUtilities.FormatCustomDecimals(this._expensesViewModel.Expenses.Total, 2);
			return this._expensesViewModel.Expenses.Total;
		}

		private void InitializeMasterData()
		{
			_taxrate = TaxRateDataAccess.GetTaxRates();
			_expenseTypes = ExpenseTypeDataAccess.GetExpenseTypes();
			_expensemethods = ExpenseMethodDataAccess.GetExpenseMethods();
			_ledgerAccount = LedgerAccountDataAccess.GetLedgerAccountsForExpenditure();
			_bankAccounts = BankAccountDataAccess.GetBankAccounts();
			_paymentMethods = PaymentMethodDataAccess.GetPaymentMethodsForExpenditure();
		}

#if OTHER_APP_VERSION // OnDelete in View/Expenses/ExpensesCreateEdit.EventHandlers.cs is built in its place; GetDeleteConfirmation calls members that exist nowhere in the tree (GetDeleteAlertTitle, DeleteSelfAsync, _logger, _firstsyncEventsDelegate, DeletePendingTransactionMessage)
		private async void GetDeleteConfirmation(Expenditures expenses)
		{
			var result = await this
				.DisplayAlert(
					this._expensesViewModel.Expenses.GetDeleteAlertTitle(),
					this._expensesViewModel.Expenses.GetDeleteAlertMessage(),
					Catalog.GetString("DELETE"),
					Catalog.GetString("CancelButton"));

			if (result)
			{
				await this._expensesViewModel.Expenses.DeleteSelfAsync();
				this._logger.Log(@"Successfully deleted Expense.");

				var app = (App)App.Current;
				app._firstsyncEventsDelegate.LastDeleteEventTime = expenses.ModifiedAt;
				await this._expensesViewModel.DeletePendingTransactionMessage(Catalog.GetString("ExpenseDeleted_Message") + " " + _expensesViewModel.Expenses.Payee);
			}
		}
#endif

		private BankAccountTypeEnum GetbankAccountTypeEnum()
		{
			if (App.Instance.CultureSettings.UseUKPaymentMethod)
			{
				if (this._expensesViewModel.Expenses.PaymentMethod != null && this._expensesViewModel.Expenses.PaymentMethod.Name.ToLower().Contains(Catalog.GetString("expenses_createEdit_bankpayment")))
					return BankAccountTypeEnum.BankPayment;
				if (this._expensesViewModel.Expenses.PaymentMethod != null && this._expensesViewModel.Expenses.PaymentMethod.Name.ToLower().Contains(Catalog.GetString("expenses_createEdit_cashpayment")))
					return BankAccountTypeEnum.CashPayment;
				return BankAccountTypeEnum.CreditCardPayment;
			}

            if (_paymethod != null && _paymethod.Name.ToLower().Contains(Catalog.GetString("expenses_createEdit_bankpayment")))
                return BankAccountTypeEnum.BankPayment;
            if (_paymethod != null && _paymethod.Name.ToLower().Contains(Catalog.GetString("expenses_createEdit_cashpayment")))
                return BankAccountTypeEnum.CashPayment;
            return BankAccountTypeEnum.CreditCardPayment;
		}

		private void ContactUpdated(object senders, Contact args)
		{
			Contact = args;
			this._expensesViewModel.GetContacts();
			_isContactCreated = true;
			this.InitializeView();
		}

		private void CalculateTaxValues(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				if (App.Country == CountryEnum.DE)
				{
					_vatTotalValue.Text = CultureUtilities.FormatCurrencyCulture(GetTaxAmount());
					_grossTotalValue.Text = CultureUtilities.FormatCurrencyCulture(GetGrossTotal());
					_netTotalValue.Text = CultureUtilities.FormatCurrencyCulture(GetTotal());
				}
				else
				{
					_vatAmountEntry.Text = CultureUtilities.FormatCurrencyCulture(TaxCalculate());

					if (App.Country == CountryEnum.FR && _vatTotalValue != null)
					{
						_vatTotalValue.Text = CultureUtilities.FormatCurrencyCulture(GetTaxAmount());
					}
				}
			}
			else
			{
				if (App.Country == CountryEnum.DE)
				{
					_vatTotalValue.Text = CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(0));
					_grossTotalValue.Text = CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(0));
					_netTotalValue.Text = CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(0));
				}
				else
				{
					_vatAmountEntry.Text = CultureUtilities.FormatCurrencyCulture(Convert.ToDecimal(0));
				}
			}
		}

		protected BoxView SingleSeperator()
		{
			return new BoxView { Color = BrandingManager.LightGrey(), HeightRequest = 1 };
		}

		protected BoxView SpacedSeperator()
		{
			return new BoxView{ Color = BrandingManager.LightGrey(), HeightRequest = Device.OnPlatform(25, 30, 30) };
		}

		protected StackLayout ListSeparator()
		{
			var childSeparator = new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1, IsVisible = true };

			var separator = new StackLayout
			{
				IsVisible = true,
				Children = { childSeparator },
				Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(0, 20, 0), 0)
			};

			return separator;
		}

		protected StackLayout SectionSeparator()
		{
			var childSeparator = new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1 };
			var separator = new StackLayout { Children = { childSeparator } };

			return separator;
		}

		private async void InitializeView()
		{
            if ((ContactDataAccess.ContactListEvent == null))
		        ContactDataAccess.ContactListEvent += ContactUpdated;
		    if ((LedgerAccountDataAccess.ExpenseEditLedgerEventHandler == null))
		        LedgerAccountDataAccess.ExpenseEditLedgerEventHandler += ExpenseUpdatedLedger;
		    if (this._expensesViewModel.SyncCompletedCreateEditModelEvent == null)
                this._expensesViewModel.SyncCompletedCreateEditModelEvent += this.SyncCompletedEvent;
                  
			IsFormValid();
			MessagingCenter.Subscribe<ContactCellWithGrouping, string>(this, "ContactId", (sender, arg) =>
			{
#if OTHER_APP_VERSION // NavigateToContactDetail (View/Expenses/ExpensesCreateEdit.ValidationAndTotal.cs) calls classes that exist nowhere in the tree; ContactSelected above is built in its place
				this.NavigateToContactDetail(arg);
#else
				this.ContactSelected(arg);
#endif
			});
			if (this._isInitialLoad)
			{
				this._isInitialLoad = false;
				await this._expensesViewModel.SyncMasterData();
			}
		}

		private async void GetSaveConfirmation()
		{
			IsFormValid();
			_deviceDetails.HideKeyboard();
			if (_isformValid)
			{
				if (!HasInternet)
				{
					GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
				}
				else
				{
					if (_isSaving)
					{
						return;
					}
					_isSaving = true;

					//// Format dates to ISO8601 before api integration
					_expensesViewModel.Expenses.Date = CultureUtilities.FormatCurrentDate(_expensesViewModel.CreationDateTime.Date);

				    if (Contact != null)
				    {
				        if (string.IsNullOrWhiteSpace(_descEntry != null ? _descEntry.Text : null))
				        {
				            Contact = new Contact();
				        }
				    }

                    DependencyService.Get<IDeviceDetails>().showDialog();
					
					var response = await _expensesViewModel.Expenses.Save();
					if (response != null)
					{
						if (!(_expensesViewModel.Expenses.IsDirty))
						{
							AdEventLogger.LogAdEvent(Support.Services.Analytics.AdEvents.FirstExpensesEvent.Instance);
						}

						var expenses = (Expenditures)response;

						_expensesViewModel.Expenses = ExpenditureDataAccess.GetExpenditures(expenses.Id);

						if (_expensesSaveDelegate != null)
						{
						    _expensesSaveDelegate(expenses.Id);
                        }

						DependencyService.Get<IDeviceDetails>().HideDialog();
						await Navigation.PopModalAsync();
						
					}
					else
					{
						_isSaving = false;
						if (IsNewExpense)
						{
							string response1 = Catalog.GetString("ExpensesCreateFailure");
							await this.DisplayAlert(
							string.Empty,
							this._expensesViewModel.Expenses.GetAlertMessage(response1),
							Catalog.GetString("OKButton"));
							DependencyService.Get<IDeviceDetails>().HideDialog();
						}
						else
						{
							string response2 = Catalog.GetString("ExpensesUpdateFailure");
							await this.DisplayAlert(
							string.Empty,
							this._expensesViewModel.Expenses.GetAlertMessage(response2),
							Catalog.GetString("OKButton"));
							DependencyService.Get<IDeviceDetails>().HideDialog();
						}
					}
				}
			}
			else
			{
				GenericDialog(string.Empty, Catalog.GetString("Required_Multiple_Field_Error_Title"));
			}
		}

		private bool ContactPredicate(Contact contact)
		{
			return contact.Id == _contact.Id;
		}

		private async void ContactInsertDelegate(object sender, ItemTappedEventArgs args)
		{

			var contactcreateedit = new ContactCreateEdit(true, false);
			contactcreateedit.SetContactSaveDelegate(ContactSavedDelegate);
			await Navigation.PushAsync(contactcreateedit);
		}

		private async void ContactSavedDelegate(Contact contact)
		{
			await Navigation.PopAsync();
			ContactUpdatedDelegate(contact);
		}

		private bool GetExpenseMethodType(ExpenseMethods s)
		{
			return s.Name == _paymentMethodPicker.Items[_paymentMethodPicker.SelectedIndex];
		}

		private bool GetExpenseMethodTypeDelegate(ExpenseMethods s)
		{
			return s.Name == _paymentMethodPicker.Items[_paymentMethodPicker.SelectedIndex];
		}

		private bool GetExpenseMethodDelegate(PaymentMethods s)
		{
			return s.Name == _paymentMethodPicker.Items[_paymentMethodPicker.SelectedIndex];
		}
	}
}

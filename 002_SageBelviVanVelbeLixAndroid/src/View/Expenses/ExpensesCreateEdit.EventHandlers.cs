using System;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;

using Vernacular;

using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Sage.BelviVan.VelbeLix.View.Shared;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
	public partial class ExpensesCreateEdit : CreateEditPage, ITapLock
	{
		/// <summary>
		/// Open the contact page
		/// </summary>
		/// <param name="args"></param>
		protected async override void OnListItemTapped(ItemTappedEventArgs args)
		{
			_contact = (Contact) args.Item;

			if(_contact.Name == Catalog.GetString("Expenses_CreateEdit_CreateNewContact_Supplier") || _contact.Name == Catalog.GetString("Expenses_CreateEdit_CreateNewContact_Contact"))	    
			{

				_contactViewModel = new ContactViewModel
				{
					Contact = new Contact
					{
						FirstName = _descEntry.Text,
						MainAddress = new Address(),
						DeliveryAddress = new Address(),
						ContactType = new ContactTypes()
					},
					RootPage = ModelEntityEnum.Expenditures
				};

				if (App.Country == CountryEnum.US)
				{
					_contactViewModel.Contact.CompanyName = !string.IsNullOrEmpty(_descEntry.Text) ? _descEntry.Text : string.Empty;
				}
				else
				{
					_contactViewModel.Contact.Name = !string.IsNullOrEmpty(_descEntry.Text) ? _descEntry.Text : string.Empty;
				}

				var contactCreateEdit = new ContactCreateEdit(_contactViewModel);
				contactCreateEdit.SetContactSaveDelegate(ContactUpdatedDelegate);
				contactCreateEdit.SetContactCancelDelegate(ContactCancelDelegate);
				await Navigation.PushModalAsync(new NavigationPage(contactCreateEdit));
			}
			else
			{
			    try
			    {
			        await EntitiesSyncHelper.Sync(_contact);
			    }
			    catch (ObjectDeletedException)
			    {
			        GetContactRestoreAlertAndriod();
			        return;
			    }
			    catch (Exception)
			    {
			        return;
			    }

			    Contact = _contact;
				_descEntry.Text = Contact?.DisplayName;
			}
			
			_contactListView.IsVisible = false;
			_expensesViewModel.IsViewVisible = true;
			_addEditExpenseFormLayout.IsVisible = true;
		}

#if OTHER_APP_VERSION // GetContactRestoreAlertAndriod and OnDeleteClicked are built from their other copies, in View/Expenses/ExpensesCreateEdit.VatAndSupplier.cs
		/// <summary>
		/// Get restored contact alert
		/// </summary>
		public async void GetContactRestoreAlertAndriod()
		{

			_contactViewModel = new ContactViewModel()
			{
				Contact = _contact
			};

		    _contactViewModel.IsContactDeletedFromWeb = true;
			var restore = await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Contact_Message"), Catalog.GetString("Restore_Contact_Button"), Catalog.GetString("Delete_Contact_Button"));
			if (!restore)
			{
				OnDeleteClicked();
			}
			else
			{
				OnRestoreClicked();
			}
		}

		/// <summary>
		/// Delete click
		/// </summary>
		private async void OnDeleteClicked()
		{
		    _expensesViewModel.TotalContacts.Remove(_expensesViewModel.TotalContacts.SingleOrDefault(cs => cs.ContactID == _contact.ContactID));
		    _contactViewModel = new ContactViewModel() { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;
			var contactEditPage = new ContactCreateEdit(_contactViewModel);
			contactEditPage.SetContactSaveDelegate(ContactUpdatedDelegate);
			await Navigation.PushModalAsync(new NavigationPage(contactEditPage));
		}
#endif

		/// <summary>
		/// Confirm and delete the expense
        /// </summary>
        protected async override void OnDelete()
		{
            if (!HasInternet)
            {
                DependencyService.Get<IDeviceDetails>().HideDialog();
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
                return;
            }

			var deleteConfirmation = await DisplayAlert(Catalog.GetString("Expenses_DeleteConfirmationTitle_Alert_Message"),
			                                            Catalog.GetString("Expenses_DeleteConfirmation_Alert_Message"),
			                                            Catalog.GetString("DeleteItemButton"),
														Catalog.GetString("Cancel"));

			if(!deleteConfirmation)
			{
				return;
			}

            DependencyService.Get<IDeviceDetails>().showDialog();

            var expenses = _expensesViewModel.Expenses;
			
			try
			{
                await expenses.Delete();
			    // delete from local database
                ExpenditureDataAccess.DeleteExpenditures(Convert.ToInt32(expenses.Id));
				if (_expensesDeleteDelegate != null)
				{
					_expensesDeleteDelegate();
				}

			    DependencyService.Get<IDeviceDetails>().HideDialog();
			    await Navigation.PopModalAsync();
			}
			catch (Exception)
			{
			    DependencyService.Get<IDeviceDetails>().HideDialog();
				await DisplayAlert(Catalog.GetString("Expenses_DeleteFailureTitle_Alert_Message"), Catalog.GetString("ExpenseDeleteFailure"), Catalog.GetString("OKButton"));
			}
		}

		/// <summary>
		/// Hide keyboard for Android
		/// </summary>
		/// <param name="args"></param>
		protected async override void OnPageTapped(object sender, EventArgs args)
		{
			_deviceDetails.HideKeyboard();
			if (_expensescancelDelegate != null)
			{
				_expensescancelDelegate();
			}
			await Navigation.PopModalAsync();
		}

		/// <summary>
		/// Open the category list
		/// </summary>
		private async void OnCategoryTapped(object sender, EventArgs e)
		{
			if (this.AcquireTapLock())
			{
				var hasCategory = App.Country == CountryEnum.DE
					? _expensesViewModel.Expenses.Destination != null
					: _expensesViewModel.Expenses.LedgerAccountUs != null;

				var categoryList = hasCategory
					? new CategoryList(App.Country == CountryEnum.DE ? _expensesViewModel.Expenses.Destination.Id : _expensesViewModel.Expenses.LedgerAccountUs.Id)
					: new CategoryList();

				switch (App.Country)
				{
					case CountryEnum.US:
					case CountryEnum.DE:
					case CountryEnum.FR:
						categoryList.CategorySelectedEvent += CategoryList_CategorySelectedEvent;
						break;
					default:
						categoryList.CategorySelectedEvent += CategoryList_CategorySelectedEventES;
						break;
				}

				await Navigation.PushAsync(categoryList);
				this.ReleaseTapLock();
			}
		}

		/// <summary>
		/// Gets payment method as per app
		/// Updates bank account(s) accordingly.
		/// </summary>
#if OTHER_APP_VERSION // first-commit name; UpdateBankAccountLayout is built from this copy, under the name its callers use (its copy in View/Expenses/ExpensesCreateEdit.ExpenseTypeAndPaymentMethod.cs stays out)
		private async Task SetPaymentMethod()
#else
		private async Task UpdateBankAccountLayout()
#endif
		{
			_expensesViewModel.Expenses.PaymentMethod = _expensemethods.FirstOrDefault(m => m.Name == _paymentMethodPicker.Items.ElementAtOrDefault(_paymentMethodPicker.SelectedIndex));
			if (App.Instance.CultureSettings.UseUKPaymentMethod)
			{
				_expensesViewModel.Expenses.PaymentMethod = _expensemethods.FirstOrDefault(m => m.Name == _paymentMethodPicker.Items.ElementAtOrDefault(_paymentMethodPicker.SelectedIndex));
				_bankAccounts = BankAccountDataAccess.GetBankAccounts(GetbankAccountTypeEnum());
				UpdateBankAccountsAsPerEnum(_bankAccounts);
			}
			else
			{
				_paymethod = _paymentMethods.FirstOrDefault(GetExpenseMethodDelegate);
				_expensesViewModel.Expenses.PaymentMethodUs = _paymethod;
				switch (App.Country)
				{
					case CountryEnum.ES:
					case CountryEnum.FR:
						_bankAccounts = BankAccountDataAccess.GetBankAccounts();
						break;
					default:
						_bankAccounts = BankAccountDataAccess.GetBankAccounts(GetbankAccountTypeEnum());
						UpdateBankAccountsAsPerEnum(_bankAccounts);
						break;
				}
			}

			IsFormValid();

			if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.AccountsExtraUser && _bankAccounts.Count > 0)
			{
				_bankAccount.IsVisible = true;
				_bankSeparator.IsVisible = true;
				_bankSeparator.BackgroundColor = BrandingManager.VeryLightGrey();
			}
			else if (_bankAccounts.Count == 0)
			{
				var message = Catalog.GetString("setupbankaccount");
				await DisplayAlert(string.Empty, message, Catalog.GetString("OKButton"));
				_bankAccount.IsVisible = false;
				_bankSeparator.IsVisible = false;
				_paymentMethodPicker.SelectedIndex = -1;
			}
			else if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanInvoicing || AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanStandard)
			{
				_bankAccount.IsVisible = true;
				_bankSeparator.IsVisible = true;
				_bankSeparator.BackgroundColor = BrandingManager.VeryLightGrey();
			}
			else
			{
				_bankAccount.IsVisible = false;
				_bankSeparator.IsVisible = false;
			}
		}

#if OTHER_APP_VERSION // first-commit name; PaymentMethodSelectedIndexChangedEvent is built from this copy, under the name its callers use (its copy in View/Expenses/ExpensesCreateEdit.ExpenseTypeAndPaymentMethod.cs stays out)
        private async void UpdateBankAccountSelection(Picker paymentmethodPicker)
#else
        private async void PaymentMethodSelectedIndexChangedEvent(object sender, EventArgs e)
#endif
        {
            // Update the bank account layout once a payment method is selected
            if (_paymentMethodPicker.SelectedIndex == -1)
            {
                return;
            }

            await UpdateBankAccountLayout();
        }

		/// <summary>
		/// Open the contacts list
		/// </summary>
		private async void OnContactTapped(object sender, EventArgs e)
		{
			if (this.AcquireTapLock())
			{
				var contactType = App.Instance.CultureSettings.UseSupplierContact ? 2 : 3;
				var contactsList = new ContactsList(contactType, false, true);
#if OTHER_APP_VERSION // GetCreatedContact (View/Expenses/ExpensesCreateEdit.ValidationAndTotal.cs) calls classes that exist nowhere in the tree; ContactSavedDelegate in View/Expenses/ExpensesCreateEdit.TaxCalculationAndSave.cs is built
				contactsList.SetContactSaveDelegate(GetCreatedContact);
#else
				contactsList.SetContactSaveDelegate(ContactSavedDelegate);
#endif
				contactsList.ContactSelected += (s, selected) =>
				{
					Contact = (Contact)selected;
					_isContactCreated = true;
					_descEntry.Text = Contact?.DisplayName;
				};
				await Navigation.PushAsync(contactsList);
				this.ReleaseTapLock();
			}
		}
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Vernacular;
using Xamarin.Forms;
using ContactViewModel = Sage.BelviVan.VelbeLix.ViewModel.ContactViewModel;
using Image = Xamarin.Forms.Image;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;
using ListView = Xamarin.Forms.ListView;
using DataTemplate = Xamarin.Forms.DataTemplate;
using Label = Xamarin.Forms.Label;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
    {
        private StackLayout GetCorrectionReason()
        {
            var description = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = Catalog.GetString("SalesInvoice_CreateEdit_CorrectionReason_Label", "Correction Reason Label"),
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                WidthRequest = 0.6 * _width,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                HeightRequest = 34
            };

            _correctionReasonLabel = new Label
            {
                WidthRequest = _width * 0.4,
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.End,
                HeightRequest = 34,
                Text = Catalog.GetString("RequiredPlaceholder")
            };
            if (_viewModel.SalesInvoice.CorrectionReason != null && !String.IsNullOrEmpty(_viewModel.SalesInvoice.CorrectionReason.Name))
                _correctionReasonLabel.Text = _viewModel.SalesInvoice.CorrectionReason.Name;

            var iconString = Xamarin.Forms.Device.OnPlatform<string>(Catalog.GetString("Detail_Expense_ContactIcon_IOS"), Catalog.GetString("Detail_Expense_ContactIcon_Andr"), Catalog.GetString("Detail_Expense_ContactIcon_Win"));

            var contactListImage = new Xamarin.Forms.Image
            {
                Source = iconString,
                VerticalOptions = LayoutOptions.Center,
            };

            var labelLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { _correctionReasonLabel, contactListImage }
            };


            TapGestureRecognizer labelTap = new TapGestureRecognizer();
#if OTHER_APP_VERSION // CorrectionReasonTapped(object, EventArgs), this file's copy below, stays out; CorrectionReasonTapped() in View/SalesInvoices/SalesInvoiceCreateEdit.SaveAndValidation.cs is built in its place
            labelTap.Tapped += CorrectionReasonTapped;
#else
            labelTap.Tapped += (sender, e) => CorrectionReasonTapped();
#endif

            var correctionReasonLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { description, labelLayout },
                    Padding = new Thickness(Device.OnPlatform(10, 10, 10), 0, 10, 0)
                };

            correctionReasonLayout.GestureRecognizers.Add(labelTap);
            if (!_isEdit)
            {
                correctionReasonLayout.SetBinding(IsVisibleProperty, "IsCorrectiveInvoice");
            }
            else
            {
                correctionReasonLayout.IsVisible = false;
            }

            return correctionReasonLayout;
        }

#if OTHER_APP_VERSION // CorrectionReasonTapped is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.SaveAndValidation.cs
        private async void CorrectionReasonTapped(object sender, EventArgs e)
        {
            var correctionReasons = CorrectionReasonDataAccess.GetCorrectionReasonsWithFilterChange();
            var correctionReasonViewModel = new CorrectionReasonViewModel { ListCorrectionReasons = correctionReasons, PageVariation = CreatePageVariation.CorrectionReasonList, RetrunAction = CorrectionReasonSelected };

            var search = new SearchView(correctionReasonViewModel, _width);
            await Navigation.PushCompatAsync(search, true);
        }
#endif

        void CorrectionReasonSelected(object sender, ItemTappedEventArgs args)
        {
            var selectedCorrectionReason = (CorrectionReason) args.Item;
            _viewModel.SalesInvoice.CorrectionReason = selectedCorrectionReason;
            _correctionReasonLabel.Text = selectedCorrectionReason.Name;
        }

        private StackLayout GetCorrectiveInvoiceReason()
        {
            var description = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = Catalog.GetString("SalesInvoice_CreateEdit_CorrectiveReason_Label", "Corrective Reason: Label"),
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };

            var correctiveInvoiceValue = new Label
            {
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = BrandingManager.TextDarkGrey(),
                YAlign = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = _viewModel.SalesInvoice.CorrectionReason != null? _viewModel.SalesInvoice.CorrectionReason.Name : string.Empty
            };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { description, correctiveInvoiceValue },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), Device.OnPlatform(10, 0, 0), 10, 0),
                IsVisible = _countryCode == CountryEnum.ES && _isEdit && _viewModel.IsCorrectiveInvoice,
                BackgroundColor = BrandingManager.SectionBackGround()
            };
            return layout;
        }

        //Used to calculate and display each total
        private void CalculateTotals()
        {
            _viewModel.SalesInvoice.Recalculate();

            switch (_countryCode)
            {
                case CountryEnum.CA:
                    if (_viewModel.SalesInvoice.TaxAmount1 != null)
                        _entryTaxAmount1.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TaxAmount1.Value);
                    if (_viewModel.SalesInvoice.TaxAmount2 != null)
                        _entryTaxAmount2.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TaxAmount2.Value);
                    break;
                case CountryEnum.ES:
                    _entryVat.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalTax);
                    _irpfValue.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.IRPFAmount);
                    _surchargeValue.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.EquivalenceSurchargeAmount);
                    break;
                case CountryEnum.US:
                case CountryEnum.FR:
                    _entryTotalDiscount.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalDiscount);
                    _entryVat.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalTax);
                    break;
                default:
                    _entryVat.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalTax);
                    break;
            }

            _entrySubTotal.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet);
            _entryTotal.Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total);
        }

        private void IsValid()
        {
        }

#if OTHER_APP_VERSION // OnSaveClick is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs; IsDataValid and IsDataValidSpecificToLocale from theirs, in View/SalesInvoices/SalesInvoiceCreateEdit.SaveAndValidation.cs; SaveSalesInvoice calls classes that exist nowhere in the tree (IListDetails, ListDetails, InsightsHelper, ToastIOS.Toast)
        private async Task OnSaveClick()
        {
            var isDataValid = await IsDataValid();
            if (isDataValid)
                SaveSalesInvoice();

        }

        private async Task<bool> IsDataValid()
        {
            if (!_customerIsValid)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(Catalog.GetString("SalesInvoice_CreateEdit_CustomerEmptyHeader"), Catalog.GetString("SalesInvoice_CreateEdit_CustomerError_Text"), "OK");
                });
                return false;
            }

            if (_viewModel.SalesInvoice.InvoiceDate == null)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(Catalog.GetString("SalesInvoice_CreateEdit_EmptyHeader"), Catalog.GetString("SalesInvoice_CreateEdit_InvoiceDateError_Text"), "OK");
                });
                return false;
            }

            if (_viewModel.SalesInvoice.InvoiceNumber != null)
            {
                bool isInvoiceNumberExists = await TransactionsDataAccess.IsInvoiceNumberExists(_viewModel.SalesInvoice.InvoiceNumber, _viewModel.SalesInvoice.Id, DocumentType.SalesInvoice);

                if (isInvoiceNumberExists)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await
                        DisplayAlert(Catalog.GetString("SalesInvoice_CreateEdit_InvoiceNumberEmptyHeader"),Catalog.GetString("SalesInvoice_CreateEdit_DuplicateInvoiceNumberError_Text"), "OK");
                    });
                    return false;
                }
            }

            if (_countryCode == CountryEnum.ES)
            {
                return await IsDataValidSpecificToLocale();
            }

            return true;
        }

        //Locale specific validations
        private async Task<bool> IsDataValidSpecificToLocale()
        {
            return CanUserCreateInvoice();
        }

        //Save the sales invoice
        private async Task SaveSalesInvoice()
        {
            IListDetails list = new ListDetails();

            list = _viewModel.CreateAttachmentListDetails();
            _viewModel.ListDetails = list;
            _viewModel.SalesInvoice.ShowAs = null;

            var timeout = 0;
            if (list.HasAttachments)
            {
                timeout = Application.IosMaxNetworkOperationTimeout;
            }

            var response = await _viewModel.CreateSalesInvoice(timeout);
            if (response.Status != MessageType.Error)
            {
                var salesInvoice = response.Responses.FirstOrDefault();
                _viewModel.SalesInvoice.Id = salesInvoice.ID;
                InsightsHelper.Track(InsightTrackKey.Created, salesInvoice, list);
                MessagingCenter.Send(this, MessageKeys.SaveSalesInvoice.ToString(), _viewModel.SalesInvoice);
            }
            else
            {
                Toast.MakeText(Catalog.GetString("Sales_Invoice_Create_Errror_Description"), ToastLength.Long).Show();
            }

            Navigation.RemovePage(this);
        }
#endif

        private ListView GetList()
        {
            ListView list = new CustomListView();

#if OTHER_APP_VERSION // ItemTapped, below, stays out (it calls CreateNewContact and NavigateToContactDetail, which call classes and members that exist nowhere in the tree); OnItemSelected in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs is built in its place
            list.ItemTapped += (sender, e) => ItemTapped(e);
#else
            list.ItemTapped += OnItemSelected;
#endif
            list.SetBinding(ListView.ItemsSourceProperty, "LstContacts");
            list.HasUnevenRows = true;

            DataTemplate template = new DataTemplate(typeof(BelviVan.VelbeLix.View.Controls.TableCells.ContactCellWithGrouping));
            list.ItemTemplate = template;

            return list;
        }

#if OTHER_APP_VERSION // NavigateToContactDetail calls members that exist nowhere in the tree (ContactDataAccess.CheckContactIfValid, PushCompatAsync); ShowContactDetail in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs is built in its place
        private async void NavigateToContactDetail(string contactId)
        {
            var contactServiceObject = await ContactDataAccess.CheckContactIfValid(contactId);
            if (contactServiceObject != null)
            {
                Contact currentContact = contactServiceObject.Responses.FirstOrDefault();
                ContactViewModel contactViewModel = new ContactViewModel()
                {
                    Contact = currentContact,
                    IsContactFromRecent = false,
                    PageVariation = CreatePageVariation.ContactDetailsPage
                };
                var detail = new ContactDetail(contactViewModel);
                detail.SetContactDeletedDelegate(ContactDeletedDelegate);
                detail.SetContactRestoredDelegate(ContactRestoredDelegate);
                detail.SetContactUpdatedDelegate(ContactUpdatedDelegate);

                await Navigation.PushCompatAsync(detail, true);
            }
        }
#endif

        private void ContactDeletedDelegate(Contact contact)
        {
            _contactViewModel = new ContactViewModel { Contact = contact };
            UpdateContactListOnDelete(contact.Id);
        }

        private void ContactRestoredDelegate(int oldContactId, int newContactId)
        {
            _viewModel.TotalContacts.Remove(_viewModel.TotalContacts.SingleOrDefault(r => r.Id == oldContactId));
            UpdateContactList(newContactId);
        }

#if OTHER_APP_VERSION // ItemTapped: OnItemSelected in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs is built in its place; CreateNewContact calls a class and a member that exist nowhere in the tree (MvxContactViewType, IsContactRecordExists), and NavigateToContacts there is built in its place; ValidateRequiredAddressFields and IsContactAddressUpdated are built from their other copies, in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs
        private async void ItemTapped(ItemTappedEventArgs args)
        {
            if (args != null)
            {
                if (args.Item == null) return;

                var contactObject = args.Item as Contact;

                if (contactObject != null)
                {
                    if (contactObject.IsNewContact)
                        await CreateNewContact();
                    else if (contactObject.IsContact)
                        NavigateToContactDetail(contactObject.Id.ToString());
                    else
                    {
                        if (ReachabilityHelper.IsReachable())
                        {
                            OnPrepareForViewClick(contactObject);
                            _contact = contactObject;
                            IsContactAddressUpdated();
                            contactObject.InvoiceContactIcon = GetContactIcon();
                            if (_countryCode == CountryEnum.ES)
                                SetContactEquivalenceSurcharge();
                        }
                        else
                        {
                            OnPrepareForViewClick(contactObject);

                            InitalizeView();
                            if (_distanceFromForm >= 0)
                            {
                                Scroller.ScrollToAsync(Header, ScrollToPosition.Start, false);
                            }
                            IsValid();

                        }
                        _contactName.Text = !string.IsNullOrEmpty(contactObject.Name) ? contactObject.Name : contactObject.CompanyName;
                    }
                }
            }
        }

        //Method to process the view for NEW contact creation
        private async Task CreateNewContact()
        {

            bool isContactCreate = await IsContactRecordExists(ContactRecordType.Customer);
            if (isContactCreate)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    Navigation.RemovePage(this);
                    await Task.Delay(500);

                    MessagingCenter.Send(this, MessageKeys.NavigateToContact.ToString(), MvxContactViewType.CreateNewCustomerCreatedFromCommand);
                });
            }
        }

        //Method to validate the required address fields
        private async Task<bool> ValidateRequiredAddressFields()
        {
            countriesList = Support.Managers.CountryUtilities.CountriesList();
            var fieldValidator = await FieldValidator.Init();

            if (ReachabilityHelper.IsReachable())
            {
                switch (fieldValidator.Country.ValidationType)
                {
                    case FieldValidationType.None:
                        break;
                    case FieldValidationType.FreeText:
                        break;
                    case FieldValidationType.Validate:
                        if (_viewModel.SalesInvoice.Contact != null && _viewModel.SalesInvoice.Contact.MainAddress != null)
                        {
                            if (string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.MainAddress.CountryName))
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await DisplayAlert(Catalog.GetString("Contacts_CreateEdit_Country_Mandatory_Missing_Header"), Catalog.GetString("Contacts_CreateEdit_Country_Mandatory_Missing"), "OK");
                                });
                                return false;
                            }

                            var contactCountryName = _viewModel.SalesInvoice.Contact.MainAddress.CountryName.ToLowerInvariant();
                            var selectedCountry = countriesList.FirstOrDefault(x => x.Fullname.ToLowerInvariant() == contactCountryName || x.Shortname.ToLowerInvariant() == contactCountryName);
                            if (selectedCountry != null)
                            {
                                _countryCode = (CountryEnum) selectedCountry.CountryCode;

                                var response = await ApplicationDataAccess.GetCountrySchema((int) selectedCountry.CountryCode);

                                if (response != null && response.ResultCode == Constants.ResultOk)
                                {
                                    var requiredIsMissing = Support.Managers.ContactUtilities.AddressRequiredFieldsIsFilled(_viewModel.SalesInvoice.Contact, response);
                                    if (!string.IsNullOrEmpty(requiredIsMissing))
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await DisplayAlert(Catalog.GetString("Contact_Missing_Fields"), requiredIsMissing, "OK");
                                        });
                                        return false;
                                    }

                                    var response2 = await CommonDataAccess.PostAddressSchema(_viewModel.SalesInvoice.Contact.MainAddress, (int) selectedCountry.CountryCode);

                                    if (response.ResultCode == Constants.ResultOk)
                                    {
                                        var errors = Support.Managers.ContactUtilities.AddressPostAuditIsFilled(response2);
                                        if (errors.Count > 0)
                                        {
                                            var combinedErrors = "";
                                            foreach (var e in errors)
                                            {
                                                if (!String.IsNullOrWhiteSpace(e.Value.Detail))
                                                {
                                                    if (combinedErrors.Length > 0)
                                                        combinedErrors += " / ";
                                                    combinedErrors = combinedErrors + e.Value.Field + ":" + e.Value.Detail;
                                                }
                                            }   
                                            _viewModel.SalesInvoice.Contact.MainAddress.IsPostalCodeInvalid = errors.ContainsKey(Constants.PostalCodeGuid);
                                            _viewModel.SalesInvoice.Contact.MainAddress.IsCityinValid = errors.ContainsKey(Constants.CityGuid);
                                            _viewModel.SalesInvoice.Contact.MainAddress.IsRegionInValid = errors.ContainsKey(Constants.RegionGuid);

                                            Device.BeginInvokeOnMainThread(async () =>
                                            {
                                                await DisplayAlert(Catalog.GetString("Contact_Missing_Fields"), combinedErrors, "OK");
                                            });
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        if (_viewModel.SalesInvoice.Contact != null && _viewModel.SalesInvoice.Contact.DeliveryAddress != null)
                        {
                            var response = await ApplicationDataAccess.GetCountrySchema((int)_viewModel.SalesInvoice.Contact.DeliveryAddress.CountryId);

                            if (response != null && response.ResultCode == Constants.ResultOk)
                            {
                                var requiredIsMissing = Support.Managers.ContactUtilities.AddressRequiredFieldsIsFilled(_viewModel.SalesInvoice.Contact, response, true);
                                if (!string.IsNullOrEmpty(requiredIsMissing))
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await DisplayAlert(Catalog.GetString("Contact_Missing_Fields"), requiredIsMissing, "OK");
                                    });
                                    return false;
                                }

                                var response2 = await CommonDataAccess.PostAddressSchema(_viewModel.SalesInvoice.Contact.DeliveryAddress, (int)_viewModel.SalesInvoice.Contact.DeliveryAddress.CountryId);

                                if (response.ResultCode == Constants.ResultOk)
                                {
                                    var errors = Support.Managers.ContactUtilities.AddressPostAuditIsFilled(response2);
                                    if (errors.Count > 0)
                                    {
                                        var combinedErrors = "";
                                        foreach (var e in errors)
                                        {
                                            if (!String.IsNullOrWhiteSpace(e.Value.Detail))
                                            {
                                                if (combinedErrors.Length > 0)
                                                    combinedErrors += " / ";
                                                combinedErrors = combinedErrors + e.Value.Field + ":" + e.Value.Detail;
                                            }
                                        }
                                        _viewModel.SalesInvoice.Contact.DeliveryAddress.IsPostalCodeInvalid = errors.ContainsKey(Constants.PostalCodeGuid);
                                        _viewModel.SalesInvoice.Contact.DeliveryAddress.IsCityinValid = errors.ContainsKey(Constants.CityGuid);
                                        _viewModel.SalesInvoice.Contact.DeliveryAddress.IsRegionInValid = errors.ContainsKey(Constants.RegionGuid);

                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await
                                                DisplayAlert(Catalog.GetString("Contact_Missing_Fields"),
                                                             combinedErrors,
                                                             "OK");
                                        });
                                        return false;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        //Method to check for addresses being updated
        private async Task<bool> IsContactAddressUpdated()
        {
            var updatedContact = await ContactDataAccess.IsContactAddressUpdated(_viewModel.SalesInvoice.Contact);
            if (updatedContact != null && updatedContact.DateLastModified != null)
            {
                if (_viewModel.SalesInvoice.Contact.DateLastModified < updatedContact.DateLastModified)
                {
                    ContactViewModel contactViewModel = new ContactViewModel()
                    {
                        Contact = updatedContact
                    };
                    ContactDetault contactDetail = new ContactDetault(contactViewModel) { LocalContact = _viewModel.SalesInvoice.Contact };
                    await Navigation.PushCompatModalAsync(contactDetail.CreateContactsDetailsEditPage(), true);
                }
            }
            return true;
        }
#endif

        private async void GetContactRestoreAlertIOS()
        {
            _contactViewModel = new ContactViewModel { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;
            var message = Catalog.GetString("Deleted_Contact_Message");

            await DisplayAlert(Catalog.GetString("Deleted_Contact_Message_Title"), message, Catalog.GetString("Delete_Or_Restore_Contact_Button"));
        }

#if OTHER_APP_VERSION // GetContactRestoreAlertAndriod is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs
        private void GetContactRestoreAlertAndriod()
        {
            _contactViewModel = new ContactViewModel { Contact = _contact };
            _contactViewModel.IsContactDeletedFromWeb = true;
            AlertConfig alertConfig = new AlertConfig
            {
                Message = Catalog.GetString("Deleted_Contact_Message"),
                OkText = Catalog.GetString("Delete_Contact_Button"),
                CancelText = Catalog.GetString("Restore_Contact_Button"),
                OnOk = OnDeleteClicked,
                OnCancel = OnRestoreClicked
            };
            var dialog = Xamarin.Forms.DependencyService.Get<IUserDialogServices>();
            dialog.Alert(alertConfig, null);
        }
#endif

        private void OnDeleteClicked()
        {
            ContactDataAccess.DeleteContact(_contact.Id);
            _contactViewModel.IsContactDeletedFromWeb = false;
            UpdateContactListOnDelete(_contact.Id);
        }

        private void UpdateContactListOnDelete(int contactId)
        {
            _viewModel.TotalContacts.Remove(_viewModel.TotalContacts.SingleOrDefault(r => r.Id == contactId));

            if (!String.IsNullOrEmpty(_contactName.Text))
            {
                RefreshContactList(_contactName.Text);
            }
        }

#if OTHER_APP_VERSION // OnRestoreClicked is built from its other copy, in View/SalesInvoices/SalesInvoiceCreateEdit.ContactCheckAndSave.cs
        private async void OnRestoreClicked()
        {
            ISmartClient _smartClient;
            var timeout = 0;
            if (!ReachabilityHelper.IsReachable())
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(Catalog.GetString("Contact_CreateEdit_Offline_Header"), Catalog.GetString("Contact_CreateEdit_Offline_Message"), "OK");
                });
                return;
            }
            IApplicationResourcesProvider provider = Xamarin.Forms.DependencyService.Get<IApplicationResourcesProvider>(DependencyFetchTarget.NewInstancePerDependency);
            _smartClient = provider.GetSmartClient();

            if (Application.ActiveProfile.Country == CountryEnum.ES)
            {
                timeout = Application.RetrieveDebitCardNumberTimeOut;
            }

            _smartClient.RetrieveCompanyDataCompleted += OnRetriveCompanyDataCompleted;

            _smartClient.RetrieveCompanyData(timeout);
        }
#endif

        private void GetSelectedContact(Contact contact)
        {
            _contactName.Text = !string.IsNullOrEmpty(contact.Name) ? contact.Name : contact.CompanyName;
            SetContact(contact);
            InitalizeView();
        }

        private void ContactCancelDelegate()
        {
            if (_viewModel.TotalContacts.All(x => x.Name != _contactName.Text && x.CompanyName != _contactName.Text))
                _contactName.Text = string.Empty;
        }

        private void ContactUpdatedDelegate(Contact contactObject)
        {
            UpdateContactList(contactObject.Id);
        }

        private void UpdateContactList(int contactId)
        {
            _isContactCreated = true;
            _viewModel.SalesInvoice.Contact = _viewModel.GetContact(contactId);
            _viewModel.SalesInvoice.Contact.IsIconVisible = true;

            if (_viewModel.TotalContacts == null)
                _viewModel.TotalContacts = new List<Contact>();

            if (_viewModel.TotalContacts.All(x => x.Id != contactId))
                _viewModel.TotalContacts.Add(_viewModel.SalesInvoice.Contact);

            if (_viewModel.SalesInvoice.Contact.MainAddress != null)
            {
                SetMainAddress();
            }

            if (_viewModel.SalesInvoice.Contact.DeliveryAddress != null)
            {
                SetDeliveryAddress();
            }

            _customerIsValid = true;
            InitalizeView();
            IsValid();
        }

        private void SetContactEquivalenceSurcharge()
        {
            var isEquivalenceChecked = _viewModel.SalesInvoice.Contact != null && _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge != null
                && _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.Value;

            foreach (var lineItem in _viewModel.SalesInvoice.LineItems.Where(x => !x.IsDeleted))
            {
                lineItem.IsSurchargeBilled = isEquivalenceChecked;
                lineItem.CalculateTax();
            }

            CalculateTotals();
        }

        private bool CanUserCreateInvoice()
        {
            switch (_countryCode)
            {
                case CountryEnum.GB:
                    CurrentVatScheme schemeDetail = VatSchemeDataAccess.GetCurrentVatScheme();
                    var profile = BusinessProfileDataAccess.GetBusinessProfile(schemeDetail.CurrentVatSchemeId);
                    FinancialSettings financialSettings = FinancialSettingsDataAccess.GetFinancialSettings();

                    var canCreate = ((financialSettings.VatRegistered == Catalog.GetString("Yes")) ?
                                    (!String.IsNullOrEmpty(profile.Name) && !String.IsNullOrEmpty(financialSettings.TaxNumber)) :
                                    !String.IsNullOrEmpty(profile.Name));
                    return canCreate;
                case CountryEnum.ES:
                    var business = BusinessDataAccess.GetBusiness();
                    var canUserCreate = business.VatNumber != null && !string.IsNullOrEmpty(business.VatNumber.Identifier);
                    return canUserCreate;
            }
            return true;
        }

        private void CalculateLineItemTax()
        {
            if (_viewModel.SalesInvoice.TaxProfile != null && _viewModel.SalesInvoice.TaxProfile.Id > 0)
            {
                TaxCodes taxCode = TaxCodeDataAccess.GetTaxCodesByTaxProfileId(_viewModel.SalesInvoice.TaxProfile.Id);
                foreach (LineItem lineItem in _viewModel.SalesInvoice.LineItems.Where(x => !x.IsDeleted))
                {
                    lineItem.SalesTax = taxCode;
                    lineItem.SelectedTaxCode = taxCode.ProfileTaxCodes.FirstOrDefault();
                    lineItem.TaxCodeId = lineItem.SelectedTaxCode != null
                        ? lineItem.SelectedTaxCode.TaxCodeId
                        : lineItem.TaxCodeId;
                    lineItem.FederalTaxPercentage = (lineItem.SelectedTaxCode != null && lineItem.SelectedTaxCode.TaxCodeDetails != null && lineItem.SelectedTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsFederal) != null)
                                    ? lineItem.SelectedTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsFederal).Percentage : 0;
                    lineItem.ProvincialTaxPercentage = (lineItem.SelectedTaxCode != null && lineItem.SelectedTaxCode.TaxCodeDetails != null && lineItem.SelectedTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsProvincial) != null)
                                    ? lineItem.SelectedTaxCode.TaxCodeDetails.FirstOrDefault(x => x.IsProvincial).Percentage : 0;
                    lineItem.CalculateTax();
                }
            }
        }

        public void SetSalesInvoiceSaveDelegate(SalesInvoiceSaved salesInvoiceSaved)
        {
            _salesInvoiceSaved = salesInvoiceSaved;
        }
    }
}

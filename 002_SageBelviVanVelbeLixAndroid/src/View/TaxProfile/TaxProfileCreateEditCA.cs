using System;

using Xamarin.Forms;

using Sage.BelviVan.VelbeLix.Support.DependencyService;
using System.Linq;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.View.TaxProfile
{
    public class TaxProfileCreateEditCA : CreateEditPage, ITapLock
    {
        public delegate void TaxProfileCaSaveDelegate(int id);
        public delegate void TaxProfileDeleted();
        public TapLock TapLock { get; set; }
        private TaxProfileViewModel _taxProfileViewModel = new TaxProfileViewModel();


        private bool _isCreate;
        private double _deviceWidth;
        private IDeviceDetails _deviceDetails;
        private Switch _taxAmount2UserSwitch;
        private StackLayout _taxAmount2EntryFinalLayout;
        private StackLayout _taxAmount2FinalLayout;
        private TaxProfileCaSaveDelegate _taxProfileCaSaveDelegate;
        private TaxProfileDeleted _taxProfileDeleted;

        public TaxProfileCreateEditCA(TaxProfileViewModel taxProfileViewModel)
        {
            _isCreate = false;
            Title = Vernacular.Catalog.GetString("TaxProfile_EditTaxProfile_Title");
            _taxProfileViewModel = taxProfileViewModel;
            _taxProfileViewModel.TaxProfile = TaxProfileDataAccess.GetTaxProfiles(_taxProfileViewModel.TaxProfile.Id);
            _apiObject = _taxProfileViewModel.TaxProfile;
            _deviceDetails = DependencyService.Get<IDeviceDetails>();
            BindingContext = _taxProfileViewModel;
            AddToolBarItems();
            InitalizeView();
            SyncData();
        }

        async void GetDeleteConfirmation(TaxProfiles taxProfiles)
        {
            bool delete = await DisplayAlert(Vernacular.Catalog.GetString("TaxProfile_DeleteTaxProfile_Label"), string.Format("{0}", Vernacular.Catalog.GetString("TaxProfile_DeleteConfirmation_Alert_Message")), Vernacular.Catalog.GetString("DeleteItemButton"), Vernacular.Catalog.GetString("Cancel"));
            if (delete)
            {
                try
                {
                    DependencyService.Get<IDeviceDetails>().showDialog();
                    await _taxProfileViewModel.TaxProfile.Delete();
                    TaxProfileDataAccess.DeleteTaxProfile(taxProfiles.Id);
                    if (_taxProfileDeleted != null)
                    {
                        _taxProfileDeleted();
                    }

                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                    DependencyService.Get<IDeviceDetails>().HideDialog();
                    DisplayAlert(Vernacular.Catalog.GetString("TaxProfile_DeleteFailureTitle_Alert_Message"), _taxProfileViewModel.TaxProfile.GetAlertMessage(Vernacular.Catalog.GetString("TaxProfileDeleteFailure")),
                        Vernacular.Catalog.GetString("OKButton"));
                }
            }
        }

        public TaxProfileCreateEditCA()
        {
            _isCreate = true;
            Title = Vernacular.Catalog.GetString("TaxCreateEdit_AddTaxProfile_label");
            _deviceDetails = DependencyService.Get<IDeviceDetails>();

            _taxProfileViewModel.TaxProfile = new Sage.BelviVan.VelbeLix.BDL.Model.TaxProfiles()
            {
                CollectGST = false,
                CollectPST = false,
                TaxLocation = new TaxLocations()
            };

            var listTaxProfiles = TaxProfileDataAccess.GetTaxProfiles();
            if (listTaxProfiles.Count > 0)
            {
                TaxProfiles firstTaxProfiles = listTaxProfiles.FirstOrDefault();
                //set default obligations
                if (firstTaxProfiles != null)
                {
                    _taxProfileViewModel.TaxProfile.CollectGST = firstTaxProfiles.CollectGST;
                    _taxProfileViewModel.TaxProfile.FederalTaxNumber = firstTaxProfiles.FederalTaxNumber;
                }
            }

            BindingContext = _taxProfileViewModel;
            AddToolBarItems();
            InitalizeView();
        }

        protected override void BuildView(StackLayout layout)
        {
            layout.BackgroundColor = BrandingManager.White();
            _deviceWidth = App.Instance.DeviceDetails.ScreenWidth();

            //tax location
            TaxLocationBuildLayout(layout);

            //tax amount 1
            TaxAmount1BuildLayout(layout);

            //tax amount 2
            TaxAmount2BuildLayout(layout);

            //default tax profile
            DefaultTaxProfileBuildLayout(layout);

            if (_isCreate == false)
            {

                Device.OnPlatform(
                    iOS: () =>
                    {
                        var del = new Button
                        {
                            Text = "  " + Vernacular.Catalog.GetString("TaxProfile_DeleteTaxProfile_Label"),
                            TextColor = BrandingManager.Red(),
                            FontSize = Font.SystemFontOfSize(17).FontSize,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                        };
                        del.Clicked += (sender, e) =>
                        {
                            GetDeleteConfirmation(_taxProfileViewModel.TaxProfile);
                        };

                        layout.Children.Add(del);
                    });
            }

        }



        protected override void OnAppearing()
        {
            base.OnAppearing();

            _taxProfileViewModel.IsPstVisible = false;
            _taxProfileViewModel.PstQstLabel = Vernacular.Catalog.GetString("TaxProfileCanada_PSTUser_Label");
            _taxProfileViewModel.PstQstNumberLabel = Vernacular.Catalog.GetString("TaxProfileCanada_PSTNumber_Label");

            if (_taxProfileViewModel.TaxProfile != null)
            {
                if (_taxProfileViewModel.TaxProfile.TaxLocation != null)
                {
                    switch (_taxProfileViewModel.TaxProfile.TaxLocation.Id)
                    {
                        case (int)Support.Common.TaxLocationEnum.BritishColumbia:
                        case (int)Support.Common.TaxLocationEnum.Saskatchewan:
                        case (int)Support.Common.TaxLocationEnum.Manitoba:
                        case (int)Support.Common.TaxLocationEnum.Quebec:
                            if (_taxProfileViewModel.TaxProfile.TaxLocation.Id == (int)Support.Common.TaxLocationEnum.Quebec)
                            {
                                _taxProfileViewModel.PstQstLabel = Vernacular.Catalog.GetString("TaxProfileCanada_QSTUser_Label");
                                _taxProfileViewModel.PstQstNumberLabel = Vernacular.Catalog.GetString("TaxProfileCanada_QSTNumber_Label");
                            }
                            _taxProfileViewModel.IsPstVisible = true;
                            break;
                    }
                }
            }
        }



        private void AddToolBarItems()
        {
            ToolbarItems.Add(new ToolbarItem(Vernacular.Catalog.GetString("Cancel"), string.Empty, CancelClick, ToolbarItemOrder.Secondary, _toolBarCancelPriority));
            ToolbarItems.Add(new ToolbarItem(Device.OnPlatform(
                iOS: Vernacular.Catalog.GetString("SaveLabel_IOS"),
                Android: Vernacular.Catalog.GetString("SaveLabel_Andr"),
                WinPhone: Vernacular.Catalog.GetString("SaveLabel_Andr")),
                string.Empty,
                SaveMethod,
                ToolbarItemOrder.Secondary,
                _toolBarSavePriority));
        }

        async void SyncData()
        {
            if (HasInternet == true)
            {
#if OTHER_APP_VERSION // App.DefaultDatabase and the view model's Syncing exist nowhere in the tree; the tax profile, synced through EntitiesSyncHelper.DataSync (Helpers/EntitiesSyncHelper.cs), and Notifier.IsSyncing are built in their place
                if (App.DefaultDatabase != null)
                {
                    if (_taxProfileViewModel.Syncing == true)
                    {

                    }
                    else
                    {
                        _taxProfileViewModel.Syncing = true;

                        if (App.DefaultDatabase != null)
                        {
                            await App.DefaultDatabase.Sync();
                        }
                        _taxProfileViewModel.Syncing = false;
                    }
                }
#else
                if (_taxProfileViewModel.TaxProfile != null)
                {
                    if (_taxProfileViewModel.IsSyncing == true)
                    {

                    }
                    else
                    {
                        _taxProfileViewModel.IsSyncing = true;

                        if (_taxProfileViewModel.TaxProfile != null)
                        {
                            await EntitiesSyncHelper.DataSync(_taxProfileViewModel.TaxProfile, true, true);
                        }
                        _taxProfileViewModel.IsSyncing = false;
                    }
                }
#endif

            }
        }

        private async void CancelClick()
        {
            _deviceDetails.HideKeyboard();
            await Navigation.PopModalAsync();

        }


        private async void SaveMethod()
        {

            try
            {
                if (IsFormValid())
                {
                    if (HasInternet == false)
                    {
                        GenericDialog(Vernacular.Catalog.GetString("NoConnectionTitle"), Vernacular.Catalog.GetString("NoConnectionMessage"));
                    }
                    else
                    {
                        _deviceDetails.showDialog();
                        _taxProfileViewModel.TaxProfile.IsDirty = !_isCreate;

                        //A new profile always collects GST
                        if (_isCreate == true)
                        {
                            _taxProfileViewModel.TaxProfile.CollectGST = true;
                        }

                        APIObject apiObject = await _taxProfileViewModel.TaxProfile.Save();

                        if (apiObject != null)
                        {
                            TaxProfileDataAccess.SaveTaxProfile((TaxProfiles)apiObject);
                            TaxCodes taxCodes = new TaxCodes(((TaxProfiles)apiObject).Id);
                            await EntitiesSyncHelper.Sync(taxCodes);
                            TaxCodeDataAccess.SaveTaxCodes(taxCodes);

                            if (_taxProfileCaSaveDelegate != null)
                            {
                                _taxProfileCaSaveDelegate(((TaxProfiles)apiObject).Id);
                            }

                            _deviceDetails.HideDialog();
                            await Navigation.PopModalAsync();
                        }
                        else
                        {
                            _deviceDetails.HideDialog();
                            string message;
                            if (_taxProfileViewModel.TaxProfile.IsDirty)
                            {
                                message = Vernacular.Catalog.GetString("TaxProfile_UpdateTaxProfileFailure_Alert_Message");
                            }
                            else
                            {
                                message = Vernacular.Catalog.GetString("TaxProfile_CreateTaxProfileFailure_Alert_Message");
                            }
                            await DisplayAlert(string.Empty, message, Vernacular.Catalog.GetString("OKButton"));
                        }
                    }
                }
                else
                {
                    //incorrect data
                    GenericDialog(string.Empty, Vernacular.Catalog.GetString("Required_Multiple_Field_Error_Title"));
                }
            }
            catch (Exception)
            {
                _deviceDetails.HideDialog();
                string message;
                if (_taxProfileViewModel.TaxProfile.IsDirty)
                {
                    message = Vernacular.Catalog.GetString("TaxProfile_UpdateTaxProfileFailure_Alert_Message");
                }
                else
                {
                    message = Vernacular.Catalog.GetString("TaxProfile_CreateTaxProfileFailure_Alert_Message");
                }
                DisplayAlert(string.Empty, message, Vernacular.Catalog.GetString("OKButton"));
            }
        }

        private bool IsFormValid()
        {
            if (_taxProfileViewModel.TaxProfile.TaxLocation != null && _taxProfileViewModel.TaxProfile.TaxLocation.Id > 0 && !string.IsNullOrEmpty(_taxProfileViewModel.TaxProfile.TaxLocation.Name))
                return true;

            return false;
        }

        private void TaxLocationBuildLayout(StackLayout layout)
        {
            //label
            var configTaxLocationLabel = new Label()
            {
                Text = Vernacular.Catalog.GetString("TaxLocationCanada_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = 0.5 * _deviceWidth

            };

            //output
            var taxLocationValueLabel = new Label()
            {
                FormattedText = Vernacular.Catalog.GetString("RequiredPlaceholder"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = (0.5 * _deviceWidth),
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = BrandingManager.LabelGray()
            };
            taxLocationValueLabel.SetBinding(Label.TextProperty, "TaxProfile.TaxLocation.Name", BindingMode.TwoWay);
            //chevron
            var chevron = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            //valueStack
            var valueStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    taxLocationValueLabel,
                },
                Spacing = 0,
            };


            var taxLocationListResults = TaxLocationDataAccess.GetTaxLocations();
            if (taxLocationListResults.Count > 0)
            {
                valueStack.Children.Add(chevron);
                chevron.Source = Device.OnPlatform(Vernacular.Catalog.GetString("AllInvoiceIcon_IOS"), Vernacular.Catalog.GetString("AllContactIcon_Andr"), Vernacular.Catalog.GetString("AllContactIcon_Andr"));
                //tap
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (sender, e) =>
                {
                    if (this.AcquireTapLock())
                    {
                        var taxLocationList = new TaxLocationListCA();
                        taxLocationList.TaxLocationSelectedEvent += (senders, args) =>
                         {
                             var selectedTaxLocation = (TaxLocations)args.Item;
                             _taxProfileViewModel.TaxProfile.TaxLocation = selectedTaxLocation;
                             taxLocationValueLabel.Text = selectedTaxLocation.Name;
                         };
                        await Navigation.PushAsync(taxLocationList);
                        this.ReleaseTapLock();
                    }
                };
                valueStack.GestureRecognizers.Add(tapGestureRecognizer);
            }
            var basePropertyStack = new StackLayout()
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    configTaxLocationLabel,
                    valueStack,
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 15, Device.OnPlatform(3, 0, 0)),
            };
            var finalLayout = new StackLayout()
            {
                Children =
                {
                    basePropertyStack,
                    ListSeparator(),
                },
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };
            layout.Children.Add(finalLayout);
        }

        private void TaxAmount1BuildLayout(StackLayout layout)
        {
            var configTaxLabel1 = new Label()
            {
                Text = Vernacular.Catalog.GetString("TaxProfileCanada_GSTNumber_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = 0.65 * _deviceWidth,
                FontSize = Font.SystemFontOfSize(Device.OnPlatform<int>(17, 18, 18)).FontSize
            };

            var taxAmount1NumberEntry = new AlignEntry()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Device.OnPlatform(0.3 * _deviceWidth, 0.32 * _deviceWidth, 0.35 * _deviceWidth),
                Keyboard = Keyboard.Numeric,
                Placeholder = Vernacular.Catalog.GetString("OptionalPlaceHolder"),
            };
            taxAmount1NumberEntry.SetBinding(Entry.TextProperty, "TaxProfile.FederalTaxNumber", BindingMode.TwoWay);

            taxAmount1NumberEntry.TextChanged += (sender, e) =>
             {
                 if (taxAmount1NumberEntry.Text.Length > 9)
                 {
                     taxAmount1NumberEntry.Text = e.OldTextValue;
                 }
             };

            var configTaxAmount1StackLayout = new StackLayout()
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),

                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    configTaxLabel1,
                    taxAmount1NumberEntry,
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0)),
            };
            var finalLayout = new StackLayout()
            {
                Children =
                {
                    configTaxAmount1StackLayout,
                    ListSeparator(),
                },
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };
            layout.Children.Add(finalLayout);
        }

        private void TaxAmount2BuildLayout(StackLayout layout)
        {
            var taxAmount2UserLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize,
            };
            taxAmount2UserLabel.SetBinding(Label.TextProperty, "PstQstLabel");

            _taxAmount2UserSwitch = new Switch()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            _taxAmount2UserSwitch.SetBinding(Switch.IsToggledProperty, "TaxProfile.CollectPST", BindingMode.TwoWay);
            _taxAmount2UserSwitch.Toggled += switcher_Toggled;


            var configTaxAmount2UserStackLayout = new StackLayout()
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),

                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    taxAmount2UserLabel,
                    _taxAmount2UserSwitch,
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0)),
            };

            //for pst

            var pstQstNumberLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize

            };
            pstQstNumberLabel.SetBinding(Label.TextProperty, "PstQstNumberLabel");

            var pstQstNumberEntry = new AlignEntry()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 0.4 * _deviceWidth,
                Placeholder = Vernacular.Catalog.GetString("OptionalPlaceHolder"),
            };
            pstQstNumberEntry.SetBinding(Entry.TextProperty, "TaxProfile.ProvincialTaxNumber", BindingMode.TwoWay);
            pstQstNumberEntry.TextChanged += (sender, e) =>
            {
                if (pstQstNumberEntry.Text.Length > 20)
                {
                    pstQstNumberEntry.Text = e.OldTextValue;
                }
            };
            var configPstQstNumberStackLayout = new StackLayout()
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),

                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    pstQstNumberLabel,
                    pstQstNumberEntry,
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0)),
            };

            _taxAmount2EntryFinalLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    configPstQstNumberStackLayout,
                    ListSeparator(),
                },
                Spacing = 0,
            };

            _taxAmount2FinalLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    configTaxAmount2UserStackLayout,
                    ListSeparator(),
                },
                Spacing = 0,
            };

            _taxAmount2FinalLayout.Children.Add(_taxAmount2EntryFinalLayout);
            layout.Children.Add(_taxAmount2FinalLayout);

            if (_taxAmount2UserSwitch.IsToggled.Equals(false))
                _taxAmount2EntryFinalLayout.IsVisible = false;

            _taxAmount2FinalLayout.SetBinding(StackLayout.IsVisibleProperty, "IsPstVisible");
        }

        void switcher_Toggled(object sender, ToggledEventArgs e)
        {
            _taxAmount2EntryFinalLayout.IsVisible = _taxAmount2UserSwitch.IsToggled.Equals(true);
        }

        private void DefaultTaxProfileBuildLayout(StackLayout layout)
        {
            //label
            var configDefaultLabel = new Label()
            {
                Text = Vernacular.Catalog.GetString("TaxProfileCanada_DefaultTaxProfile_Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(18).FontSize
            };

            //default toggle
            var defaultUserToggle = new Switch()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            defaultUserToggle.SetBinding(Switch.IsToggledProperty, "TaxProfile.Primary", BindingMode.TwoWay);

            var defaultUserStackLayout = new StackLayout()
            {
                HeightRequest = Device.OnPlatform(40, 48, 48),

                Orientation = StackOrientation.Horizontal,
                Children = {
                    configDefaultLabel,
                    defaultUserToggle
                },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), Device.OnPlatform(5, 10, 0), 10, Device.OnPlatform(3, 0, 0)),
            };
            var finalLayout = new StackLayout()
            {
                Children = {
                    defaultUserStackLayout,
                    ListSeparator(),
                },
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };

            layout.Children.Add(finalLayout);
        }

        protected StackLayout ListSeparator()
        {
            var separatorView = new BoxView()
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 1,
                IsVisible = true
            };

            var separatorStackLayout = new StackLayout
            {
                Children = { separatorView },
                Padding = new Thickness(Device.OnPlatform(10, 20, 0), 0, Device.OnPlatform(0, 20, 0), 0),
                IsVisible = true
            };

            return separatorStackLayout;
        }

        public void SetSaveTaxProfileDelegate(TaxProfileCaSaveDelegate taxProfileCaSaveDelegatesaveDelegate)
        {
            _taxProfileCaSaveDelegate = taxProfileCaSaveDelegatesaveDelegate;
        }

        public void SetDeleteTaxProfileDelegate(TaxProfileDeleted taxProfileDeleted)
        {
            _taxProfileDeleted = taxProfileDeleted;
        }
    }
}

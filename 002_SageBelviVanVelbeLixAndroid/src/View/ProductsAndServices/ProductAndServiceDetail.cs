/*
 * Shows a read-only detail page for one product or service, chosen by comparing the view model's
 * ProductServiceType with the localized "Product" string. The constructor reloads the item from
 * local tables, adds Edit and Delete toolbar items and calls InitalizeView. The first OnAppearing
 * then runs SyncData, which passes the item to EntitiesSyncHelper.Sync on a background task,
 * refreshes master data and reloads the item locally. BuildView stacks a header and
 * country-dependent rows whose labels bind to ProductService, Product or Service paths on the
 * shared view model. Editing opens ProductAndServiceCreateEdit modally and reacts through its
 * save, delete and cancel callbacks.
 */
using System;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;

using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Xamarin.Forms;
using Vernacular;
using Sage.BelviVan.VelbeLix.Controls;

using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel;

namespace Sage.BelviVan.VelbeLix.View.ProductsAndServices
{
    /// <summary>
    /// The TapLock property satisfies ITapLock. LoadEditScreen only pushes the edit page when
    /// AcquireTapLock returns true, and it releases the lock once the modal push has completed.
    /// </summary>
    public class ProductAndServiceDetail : DetailPage, ITapLock
    {
        //VM
        private ProductsServiceViewModel _viewModel;
        //Data
        private readonly bool _isProduct;
        /// <summary>
        /// Set only when syncing throws ObjectDeletedException. When it is set, SyncData skips the
        /// master-data refresh and the local reload, and the restore-or-delete prompt takes over.
        /// </summary>
        private bool _isItemDeleted;
        /// <summary>
        /// Replaced every time LargeTextRow runs. It is created disabled, so the bound notes can be
        /// read but not edited on this page.
        /// </summary>
        private Editor _noteEditor;
        /// <summary>
        /// Used for the progress dialog (showDialog and HideDialog) and, once in the constructor,
        /// for the screen width.
        /// </summary>
        private readonly IDeviceDetails _ideviceDetails;
        /// <summary>
        /// Screen width read once at construction. Row labels size themselves as fractions of it:
        /// 0.4 of the width for captions and 0.5 for values.
        /// </summary>
        private readonly double _width;
        /// <summary>
        /// Makes sure SyncData runs only on the first OnAppearing, not when the page reappears
        /// after the modal edit screen closes. It is cleared straight away when no view model could
        /// be obtained.
        /// </summary>
        private bool _isInitialLoad;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductAndServiceDetail"/> class.
        /// </summary>
        /// <param name="dataContext">Data context.</param>
        public ProductAndServiceDetail(object dataContext)
        {
            _ideviceDetails = App.Instance.DeviceDetails;
            _width = _ideviceDetails.ScreenWidth();
           
            // A non-null dataContext that is not a ProductsServiceViewModel becomes null through
            // the as-cast and takes the else branch below. A null dataContext gets a fresh view
            // model with an empty Product and Service.
            _viewModel = dataContext != null ? dataContext as ProductsServiceViewModel : new ProductsServiceViewModel
            {
                Product = new Sage.BelviVan.VelbeLix.BDL.Model.Products.Product(),
                Service = new Sage.BelviVan.VelbeLix.BDL.Model.Services.Service()
            };
            _isInitialLoad = true;

            if (_viewModel != null)
            {
                // The type field is compared with a translated string, so the stored type must
                // match the current Catalog translation for the page to treat the item as a
                // product.
                _isProduct = _viewModel.ProductService.ProductServiceType == Catalog.GetString("Product");
                BindingContext = _viewModel;

                // The same Android edit icon path is used for both the product and the service
                // toolbar items.
                var editIconPath = string.Empty;
                editIconPath = Catalog.GetString("EditIcon_Andr");
                if (_isProduct)
                {
                    // Replaces the incoming product with the stored copy, looked up by its Id
                    // after Convert.ToInt32. The tax code is then copied onto ProductService,
                    // because the header and VAT rows bind through ProductService rather than
                    // Product.
                    _viewModel.Product = ProductDataAccess.GetProduct(Convert.ToInt32(_viewModel.Product.Id));
                    _viewModel.ProductService.TaxCode = _viewModel.Product.TaxCode;
                    Title = Catalog.GetString("ProductAndService_Product_title");
                    // This object is what SyncApiObject hands to EntitiesSyncHelper.Sync when the
                    // page first appears.
                    _apiObject = _viewModel.Product;

                    // Products use the plain "EditLabel" caption on every platform. Services
                    // choose a per-platform caption below.
                    ToolbarItems.Add(new ToolbarItem(Catalog.GetString("EditLabel"), editIconPath, async () => { await LoadEditScreen(); }, 0, 0));
                }
                else
                {
                    // Service counterpart of the product reload above: fetch the stored service by
                    // its converted Id, copy its tax code and make it the object to sync.
                    _viewModel.Service = ServiceDataAccess.GetService(Convert.ToInt32(_viewModel.Service.Id));
                    _viewModel.ProductService.TaxCode = _viewModel.Service.TaxCode;
                    Title = Catalog.GetString("ProductAndService_Service_title");
                    _apiObject = _viewModel.Service;

                    // Device.OnPlatform takes its values in iOS, Android, Windows order, so iOS
                    // keeps the generic edit label.
                    var editLabel = Device.OnPlatform<string>(Catalog.GetString("EditLabel"), Catalog.GetString("EditService_Andr"),
                        Catalog.GetString("EditService_Win"));

                    ToolbarItems.Add(new ToolbarItem(editLabel, editIconPath, async () => { await LoadEditScreen(); }, 0, 0));
                }

                var deleteLabel = Catalog.GetString("DeleteItemButton");
                var deleteIcon = Catalog.GetString("ToolBar_Delete_Icon_Andr");

                if (_isProduct)
                {
                    // The cast selects the Product overload of GetDeleteConfirmation.
                    // ProductService must hold a Product instance at the time of the tap.
                    ToolbarItems.Add(new ToolbarItem(deleteLabel, deleteIcon, () =>
                            {
                                GetDeleteConfirmation((Sage.BelviVan.VelbeLix.BDL.Model.Products.Product)_viewModel.ProductService);
                            }, 0, 0));
                }
                else
                {
                    // The Service cast selects the service overload, which calls service.Delete
                    // and ServiceDataAccess.
                    ToolbarItems.Add(new ToolbarItem(deleteLabel, deleteIcon, () =>
                            {
                                GetDeleteConfirmation((Service)_viewModel.ProductService);
                            }, 0, 0));
                }

                // Also called again after SyncData finishes and after a save callback, so the page
                // reflects the view model each time it changes.
                InitalizeView();
            }
            else
            {
                // With no view model there is nothing to sync, so the first OnAppearing returns
                // early. The dialog is hidden in case it was left showing.
                _isInitialLoad = false;
                _ideviceDetails.HideDialog();
            }
        }

        public TapLock TapLock { get; set; }

        /// <summary>
        /// Runs every time the page becomes visible, including after the modal edit page is
        /// dismissed. Only the first call reaches SyncData.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_isInitialLoad)
            {
                return;
            }
            _isInitialLoad = false;
            SyncData();
        }

        /// <summary>
        /// Rows are added in a fixed order: header, then sale type (not CA), then item number (CA,
        /// FR), then VAT code and notes (not DE), or a product number (DE). For example, GB gives
        /// header, separator, sale type, the VAT row if VAT fields are shown, then notes. DE gives
        /// header, separator, sale type, then the product number only when a code exists.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            // Clearing first lets this method run repeatedly without stacking duplicate rows.
            layout.Children.Clear();
            var headerCellLayout = HeaderCell();
            StackLayout mainLayout;
            var x = new StackLayout();
                x.Orientation = StackOrientation.Vertical;
                x.Padding = 0;
                x.Children.Add(headerCellLayout);
                mainLayout = x;
            
            // Canada is left out here because its sale type, when shown, appears in the header's
            // tax label instead (see HeaderCell).
            if (App.Country != CountryEnum.CA)
            {
                if (ShouldShowSalesType())
                {
                    var typeOfSaleLayout = GetSaleStackLayout(Catalog.GetString("TypeOfSaleLabel"));
                    mainLayout.Children.Add(SpacedSeperator());
                    mainLayout.Children.Add(typeOfSaleLayout);
                }
            }

            if (App.Country == CountryEnum.CA)
            {
                if (_isProduct)
                {
                    // In Canada, a product row appears only if there is something to show: a
                    // non-zero cost price or a product code. For example, CostPrice 0 with code
                    // "A1" still adds the row, which then holds only the number line.
                    if (_viewModel.Product.CostPrice != 0 || !string.IsNullOrEmpty(_viewModel.Product.ProductCode))
                    {
                          mainLayout.Children.Add(SpacedSeperator());
                          mainLayout.Children.Add(GetItemNumberLayout());
                    }
                }
                else
                {
                    // Services have no cost price row, so only the service code decides whether
                    // the row appears.
                    if (!string.IsNullOrEmpty(_viewModel.Service.ServiceCode))
                    {
                        mainLayout.Children.Add(SpacedSeperator());
                        mainLayout.Children.Add(GetItemNumberLayout());
                    }
                }
            }

            switch (App.Country)
            {
                case CountryEnum.FR:
                    // In France the item-number block appears whenever the stored Id converts to a
                    // positive integer. Which sub-rows it holds is decided inside
                    // GetItemNumberLayout, which also holds the French VAT row.
                    if ((_isProduct && Convert.ToInt32(_viewModel.Product.Id) > 0) || (!_isProduct && Convert.ToInt32(_viewModel.Service.Id) > 0))
                    {
                        mainLayout.Children.Add(SpacedSeperator());
                        mainLayout.Children.Add(GetItemNumberLayout());
                    }
                    break;
            }


            // Every country except Germany gets the notes editor.
            if (App.Country != CountryEnum.DE)
            {
                var noteLabel = Device.OnPlatform<string>(Catalog.GetString("NotesLabel_IOS"),
                    Catalog.GetString("NotesLabel_Andr"), Catalog.GetString("NotesLabel_Win"));

                var noteLayout = LargeTextRow(noteLabel);
                // France is excluded because its VAT row is already placed inside
                // GetItemNumberLayout. Elsewhere, the VAT row sits directly above the notes.
                if (AccountSettingsHelper.ShouldShowVatFields() && App.Country != CountryEnum.FR)
                        {
                var taxCodeLayout = GetTaxStackLayout(Catalog.GetString("ProductService_Details_VatLable"));
                    mainLayout.Children.Add(taxCodeLayout);
                        }
                mainLayout.Children.Add(noteLayout);
            }
            else
            {
                // In Germany only products with a code get a number row. The separator is added
                // only when no sale-type row already precedes it.
                if (_isProduct && !string.IsNullOrEmpty(_viewModel.Product.ProductCode))
                {
                    if (!ShouldShowSalesType())
                    {
                        mainLayout.Children.Add(SpacedSeperator());
                    }
                    mainLayout.Children.Add(GetProductNumberLayout());
                }
            }
           
           
            // The outer layout gets a grey background and the content block a white one.
            layout.BackgroundColor = BrandingManager.LightGrey();
            mainLayout.BackgroundColor = BrandingManager.White();
            layout.Children.Add(mainLayout);
        }

        /// <summary>
        /// Shows the progress dialog, then runs the sync on a thread-pool task.
        /// ObjectDeletedException marks the item deleted and queues the Android restore-or-delete
        /// prompt on the main thread. Any other exception is swallowed after hiding the dialog, and
        /// the method carries on with local data.
        /// </summary>
        private async void SyncData()
        {
            _ideviceDetails.showDialog();
            try
            {
                await Task.Run(() => SyncApiObject());
            }
            catch (ObjectDeletedException)
            {
                _ideviceDetails.HideDialog();
                _isItemDeleted = true;
                Device.BeginInvokeOnMainThread(GetProductRestoreAlertAndroid);
            }
            catch (Exception)
            {
                _ideviceDetails.HideDialog();
            }
            // With no object to show, the page is popped. The code below still runs afterwards.
            if (_apiObject == null)
            {
                _ideviceDetails.HideDialog();
                await Navigation.PopAsync();
            }
            if (!_isItemDeleted)
            {
				// Master data is refreshed before the reload, so the local lookups below read
				// post-sync values.
				await _viewModel.SyncMasterData (false);
                //get the roject or service from local db
                if (_isProduct && _apiObject != null)
                {
                    var product = (Product)_apiObject;
					if (product != null)
					{
						// Reloads the product from the local table by Id and points ProductService
						// at the same object, so both Product.* and ProductService.* bindings show
						// the synced copy.
						_viewModel.Product = ProductDataAccess.GetProduct(Convert.ToInt32(product.Id));
						_viewModel.ProductService = _viewModel.Product;
					}
                }
                else
                {
                    var service = (Service)_apiObject;
					if (service != null)
					{
						// Service counterpart: reload by Id and alias ProductService to the same
						// Service instance.
						_viewModel.Service = ServiceDataAccess.GetService(Convert.ToInt32(service.Id));
						_viewModel.ProductService = _viewModel.Service;
					}
                }
            }
            // Setting BindingContext again, then calling InitalizeView, makes the page pick up the
            // replaced objects.
            BindingContext = _viewModel;
            InitalizeView();
            _ideviceDetails.HideDialog();
        }

        /// <summary>
        /// The edit page receives the same view model instance, so any edits it makes are visible
        /// here until ProductandServiceCancelDelegate reloads from storage. It is wrapped in a
        /// NavigationPage and pushed modally.
        /// </summary>
        private async Task LoadEditScreen()
        {
            if (this.AcquireTapLock())
            {
                var layout = new ProductAndServiceCreateEdit(_viewModel);

                // The three callbacks report back here: delete pops this page, save refreshes it
                // and cancel discards edits.
                layout.SetDeleteProductServiceDelegate(ProductServiceDeleteDelegate);
                layout.SetSaveProductServiceDelegate(ProductServiceUpdated);
                layout.SetProductAndServiceCancelDelegate(ProductandServiceCancelDelegate);
                await Navigation.PushModalAsync(new NavigationPage(layout));
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Builds the header with three stacked labels: description, price and a tax or sale-type
        /// line. In Spain the price label always binds to the formatted sales price. Elsewhere
        /// products show the price and services show PeriodTypeDetail.
        /// </summary>
        private StackLayout HeaderCell()
        {
            var descriptionLabel = new CustomLabel
                {
                    FontSize = Font.SystemFontOfSize(20).FontSize,
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = Device.OnPlatform<LineBreakMode>(LineBreakMode.TailTruncation, LineBreakMode.WordWrap, LineBreakMode.WordWrap),
                };
            descriptionLabel.SetBinding(Label.TextProperty, "ProductService.Description");
            var priceLabel = new Label
            {
                FontSize = Font.SystemFontOfSize(28).FontSize,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = Device.OnPlatform<LineBreakMode>(LineBreakMode.TailTruncation, LineBreakMode.TailTruncation, LineBreakMode.TailTruncation),
            };
            switch (App.Country)
            {
                case CountryEnum.ES:
                    priceLabel.SetBinding(Label.TextProperty, "ProductService.FormattedSalesPriceProp");
                    break;

                default:
                    priceLabel.SetBinding(Label.TextProperty, _viewModel.ProductService.ProductServiceType == Catalog.GetString("Product") ? "ProductService.FormattedSalesPriceProp" : "ProductService.PeriodTypeDetail");
                    break;
            }
           
            var taxLabel = new Label
            {
                FontSize = Font.SystemFontOfSize(14).FontSize,
                TextColor = BrandingManager.TextColorGrey(),
            };

            // The tax label stays unbound, and so empty, unless the case below binds it. In
            // Germany, VAT visibility alone decides.
            switch (App.Country)
            {
                case CountryEnum.DE:
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        taxLabel.SetBinding(Label.TextProperty, "ProductService.VatStatus");
                    }
                    break;

                case CountryEnum.FR:
                    // SalesPriceIncludesTax is nullable, so the text is bound only when it holds
                    // true. Both null and false leave it empty.
                    if (_viewModel.ProductService.SalesPriceIncludesTax != null)
                    {
                        if (_viewModel.ProductService.SalesPriceIncludesTax.Value)
                        {
                            taxLabel.SetBinding(Label.TextProperty, "ProductService.VatStatus");
                        }
                    }
                    break;

                default:
                    if (AccountSettingsHelper.ShouldShowVatFields())
                    {
                        // For other countries, a product's nullable flag must equal true, and a
                        // service uses RateIncludesTax. Both require VAT fields to be shown.
                        if ((_isProduct && _viewModel.Product.SalesPriceIncludesTax == true) || !_isProduct && _viewModel.Service.RateIncludesTax)
                        {
                            taxLabel.SetBinding(Label.TextProperty, "ProductService.VatStatus");
                        }
                    }
                    break;
            }

            // In Canada the same label is rebound to the sale type when that is shown. A second
            // SetBinding on TextProperty replaces any binding set above.
            if (App.Country == CountryEnum.CA)
            {
                if (ShouldShowSalesType())
                      {
                        taxLabel.SetBinding(Label.TextProperty, "ProductService.FormattedSaleType");
                    }    
            }
            var layout = new StackLayout
            {
                Children =
                {
                    descriptionLabel,
                    priceLabel,
                    taxLabel
                },
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10, 10, 0, 0)
            };
            return layout;
        }

        /// <summary>
        /// Builds a two-column row 24 units high: a bold caption at 40% of the screen width on the
        /// left and a bound, tail-truncated value at 50% on the right.
        /// </summary>
        private StackLayout GetSaleStackLayout(string leftValue)
        {
            Label typeLabel = new Label
                {
                    Text = leftValue,
                    FontSize = Font.SystemFontOfSize(18).FontSize,
                    FontAttributes = FontAttributes.Bold,
                    WidthRequest = _width * 0.4,
                    XAlign = TextAlignment.Start,
                    YAlign = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                };
            StackLayout leftTextLayout = new StackLayout
            {
                Children = 
                    {
                        typeLabel
                    },
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Reusing the variable is harmless because the caption label is already held by
            // leftTextLayout. This instance becomes the right-hand value column.
            typeLabel = new Label
            {
                FontSize = Font.SystemFontOfSize(18).FontSize,
                WidthRequest = _width * 0.5,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            typeLabel.SetBinding(Label.TextProperty, "ProductService.FormattedSaleType");
            StackLayout taxLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        leftTextLayout, 
                        typeLabel
                    },
                HeightRequest = 24,
                Padding = new Thickness(10, 0, 10, 0)
            };
            return taxLayout;
        }

        /// <summary>
        /// Same two-column shape as GetSaleStackLayout, but the value binds to the tax code's
        /// FormatVatScheme.
        /// </summary>
        private StackLayout GetTaxStackLayout(string leftValue)
        {
            //although the string is tax code this should reffered to VAT code 
            var fontSize = 16f;
            // The default font size is 16. The caption is bold on Android and Windows but not on
            // iOS. France overrides both to size 18 and bold on every platform.
            var taxLabelstyle = Device.OnPlatform(FontAttributes.None, FontAttributes.Bold, FontAttributes.Bold);

            switch (App.Country)
            {
                case CountryEnum.FR:
                    fontSize = 18f;
                    taxLabelstyle = FontAttributes.Bold;
                    break;
            }

            Label typeLabel = new Label
                {
                    Text = leftValue,
                    TextColor = BrandingManager.Black(),
                    FontSize = Font.SystemFontOfSize(fontSize).FontSize,
                    FontAttributes = taxLabelstyle,
                    WidthRequest = _width * 0.4,
                    XAlign = TextAlignment.Start,
                    YAlign = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                };
            StackLayout leftTextLayout = new StackLayout
            {
                Children = 
                    {
                        typeLabel
                    },
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            typeLabel = new Label
            {
                FontSize = Font.SystemFontOfSize(fontSize).FontSize,
                TextColor = BrandingManager.Black(),
                WidthRequest = _width * 0.5,
                LineBreakMode = LineBreakMode.TailTruncation,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            typeLabel.SetBinding(Label.TextProperty, "ProductService.TaxCode.FormatVatScheme");
            var taxLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    leftTextLayout,
                    typeLabel
                },
                HeightRequest = 24,
                Padding = new Thickness(10, 0, 10, 0)
            };
            return taxLayout;
        }

        /// <summary>
        /// Returns a bold caption on a grey strip above an 85-unit-high, disabled Editor bound to
        /// ProductService.ExtraInfo. It also replaces the page's _noteEditor field.
        /// </summary>
        private StackLayout LargeTextRow(string title)
        {
            var label = new Label
            {
                Text = title,
                FontSize = Font.SystemFontOfSize(14).FontSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = BrandingManager.Black(),
                YAlign = TextAlignment.Center,
                HeightRequest = 30,
            };

            var leftLabelLayout = new StackLayout
            {
                Children =
                {
                    label
                },
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = BrandingManager.LightGrey()
            };

            _noteEditor = new Editor
            {
                HeightRequest = 85,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = false
            };

            var layout = new StackLayout
            {
                Children =
                {
                    _noteEditor
                },
                Padding = new Thickness(10, 0, 10, 0)
            };

            _noteEditor.SetBinding(Editor.TextProperty, "ProductService.ExtraInfo");

            var bigLabelCell = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = 
                    {
                        leftLabelLayout,
                        layout
                    }
            };
            return bigLabelCell;
        }

        /// <summary>
        /// Because the edit page shares this view model, cancelling reloads the item from the local
        /// table to drop unsaved changes. It also resets IsClicked and points _apiObject at the
        /// fresh copy.
        /// </summary>
        private void ProductandServiceCancelDelegate()
        {
            _viewModel.IsClicked = false;
            if (_isProduct)
            {
                _viewModel.Product = ProductDataAccess.GetProduct(Convert.ToInt32(_viewModel.Product.Id));
                _viewModel.ProductService.TaxCode = _viewModel.Product.TaxCode;
                _apiObject = _viewModel.Product;
            }
            else
            {
                _viewModel.Service = ServiceDataAccess.GetService(Convert.ToInt32(_viewModel.Service.Id));
                _viewModel.ProductService.TaxCode = _viewModel.Service.TaxCode;
                _apiObject = _viewModel.Service;
            }
        }

        /// <summary>
        /// Shown after a sync reports the item as deleted remotely. DisplayAlert returns true for
        /// its first (accept) button, which here is Delete: the local row is removed and the page
        /// popped. The second button, Restore, opens the edit screen with IsDeletedFromWeb still
        /// set.
        /// </summary>
        private async void GetProductRestoreAlertAndroid()
        {
            _viewModel.IsDeletedFromWeb = true;
            if (_isProduct)
            {
            // Example: tapping "Delete" returns true, so DeleteProduct runs with the converted Id
            // and the page closes.
            if (await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Product_Message"), Catalog.GetString("Delete_Product_Button"),
                                       Catalog.GetString("Restore_Product_Button")))
            {
                    ProductDataAccess.DeleteProduct(Convert.ToInt32(_viewModel.Product.Id));
                await Navigation.PopAsync();
            }
            else
            {
                _viewModel.IsDeletedFromWeb = true;
                await LoadEditScreen();
            }
            }
            else
                {
                // Service branch of the same prompt, with Delete as the accept button.
                if (await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Service_Message"), Catalog.GetString("Delete_Service_Button"),
                                       Catalog.GetString("Restore_Service_Button")))
                    {
                    ServiceDataAccess.DeleteService(Convert.ToInt32(_viewModel.Service.Id));
                    await Navigation.PopAsync();
                    }
                    else
                    {
                        _viewModel.IsDeletedFromWeb = true;
                        await LoadEditScreen();
                    }
                }
        }

        /// <summary>
        /// Same prompt as the Android variant, with the buttons swapped: accept is Restore, so true
        /// opens the edit screen and false deletes locally and pops.
        /// </summary>
        private async void GetProductRestoreAlertIOS()
        {
            _viewModel.IsDeletedFromWeb = true;
            if (_isProduct)
                {
                if (await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Product_Message"), Catalog.GetString("Restore_Product_Button"),
                                   Catalog.GetString("Delete_Product_Button")))
                    {
                        _viewModel.IsDeletedFromWeb = true;
                        await LoadEditScreen();
                    }
                    else
                    {
                        ProductDataAccess.DeleteProduct(Convert.ToInt32(_viewModel.Product.Id));
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                if (await DisplayAlert(string.Empty, Catalog.GetString("Deleted_Service_Message"), Catalog.GetString("Restore_Service_Button"),
                                       Catalog.GetString("Delete_Service_Button")))
                    {
                        _viewModel.IsDeletedFromWeb = true;
                        await LoadEditScreen();
                    }
                    else
                    {
                        ServiceDataAccess.DeleteService(Convert.ToInt32(_viewModel.Service.Id));
                        await Navigation.PopAsync();
                    }
                }
        }

        /// <summary>
        /// When the edit page reports a deletion, this detail page is popped too, since its item no
        /// longer exists.
        /// </summary>
        private async void ProductServiceDeleteDelegate()
        {
            _viewModel.IsClicked = false;
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Save callback from the edit page. It fetches the item again through the view model by
        /// the saved Id and copies back the Id and the tax-inclusive flag.
        /// </summary>
        private void ProductServiceUpdated(ProductService productService)
        {
            if (productService.ProductServiceType == Catalog.GetString("Product"))
            {
                _viewModel.ProductService = _viewModel.GetProduct(Convert.ToInt32(productService.Id));
                if (_viewModel.Product != null)
                {
                    _viewModel.Product.Id = productService.Id;
                    // Convert.ToBoolean on a nullable value turns null into false, so an unset
                    // flag is stored as not tax-inclusive.
                    _viewModel.Product.SalesPriceIncludesTax = Convert.ToBoolean(productService.SalesPriceIncludesTax);
                }
            }
            else
            {
                _viewModel.ProductService = _viewModel.GetService(Convert.ToInt32(productService.Id));
                if (_viewModel.Service != null)
                {
                    _viewModel.Service.Id = productService.Id;
                    _viewModel.Service.RateIncludesTax = Convert.ToBoolean(productService.SalesPriceIncludesTax);
                }
            }
            
            // Clearing the flag after a save means a later delete from this page calls the remote
            // Delete again instead of only removing the local row.
            _viewModel.IsDeletedFromWeb = false;
            _viewModel.IsClicked = false;
            InitalizeView();
        }

        /// <summary>
        /// Offline, it only shows a dialog and deletes nothing. Online and confirmed, it calls the
        /// remote Delete, then removes the local row and pops the page. If the remote call throws,
        /// the local row is kept and a failure alert is shown.
        /// </summary>
        private async void GetDeleteConfirmation(Sage.BelviVan.VelbeLix.BDL.Model.Products.Product product)
        {
            // Notify the user if the ProdOrService cannot be deleted, instead of displaying error.
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
            else
            {
                var answer = await DisplayAlert(Catalog.GetString("DeleteConfirmation_Alert_Message"),
                        string.Format("{0} {1}?", Catalog.GetString("DeleteConfirmation_Alert_Message"), product.Description), Catalog.GetString("DeleteItemButton"),
                        Catalog.GetString("Cancel"));
                if (answer)
                {
                    try
                    {
                        _ideviceDetails.showDialog();
                        //this will be true only if we sure that product is deleted from the API
                        if (_viewModel.IsDeletedFromWeb)
                        {
                            ProductDataAccess.DeleteProduct(Convert.ToInt32(product.Id));
                            _ideviceDetails.HideDialog();
                            await Navigation.PopAsync();
                            return;
                        }
                        // The remote delete comes first, so a failure jumps to the catch before
                        // the local row is touched.
                        await product.Delete();
                        ProductDataAccess.DeleteProduct(Convert.ToInt32(product.Id));
                        _ideviceDetails.HideDialog();
                        await Navigation.PopAsync();
                    }
                    catch (Exception)
                    {
                        _ideviceDetails.HideDialog();
                        DisplayAlert(Catalog.GetString("Product_DeleteFailureTitle_Alert_Message"), Device.OnPlatform<string>(Catalog.GetString("ProductServiceDeleteFailure_IOS"),
                        Catalog.GetString("ProductServiceDeleteFailure_Andr"), Catalog.GetString("ProductServiceDeleteFailure_Win")),
                        Catalog.GetString("OKButton"));
                    }
                }
            }
        }

        /// <summary>
        /// Service version of the product delete flow: same offline check, confirmation, optional
        /// remote ServiceDataAccess cleanup and error alert.
        /// </summary>
        private async void GetDeleteConfirmation(Service service)
        {
            // Notify the user if the ProdOrService cannot be deleted, instead of displaying error.
            if (!HasInternet)
            {
                GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
            else
            {
                var answer = await DisplayAlert(Catalog.GetString("DeleteConfirmation_Alert_Message"),
                string.Format("{0} {1}?", Catalog.GetString("DeleteConfirmation_Alert_Message"), service.Description), Catalog.GetString("DeleteItemButton"),
                Catalog.GetString("Cancel"));

                if (answer)
                {
                    try
                    {
                        _ideviceDetails.showDialog();
                        if (_viewModel.IsDeletedFromWeb)
                        {
                            ServiceDataAccess.DeleteService(Convert.ToInt32(service.Id));
                            _ideviceDetails.HideDialog();
                            await Navigation.PopAsync();
                            return;
                        }

                        await service.Delete();
                        ServiceDataAccess.DeleteService(Convert.ToInt32(service.Id));
                        _ideviceDetails.HideDialog();
                        await Navigation.PopAsync();
                    }
                    catch (Exception)
                    {
                        _ideviceDetails.HideDialog();
                        DisplayAlert(Catalog.GetString("Service_DeleteFailureTitle_Alert_Message"), Device.OnPlatform<string>(Catalog.GetString("ProductServiceDeleteFailure_IOS"),
                        Catalog.GetString("ProductServiceDeleteFailure_Andr"), Catalog.GetString("ProductServiceDeleteFailure_Win")),
                        Catalog.GetString("OKButton"));
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a sale-type row is shown. It is true for GB, US, DE and ES; in Canada
        /// only for the standard account type; false for every other country, France included.
        /// </summary>
        private bool ShouldShowSalesType()
        {
            switch (App.Country)
            {
                case CountryEnum.GB:
                case CountryEnum.US:
                case CountryEnum.DE:
                case CountryEnum.ES:
                    return true;

                case CountryEnum.CA:
                    return AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.BelviVanStandard;
            }

            return false;
        }

        /// <summary>
        /// Builds up to three rows: cost price (layout1), product or service number (layout2) and,
        /// in France with VAT fields shown, the VAT row. Products add each row only when its value
        /// is non-zero or non-empty.
        /// </summary>
        private StackLayout GetItemNumberLayout()
        {
            var leftLabel = new Label
            {
                Text = Catalog.GetString("ProductService_ProductPurchasePrice_Label"),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                TextColor = BrandingManager.Black(),
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontAttributes = Device.OnPlatform(FontAttributes.None, FontAttributes.Bold, FontAttributes.Bold),
            };

            var rightLabel = new Label
            {
                     FontSize = Font.SystemFontOfSize(16).FontSize,
                    TextColor = BrandingManager.Black(),
                    YAlign = TextAlignment.Center,
                   XAlign = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = (0.5) * _width,
            };
            rightLabel.SetBinding(Label.TextProperty, "ProductService.FormattedCostPrice");

            var layout1 = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                        {
                            leftLabel,
                            rightLabel
                        },
                Padding = new Thickness(10, 0, 10, 0)
            };

            // The variables are reused with swapped roles: this rightLabel is the number caption
            // on the left of layout2, and the next leftLabel is its bound value on the right.
            rightLabel = new Label
            {
                    Text = Catalog.GetString(_isProduct? "ProductService_ProductNumber_Label" : "ProductService_ServiceNumber_Label"),
                    FontSize = Font.SystemFontOfSize(16).FontSize,
                    TextColor = BrandingManager.Black(),
                    YAlign = TextAlignment.Center,
                    XAlign = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontAttributes = Device.OnPlatform(FontAttributes.None, FontAttributes.Bold, FontAttributes.Bold),
                    WidthRequest = (0.5)*_width,
            };

            leftLabel = new Label
            {
                    FontSize = Font.SystemFontOfSize(16).FontSize,
                    TextColor = BrandingManager.Black(),
                    YAlign = TextAlignment.Center,
                    XAlign = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = (0.5) * _width,
            };
            leftLabel.SetBinding(Label.TextProperty, _isProduct ? "Product.ProductCode" : "Service.ServiceCode");

            var layout2 = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                        {
                                rightLabel,
                                leftLabel
                        },
                Padding = new Thickness(10, 0, 10, 0)
            };

            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            if (_isProduct)
            {
                // France lists the number before the cost price; other countries list the cost
                // price first. For example, a French product with code "A1" and CostPrice 0 shows
                // only the number row.
                if (App.Country == CountryEnum.FR)
                {
                    if (!string.IsNullOrEmpty(_viewModel.Product.ProductCode))
                    {
                        layout.Children.Add(layout2);
                    }
                    if (_viewModel.Product.CostPrice != 0)
                    {
                        layout.Children.Add(layout1);
                    }
                }
                else
                {
                    if (_viewModel.Product.CostPrice != 0)
                    {
                        layout.Children.Add(layout1);
                    }
                    if (!string.IsNullOrEmpty(_viewModel.Product.ProductCode))
                    {
                        layout.Children.Add(layout2);
                    }
                }
               
            }
            else
            {
                // Services carry no cost price here, so only a non-empty service code adds the
                // number row.
                if (!string.IsNullOrEmpty(_viewModel.Service.ServiceCode))
                {
                    layout.Children.Add(layout2);
                }
            }

            // In France the VAT row lives in this block, which is why BuildView leaves it out of
            // the main layout for France.
            if (AccountSettingsHelper.ShouldShowVatFields())
            {
                if (App.Country == CountryEnum.FR)
                {
            var taxCodeLayout = GetTaxStackLayout(Catalog.GetString("ProductService_Details_VatLable"));
                        layout.Children.Add(taxCodeLayout);
                    }
            }
            return layout;
        }

        /// <summary>
        /// Builds a single row with a bold number caption on the left and the product code on the
        /// right, each half the screen width. BuildView uses it in the German branch.
        /// </summary>
        private StackLayout GetProductNumberLayout()
        {
            var leftLabel = new Label
                {
                    Text = Catalog.GetString(_isProduct ? "ProductService_ProductNumber_Label" : "ProductService_ServiceNumber_Label"),
                    FontSize = Font.SystemFontOfSize(16).FontSize,
                    TextColor = BrandingManager.Black(),
                    YAlign = TextAlignment.Center,
                    XAlign = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    WidthRequest = 0.5 * _width,
                };

            var rightLabel = new Label
                {
                    FontSize = Font.SystemFontOfSize(16).FontSize,
                    TextColor = BrandingManager.Black(),
                    YAlign = TextAlignment.Center,
                    XAlign = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = 0.5 * _width,
                };
            rightLabel.SetBinding(Label.TextProperty, "Product.ProductCode");

            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                        {
                            leftLabel,
                            rightLabel
                        },
                Padding = new Thickness(10, 0, 10, 0)
            };
            return layout;
        }

        /// <summary>
        /// Runs inside Task.Run from SyncData. Exceptions from the sync, including
        /// ObjectDeletedException, propagate to SyncData's catch blocks.
        /// </summary>
        private async Task SyncApiObject()
        {
            await EntitiesSyncHelper.Sync(_apiObject);
        }
    }
}

/*
 * View model for a combined list of products and services that can be narrowed to one kind.
 * GetData loads the full list on a background task into TotalProductService, publishes it to
 * LstProductandService, then applies SearchFilter. The refresh command syncs both entity types,
 * clears the search text and reloads through GetData. GetFilter rebuilds the three filter options
 * and marks the one whose Id matches SearchFilter. SearchFilter must be set before GetData,
 * refresh or GetFilter run, because all of them read its Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.Services;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.ViewModel.ProductsServices.Extensions;
using Vernacular;
using System;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class ProductsServiceViewModel : Notifier
    {
        /// <summary>
        /// Attached to this view model in the constructor; SyncMasterData forwards to it.
        /// </summary>
        readonly Extension _extension = Extension.CreateExtension();
        public EventHandler<EventArgs> SyncCompletedModelEvent;
        /// <summary>
        /// Unfiltered result of the last load. Every filter is worked out again from this list, so
        /// switching from Product to Service doesn't filter an already narrowed list.
        /// </summary>
        public List<ProductService> TotalProductService;

        List<ProductService> _lstProductandService;

        Product _product;
        Service _service;

        string _isNoResult;
        bool _isSearchable;
        string _searchText;

        public ProductsServiceViewModel()
        {
            _extension.Attach(this);
        }

        public Filter SearchFilter { get; set; }

        public List<ProductService> LstProductandService
        {
            get { return _lstProductandService; }
            set
            {
                _lstProductandService = value;
                OnPropertyChanged("LstProductandService");
            }
        }

        public ProductService ProductService { get; set; }

        public bool IsDeletedFromWeb { get; set; }

        public Product Product
        {
            get { return _product; }
            set
            {
                _product = value;
                OnPropertyChanged("Product");
            }
        }

        public Service Service
        {
            get { return _service; }
            set
            {
                _service = value;
                OnPropertyChanged("Service");
            }
        }

        public string IsNoResult
        {
            get { return _isNoResult; }
            set
            {
                // The equality check skips change notifications when the value hasn't changed.
                // SearchText and IsSearchable do the same.
                if (_isNoResult == value)
                    return;
                _isNoResult = value;
                OnPropertyChanged("IsNoResult");
            }
        }

        public bool IsSearchable
        {
            get { return _isSearchable; }
            set
            {
                if (_isSearchable == value)
                    return;

                _isSearchable = value;
                OnPropertyChanged("IsSearchable");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText == value)
                    return;

                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public bool IsClicked { get; set; }

        public Task GetProductService() => GetData();

        public async Task SyncProductService()
        {
            // Both syncs run at once. WhenAll finishes only after both complete and carries a
            // fault if either one fails.
            await Task
                .WhenAll(EntitiesSyncHelper.SyncEntity<Product>(false), EntitiesSyncHelper.SyncEntity<Service>(false));
        }

        public async Task SyncMasterData(bool isFromCreateEdit = false)
        {
            await _extension.SyncMasterData(isFromCreateEdit);
        }

        /// <summary>
        /// Executes the refresh command.
        /// </summary>
        public override async void ExecuteRefreshCommand()
        {
            // This is async void, so callers can't await it. The sync finishes before the keyboard
            // is hidden and the data reloaded, so the reload reads the synced records.
            await SyncDataOnce(EntitiesSyncHelper.SyncEntity<Product>(true), EntitiesSyncHelper.SyncEntity<Service>(true));

            App.Instance.DeviceDetails.HideKeyboard();

            // Clearing the search before the reload means the list matches no stale query. It
            // raises a notification only if the text was not already empty.
            SearchText = string.Empty;
            await GetData();
        }

        //This methos is for filtering the list
        public void FilterProductService(int filterId)
        {
            // The Ids match InitializeFilter: 1 is all, 2 is products, 3 is services. Any other Id
            // leaves the current list as it is.
            switch (filterId)
            {
                case 1:
                    // This assigns the same list instance, not a copy.
                    LstProductandService = TotalProductService;
                    break;
                case 2:
                    // Matching compares against the localized text. For example, Id 2 keeps only
                    // items whose ProductServiceType equals Catalog.GetString("Product") in the
                    // current language.
                    LstProductandService =
                        TotalProductService.Where(
                            x => (x.ProductServiceType == Vernacular.Catalog.GetString("Product")))
                            .ToList();
                    break;
                case 3:
                    LstProductandService = TotalProductService.Where(
                        x => (x.ProductServiceType == Vernacular.Catalog.GetString("Service")))
                        .ToList();
                    break;
            }
        }

        //Get single ProductService
        public Product GetProduct(int id)
        {
            // This is a synchronous call straight to the data layer, unlike the background load in
            // GetData.
            return ProductDataAccess.GetProduct(id);
        }

        public Service GetService(int id)
        {
            return ServiceDataAccess.GetService(id);
        }


        List<Filter> _filterList;

        public List<Filter> FilterList
        {
            get { return _filterList; }
            set
            {
                _filterList = value;
                OnPropertyChanged("FilterList");
            }
        }

        public void GetFilter()
        {
            FilterList = InitializeFilter();
            // Single throws unless exactly one option has SearchFilter.Id, so only Ids 1 to 3
            // work. For example, Id 3 sets IsVisible on the Service option. The FilterList
            // notification has already fired before this flag changes.
            FilterList[FilterList.IndexOf(FilterList.Single(x => x.Id == SearchFilter.Id))].IsVisible = true;
        }

        public List<Filter> InitializeFilter()
        {
            // A new list is built on each call, so flags set on an earlier list don't carry over.
            return new List<Filter>() {
                new Filter{
                    Id=1,
                    Name=Vernacular.Catalog.GetString("Filter_Option_All"),
                    FilterType = FilterTypeEnum.ProductAndService,
                    FilterGroup=FilterGroupEnum.ItemType
                },
                new Filter{
                    Id=2,
                    Name=Vernacular.Catalog.GetString("Filter_ProductService_Option_Product"),
                    FilterType = FilterTypeEnum.ProductAndService,
                    FilterGroup=FilterGroupEnum.ItemType
                },
                new Filter{
                    Id=3,
                    Name=Vernacular.Catalog.GetString("Filter_ProductService_Option_Service"),
                    FilterType = FilterTypeEnum.ProductAndService,
                    FilterGroup=FilterGroupEnum.ItemType
                } };
        }

        private async Task GetData()
        {
            //Get all the product and services
            TotalProductService = await Task.Run(() => ProductDataAccess.GetProductServices(1));
            // This publishes the unfiltered list first. A non-"All" filter then replaces it with a
            // subset.
            LstProductandService = TotalProductService;

            // Id 1 is "All", which needs no filtering. For example, Id 2 narrows the list to
            // products.
            if (SearchFilter.Id != 1)
            {
                FilterProductService(SearchFilter.Id);
            }
        }
    }
}

/*
 * A modal page for picking a from and to date, bound two-way to a DateRangeViewModel, that reports
 * the result through the DateRangeSelected event. The constructor loads the view model from the
 * given range and keeps what GetRestoreData returns before any editing happens. Save checks that
 * From is not after To. If it passes, Save raises the event with IsCancel false and closes the
 * modal; otherwise it shows an alert. Cancel and the hardware back button put the kept data back,
 * set IsCancel true and raise the same event, so subscribers tell saving from cancelling only by
 * IsCancel.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.Managers;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.View
{
    internal sealed class DateRangeList : CreateEditPage
    {
        /// <summary>
        /// Signature of DateRangeSelected. dateRangeArgs is the view model's current DateRangeList,
        /// whose IsCancel flag tells a save from a cancel.
        /// </summary>
        public delegate void DateRangeSelectedHandler(
            object sender,
            DateRange dateRangeArgs);

        #region Private Members

        /// <summary>
        /// Its DateRangeList is what the pickers edit, through the binding paths
        /// "DateRangeList.DateFrom" and "DateRangeList.DateTo".
        /// </summary>
        readonly DateRangeViewModel _viewModel;
        ToolbarItem _saveButton;
        /// <summary>
        /// Filled once in the constructor. OnClose puts it back into the view model so the
        /// subscriber gets this range instead of the edited one.
        /// </summary>
        readonly DateRange _tempDateRange;
        /// <summary>
        /// Both picker handlers write this flag, but the Save action recomputes it from the bound
        /// dates before reading it.
        /// </summary>
        bool _isValid = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// Holds the range passed to the constructor; nothing else in this class reads it.
        /// </summary>
        public DateRange DataRange;
        public event DateRangeSelectedHandler DateRangeSelected;

        #endregion


        public DateRangeList(DateRange dateRange)
        {
            DataRange = dateRange;
            string title = string.Empty;

            title = Device.OnPlatform<string>(Catalog.GetString("Filter_DateRange_Title_IOS"), Catalog.GetString("Filter_DateRange_Title_Andr"), Catalog.GetString("Filter_DateRange_Title_Win"));
            Title = title;
            _viewModel = new DateRangeViewModel();
            // Loads the range before setting BindingContext and building the view, so the pickers
            // bind to the loaded dates.
            _viewModel.GetFilter(dateRange);
            BindingContext = _viewModel;
            InitalizeView();

            // Taken after the view is built; OnClose restores it on cancel.
            _tempDateRange = _viewModel.DateRangeList.GetRestoreData();
        }


        protected override void BuildView(StackLayout layout)
        {
            // _isLoading is inherited. While it is set, no toolbar items or date rows are added.
            if (_isLoading)
                return;

            ToolbarItems.Add(new ToolbarItem(Catalog.GetString("Cancel"), null, () =>
                    {
                        OnClose(true);
                    },
                  ToolbarItemOrder.Primary, _toolBarCancelPriority));

            string savebutton = string.Empty;
            savebutton = Device.OnPlatform<string>(Catalog.GetString("SaveLabel_IOS"), Catalog.GetString("SaveLabel_Andr"), Catalog.GetString("SaveLabel_Win"));
            _saveButton = new ToolbarItem(savebutton, null,
                     () =>
                     {
                         // Only the date parts are compared. A From of the 5th at 18:00 and a To
                         // of the 5th at 09:00 counts as valid, because both are the 5th.
                         _isValid = (Convert.ToDateTime(_viewModel.DateRangeList.DateFrom)).Date <= (Convert.ToDateTime(_viewModel.DateRangeList.DateTo)).Date;
                         if (_isValid)
                         {
                             var dateRangeSelected = DateRangeSelected;
                             // Without a subscriber, a valid save does nothing: the page stays
                             // open and IsCancel is left unchanged.
                             if (dateRangeSelected != null)
                             {
                                 _viewModel.DateRangeList.IsCancel = false;
                                 dateRangeSelected(this, _viewModel.DateRangeList);
                                 // Not awaited, so the action returns before the modal has closed.
                                 Navigation.PopModalAsync();
                             }
                         }
                         else
                         {
                             string alertmsg = string.Empty;
                             alertmsg = Catalog.GetString ("DateRange_Error_AlertMessage");
                             DisplayAlert(string.Empty, alertmsg, Catalog.GetString("OKButton"));
                         }
                     },
                 ToolbarItemOrder.Primary, _toolBarSavePriority);

            ToolbarItems.Add(_saveButton);
            AddInvoiceDate(layout);
        }

        #region Events

        protected override bool OnBackButtonPressed()
        {
            // Passes no popView, so OnClose only restores and reports the range, and
            // base.OnBackButtonPressed handles the navigation.
            OnClose();
            return base.OnBackButtonPressed();
        }

        #endregion


        #region CustomView


        void AddInvoiceDate(StackLayout finalLayout)
        {
            finalLayout.BackgroundColor = BrandingManager.LightGrey();

            var labelFrom = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = Color.FromHex("#222222"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = Catalog.GetString("Filter_DateRange_DateFromLabel"),
            };

            var datePickerFrom = new CustomDatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Format = "d"
            };
            // Each handler compares its new date against the other picker's bound value to set
            // _isValid.
            datePickerFrom.DateSelected += datePickerFrom_DateSelected;
            datePickerFrom.SetBinding(DatePicker.DateProperty, "DateRangeList.DateFrom", BindingMode.TwoWay);

            StackLayout stackFrom;
            stackFrom = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.White,
                    Children ={ labelFrom, datePickerFrom },
                    Padding = new Thickness(10, Device.OnPlatform<int>(10, 5, 5), Device.OnPlatform<int>(10, 0, 0), 5),
                };

            var labelTo = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = Color.FromHex("#222222"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = Catalog.GetString("Filter_DateRange_DateToLabel"),
            };

            var datePickerTo = new CustomDatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Format = "d"
            };
            datePickerTo.DateSelected += datePickerTo_DateSelected;
            datePickerTo.SetBinding(DatePicker.DateProperty, "DateRangeList.DateTo", BindingMode.TwoWay);
			var stackTo = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.White,
                    Children ={ labelTo, datePickerTo },
                    Padding = new Thickness(10, 5, Device.OnPlatform<int>(10, 0, 0), 10),
                };

            var stackList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Children ={stackFrom, ListSeparator(),stackTo},
                Padding = new Thickness (Device.OnPlatform (0, 10, 0), Device.OnPlatform (0, 5, 0), Device.OnPlatform (0, 10, 10), 0)
            };

            finalLayout.Children.Add(stackList);
        }

        private void datePickerTo_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The check is strict, so a To date equal to From still counts as valid.
            if (e.NewDate < (Convert.ToDateTime(_viewModel.DateRangeList.DateFrom)).Date)
            {
                _isValid = false;
            }
            else
            {
                _isValid = true;
            }

        }

        private void datePickerFrom_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Mirrors the To handler: only a From strictly later than To counts as invalid.
            if (e.NewDate > (Convert.ToDateTime(_viewModel.DateRangeList.DateTo)).Date)
            {
                _isValid = false;
            }
            else
            {
                _isValid = true;
            }
        }

        /// <summary>
        /// Builds a 1-unit-high grey line inside a padded stack, so the line is inset from the left
        /// edge.
        /// </summary>
        StackLayout ListSeparator()
        {
            var boxView = new BoxView
            {
                Color = BrandingManager.VeryLightGrey(),
                HeightRequest = 1,
                IsVisible = true
            };

            var stackLayout = new StackLayout
            {
                Children ={boxView},
                Padding = new Thickness(10, 0, Device.OnPlatform(0, 10, 0), 0),
                IsVisible = true,
            };

            return stackLayout;
        }

        /// <summary>
        /// popView is true only from the Cancel toolbar item. The back button leaves it false
        /// because the base handler already closes the page.
        /// </summary>
        private void OnClose(bool popView = false)
        {
            var dateRangeSelected = DateRangeSelected;
            // With no subscriber nothing is restored or popped, so even Cancel leaves the page
            // open.
            if (dateRangeSelected != null)
            {
                // Swaps the edited range for the restore data, so the subscriber never sees the
                // edits made in the pickers. IsCancel is then set on that restored object.
                _viewModel.DateRangeList = _tempDateRange;
                _viewModel.DateRangeList.IsCancel = true;
                dateRangeSelected(this, _viewModel.DateRangeList);
                if (popView)
                {
                   Navigation.PopModalAsync();
                }
            }
        }
        #endregion

    }
}

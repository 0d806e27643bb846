/*
 * Shows one sales invoice as a read-only detail page and keeps it in step with the server. The
 * constructor loads the invoice into the view model. BuildView then stacks the page from top to
 * bottom: a header with the contact, total, status, record-payment button and dates; the line
 * items; country-dependent totals; the payments; the outstanding amount; and notes and terms. On
 * the first appearance SyncInvoiceAndPayments pulls master data, the invoice and its payments,
 * then rebuilds the page. For unpaid CountryEnum.ES invoices it then checks the contact's
 * equivalence surcharge flag against the line items. Child pages for payments and editing are
 * pushed modally and report back through delegates that clear the shared _viewModel.IsClicked flag
 * and re-sync. The _taxAmount1 and _taxAmount2 totals are filled while line items are laid out and
 * read afterwards by the totals block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments;
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Sage.BelviVan.VelbeLix.View.Helpers;
using Sage.BelviVan.VelbeLix.ViewModel;
using Vernacular;
using Xamarin;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    /// <summary>
    /// Detail page for one invoice. ITapLock supplies the TapLock property that AcquireTapLock and
    /// ReleaseTapLock use in EditInvoice to stop a second edit tap while the first is in progress.
    /// </summary>
    public class SalesInvoiceDetail : DetailPage, ITapLock
    {
        #region Fields

        /// <summary>
        /// Holds the loaded invoice in SalesInvoice, which GetSalesInvoiceById replaces on every
        /// reload. Its IsClicked flag is the single guard shared by every tap that pushes a page,
        /// and it is handed as-is to the payment and edit pages, so they work on the same invoice
        /// object.
        /// </summary>
        private SalesInvoiceViewModel _viewModel;
        /// <summary>
        /// Screen width, captured once. Most widths and paddings below are fractions of it; for
        /// example, on a 360-wide screen 0.44 gives a 158.4-wide label and 0.05 gives an 18 left
        /// padding.
        /// </summary>
        private readonly double _width;
        private readonly IDeviceDetails _ideviceDetails;
        /// <summary>
        /// Decides whether the GB, DE and FR totals show the net and tax rows or a single non-VAT
        /// net row. It is read here and read again after master data sync, because that sync can
        /// change the account settings it comes from.
        /// </summary>
        private bool _shouldShowVATField;
        /// <summary>
        /// Country captured at construction. The layout switches, the master-data sync and the
        /// surcharge check all branch on it.
        /// </summary>
        private CountryEnum _countryCode;
        /// <summary>
        /// Running sums of TaxAmount1 and TaxAmount2 over the non-deleted line items. AddLineItems
        /// resets and fills them, and only the CountryEnum.CA branch of AddSubtotalAndTaxes reads
        /// them, so the line items must be laid out before the totals.
        /// </summary>
        private decimal _taxAmount1 = 0;
        private decimal _taxAmount2 = 0;

        /// <summary>
        /// variable to refresh the Current salesInvoice and its LineItems, if returned from payments page
        /// </summary>
        private bool _isInitialLoad = true;

        #endregion

        #region constructor
        /// <summary>
        /// Loads the invoice by id and remembers it in _apiObject, the object that
        /// SyncInvoiceAndPayments later sends to EntitiesSyncHelper.Sync. The country and VAT flag
        /// are captured before InitalizeView and the toolbar are set up.
        /// </summary>
        public SalesInvoiceDetail(int salesInvoiceId)
        {
            _ideviceDetails = App.Instance.DeviceDetails;
            _width = _ideviceDetails.ScreenWidth();
            _viewModel = new SalesInvoiceViewModel();
            _viewModel.GetSalesInvoiceById(salesInvoiceId);
            // _apiObject starts as the same SalesInvoice instance the view model just loaded.
            // Later it is swapped for the object handed back by the edit or payment pages.
            _apiObject = _viewModel.SalesInvoice;
            // Formatting through "{0}" turns a null number into an empty title instead of leaving
            // Title null.
            Title = string.Format("{0}", _viewModel.SalesInvoice.FormatedSalesInvoiceNumber);
            _countryCode = App.Country;
            _shouldShowVATField = AccountSettingsHelper.ShouldShowVatFields();
            InitalizeView();
            this.AddToolBarItems();
        }

        #endregion
        #region TapLock auto-implement
        public TapLock TapLock { get; set; }
        #endregion
        #region override methods

        /// <summary>
        /// Rebuilds the whole page from scratch each time, so the layout is cleared first to avoid
        /// duplicated rows. The order is fixed: AddLineItems must run before AddFinalAmounts
        /// because it fills the per-tax sums the CountryEnum.CA totals show. Only the block after
        /// the outstanding amount depends on the country, changing which of notes, terms and
        /// correction reason appear and in what order.
        /// </summary>
        protected override void BuildView(StackLayout layout)
        {
            layout.Children.Clear();
            layout.BackgroundColor = Color.White;
            layout.Children.Add(this.HeaderBox());
            // A 4-high bar in the status colour from the view model, the same colour
            // AddAmountStatusDetails uses for the status text.
            var colorLine = new BoxView { WidthRequest = this.Width, Color = this._viewModel.Color, HeightRequest = 4 };
            layout.Children.Add(colorLine);
            AddLineItemHeader(layout);
            layout.Children.Add(SingleSeperator());
            this.AddLineItems(layout);
            AddFinalAmounts(layout);
            layout.Children.Add(SingleSeperator());
            this.AddPayments(layout);
            AddOutStandingAmount(layout);
            // CountryEnum.ES puts the correction reason first, then notes and terms.
            // CountryEnum.DE shows terms before a reference block. Every other country shows
            // notes, then terms.
            switch (_countryCode)
            {
                case CountryEnum.DE:
                    AddTermsAndCondition(layout);
                    // For CountryEnum.DE the notes block displays the invoice Reference, so
                    // Reference is copied into Notes on the model before AddNotes reads it.
                    // AddNotes then titles it with the "referenceLabel" string. An empty Reference
                    // therefore hides the block.
                    _viewModel.SalesInvoice.Notes = _viewModel.SalesInvoice.Reference;
                    AddNotes(layout);
                    break;
                case CountryEnum.ES:
                    AddCorrectReasonLayout(layout);
                    AddNotes(layout);
                    AddTermsAndCondition(layout);
                    break;
                default:
                    AddNotes(layout);
                    AddTermsAndCondition(layout);
                    break;
            }
        }

        /// <summary>
        /// Runs every time the page becomes visible, including on return from the contact page or a
        /// modal child page. Resetting IsClicked here is what re-enables taps after a plain back
        /// navigation. The full server sync runs only on the first appearance; later refreshes come
        /// through the delegates below. Being async void, exceptions thrown after the first await
        /// are not returned to any caller.
        /// </summary>
        protected async override void OnAppearing()
        {
            _viewModel.IsClicked = false;
            if (_isInitialLoad)
            {
                _isInitialLoad = false;
                await SyncInvoiceAndPayments();
                // StatusSymbol is compared with the upper-cased enum name: Enum.GetName gives
                // "Unpaid", and ToUpperInvariant turns it into "UNPAID". The surcharge check
                // therefore runs only for unpaid CountryEnum.ES invoices, and only after the sync
                // has reloaded the invoice.
                if ((_countryCode == CountryEnum.ES) && (_viewModel.SalesInvoice.Status.StatusSymbol == Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Unpaid).ToUpperInvariant()))
                {
                    await SyncContactForSurchargeCheck();
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Header block on the grey background. It holds the name and contact icons, the total and
        /// status, the record-payment button and the dates.
        /// </summary>
        private Layout HeaderBox()
        {
            StackLayout finalAmountStackLayout = new StackLayout { BackgroundColor = BrandingManager.Grey(), Padding = new Thickness(15, 15, 15, 10) };
            AddNameAndIconSection(finalAmountStackLayout);
            AddAmountStatusDetails(finalAmountStackLayout);
            // The record-payment button is added only when a status exists and its symbol is not
            // "PAID" (the upper-cased PaymentStatusEnum.Paid name). A null status hides the button
            // as well.
            if (_viewModel.SalesInvoice.Status != null && _viewModel.SalesInvoice.Status.StatusSymbol != Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Paid).ToUpperInvariant())
            {
                AddRecordPaymentDetails(finalAmountStackLayout);
            }
            AddDateDetails(finalAmountStackLayout);
            return finalAmountStackLayout;
        }

        /// <summary>
        /// Builds the top header row: the contact and company names on the left, taking half the
        /// screen width, and call, chat and email icons on the right. The icons' visibility depends
        /// on which contact details exist and whether the device can place calls.
        /// </summary>
        private void AddNameAndIconSection(StackLayout layout)
        {
            Label lblName = new Label { TextColor = Color.White, FontSize = (Font.SystemFontOfSize(26)).FontSize, Text = _viewModel.SalesInvoice.FormattedContactName, LineBreakMode = LineBreakMode.TailTruncation };
            lblName.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Shares the IsClicked guard with the payment taps, so a quick double tap
                    // pushes at most one page. The flag is set before the contact id check below.
                    if (_viewModel.IsClicked)
                        return;
                    _viewModel.IsClicked = true;
                    // Invoices with no contact id, or one of zero or less, open nothing.
                    if (!_viewModel.SalesInvoice.ContactId.HasValue || (_viewModel.SalesInvoice.ContactId.HasValue && _viewModel.SalesInvoice.ContactId <= 0))
                        return;
                    // The pushed contact is the locally stored contact, overlaid with the name,
                    // company and addresses printed on this invoice, and shown read-only.
                    Contact contact = this.FormatSalesInvoiceContatDetails();
                    var contactDetailsPage = new ContactDetail(contact, isReadOnly: true);
                    // Not awaited. IsClicked stays true until OnAppearing resets it when the user
                    // comes back.
                    Navigation.PushAsync(contactDetailsPage);
                }
                )
            });
            // A missing company name becomes an empty string so the label still takes its place
            // under the name.
            Label lblCompanyName = new Label { TextColor = Color.Gray, FontSize = (Font.SystemFontOfSize(18)).FontSize, Text = _viewModel.SalesInvoice.FormattedCompanyName ?? string.Empty, LineBreakMode = LineBreakMode.TailTruncation };
            var nameLayout = new StackLayout()
            {
                Children =
                {
                    new StackLayout()
                    {
                        Children =
                        {
                            lblName,
                            lblCompanyName
                        },
                        Orientation =  StackOrientation.Vertical,
                        Spacing = 1
                    }
                },
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                WidthRequest = 0.5 * this._width
            };
            // Device.OnPlatform chooses the catalog key for the current platform, and the catalog
            // string is used as an image file name.
            string callImgPath = Device.OnPlatform<string>(
                iOS: Catalog.GetString("CallIcon_IOS"),
                Android: Catalog.GetString("CallIcon_Andr"),
                WinPhone: Catalog.GetString("CallIcon_Win"));
            Image imgCall = new Image()
            {
                Source = (FileImageSource)callImgPath,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 32
            };
            // The call, message and email actions are view model commands, so this page only wires
            // taps to them.
            imgCall.GestureRecognizers.Add(new TapGestureRecognizer() { Command = _viewModel.CallClickCommand });

            string chatImgPath = Device.OnPlatform<string>(
               iOS: Catalog.GetString("ChatIcon_IOS"),
               Android: Catalog.GetString("ChatIcon_Andr"),
               WinPhone: Catalog.GetString("ChatIcon_Win"));
            Image imgChat = new Image()
            {
                Source = (FileImageSource)chatImgPath,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 32
            };
            imgChat.GestureRecognizers.Add(new TapGestureRecognizer() { Command = _viewModel.MessageClickCommand });

            string emailImgPath = Device.OnPlatform<string>(
               iOS: Catalog.GetString("EmailIcon_IOS"),
               Android: Catalog.GetString("EmailIcon_Andr"),
               WinPhone: Catalog.GetString("EmailIcon_Win"));

            Image imgEmail = new Image()
            {
                Source = emailImgPath,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 32
            };
            imgEmail.GestureRecognizers.Add(new TapGestureRecognizer() { Command = _viewModel.EmailClickCommand, NumberOfTapsRequired = 1 });

            // The email icon is hidden only when a contact is attached and has no email address.
            // With no contact object, all icons stay visible unless the telephony check below
            // hides them.
            if (_viewModel.SalesInvoice.Contact != null && string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Email))
            {
                imgEmail.IsVisible = false;
            }

            var line = new BoxView { Color = BrandingManager.SpacerGrey(), HeightRequest = 30, WidthRequest = 1, VerticalOptions = LayoutOptions.Center };

            // With neither a mobile nor a telephone number, the call and chat icons go, along with
            // the divider between them.
            if (_viewModel.SalesInvoice.Contact != null && string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Mobile) && string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Telephone))
            {
                imgCall.IsVisible = false;
                imgChat.IsVisible = false;
                line.IsVisible = false;
            }

            var line2 = new BoxView { Color = BrandingManager.SpacerGrey(), HeightRequest = 30, WidthRequest = 1, VerticalOptions = LayoutOptions.Center };

            // The second divider sits between chat and email, so it is kept only when both an
            // email address and at least one phone number exist. For example, email present and
            // both phones empty hides it.
            if (_viewModel.SalesInvoice.Contact != null)
            {
                if (string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Email)
                    || (string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Mobile) && string.IsNullOrEmpty(_viewModel.SalesInvoice.Contact.Telephone)))
                {
                    line2.IsVisible = false;
                }
            }

            // Order on screen: call, divider, chat, divider, email. Each divider's visibility is
            // set to match its neighbours above.
            var lAyout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { imgCall, line, imgChat, line2, imgEmail }
            };


            // On a device that cannot place calls, call, chat and both dividers are hidden
            // whatever the contact holds, leaving at most the email icon.
            if (!_ideviceDetails.HasTelephonyFeature())
            {
                imgCall.IsVisible = false;
                line.IsVisible = false;
                imgChat.IsVisible = false;
                line2.IsVisible = false;
            }

            var finalStackLayout = new StackLayout()
            {
                Children =
                {
                    nameLayout,
                    lAyout
                },
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            layout.Children.Add(finalStackLayout);
        }

        /// <summary>
        /// Total in large white text, formatted for the current culture, with the view model's
        /// status text underneath in the status colour.
        /// </summary>
        private void AddAmountStatusDetails(StackLayout layout)
        {
            Label lblAmount = new Label { Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total), TextColor = BrandingManager.White(), FontSize = (Font.SystemFontOfSize(36)).FontSize };
            var innerStack = new StackLayout { Children = { lblAmount }, Orientation = StackOrientation.Vertical, Spacing = 0 };
            Label lblStatus = new Label { Text = _viewModel.StatusString, TextColor = _viewModel.Color, FontSize = (Font.SystemFontOfSize(18)).FontSize };
            var finalStackLayout = new StackLayout() { Children = { innerStack, lblStatus }, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
            layout.Children.Add(finalStackLayout);
        }

        private void AddRecordPaymentDetails(StackLayout layout)
        {
            var recordPaymentCell = this.RecordPaymentCell();
            layout.Children.Add(recordPaymentCell);
        }

        /// <summary>
        /// Two columns: the fixed due-date and invoice-date labels on the left and the invoice's
        /// formatted dates on the right. The gap between them comes from per-platform values: left
        /// padding of 5, 10 or 0 and spacing of 20, 0 or 0 for iOS, Android and WinPhone.
        /// </summary>
        private void AddDateDetails(StackLayout layout)
        {
            Label lblDueDate = new Label { Text = Catalog.GetString("DueDateLabel"), TextColor = Color.White, XAlign = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand };
            Label lblInvoiceDate = new Label { Text = Catalog.GetString("InvoiceDateLabel"), TextColor = Color.White, XAlign = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand };
            var labelStack = new StackLayout { Children = { lblDueDate, lblInvoiceDate }, Orientation = StackOrientation.Vertical, Spacing = 0 };
            Label lblDueDateValue = new Label { Text = _viewModel.SalesInvoice.FormattedDueDate, TextColor = Color.White, XAlign = TextAlignment.End, HorizontalOptions = LayoutOptions.StartAndExpand };
            Label lblInvoiceDateValue = new Label { Text = _viewModel.SalesInvoice.FormattedInvoiceDate, TextColor = Color.White, XAlign = TextAlignment.End, HorizontalOptions = LayoutOptions.StartAndExpand };
            var labelValueStack = new StackLayout { Children = { lblDueDateValue, lblInvoiceDateValue }, Orientation = StackOrientation.Vertical, Spacing = 0, Padding = new Thickness(Device.OnPlatform<int>(5, 10, 0), 0, 0, 0) };
            var finalStackLayout = new StackLayout { Children = { labelStack, labelValueStack }, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.StartAndExpand, Spacing = Device.OnPlatform<int>(20, 0, 0) };
            layout.Children.Add(finalStackLayout);
        }

        /// <summary>
        /// Grey column header above the items: a description heading with 5% left padding and an
        /// amount heading with 6% right padding, each 44% of the screen wide.
        /// </summary>
        private void AddLineItemHeader(StackLayout layout)
        {
            string descriptionLabel = Device.OnPlatform<string>(
                iOS: Catalog.GetString("InvoiceDetails_Item_Header_IOS"),
                Android: Catalog.GetString("InvoiceDetails_Item_Header_Andr"),
                WinPhone: Catalog.GetString("InvoiceDetails_Item_Header_Win"));
            Label lblDescrption = new Label
            {
                WidthRequest = _width * 0.44,
                Text = descriptionLabel,
                YAlign = TextAlignment.Center,
                FontSize = (Font.SystemFontOfSize(12)).FontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                XAlign = TextAlignment.Start
            };
            StackLayout layoutDescription = new StackLayout
            {
                Children = { lblDescrption },
                Padding = new Thickness(_width * 0.05, 7, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            string amountLabel = Device.OnPlatform<string>(
                iOS: Catalog.GetString("InvoiceDetails_Amount_Header_IOS"),
                Android: Catalog.GetString("InvoiceDetails_Amount_Header_Andr"),
                WinPhone: Catalog.GetString("InvoiceDetails_Amount_Header_Win"));
            var lblAmount = new Label
            {
                WidthRequest = _width * 0.44,
                Text = amountLabel,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.End,
                FontSize = (Font.SystemFontOfSize(12)).FontSize,
                FontAttributes = FontAttributes.Bold
            };
            StackLayout layoutLabel = new StackLayout
            {
                Children = { lblAmount },
                Padding = new Thickness(0, 7, _width * 0.06, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            StackLayout finalLayout = new StackLayout
            {
                HeightRequest = 32,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = BrandingManager.LightGrey(),
                Children = { layoutDescription, layoutLabel }
            };
            layout.Children.Add(finalLayout);
        }

        /// <summary>
        /// One right-aligned totals row: the label is 40% and the value 45% of the screen width.
        /// For example, on a 360-wide screen that is 144 and 162. Both take the same font
        /// attributes, so a bold total is bold on both sides.
        /// </summary>
        private StackLayout FinalAmountStackRow(string label, string value, FontAttributes fontAttributes)
        {
            Label valueItem = new Label
            {
                WidthRequest = _width * 0.45,
                HeightRequest = 18,
                TextColor = BrandingManager.Grey(),
                FontSize = (Font.SystemFontOfSize(14).FontSize),
                XAlign = TextAlignment.End,
                Text = value,
                FontAttributes = fontAttributes
            };
            StackLayout final = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        WidthRequest = _width * 0.40,
                        HeightRequest = 18,
                        Text = label,
                        TextColor = BrandingManager.Grey(),
                        FontSize = (Font.SystemFontOfSize(14).FontSize),
                        XAlign = TextAlignment.End,
                        FontAttributes = fontAttributes
                    },
                    valueItem,
                },
                Padding = new Thickness(0, 5, 0, 0)
            };
            return final;
        }

        /// <summary>
        /// Single right-aligned label, 45% of the width, that takes its family, attributes and size
        /// from the given Font. It is used for each line item's total.
        /// </summary>
        private StackLayout LineItemStackRow(string value, Font font)
        {
            StackLayout final = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        WidthRequest = _width * 0.45,
                        HeightRequest = 18,
                        Text = value,
                        TextColor = BrandingManager.Grey(),
                        FontFamily=font.FontFamily,
                        FontAttributes=font.FontAttributes,
                        FontSize = font.FontSize,
                        XAlign = TextAlignment.End
                    }
                },
                Padding = new Thickness(0, 10, 0, 0)
            };
            return final;
        }

        /// <summary>
        /// Adds one row per non-deleted line item: description and "quantity @ unit price" on the
        /// left, the formatted total on the right, and a country-dependent third line under the
        /// description. A separator follows each row. The loop also builds up the tax sums used
        /// later by the CountryEnum.CA totals.
        /// </summary>
        private void AddLineItems(StackLayout layout)
        {
            // A null item list adds nothing and returns before the tax sums are reset.
            if (_viewModel.SalesInvoice.LineItems == null)
            {
                return;
            }
            // The sums are reset because BuildView runs again after every sync. Without this, each
            // rebuild would add the same items' tax once more.
            _taxAmount1 = 0;
            _taxAmount2 = 0;
            foreach (var item in _viewModel.SalesInvoice.LineItems.Where(x => !x.IsDeleted))
            {
                Label lblItemDescription = new Label { WidthRequest = _width * 0.44, HorizontalOptions = LayoutOptions.Start, FontSize = Font.SystemFontOfSize(18).FontSize, FontAttributes = FontAttributes.Bold, XAlign = TextAlignment.Start, LineBreakMode = LineBreakMode.TailTruncation, Text = item.Description };
                // Quantity and culture-formatted unit price. For example, quantity 2 at 5 gives "2
                // @ " followed by 5 in the local currency format.
                Label lblItemQuantity = new Label { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.End, XAlign = TextAlignment.Start, TextColor = Color.Gray, FontSize = (Font.SystemFontOfSize(12).FontSize), Text = string.Format("{0} @ {1}", item.Quantity, CultureUtilities.FormatCurrencyCulture(item.UnitPrice)) };
                StackLayout layoutTotalLabel = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children = { this.LineItemStackRow(item.FormattedTotal(), Xamarin.Forms.Font.SystemFontOfSize(14)) },
                    Padding = new Thickness(0, 5, 20, 12)
                };
                var layoutItemDescription = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Children = { lblItemDescription, lblItemQuantity },
                    Padding = new Thickness(this._width * 0.05, 4, 0, 5),
                    Spacing = 0
                };
                var taxStcakLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { layoutItemDescription, layoutTotalLabel }
                };
                // Third line under the description. CountryEnum.CA shows the tax code name and
                // CountryEnum.US the tax rate display name. GB, DE and ES show a discount line,
                // and FR shows a currency-formatted discount plus the VAT scheme. Any other
                // country gets no third line.
                switch (_countryCode)
                {
                    case CountryEnum.CA:
                        layoutItemDescription.Children.Add(GetItemTaxLabel(_viewModel.GetTaxCodeName(item.TaxCodeId)));
                        break;
                    case CountryEnum.US:
                        var taxRateName = TaxRateHelper.GetTaxRateDisplayNameForLineItem(item);
                        layoutItemDescription.Children.Add(GetItemTaxLabel(taxRateName));
                        break;
                    case CountryEnum.GB:
                    case CountryEnum.DE:
                    case CountryEnum.ES:
                    {
                        // The discount line has text only when both Discount and
                        // DiscountPercentage are non-zero. Here the amount is passed to the format
                        // string as a raw decimal, whereas the FR branch formats it as currency.
                        var labelTaxDiscount = new Label
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.End,
                            XAlign = TextAlignment.Start,
                            TextColor = Color.Gray,
                            FontSize = (Font.SystemFontOfSize(12).FontSize),
                            Text = (item.Discount != 0 && item.DiscountPercentage != 0) ? string.Format(Catalog.GetString("SalesInvoice_Detail_ItemDiscount_Label",
                                "{0} - Discount Percentage, {1} - Discount Amount /{0}% Discount = {1}"), item.DiscountPercentage, item.Discount) : string.Empty
                        };
                        // An empty discount label is hidden, so an item without a discount adds no
                        // blank line.
                        labelTaxDiscount.IsVisible = !string.IsNullOrEmpty(labelTaxDiscount.Text);
                        layoutItemDescription.Children.Add(labelTaxDiscount);
                    }
                        break;
                    case CountryEnum.FR:
                        var labelDiscount = new Label
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.End,
                            XAlign = TextAlignment.Start,
                            TextColor = Color.Gray,
                            FontSize = (Font.SystemFontOfSize(12).FontSize),
                            Text = (item.Discount != 0 && item.DiscountPercentage != 0) ? string.Format(Catalog.GetString("SalesInvoice_Detail_ItemDiscount_Label",
                                "{0} - Discount Percentage, {1} - Discount Amount /{0}% Discount = {1}"), item.DiscountPercentage, CultureUtilities.FormatCurrencyCulture(item.Discount)) : string.Empty
                        };
                        labelDiscount.IsVisible = !string.IsNullOrEmpty(labelDiscount.Text);
                        layoutItemDescription.Children.Add(labelDiscount);
                        // The VAT scheme line is added only when the item carries a TaxCode
                        // object.
                        if (item.TaxCode != null)
                        {
                            layoutItemDescription.Children.Add(GetItemTaxLabel(item.TaxCode.FormatVatScheme));
                        }
                        break;
                }

                layout.Children.Add(taxStcakLayout);
                layout.Children.Add(this.SingleSeperator());

                // Summed for every non-deleted item whatever the country. For example, two
                // CountryEnum.CA items with TaxAmount1 of 3 and 2 and TaxAmount2 of 0 leave 5 and
                // 0.
                this._taxAmount1 += item.TaxAmount1;
                this._taxAmount2 += item.TaxAmount2;
            }
        }

        private Label GetItemTaxLabel(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                XAlign = TextAlignment.Start,
                TextColor = Color.Gray,
                FontSize = (Font.SystemFontOfSize(12).FontSize),
                Text = text
            };
        }

        /// <summary>
        /// Only CountryEnum.US gets a carriage row, and it comes before the subtotal block.
        /// </summary>
        private void AddFinalAmounts(StackLayout layout)
        {
            if (_countryCode == CountryEnum.US)
            {
                AddCarrageAmountField(layout);
            }
            AddSubtotalAndTaxes(layout);
        }

        private void AddCarrageAmountField(StackLayout layout)
        {
            // A carriage amount of zero or less adds no row.
            if (_viewModel.SalesInvoice.Carriage > 0)
            {
                StackLayout finalLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        FinalAmountStackRow(Catalog.GetString("Carriage"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Carriage), FontAttributes.None),
                    },
                    Padding = new Thickness(10, 0, 20, 0)
                };
                layout.Children.Add(finalLayout);
            }
        }

        /// <summary>
        /// Totals block, right-aligned under the items. Each country gets its own rows, always
        /// ending with a bold total. A country with no case here gets an empty block.
        /// </summary>
        private void AddSubtotalAndTaxes(StackLayout layout)
        {
            StackLayout finalLayout = new StackLayout() { HorizontalOptions = LayoutOptions.EndAndExpand, Orientation = StackOrientation.Vertical, Spacing = 0, Padding = new Thickness(10, 0, 20, 0) };
            switch (_countryCode)
            {
                case CountryEnum.US:
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("DiscountAmount_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.GetTotalDiscount()), FontAttributes.None));
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("SubTotal_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet), FontAttributes.None));
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_VATTAX_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalTax), FontAttributes.None));
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_Total_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total), FontAttributes.Bold));
                    break;
                case CountryEnum.GB:
                case CountryEnum.DE:
                case CountryEnum.FR:
                    // CountryEnum.FR shares the GB and DE rows but first adds the invoice's total
                    // discount.
                    if (_countryCode == CountryEnum.FR)
                        finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("DiscountAmount_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.GetTotalDiscount()), FontAttributes.None));
                    // VAT-registered accounts see the net amount and the tax amount. Others see a
                    // single net row under a different label, with no tax row.
                    if (_shouldShowVATField)
                    {
                        finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_NetAmount_Vat_User_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet), FontAttributes.None));
                        finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_VATTAX_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalTax), FontAttributes.None));
                    }
                    else
                    {
                        finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_NetAmount_NonVatUser_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet), FontAttributes.None));
                    }
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_Total_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total), FontAttributes.Bold));
                    break;
                case CountryEnum.CA:
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("SubTotal_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet), FontAttributes.None));
                    // Each tax row appears only when its sum over the line items is non-zero,
                    // labelled with the name from the invoice's tax profile. For example, sums of
                    // 5 and 0 give one row of 5 and no provincial row.
                    if (this._taxAmount1 != 0)
                    {
                        finalLayout.Children.Add(FinalAmountStackRow(this.GetTaxAmountLabel(), CultureUtilities.FormatCurrencyCulture(this._taxAmount1), FontAttributes.None));
                    }
                    if (this._taxAmount2 != 0)
                    {
                        finalLayout.Children.Add(FinalAmountStackRow(this.GetTaxAmountLabel(isProvincial: true), CultureUtilities.FormatCurrencyCulture(this._taxAmount2), FontAttributes.None));
                    }
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_Total_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total), FontAttributes.Bold));
                    break;
                case CountryEnum.ES:
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("NetAmountLabel"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet), FontAttributes.None));
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_VATTAX_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalTax), FontAttributes.None));
                    // The equivalence surcharge row is shown only when non-zero, while the IRPF
                    // row is always shown, even at zero.
                    if (_viewModel.SalesInvoice.EquivalenceSurchargeAmount != 0)
                    {
                        finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_EquivalenceSurcharge_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.EquivalenceSurchargeAmount), FontAttributes.None));
                    }
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_IRPFAmount_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.IRPFAmount), FontAttributes.None));
                    finalLayout.Children.Add(FinalAmountStackRow(Catalog.GetString("InvoiceDetails_Total_Label"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total), FontAttributes.Bold));
                    break;
            }

            layout.Children.Add(finalLayout);
        }

        /// <summary>
        /// Looks up the tax name from the invoice's tax profile id, where isProvincial selects the
        /// second tax's name. It reads TaxProfile.Id, so it is only called from the CountryEnum.CA
        /// branch.
        /// </summary>
        private string GetTaxAmountLabel(bool isProvincial = false)
        {
            return TaxProfiles.GetTaxNameByTaxProfileId(_viewModel.SalesInvoice.TaxProfile.Id, isProvincial);
        }

        /// <summary>
        /// A separator, then the bold outstanding amount aligned with the totals above.
        /// </summary>
        private void AddOutStandingAmount(StackLayout layout)
        {
            layout.Children.Add(SingleSeperator());
            StackLayout outstandingAmountLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    this.FinalAmountStackRow(Catalog.GetString("InvoicePayment_RecordPayment_Label_Outstanding"), CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.OutstandingAmount), FontAttributes.Bold)
                },
                Padding = new Thickness(10, 0, 20, 0),
            };
            layout.Children.Add(outstandingAmountLayout);
        }

        /// <summary>
        /// Grey title bar followed by the note text. An empty or null Notes adds nothing. The note
        /// block has a fixed height request of 64.
        /// </summary>
        private void AddNotes(StackLayout layout)
        {
            if (string.IsNullOrEmpty(_viewModel.SalesInvoice.Notes))
                return;
            
            // GER specific label.
            var noteLabel = App.Country == CountryEnum.DE ? Catalog.GetString("referenceLabel") :
                                      Device.OnPlatform<string>(
                                                    iOS: Catalog.GetString("NotesLabel"),
                                                    Android: Catalog.GetString("NotesLabel_Andr"),
                                                    WinPhone: Catalog.GetString("InvoiceDetails_Notes_Label_Win"));

            Label lblNotesTitle = new Label
            {
                TextColor = Color.Black,
                Text = noteLabel,
                FontSize = (Font.SystemFontOfSize(12).FontSize),
                FontAttributes = FontAttributes.Bold
            };
            StackLayout notesTitleStackLayout = new StackLayout
            {
                HeightRequest = 30,
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { lblNotesTitle },
                Padding = new Thickness(18, 10, 0, 0)
            };
            layout.Children.Add(notesTitleStackLayout);
            Label notesText = new Label
            {
                MinimumHeightRequest = 50,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = (Font.SystemFontOfSize(14).FontSize),
                Text = _viewModel.SalesInvoice.Notes
            };
            StackLayout notesLayout = new StackLayout
            {
                HeightRequest = 64,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Start,
                Children = { notesText },
                Padding = new Thickness(18, 10, 0, 18)
            };
            layout.Children.Add(notesLayout);
        }

        /// <summary>
        /// Same title-and-text pattern as the notes block, but without a fixed height, so longer
        /// terms can grow. Empty or null terms add nothing.
        /// </summary>
        private void AddTermsAndCondition(StackLayout layout)
        {
            if (string.IsNullOrEmpty(_viewModel.SalesInvoice.TermsAndConditions))
                return;
            string termsLabel = Device.OnPlatform<string>(
               iOS: Catalog.GetString("InvoiceDetails_TermsCondition_Label_IOS"),
               Android: Catalog.GetString("InvoiceDetails_TermsCondition_Label_Andr"),
               WinPhone: Catalog.GetString("InvoiceDetails_TermsCondition_Label_Win"));
            Label lblTermsCondition = new Label
            {
                TextColor = Color.Black,
                Text = termsLabel,
                FontSize = (Font.SystemFontOfSize(12).FontSize),
                FontAttributes = FontAttributes.Bold
            };
            StackLayout termsConditionStackLayout = new StackLayout
            {
                HeightRequest = 30,
                BackgroundColor = BrandingManager.LightGrey(),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { lblTermsCondition },
                Padding = new Thickness(18, 10, 0, 0)
            };
            layout.Children.Add(termsConditionStackLayout);
            Label label = new Label
            {
                MinimumHeightRequest = 70,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = (Font.SystemFontOfSize(14).FontSize),
                Text = _viewModel.SalesInvoice.TermsAndConditions
            };
            StackLayout termsCondition = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { label },
                Padding = new Thickness(18, 10, 0, 18)
            };
            layout.Children.Add(termsCondition);
        }

        /// <summary>
        /// One payment row: the "payment" label in the left 44%, then the culture-formatted amount
        /// in 36% of the width, followed by an arrow icon that signals the row can be tapped.
        /// </summary>
        private StackLayout PaymentItemView(SalesInvoicePayment paymentItem)
        {
            Label lblPaymentPrefix = new Label
            {
                WidthRequest = _width * 0.44,
                Text = Catalog.GetString("SalesInvoice_Payment_Label"),
                TextColor = BrandingManager.Grey(),
                FontSize = (Font.SystemFontOfSize(12).FontSize),
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            var layoutItemDescription = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { lblPaymentPrefix },
                Padding = new Thickness(this._width * 0.05, 0, 0, 0)
            };
            Label lblPaymentAmount = new Label
            {
                WidthRequest = _width * 0.36,
                Text = CultureUtilities.FormatCurrencyCulture(paymentItem.Amount),
                TextColor = BrandingManager.Grey(),
                FontSize = (Font.SystemFontOfSize(12).FontSize),
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center
            };
            var arrowImage = new Image() { Source = (FileImageSource)Device.OnPlatform<string>(iOS: Catalog.GetString("AllInvoiceIcon_IOS"), Android: Catalog.GetString("AllContactIcon_Andr"), WinPhone: Catalog.GetString("AllContactIcon_Win")) };
            var layoutTotalLabel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { lblPaymentAmount, arrowImage },
                Padding = new Thickness(Device.OnPlatform<int>(10, 0, 0), 7, 0, 7)
            };
            StackLayout taxStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { layoutItemDescription, layoutTotalLabel },
                Spacing = 0,
            };
            return taxStackLayout;
        }

        /// <summary>
        /// Adds a tappable row and a separator for each payment. A null or empty list adds no rows.
        /// </summary>
        private void AddPayments(StackLayout layout)
        {
            if (_viewModel.SalesInvoice.SalesInvoicePaymentList == null || _viewModel.SalesInvoice.SalesInvoicePaymentList.Count == 0)
            {
                return;
            }
            foreach (var payment in _viewModel.SalesInvoice.SalesInvoicePaymentList)
            {
                var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { PaymentItemView(payment) }, Spacing = 0 };
                var tapGesRec = new TapGestureRecognizer();
                // Each handler captures its own payment, so tapping a row opens the payment it
                // shows.
                var paymentItem = payment;
                tapGesRec.Tapped += (sender, e) =>
                {
                    MakePayment(paymentItem);
                };
                stackLayout.GestureRecognizers.Add(tapGesRec);
                layout.Children.Add(stackLayout);
                layout.Children.Add(SingleSeperator());
            }
        }

        /// <summary>
        /// Shows the correction reason under its heading. It is skipped when there is no reason or
        /// the reason has no name. When the invoice is not corrective, the block is added but
        /// hidden.
        /// </summary>
        private void AddCorrectReasonLayout(StackLayout layout)
        {
            if (_viewModel.SalesInvoice.CorrectionReason == null || String.IsNullOrEmpty(_viewModel.SalesInvoice.CorrectionReason.Name))
            {
                return;
            }

            var lblInvoiceCorrection = new Label
            {
                Text = Catalog.GetString("InvoiceDetails_CorrectReason_Label"),
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(18).FontSize,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold
            };

            var lblInvoiceCorrectionValue = new Label
            {
                TextColor = BrandingManager.Grey(),
                FontSize = Font.SystemFontOfSize(14).FontSize,
                XAlign = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                Text = _viewModel.SalesInvoice.CorrectionReason.Name
            };

            var labelStack = new StackLayout
            {
                Children = { lblInvoiceCorrection, lblInvoiceCorrectionValue },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(18, 10, 0, 18),
                IsVisible = _viewModel.SalesInvoice.IsCorrectiveInvoice
            };

            layout.Children.Add(labelStack);
        }

        /// <summary>
        /// Opens the tapped payment read-only in a modal page. The payment is placed on the shared
        /// invoice object, because RecordPaymentCreate receives the whole view model rather than
        /// the payment. Deleting there calls PaymentDeleted and cancelling calls PaymentCancel.
        /// </summary>
        private void MakePayment(SalesInvoicePayment item)
        {
            if (_viewModel.IsClicked)
            {
                return;
            }
            // Set after the guard so a second tap before the modal page opens does nothing.
            _viewModel.IsClicked = true;
            _viewModel.SalesInvoice.SalesInvoicePayment = item;
            _viewModel.SalesInvoice.SalesInvoicePayment.IsReadOnlyView = true;
            var recordController = new RecordPaymentCreate(_viewModel);
            recordController.SetDeleteDelegatemethod(PaymentDeleted);
            recordController.SetCancelDelegate(PaymentCancel);
            Navigation.PushModalAsync(new NavigationPage(recordController));
        }

        /// <summary>
        /// Rebuilds the toolbar: a send-invoice item that emails the PDF and, except for
        /// CountryEnum.DE, an edit item. Clearing first keeps items from piling up if this runs
        /// again.
        /// </summary>
        private void AddToolBarItems()
        {
            ToolbarItems.Clear();

            // On iOS the send item has no text and shows only its icon. Android and WinPhone use
            // the send-invoice label.
            string emailIcon = Device.OnPlatform(string.Empty, Catalog.GetString("SalesInvoice_SendInvoice_label"), Catalog.GetString("SalesInvoice_SendInvoice_label"));

            var image = Device.OnPlatform<string>(Catalog.GetString("AttachmentIcon_IOS"), Catalog.GetString("AttachmentIcon_Andr"), Catalog.GetString("AttachmentIcon_Andr"));

            ToolbarItems.Add(new ToolbarItem(emailIcon, image, async () => await EmailInvoicePDF(), ToolbarItemOrder.Default, 0));

           var cameraIcon = Device.OnPlatform<string>(
               iOS: string.Empty,
               Android: Catalog.GetString("EditIcon_Andr"),
               WinPhone: Catalog.GetString("EditIcon_Win"));
            var label = Device.OnPlatform<string>(
                iOS: Catalog.GetString("EditLabel"),
                Android: Catalog.GetString("SalesInvoice_EditInvoice_label"),
                WinPhone: Catalog.GetString("SalesInvoice_EditInvoice_label"));
            // CountryEnum.DE invoices get no edit item, so they cannot be edited from this page.
            if (App.Country != CountryEnum.DE)
            {
                ToolbarItems.Add(new ToolbarItem(label, cameraIcon, async () => await EditInvoice(), ToolbarItemOrder.Default, 0));
            }
        }

        /// <summary>
        /// Opens the edit page for unpaid invoices and shows an alert for any other status. Because
        /// of the || short-circuit, a null status returns before the tap lock is taken. Every path
        /// that takes the lock releases it, after the modal push completes or after the alert is
        /// dismissed.
        /// </summary>
        private async Task EditInvoice()
        {
            if (_viewModel.SalesInvoice.Status == null || (!this.AcquireTapLock()))
                return;
            // editImgPath holds the enum name "Unpaid". It is compared upper-cased ("UNPAID") with
            // StatusSymbol, the same test OnAppearing uses.
            var editImgPath = Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Unpaid);
            if (editImgPath != null && _viewModel.SalesInvoice.Status.StatusSymbol == editImgPath.ToUpperInvariant())
            {
                var invoiceController = new SalesInvoiceCreateEdit(_viewModel);
                // Saving runs InvoiceEdited, which swaps in the saved invoice and re-syncs.
                // Cancelling reloads the invoice from the local store.
                invoiceController.SetSalesInvoiceSaveDelegate(InvoiceEdited);
                invoiceController.SetSalesInvoiceCancel(SalesInvoiceCancelDelegate);
                await Navigation.PushModalAsync(new NavigationPage(invoiceController));
                this.ReleaseTapLock();
            }
            else
            {
                await DisplayAlert(Catalog.GetString("SalesInvoice_PaymentApplied_AlertTitle"), Catalog.GetString("SalesInvoice_PaymentApplied_AlertBody"), Catalog.GetString("OKButton"));
                this.ReleaseTapLock();
            }
            return;
        }

        /// <summary>
        /// Asks the view model to produce and email the invoice PDF, with the device progress
        /// dialog shown during the call. A false result shows an error alert. Without a connection,
        /// only a no-connection dialog is shown.
        /// </summary>
        private async Task EmailInvoicePDF()
        {
            if (HasInternet)
            {
                _ideviceDetails.showDialog();
                var pdfMade = await _viewModel.EmailInvoicePdfClick();

                // The dialog is hidden before any alert so it does not cover the message.
                _ideviceDetails.HideDialog();
                if (!pdfMade)
                {
                    await DisplayAlert(Catalog.GetString("Error"), Catalog.GetString("PDF_Download_Error"), Catalog.GetString("OKButton"));
                }
            }
            else
            {
                this.GenericDialog(Catalog.GetString("NoConnectionTitle"), Catalog.GetString("NoConnectionMessage"));
            }
        }


        /// <summary>
        /// Green rounded button, half the screen width, centred in its own stack. It is added only
        /// for invoices that are not paid.
        /// </summary>
        private StackLayout RecordPaymentCell()
        {
            var recordPaymentButton = new RoundedButton
            {
                HeightRequest = 42,
                Text = Catalog.GetString("InvoiceDetails_Button_Label"),
                FontSize = (Font.SystemFontOfSize(16).FontSize),
                FontAttributes = FontAttributes.Bold,
                TextColor = BrandingManager.White(),
                BackgroundColor = BrandingManager.Green(),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = _width * 0.5
            };
            recordPaymentButton.Clicked += this.RecordPaymentButton_Clicked;
            return new StackLayout { Children = { recordPaymentButton } };
        }

        /// <summary>
        /// Starts recording a new payment. The payment object on the invoice is reused if present,
        /// or created if not. Its Id is reset to 0 and its read-only flag cleared, undoing what
        /// MakePayment set when an existing payment was last viewed. Adding runs PaymentAdded and
        /// cancelling runs PaymentCancel.
        /// </summary>
        private void RecordPaymentButton_Clicked(object sender, EventArgs e)
        {
            // The guard is checked before the payment is prepared, so a repeated tap leaves the
            // shared payment untouched.
            if (_viewModel.IsClicked)
                return;
            if (_viewModel.SalesInvoice.SalesInvoicePayment == null)
            {
                _viewModel.SalesInvoice.SalesInvoicePayment = new SalesInvoicePayment();
            }
            _viewModel.IsClicked = true;
            _viewModel.SalesInvoice.SalesInvoicePayment.Id = 0;
            _viewModel.SalesInvoice.SalesInvoicePayment.IsReadOnlyView = false;
            var recordController = new RecordPaymentCreate(_viewModel);
            recordController.SetPaymentAddedDelegate(PaymentAdded);
            recordController.SetCancelDelegate(PaymentCancel);
            Navigation.PushModalAsync(new NavigationPage(recordController));
        }

        /// <summary>
        /// Central refresh. With a connection, it syncs the tax master data, then the invoice
        /// itself, then all of the invoice's payments, reloads the invoice locally and rebuilds the
        /// page. Offline, nothing happens and the page keeps showing local data. The progress
        /// dialog is hidden on every exit once shown. The page closes when the invoice turns out to
        /// be deleted or a draft.
        /// </summary>
        private async Task SyncInvoiceAndPayments()
        {
            if (_viewModel != null)
            {
                if (HasInternet)
                {
                    _ideviceDetails.showDialog();
                    await SyncMasterData();
                    // Read again after the master data sync so the totals rows follow any change
                    // to the VAT setting.
                    this._shouldShowVATField = AccountSettingsHelper.ShouldShowVatFields();
                    // The id is taken before the sync because _apiObject may be cleared below, and
                    // both the local delete and the payment reload need it.
                    var id = _viewModel.SalesInvoice.Id;
                    try
                    {
                        await EntitiesSyncHelper.Sync(_apiObject);
                    }
                    catch (ObjectDeletedException deletedException)
                    {
                        Console.WriteLine("Error: " + deletedException.Message);
                        SalesInvoiceDataAccess.DeleteSalesInvoiceById(id);
                        await DisplayAlert(string.Empty, Catalog.GetString("InvoiceHasBeenDeleted"), Catalog.GetString("OKButton"));
                        _apiObject = null;
                    }
                    if (_apiObject == null)
                    {
                        _ideviceDetails.HideDialog();
                        await Navigation.PopAsync();
                        return;
                    }
                    // From here on the synced _apiObject is treated as the invoice.
                    var salesInvoiceFromApi = (SalesInvoice)_apiObject;
                    // Drafts are not shown on this page: a sync that returns status "DRAFT" closes
                    // it.
                    if (salesInvoiceFromApi.Status.StatusSymbol == Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Draft).ToUpperInvariant())
                    {
                        _ideviceDetails.HideDialog();
                        await Navigation.PopAsync();
                        return;
                    }
                    // An id of 0 leaves no payments to look up, so the method stops without
                    // reloading or rebuilding.
                    if (id == 0)
                    {
                        _ideviceDetails.HideDialog();
                        return;
                    }
                    // The invoice's local payments are deleted before they are fetched again, so
                    // payments removed on the server do not linger locally.
                    SalesInvoicePaymentDataAccess.DeleteSalesInvoicePayment(id);
                    await EntitiesSyncHelper.DataSync(new SalesInvoicePayment(id), true, true);
                    // Reloads the invoice, with its refreshed payments, from the local store into
                    // the view model.
                    _viewModel.GetSalesInvoiceById(id);
                    // When the reloaded invoice's contact object has Id 0 but the invoice has a
                    // positive ContactId, the id is copied onto the synced invoice's contact. That
                    // contact is then synced and the local copy loaded onto the invoice, so the
                    // header's contact details match the server.
                    if (_viewModel.SalesInvoice.Contact != null && _viewModel.SalesInvoice.Contact.Id == 0 && _viewModel.SalesInvoice.ContactId.HasValue && _viewModel.SalesInvoice.ContactId > 0)
                    {
                        salesInvoiceFromApi.Contact.Id = _viewModel.SalesInvoice.ContactId.Value;
                        await EntitiesSyncHelper.Sync(salesInvoiceFromApi.Contact);
                        _viewModel.SalesInvoice.Contact = ContactDataAccess.GetContact(salesInvoiceFromApi.Contact.Id);
                    }
                    // Rebuilds the page from the refreshed invoice.
                    InitalizeView();
                    _ideviceDetails.HideDialog();
                }
            }
        }

        /// <summary>
        /// Refreshes the contact from the server and compares its equivalence surcharge flag with
        /// the line items. When they disagree, the user chooses how the invoice should be
        /// calculated. An invoice with no ContactId is skipped.
        /// </summary>
        private async Task SyncContactForSurchargeCheck()
        {
            if (!_viewModel.SalesInvoice.ContactId.HasValue)
                return;
            _ideviceDetails.showDialog();
            // The contact object's Id is set from the invoice's ContactId before syncing, so the
            // sync and the following lookup target that contact.
            _viewModel.SalesInvoice.Contact.Id = _viewModel.SalesInvoice.ContactId.Value;
            await EntitiesSyncHelper.Sync(_viewModel.SalesInvoice.Contact);
            _viewModel.SalesInvoice.Contact = ContactDataAccess.GetContact(_viewModel.SalesInvoice.Contact.Id);

             _ideviceDetails.HideDialog();

            var lineItems = _viewModel.SalesInvoice.LineItems;
            // True when any line item, deleted or not, is billed with the surcharge.
            bool lineItemsContainEquivalenceBill = lineItems.Any(li => li.IsSurchargeBilled);
            string alertMessage = string.Empty;
            string secondaryMessage = string.Empty;
            string thirdMessage = string.Empty;

            // First mismatch: no item carries the surcharge, but the contact is now marked true. A
            // contact flag of null or false leaves the messages empty, so no alert is shown.
            if (!lineItemsContainEquivalenceBill)
            {
                if (_viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.HasValue)
                {
                    if (_viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.Value)
                    {
                        alertMessage = Catalog.GetString("SalesInvoice_WithoutSurchargeChangeMessage_AlertMessage", "This bill of sale is not calculated / a surcharge Equivalency but now the client is marked Bill with Surcharge Equivalence. How do you want to be calculated?");
                        secondaryMessage = Catalog.GetString("SalesInvoice_SurchargeChangeMessage_WithSurcharge", "Equivalence Surcharge");
                        thirdMessage = Catalog.GetString("SalesInvoice_SurchargeChangeMessage_WithoutSurcharge", "Without Equivalence Surcharge");
                    }
                }
            }
            // Second mismatch: items carry the surcharge, but the contact flag is null or false.
            if (lineItemsContainEquivalenceBill)
            {
                if (!_viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.HasValue || !_viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.Value)
                {
                     alertMessage = Catalog.GetString("SalesInvoice_WithSurchargeChangeMessage_AlertMessage", "This bill of sale is calculated / a surcharge Equivalency but now the customer is not marked as Bill surcharge Equivalence. How do you want to be calculated?");
                     secondaryMessage = Catalog.GetString("SalesInvoice_SurchargeChangeMessage_WithoutSurcharge", "Without Equivalence Surcharge");
                     thirdMessage = Catalog.GetString("SalesInvoice_SurchargeChangeMessage_WithSurcharge", "Equivalence Surcharge");
                }
            }
            
            if (!string.IsNullOrEmpty(alertMessage))
            {
                // DisplayAlert returns true for the accept button. In both cases the accept button
                // names the option that matches the contact's current flag, so true means
                // recalculate to follow the contact.
                var updateInvoice = await DisplayAlert(Catalog.GetString("SalesInvoice_SurchargeChangeMessage_Title", "Important!"), alertMessage, secondaryMessage, thirdMessage);
                if(updateInvoice)
                {
                    // Not awaited. UpdateInvoice recalculates and opens the edit page on its own.
                    this.UpdateInvoice();
                }
                else
                {
                    // Declining flips the contact's in-memory flag: null or false becomes true,
                    // and true becomes false. For example, billed items with a contact flag of
                    // false end with the flag true, matching the items.
                    _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge = !(_viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.HasValue && _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.Value);
                }
            }
        }

        /// <summary>
        /// Sets every non-deleted line item's surcharge flag to the contact's flag (null counts as
        /// false) and recomputes each item's tax. It then recalculates the invoice totals and opens
        /// the edit page. Saving there re-syncs through InvoiceEdited, and cancelling reloads the
        /// stored invoice, dropping these in-memory changes.
        /// </summary>
        private async void UpdateInvoice()
        {
            foreach (var item in _viewModel.SalesInvoice.LineItems.Where(x => !x.IsDeleted))
            {
                item.IsSurchargeBilled = _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.HasValue && _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.Value;
                item.CalculateTax();
            }
            _viewModel.SalesInvoice.Recalculate();
            var invoiceController = new SalesInvoiceCreateEdit(_viewModel);
            invoiceController.SetSalesInvoiceSaveDelegate(InvoiceEdited);
            invoiceController.SetSalesInvoiceCancel(SalesInvoiceCancelDelegate);
            await Navigation.PushModalAsync(new NavigationPage(invoiceController));
        }

        /// <summary>
        /// To sync master data for tax related fields
        /// </summary>
        /// <returns></returns>
        private static async Task SyncMasterData()
        {
            // Fetches the tax-related master data for the current country: the VAT scheme for GB,
            // tax rates for US, tax profiles for CA and financial info for DE. Other countries
            // fetch nothing.
            var country = App.Country;
            switch (country)
            {
                case CountryEnum.GB:
                    await new CurrentVatScheme().SyncOneObject(false);
                    break;
                case CountryEnum.US:
                    await EntitiesSyncHelper.DataSync(new TaxRate(), false, false);
                    break;
                case CountryEnum.CA:
                    await EntitiesSyncHelper.DataSync(new TaxProfiles(), false, false);
                    break;
                case CountryEnum.DE:
                    await EntitiesSyncHelper.SyncFinancialInfo(ModelEntityEnum.SalesInvoice);
                    break;
            }
        }

        /// <summary>
        /// Called after a payment is recorded. It re-enables taps and re-syncs so the new payment,
        /// status and outstanding amount appear.
        /// </summary>
        private async void PaymentAdded()
        {
            _viewModel.IsClicked = false;
            await SyncInvoiceAndPayments();
        }

        /// <summary>
        /// The saved invoice becomes _apiObject, so the following sync sends and refreshes that
        /// object instead of the one loaded at construction.
        /// </summary>
        private async void InvoiceEdited(SalesInvoice invoice)
        {
            _apiObject = invoice;
            _viewModel.IsClicked = false;
            await SyncInvoiceAndPayments();
        }

        /// <summary>
        /// Reloads the invoice from the local store, discarding in-memory changes made by the edit
        /// page or UpdateInvoice. The page is not rebuilt here.
        /// </summary>
        private void SalesInvoiceCancelDelegate()
        {
            _viewModel.IsClicked = false;
            _viewModel.GetSalesInvoiceById(_viewModel.SalesInvoice.Id);
        }

        /// <summary>
        /// Takes the invoice returned after the payment delete and re-syncs. For CountryEnum.ES, if
        /// the invoice is now "UNPAID", the surcharge check runs again, as it does on first load.
        /// </summary>
        private async void PaymentDeleted(SalesInvoice invoice)
        {
            _viewModel.IsClicked = false;
            _apiObject = invoice;
            await SyncInvoiceAndPayments();
            if ((_countryCode == CountryEnum.ES) && (_viewModel.SalesInvoice.Status.StatusSymbol == Enum.GetName(typeof(PaymentStatusEnum), PaymentStatusEnum.Unpaid).ToUpperInvariant()))
            {
                await SyncContactForSurchargeCheck();
            }
        }

        /// <summary>
        /// Only clears the tap guard, since cancelling changes nothing on the invoice.
        /// </summary>
        public void PaymentCancel()
        {
            _viewModel.IsClicked = false;
        }

        /// <summary>
        /// Builds the contact shown when the name is tapped. It starts from the locally stored
        /// contact with the invoice's ContactId, then takes the name and company printed on the
        /// invoice. Convert.ToInt32 turns a null id into 0, but the tap handler only calls this for
        /// positive ids.
        /// </summary>
        private Contact FormatSalesInvoiceContatDetails()
        {
            var contact = ContactDataAccess.GetContact(Convert.ToInt32(_viewModel.SalesInvoice.ContactId));
            contact.Name = _viewModel.SalesInvoice.FormattedContactName;
            contact.CompanyName = _viewModel.SalesInvoice.FormattedCompanyName;
            // The invoice stores the address as lines joined by Environment.NewLine. Four lines
            // map to street 1, street 2, county and country. Five lines add the postcode as the
            // fourth. For example, "A", "B", "C", "D", "E" gives the postcode "D" and the country
            // "E". Any other line count leaves the stored main address unchanged.
            var addresses = _viewModel.SalesInvoice.MainAddress.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            if (addresses.Length > 0)
            {
                switch (addresses.Length)
                {
                    case 4:
                        contact.MainAddress.Street1 = addresses[0] ?? string.Empty;
                        contact.MainAddress.Street2 = addresses[1] ?? string.Empty;
                        contact.MainAddress.County = addresses[2] ?? string.Empty;
                        contact.MainAddress.Country.Name = addresses[3] ?? string.Empty;
                        break;
                    case 5:
                        contact.MainAddress.Street1 = addresses[0] ?? string.Empty;
                        contact.MainAddress.Street2 = addresses[1] ?? string.Empty;
                        contact.MainAddress.County = addresses[2] ?? string.Empty;
                        contact.MainAddress.Postcode = addresses[3] ?? string.Empty;
                        contact.MainAddress.Country.Name = addresses[4] ?? string.Empty;
                        break;
                }
            }
            // When delivery matches main, DeliveryAddress is set to the very same MainAddress
            // object, so both show the parsed main lines.
            if (_viewModel.SalesInvoice.DeliveryAddressSameAsMain)
            {
                contact.DeliveryAddress = contact.MainAddress;
            }
            else
            {
                // The delivery address text is split into lines and mapped with the same 4- and
                // 5-line rules as the main address.
                var deliveryAddresses = _viewModel.SalesInvoice.DeliveryAddress.Split(new [] { Environment.NewLine }, StringSplitOptions.None);
                if (deliveryAddresses.Length <= 0) return contact;
                switch (deliveryAddresses.Length)
                {
                    case 4:
                        contact.DeliveryAddress.Street1 = deliveryAddresses[0] ?? string.Empty;
                        contact.DeliveryAddress.Street2 = deliveryAddresses[1] ?? string.Empty;
                        contact.DeliveryAddress.County = deliveryAddresses[2] ?? string.Empty;
                        contact.DeliveryAddress.Country.Name = deliveryAddresses[3] ?? string.Empty;
                        break;
                    case 5:
                        contact.DeliveryAddress.Street1 = deliveryAddresses[0] ?? string.Empty;
                        contact.DeliveryAddress.Street2 = deliveryAddresses[1] ?? string.Empty;
                        contact.DeliveryAddress.County = deliveryAddresses[2] ?? string.Empty;
                        contact.DeliveryAddress.Postcode = deliveryAddresses[3] ?? string.Empty;
                        contact.DeliveryAddress.Country.Name = deliveryAddresses[4] ?? string.Empty;
                        break;
                }
            }
            return contact;
        }
        #endregion
    }
}

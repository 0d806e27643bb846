/*
 * Builds the Xamarin.Forms sections of the sales invoice create/edit page: total rows, the Spanish
 * IRPF and equivalence surcharge rows, the invoice number row, the notes and terms editors and the
 * corrective-invoice switch. It also holds the handlers that check IRPF percentage input and store
 * it on the view model. Each builder returns a new StackLayout sized from _width. The totals
 * builders combine the per-row builders in a fixed top-to-bottom order. The corrective switch and
 * the invoice number row both bind to IsCorrectiveInvoice, so toggling one changes the other's
 * visibility in create mode.
 */
using System;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.View.Controls.DataEntryControls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.Helpers;
using Vernacular;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.ViewModel.SalesInvoices;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.Controls;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using System.Globalization;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Helper;

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
    public partial class SalesInvoiceCreateEdit : CreateEditPage,ITapLock
    {
        /// <summary>
        /// Builds a row with the caption on the left half and the IRPF value right-aligned on the
        /// right half. The value label is created empty and stored in _irpfValue, so each call
        /// replaces that field with a new label.
        /// </summary>
        StackLayout GetIRPFAmountLayout()
        {
            ReadOnlyEntry labelName = new ReadOnlyEntry
            {
                WidthRequest = _width * 0.5,
                TextColor = BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("InvoiceDetails_IRPFAmount_Label", "IRPF Amount Label"),
                IsFontChangeRequired = true                
            };

            _irpfValue = new Label
            {
                WidthRequest = _width * 0.5,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center
                
            };

            // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so the
            // right padding is 10 on iOS and 15 elsewhere.
            StackLayout layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { labelName, _irpfValue },
                Padding = new Thickness(0, 0, Device.OnPlatform(10, 15, 15), 0)
            };

            return layout;
        }

        /// <summary>
        /// Builds the equivalence surcharge row the same way as the IRPF row and keeps its value
        /// label in _surchargeValue.
        /// </summary>
        StackLayout GetEquivalenceSurcharge()
        { 
            ReadOnlyEntry labelName = new ReadOnlyEntry
            {
                WidthRequest = _width * 0.5,
                TextColor = BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("InvoiceDetails_EquivalenceSurcharge_Label", "Equivalence Surcharege Label"),
                IsFontChangeRequired = true
            };

            _surchargeValue = new Label
            {
                WidthRequest = _width * 0.5,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center
            };

            StackLayout layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { labelName, _surchargeValue },
                Padding = new Thickness(0, 0, Device.OnPlatform(10, 15, 15), 0),
                IsVisible = (_viewModel.SalesInvoice.Contact != null && 
                             _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.HasValue && 
                             _viewModel.SalesInvoice.Contact.IsEquivalenceBilledSurcharge.Value) || 
                            _viewModel.SalesInvoice.EquivalenceSurchargeAmount != 0
            };
          
            return layout;
        }

        StackLayout GetInvoiceNumberES()
        {
            ReadOnlyEntry labelName = new ReadOnlyEntry
            {
                WidthRequest = _width * 0.5,
                TextColor = BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("SalesInvoice_InvoiceNumber_Label"),
                IsBold = true,
                IsFontChangeRequired = true
            };

            Label voucherNumber = new Label
            {
                Text = _viewModel.SalesInvoice.FormatedSalesInvoiceNumber,
                WidthRequest = _width * 0.5 - 15,
                TextColor = BrandingManager.TextDarkGrey(),
                FontSize = Font.SystemFontOfSize(16).FontSize,
                XAlign = TextAlignment.End,
                YAlign = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };

            StackLayout layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { labelName, voucherNumber },
                Padding = new Thickness(0, Device.OnPlatform(10, 0, 0), Device.OnPlatform(10, 15, 15), Device.OnPlatform(10, 0, 0)),
                BackgroundColor = BrandingManager.SectionBackGround()
            };

            // In edit mode the number row is always shown. In create mode its visibility follows
            // IsCorrectiveInvoice through an inverting converter, so the row is hidden while the
            // corrective switch is on. The binding resolves against the BindingContext the layout
            // inherits.
            if (_isEdit)
            {
                layout.IsVisible = true;
            }
            else
            {
                layout.SetBinding(VisualElement.IsVisibleProperty, "IsCorrectiveInvoice",
                    BindingMode.Default, new InvertBoolenConverter());
            }        
            
            return layout;
        }

        /// <summary>
        /// Stacks subtotal, VAT and total rows with no spacing. The section background is set only
        /// for Germany.
        /// </summary>
        StackLayout AddTotalLayout()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { GetSubTotal(), GetTotalVat(), GetTotal() },
                Spacing = 0
            };

            if (_countryCode == CountryEnum.DE)
            {
                layout.BackgroundColor = BrandingManager.SectionBackGround();
            }

            return layout;
        }

        /// <summary>
        /// Same stack as AddTotalLayout with a discount row on top, but it never sets a background
        /// colour.
        /// </summary>
        StackLayout AddTotalLayoutWithDiscount()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { GetTotalDiscount(), GetSubTotal(), GetTotalVat(), GetTotal() },
                Spacing = 0
            };

            return layout;
        }

        /// <summary>
        /// Spanish totals put the equivalence surcharge and IRPF rows between VAT and total.
        /// Calling it overwrites _surchargeValue and _irpfValue with fresh labels. Row spacing is
        /// 10 on iOS and 0 on the other platforms.
        /// </summary>
        StackLayout GetTotalLayoutForES()
        {
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children = { GetSubTotal(),
                             GetTotalVat(),
                             GetEquivalenceSurcharge(),
                             GetIRPFAmountLayout(),
                             GetTotal() },
                Spacing = Device.OnPlatform(10, 0, 0),
                BackgroundColor = BrandingManager.SectionBackGround()
            };

            return layout;
        }

        /// <summary>
        /// Builds a shaded title header above a multi-line editor for the invoice notes.
        /// </summary>
        StackLayout AddNotes()
        {
            Label sectionTitle = new Label
            {
                Text = Catalog.GetString("NotesLabel"),
                TextColor = Color.Black,
                HeightRequest = 34,
                WidthRequest = _width,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(14).FontSize,
                FontAttributes = FontAttributes.Bold
            };

            StackLayout layout = new StackLayout
            {
                BackgroundColor = BrandingManager.SectionBackGround(),
                Children = { sectionTitle },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), 10, 0, 0)
            };

            var editor = new CustomEditor
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // A two-way binding writes typed text back to SalesInvoice.Notes and also shows the
            // current notes when the page opens.
            editor.SetBinding(Editor.TextProperty, "SalesInvoice.Notes", BindingMode.TwoWay);

            // The header variable is reused: the header is wrapped in an outer vertical stack so
            // the editor sits below it rather than inside the shaded area.
            layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { layout, editor },
            };

            return layout;
        }

        /// <summary>
        /// The terms title comes from a different catalog key on each platform.
        /// </summary>
        StackLayout AddTermsAndConditions()
        {
            string terms = Device.OnPlatform(Catalog.GetString("TermsAndConditions_IOS"),
                Catalog.GetString("TermsAndConditions_Andr"),
                Catalog.GetString("TermsAndConditions_Win"));

            Label sectionTitle = new Label
            {
                Text = terms,
                TextColor = Color.Black,
                HeightRequest = 34,
                WidthRequest = _width,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(14).FontSize,
                FontAttributes = FontAttributes.Bold
            };

            // Unlike the notes header, this header has no top padding.
            StackLayout layout = new StackLayout
            {
                BackgroundColor = BrandingManager.SectionBackGround(),
                Children = { sectionTitle },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), 0, 0, 0)
            };

            var editor = new CustomEditor
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { layout, editor }
            };

            // The binding is set after wrapping, which works because it is attached to the same
            // editor instance that was added to the stack.
            editor.SetBinding(Editor.TextProperty, "SalesInvoice.TermsAndConditions", BindingMode.TwoWay);

            return layout;
        }

        /// <summary>
        /// Each read of this property creates a new one-unit-high separator. Every access therefore
        /// gives a separate view that can go into its own parent.
        /// </summary>
        BoxView GetBoxView
        {
            get
            {
                var boxView = new BoxView()
                {
                    WidthRequest = _width,
                    HeightRequest = 1,
                    Color = BrandingManager.LightGrey()
                };

                return boxView;
            }
        }

        /// <summary>
        /// IRPF percentage entry view
        /// </summary>
        /// <param name="layout">StackLayout</param>
        void AddPercentIRPF(StackLayout layout)
        {
            Label irpfLabel = new Label
            {
                Text = Catalog.GetString("IRPFPercent_Label", "Percent IRPF Label"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                YAlign = TextAlignment.Center,
                WidthRequest = 0.5 * _width,
                FontSize = Font.SystemFontOfSize(18).FontSize,
                TextColor = BrandingManager.TextDarkGrey()
            };

            // The starting text is the stored percentage in fixed-point format for App.Culture,
            // passed through GetFormattedQuantity, and shown in grey.
            var entryIRPF = new AlignEntry
            {
                WidthRequest = 0.3 * _width,
                Keyboard = Keyboard.Numeric,
                Text = CultureUtilities.GetFormattedQuantity(_viewModel.SalesInvoice.IRPFPercentage.ToString("F", App.Culture)),
                TextColor = Color.FromHex("#9a9b9c")
            };

            var contentLayout = new StackLayout
            {
                HeightRequest = Device.OnPlatform(40, 40, 48),
                Orientation = StackOrientation.Horizontal,
                Children = { irpfLabel, entryIRPF },
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };

            layout.Children.Add(contentLayout);

            // Handlers are attached after Text is set, so setting the starting value does not run
            // TextChanged or CalculateTotals.
            entryIRPF.TextChanged += entryIRPF_TextChanged;               
            entryIRPF.Focused += entryIRPF_Focused;
            entryIRPF.Unfocused += entryIRPF_Unfocused;                                        
        }

        /// <summary>
        /// Entry of IRPF Focused
        /// </summary>
        /// <param name="sender">Entry</param>
        /// <param name="e">EventArgs</param>
        void entryIRPF_Focused(object sender, FocusEventArgs e)
        {
            decimal entryVal;
            // The text is parsed with currency style for App.Culture. A positive value is written
            // back in the culture's plain format. Zero or a negative value clears the box so the
            // user types from blank. Clearing raises TextChanged, which sets the percentage to 0
            // and recalculates totals.
            bool result = decimal.TryParse(((Entry)sender).Text, NumberStyles.Currency, App.Culture,
                out entryVal);
            if (result)
            {
                ((Entry) sender).Text = entryVal > 0 ? entryVal.ToString(App.Culture) : String.Empty;
            }
            // The keyboard is shown after the text is adjusted.
            _deviceDetails.ShowKeyboard();
        }

        /// <summary>
        /// Entry IRPF Unfocused
        /// </summary>
        /// <param name="sender">Entry</param>
        /// <param name="e">EventArgs</param>
        void entryIRPF_Unfocused(object sender, FocusEventArgs e)
        {
            // When focus leaves an empty box, a formatted zero is written in.
            if (String.IsNullOrEmpty(((Entry)sender).Text))
            {
                ((Entry)sender).Text = CultureUtilities.GetFormattedQuantity("0.00");
            }

            decimal enteredValue;
            // The parse result is ignored. If the text does not parse, enteredValue stays 0 and
            // the box shows zero in fixed-point format. Each Text assignment here raises
            // TextChanged again, which re-checks the value.
            decimal.TryParse(((Entry)sender).Text,
               NumberStyles.Number, App.Culture,
               out enteredValue);
            ((Entry)sender).Text = enteredValue.ToString("F", App.Culture);
        }

        /// <summary>
        /// text changed for Irpf
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        void entryIRPF_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box counts as 0 percent, and totals are recalculated at once so clearing
            // the field updates the invoice.
            if (String.IsNullOrEmpty(((Entry)sender).Text))
            {
                _viewModel.SalesInvoice.IRPFPercentage = 0;
                CalculateTotals();
            }
            else if (CultureUtilities.IsLessThanOrEqualToTwoDigitAfterDecimal(((Entry)sender).Text))
            {
                ((Entry)sender).Text = CultureUtilities.GetFormattedQuantity(((Entry)sender).Text);
                decimal range;
                bool isValuePassed = decimal.TryParse(((Entry)sender).Text, NumberStyles.Number,
                    App.Culture, out range);
                // If the normalised text does not parse, the handler returns. The previous
                // percentage and the current text are both left as they are.
                if (!isValuePassed)
                {
                    return;
                }

                double cvrt = Convert.ToDouble(range);
                // Only values up to 100 are stored, and each one triggers CalculateTotals. For
                // example, typing "101" after "10" puts "10" back and leaves the percentage at 10.
                if (cvrt <= 100)
                {
                    _viewModel.SalesInvoice.IRPFPercentage = Convert.ToDecimal(cvrt);
                    CalculateTotals();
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

        /// <summary>
        /// Builds an "invoice type" header above a row holding the corrective-invoice label and
        /// switch.
        /// </summary>
        StackLayout GetCorrectiveInvoice()
        {
            Label invoiceType = new Label
            {
                Text = Catalog.GetString("SalesInvoice_CreateEdit_InvoiceType_Label", "Invoice Type Label"),
                WidthRequest = _width,
                TextColor = BrandingManager.TextDarkGrey(),
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                FontSize = Font.SystemFontOfSize(14).FontSize,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 30
            };

            StackLayout layout = new StackLayout
            {
                BackgroundColor = BrandingManager.SectionBackGround(),
                Children = { invoiceType },
                Padding = new Thickness(Device.OnPlatform(10, 10, 10), 10, 0, 0)
            };

            var correctiveInvoiceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = BrandingManager.TextDarkGrey(),
                Text = Catalog.GetString("SalesInvoice_CreateEdit_CorrectiveInvoice_Label", "Corrective Invoice"), 
                FontSize = Font.SystemFontOfSize(16).FontSize,                
                VerticalOptions = LayoutOptions.Center
            };

            var correctiveSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsToggled = false
            };

            // The switch is bound to IsCorrectiveInvoice. That same property drives the invoice
            // number row's visibility in create mode.
            correctiveSwitch.SetBinding(Switch.IsToggledProperty, "IsCorrectiveInvoice");

            var correctiveLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { correctiveInvoiceLabel, correctiveSwitch },
                Padding = new Thickness(Device.OnPlatform(10,10,10),0, 10, 0),
                HeightRequest = 40
            };

            // The whole section is hidden only when editing a Spanish invoice and is shown in
            // every other case.
            layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { layout, correctiveLayout },
                IsVisible = !(_countryCode == CountryEnum.ES && _isEdit)
            };

            return layout;
        }
    }
}

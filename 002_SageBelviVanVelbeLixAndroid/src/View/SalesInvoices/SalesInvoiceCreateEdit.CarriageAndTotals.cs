#region

using System;
using System.Linq;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.View.Controls;
using Sage.BelviVan.VelbeLix.View.Controls.DataEntryControls;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;

#endregion

namespace Sage.BelviVan.VelbeLix.View.SalesInvoices
{
  public partial class SalesInvoiceCreateEdit : CreateEditPage, ITapLock
  {
    #region Methods

#if OTHER_APP_VERSION // UpdateLineItem calls classes and members that exist nowhere in the tree (CompanyManager, IsBusyOverlayEnabled, LineItem.GetInclusiveAmountFromNet); nothing calls it
    /// <summary>
    /// Updates the line item.
    /// </summary>
    /// <param name="lineItem">The line item.</param>
    /// <returns>Task.</returns>
    private async Task UpdateLineItem(LineItem lineItem)
    {
      IsBusyOverlayEnabled(true);
      // create new variable for user selected sales price
      var priceIncludingTax = lineItem.Amount;

      var taxProfile = await TaxProfile.Get(_viewModel.SalesInvoice.TaxProfile.Id);
      bool showPricesInclusive = IsGstRegistered && _viewModel.DefaultPricesIncludingTax || _viewModel.Currency == null;

      if (priceIncludingTax == decimal.MinValue)
      {
        // Check if user entered valid amount
        _viewModel.ChangeLineItemTaxCode(lineItem);

        // Remove added invoice line item until user enters valid amount
        _viewModel.SalesInvoice.LineItems.RemoveAt(_viewModel.SalesInvoice.LineItems.Count - 1);
      }
      else
      {
        decimal amountExcludingTax = lineItem.Amount;
        if (showPricesInclusive && IsGstRegistered)
        {
          amountExcludingTax = priceIncludingTax;
          priceIncludingTax = await LineItem.GetInclusiveAmountFromNet(priceIncludingTax, _viewModel.SalesInvoice.TaxProfile.Id, lineItem.TaxCodeId, taxProfile.CollectGST, taxProfile.CollectPST);			
        }


        lineItem.Amount = amountExcludingTax;
        lineItem.AmountIncludingTax = LineItem.GetRoundedTaxAmount(priceIncludingTax);

        _viewModel.ChangeLineItemTaxCode(lineItem);

        _entrySubTotal.Text = _viewModel.SalesInvoice.TotalNet.FormatAmount();
        _entryTotal.Text = _viewModel.SalesInvoice.Total.FormatAmount();
        _entryTaxAmount1.Text = _viewModel.SalesInvoice.TaxAmount.FormatAmount();
        _entryTaxAmount2.Text = _viewModel.SalesInvoice.TaxAmount2.FormatAmount();

        //Tax Amount labels with the appropriate name.
        var taxProfileValue = TaxProfiles.GetTaxProfilesFullListAsList();
        var taxCodeNameGST = taxProfileValue.Where(p => p.Id == _viewModel.SalesInvoice.TaxProfile.Id).Select(i => i.PrimaryTaxName).FirstOrDefault();
        var taxCodeNamePST = taxProfileValue.Where(p => p.Id == _viewModel.SalesInvoice.TaxProfile.Id).Select(i => i.SecondaryTaxName).FirstOrDefault();
        SetTaxAmountCodesDisplay(taxCodeNameGST, taxCodeNamePST);
        _subTotalAndTaxesLayout.IsVisible = _viewModel.SalesInvoice.LineItems.Count > 0;
        _width = Width;
        _countryCode = Countries.GetCountryCodeEnumFromString(CompanyManager.Instance.ActiveCompany.CountryName);

        _entryTotalDiscount.Text = _viewModel.SalesInvoice.TotalDiscount.FormatAmount();
      }

      IsBusyOverlayEnabled(false);
    }
#endif

    /// <summary>
    /// Adds the carriage.
    /// </summary>
    /// <param name="layout">The layout.</param>
    private void AddCarriage(StackLayout layout)
    {
      var carriageLabel = new Label
      {
        Text = Vernacular.Catalog.GetString("Carriage"),
        HorizontalOptions = LayoutOptions.StartAndExpand,
        FontSize = Font.SystemFontOfSize(18).FontSize,
        TextColor = BrandingManager.TextDarkGrey(),
        VerticalOptions = LayoutOptions.CenterAndExpand,
        WidthRequest = 0.5 * _width,
        LineBreakMode = LineBreakMode.TailTruncation,
      };


      var arrowRightImage = new Image
      {
        Source = Device.OnPlatform(Vernacular.Catalog.GetString("AllInvoiceIcon_IOS"),
          Vernacular.Catalog.GetString("AllContactIcon_Andr"), Vernacular.Catalog.GetString("AllContactIcon_Win")),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        WidthRequest = Device.OnPlatform(0.05 * _width, 0.1 * _width, 0.1 * _width)
      };

      var carriageAmount = new Label
      {
        Text = _viewModel.Carriage.FormatAmount,
        HorizontalOptions = LayoutOptions.EndAndExpand,
        YAlign = TextAlignment.Center,
        FontSize = Font.SystemFontOfSize(18).FontSize
      };

      var arrowTapped = new TapGestureRecognizer();

#if OTHER_APP_VERSION // SetCarriageToInvoice, below, calls classes that exist nowhere in the tree (LookupManager, CompanyManager, LookupNavigateParameter); CarriageTapped in View/SalesInvoices/SalesInvoiceCreateEdit.SaveAndValidation.cs is built in its place
      arrowTapped.Tapped += async (sender, e) => await SetCarriageToInvoice(carriageAmount);
#else
      arrowTapped.Tapped += async (sender, e) => await CarriageTapped(carriageAmount);
#endif

      var groupedCarriageLayout = new StackLayout
      {
        VerticalOptions = LayoutOptions.Center,
        Orientation = StackOrientation.Horizontal,
        Children = { carriageLabel, carriageAmount, arrowRightImage },
        Padding =
          new Thickness(Device.OnPlatform(10, 10, 10), 10, Device.OnPlatform(10, 10, 10), Device.OnPlatform(10, 0, 0))
      };

      groupedCarriageLayout.GestureRecognizers.Add(arrowTapped);

      layout.Children.Add(groupedCarriageLayout);
      layout.Children.Add(SpacedSeperator());
    }


#if OTHER_APP_VERSION // SetCarriageToInvoice calls classes that exist nowhere in the tree (LookupManager, CompanyManager, LookupNavigateParameter); CarriageTapped in View/SalesInvoices/SalesInvoiceCreateEdit.SaveAndValidation.cs is built in its place
    /// <summary>
    /// Sets the carriage to invoice.
    /// </summary>
    /// <param name="carriageAmount">The carriage amount.</param>
    /// <returns>Task.</returns>
    private async Task SetCarriageToInvoice(Label carriageAmount)
    {
      var lookupSources = await LookupManager.GetSettingsLookups();
      var currency = await CompanyManager.GetCurrencyByCode(CompanyManager.Instance.ActiveCompany.Country);
      var originalCarriage = _viewModel.Carriage.Clone();
      lookupSources.NavigateParameters.Add(new LookupNavigateParameter("Carriage", _viewModel.Carriage,
        typeof(CarriageAmountLookup)));
      lookupSources.NavigateParameters.Add(new LookupNavigateParameter("Currency", currency, typeof(CarriageAmountLookup)));
      await lookupSources.SourceNavigate(SourceToNavigate.SalesCarriageAmountLookup);

      if (!originalCarriage.Equals(_viewModel.Carriage))
      {
        carriageAmount.Text = _viewModel.Carriage.FormatAmount;
      }
    }
#endif

    /// <summary>
    /// Lists the separator.
    /// </summary>
    /// <returns>StackLayout.</returns>
    protected StackLayout ListSeparator()
    {
      var separatorBoxView = new BoxView { Color = BrandingManager.VeryLightGrey(), HeightRequest = 1, IsVisible = true };
      var separatorStackLayout = new StackLayout
      {
        Children = { separatorBoxView },
        Padding = new Thickness(Device.OnPlatform(10, 10, 0), 0, Device.OnPlatform(0, 10, 0), 0),
        IsVisible = true
      };
      return separatorStackLayout;
    }

    StackLayout BuildSubTotalAndTaxes()
    {
      var subTotalAndTaxes = new StackLayout
      {
        IsVisible = _viewModel.SalesInvoice.LineItems != null && _viewModel.SalesInvoice.LineItems.Count > 0,
        Spacing = 0
      };

      subTotalAndTaxes.Children.Add(GetSubTotalLayout());

      subTotalAndTaxes.Children.Add(GetTaxAmount1Layout());

      subTotalAndTaxes.Children.Add(GetTaxAmount2Layout());

      _subTotalAndTaxesLayout = subTotalAndTaxes;
      return _subTotalAndTaxesLayout;
    }

    StackLayout GetSubTotalLayout()
    {
      var subTotalLabel =
        new Label
        {
          WidthRequest = Device.OnPlatform(_width * 0.45, _width * 0.5, _width * 0.4),
          Text = Vernacular.Catalog.GetString("SubTotal_Label"),
          HorizontalOptions = LayoutOptions.StartAndExpand,
          YAlign = TextAlignment.Center,
          XAlign = TextAlignment.End,
          FontSize = Font.SystemFontOfSize(18).FontSize
        };

      var subTotalAmountLabel = new Label
      {
        Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.TotalNet),
        WidthRequest = Device.OnPlatform(_width * 0.55, _width * 0.5, _width * 0.45),
        FontSize = Font.SystemFontOfSize(18).FontSize,
        YAlign = TextAlignment.Center,
        XAlign = TextAlignment.End,
        HorizontalOptions = LayoutOptions.EndAndExpand,
        TextColor = Color.Gray
      };

      _entrySubTotal = subTotalAmountLabel;

      var subTotalTextAndAmountLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { subTotalLabel, _entrySubTotal },
        Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 8, 0), Device.OnPlatform(10, 10, 0),
          Device.OnPlatform(8, 5, 0))
      };

      var subTotalLayout = new StackLayout
      {
        HorizontalOptions = LayoutOptions.EndAndExpand,
        Orientation = StackOrientation.Vertical,
        BackgroundColor = BrandingManager.SectionBackGround(),
        Children = { subTotalTextAndAmountLayout },
        Spacing = 0
      };
      return subTotalLayout;
    }

    StackLayout BuildTotalLayout()
    {
      var totalLabel = new Label
      {
        WidthRequest = Device.OnPlatform(_width * 0.45, _width * 0.5, _width * 0.4),
        Text = Vernacular.Catalog.GetString("InvoiceDetails_Total_Label"),
        HorizontalOptions = LayoutOptions.StartAndExpand,
        YAlign = TextAlignment.Center,
        XAlign = TextAlignment.End,
        FontSize = Font.SystemFontOfSize(18).FontSize,
        FontAttributes = FontAttributes.Bold
      };

      var totalAmountLabel = new Label
      {
        Text = CultureUtilities.FormatCurrencyCulture(_viewModel.SalesInvoice.Total),
        WidthRequest = Device.OnPlatform(_width * 0.55, _width * 0.5, _width * 0.45),
        FontSize = Font.SystemFontOfSize(18).FontSize,
        YAlign = TextAlignment.Center,
        XAlign = TextAlignment.End,
        HorizontalOptions = LayoutOptions.EndAndExpand,
        FontAttributes = FontAttributes.Bold
      };

      _entryTotal = totalAmountLabel;

      var totalPaddedLayout =
        new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          Children = { totalLabel, _entryTotal },
          Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 5, 0), Device.OnPlatform(10, 10, 0),
            Device.OnPlatform(8, 10, 0)),
          BackgroundColor = BrandingManager.SectionBackGround()
        };
      return totalPaddedLayout;
    }

    StackLayout GetTaxAmount1Layout()
    {
      _taxAmount1Label =
        new Label
        {
          WidthRequest = Device.OnPlatform(_width * 0.45, _width * 0.5, _width * 0.4),
          HeightRequest = 18,
          TextColor = BrandingManager.TextDarkGrey(),
          Text = GetTaxAmountLabel(),
          FontSize = Font.SystemFontOfSize(16).FontSize,
          XAlign = TextAlignment.End
        };

      _entryTaxAmount1 =
        new Label
        {
          WidthRequest = Device.OnPlatform(_width * 0.55, _width * 0.5, _width * 0.45),
          HeightRequest = 18,
          FontSize = Font.SystemFontOfSize(16).FontSize,
          XAlign = TextAlignment.End,
          HorizontalOptions = LayoutOptions.EndAndExpand,
          TextColor = Color.Gray
        };

      var taxAmount1Layout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { _taxAmount1Label, _entryTaxAmount1 },
        Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 5, 0), Device.OnPlatform(10, 10, 0),
          Device.OnPlatform(8, 10, 0)),
        IsVisible = IsTaxAmountApplicable(),
        BackgroundColor = BrandingManager.SectionBackGround()
      };
      return taxAmount1Layout;
    }

    StackLayout GetTaxAmount2Layout()
    {
      _taxAmount2Label =
        new Label
        {
          WidthRequest = Device.OnPlatform(_width * 0.45, _width * 0.5, _width * 0.4),
          HeightRequest = 18,
          TextColor = BrandingManager.TextDarkGrey(),
          Text = GetTaxAmountLabel(true),
          FontSize = Font.SystemFontOfSize(16).FontSize,
          XAlign = TextAlignment.End
        };

      _entryTaxAmount2 =
        new Label
        {
          WidthRequest = Device.OnPlatform(_width * 0.55, _width * 0.5, _width * 0.45),
          HeightRequest = 18,
          TextColor = Color.Gray,
          FontSize = Font.SystemFontOfSize(16).FontSize,
          XAlign = TextAlignment.End,
          HorizontalOptions = LayoutOptions.EndAndExpand
        };

      var taxAmount2Layout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { _taxAmount2Label, _entryTaxAmount2 },
        Padding = new Thickness(Device.OnPlatform(10, 10, 0), Device.OnPlatform(4, 5, 0), Device.OnPlatform(10, 10, 0),
          Device.OnPlatform(8, 10, 0)),
        IsVisible = IsTaxAmountApplicable(true),
        BackgroundColor = BrandingManager.SectionBackGround()
      };
      return taxAmount2Layout;
    }

    string GetTaxAmountLabel(bool isProvincial = false)
    {
      if (_viewModel.SalesInvoice.TaxProfile.Id != 0)
      {
        return TaxProfiles.GetTaxNameByTaxProfileId(_viewModel.SalesInvoice.TaxProfile.Id, isProvincial);
      }

      return string.Empty;
    }

    bool IsTaxAmountApplicable(bool isTaxAmount2 = false)
    {
      if (_viewModel.SalesInvoice.LineItems.Count(x => x.TaxCodeId == 1 && x.TaxCodeId != null) ==
          _viewModel.SalesInvoice.LineItems.Count)
      {
        return false;
      }

      if (_viewModel.SalesInvoice.TaxProfile != null)
      {
        return (isTaxAmount2 && _viewModel.SalesInvoice.TaxProfile.CollectPST.HasValue &&
                Convert.ToBoolean(_viewModel.SalesInvoice.TaxProfile.CollectPST)) ||
               (!isTaxAmount2 && _viewModel.SalesInvoice.TaxProfile.CollectGST.HasValue &&
                Convert.ToBoolean(_viewModel.SalesInvoice.TaxProfile.CollectGST));
      }

      return false;
    }

    StackLayout GetTotalDiscount()
    {
      ReadOnlyEntry totalDiscountLabel = new ReadOnlyEntry
      {
        WidthRequest = _width*0.5f,
        Text = Vernacular.Catalog.GetString("DiscountAmount_Label"),
        TextColor = BrandingManager.TextDarkGrey(),
        IsFontChangeRequired = true
      };

      _entryTotalDiscount = new Label
      {
        WidthRequest = _width*0.5f,
        TextColor = BrandingManager.TextDarkGrey(),
        FontSize = Font.SystemFontOfSize(16).FontSize,
        XAlign = TextAlignment.End,
        YAlign = TextAlignment.Center,
      };

      var totalDiscountLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = {totalDiscountLabel, _entryTotalDiscount},
        Padding = new Thickness(0, 0, Device.OnPlatform(10, 15, 15), 0)
      };

      return totalDiscountLayout;
    }

    StackLayout GetSubTotal()
    {
      ReadOnlyEntry subTotalLabel = new ReadOnlyEntry
      {
        WidthRequest = _width*0.5f,
        Text = _viewModel.IsVatFieldVisible ? Vernacular.Catalog.GetString("SalesInvoice_CreateEdit_AmountExVat") : Vernacular.Catalog.GetString("NetAmountLabel"),
        TextColor = BrandingManager.TextDarkGrey(),
        IsFontChangeRequired = true
      };

      _entrySubTotal = new Label
      {
        WidthRequest = _width * 0.5f,
        TextColor = BrandingManager.TextDarkGrey(),
        FontSize = Font.SystemFontOfSize(16).FontSize,
        XAlign = TextAlignment.End,
        YAlign = TextAlignment.Center,
      };

      var subTotalLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { subTotalLabel, _entrySubTotal },
        Padding = new Thickness(0, 0, Device.OnPlatform(10, 15, 15), 0)
      };

      return subTotalLayout;
    }

    StackLayout GetTotalVat()
    {
      ReadOnlyEntry vatLabel = new ReadOnlyEntry
      {
        WidthRequest = _width * 0.5f,
        TextColor = BrandingManager.TextDarkGrey(),
        Text = Vernacular.Catalog.GetString("InvoiceDetails_VATTAX_Label"),
        IsFontChangeRequired = true
      };

      _entryVat = new Label
      {
        WidthRequest = _width*0.5f,
        TextColor = BrandingManager.TextDarkGrey(),
        FontSize = Font.SystemFontOfSize(16).FontSize,
        XAlign = TextAlignment.End,
        YAlign = TextAlignment.Center,
      };

      var vatLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { vatLabel, _entryVat },
        Padding = new Thickness(0, 0, Device.OnPlatform(10, 15, 15), 0)
      };

			if (_countryCode == CountryEnum.GB || _countryCode== CountryEnum.DE || _countryCode== CountryEnum.FR)
      vatLayout.SetBinding(IsVisibleProperty, "IsVatFieldVisible");

      return vatLayout;
    }

    StackLayout GetTotal()
    {
      ReadOnlyEntry totalLabel = new ReadOnlyEntry
      {
        WidthRequest = _width * 0.5f,
        TextColor = BrandingManager.TextDarkGrey(),
        Text = Vernacular.Catalog.GetString("InvoiceDetails_Total_Label"),
        IsBold = true,
        IsFontChangeRequired = true
      };

      _entryTotal = new Label
      {
        WidthRequest = _width * 0.5f,
        TextColor = BrandingManager.TextDarkGrey(),
        FontSize = Font.SystemFontOfSize(16).FontSize,
        FontAttributes = FontAttributes.Bold,
        XAlign = TextAlignment.End,
        YAlign = TextAlignment.Center,
      };

      var totalLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { totalLabel, _entryTotal },
        Padding = new Thickness(0, 0, Device.OnPlatform(10, 15, 15), 0)
      };

      return totalLayout;
    }
    #endregion
  }
}

/*
 * Shows one expenditure on a Xamarin.Forms detail page, with a header, a "paid to" contact row and
 * a payment section whose rows depend on the app's country. The constructor loads the expense
 * through the view model, shows a progress dialog and adds Edit and Delete toolbar items. On its
 * first appearance the page syncs the expense with the server. Depending on the result, the page
 * either reloads the local copy or removes the local record and pops itself. Edits, sync
 * completion and deletes all replace _viewModel.Expenses and rebuild the view, or close the page.
 * A shared _isDeleting flag stops edits and repeat deletes while a delete is running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;
using Sage.BelviVan.VelbeLix.BDL.Model.Expenditures;
using Sage.BelviVan.VelbeLix.Helpers;
using Sage.BelviVan.VelbeLix.Managers;
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Support.Managers;
using Sage.BelviVan.VelbeLix.ViewModel;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View.Expenses
{
	public class ExpensesDetail : DetailPage, ITapLock
	{
		/// <summary>
		/// Callback type for the owner's handler, which is invoked only from SyncData when the
		/// server reports the expense deleted or voided.
		/// </summary>
		public delegate void ExpenseDelete();
		
		private ExpensesViewModel _viewModel;
		/// <summary>
		/// Set while a delete is in progress. The Edit button and GetDeleteConfirmation check it,
		/// so neither can start while a delete runs.
		/// </summary>
		private bool _isDeleting;
		/// <summary>
		/// Read once when the page is built. Every row width below is a fraction of this value, so
		/// rows do not follow a later change in screen width.
		/// </summary>
		private readonly double _screenWidth = App.Instance.DeviceDetails.ScreenWidth();
		private ExpenseDelete _expensesDeleteDelegate;

		private readonly IDeviceDetails _ideviceDetails;
		
		private StackLayout _referenceHeaderLayout;
		private StackLayout _referenceLayout;
		
		
		private Label _taxAmount1Label;
		private Label _taxAmount1Value;
		
		private Label _taxAmount2Label;
		private Label _taxAmount2Value;

		/// <summary>
		/// True until the first OnAppearing, so the server sync runs once per page instance rather
		/// than on every return to the page.
		/// </summary>
		private bool _isInitialLoad;

		/// <summary>
		/// Standard fixed-point format: ToString("F", culture) gives the culture's default number
		/// of decimals, e.g. 15 becomes 15.00 when the culture uses two decimals.
		/// </summary>
		private const string NumericFormatString = "F";
		
		public ExpensesDetail(object dataContext)
		{
			Title = Vernacular.Catalog.GetString("ExpensesTitle");
			_isInitialLoad = true;
			_ideviceDetails = App.Instance.DeviceDetails;
			// The dialog stays up until SyncData finishes on first appearance, or is hidden at
			// once in the else branch below.
			_ideviceDetails.showDialog ();
			// With no data context, a fresh view model wraps an empty Expenditures, so the reload
			// below uses that object's default Id.
			_viewModel = dataContext != null ? dataContext as ExpensesViewModel : new ExpensesViewModel()
			             	{
			             		Expenses = new Sage.BelviVan.VelbeLix.BDL.Model.Expenditures.Expenditures()
			             	};

			// Replaces whatever instance was passed in with the copy the view model returns for
			// the same Id.
			_viewModel.Expenses = _viewModel.GetExpenditures (_viewModel.Expenses.Id);
			if (_viewModel != null && _viewModel.Expenses != null)
			{
				BindingContext = _viewModel;
				_apiObject = _viewModel.Expenses;
				// Editing is offered only for single-line expenses and never in Germany.
				if (!IsMultiLineExpense && App.Country != CountryEnum.DE)
				{
					var editButton = CreateEditButton(EditText, EditImage);
					ToolbarItems.Add(editButton);
				}
				ToolbarItems.Add(new ToolbarItem(Vernacular.Catalog.GetString("DeleteItemButton"),
					Vernacular.Catalog.GetString("ToolBar_Delete_Icon_Andr"), () =>
					{
						// The handler reads _viewModel.Expenses when tapped, so it deletes
						// whichever expense is current after any reload.
						GetDeleteConfirmation(_viewModel.Expenses);

					}));

				InitalizeView();
			}
			else {
				_ideviceDetails.HideDialog ();
			}

		}

		/// <summary>
		/// Backs ITapLock. The Edit handler acquires and releases the lock on this page, so rapid
		/// taps cannot push two editors.
		/// </summary>
		public TapLock TapLock { get; set; }

		
		/// <summary>
		/// Stores the owner's callback. SyncData is the only caller, and it passes no arguments.
		/// </summary>
		public void SetExpensesDeleteDelegate(ExpenseDelete expenseDelete)
		{
			_expensesDeleteDelegate = expenseDelete;
		}

		protected bool IsMultiLineExpense
		{
			get { return _viewModel.Expenses.IsMultilineExpense; }
		}

		protected string EditText
		{
			get
			{
				var text = Vernacular.Catalog.GetString("EditExpense");
				var label = Vernacular.Catalog.GetString("EditLabel");
				// OnPlatform takes iOS, Android and Windows values in that order, so iOS gets the
				// "EditLabel" text and the other two get "EditExpense".
				return Device.OnPlatform(label, text, text);
			}
		}

		protected string EditImage
		{
			get
			{
				var img = Vernacular.Catalog.GetString("EditIcon_Andr");
				// Only Android gets an icon. iOS and Windows show the text alone.
				return Device.OnPlatform(string.Empty, img, string.Empty);
			}
		}

		protected ToolbarItem CreateEditButton(string editText, string editImg)
		{
			return new ToolbarItem(editText, editImg, async () =>
			{
				// The sync handler is detached before the editor opens, so a sync finishing
				// meanwhile does not rebuild this page under it. OnAppearing attaches it again
				// when the page shows once more.
				if (_viewModel.SyncCompletedModelEvent != null) {
					_viewModel.SyncCompletedModelEvent -= SyncUpdateForDetail;
				}
				if (_isDeleting) {
					return;
				}
				// A country outside this switch pushes nothing and just releases the lock. Germany
				// never gets here, because it has no Edit button.
				if (this.AcquireTapLock()) {
					switch (App.Country) {
						case CountryEnum.CA:
							ExpensesCreateEditCA expensesCreateEditCA = new ExpensesCreateEditCA(_viewModel);
							// The editor receives this page's callbacks. Delete pops this page,
							// and save reloads the expense by Id and rebuilds the view.
							expensesCreateEditCA.SetExpensesDeleteDelegate(ExpensesDeleteDelegate);
							expensesCreateEditCA.SetExpensesSaveDelegate(ExpensesUpdateDelegate);
							await Navigation.PushModalAsync(new NavigationPage(expensesCreateEditCA));
							break;
						case CountryEnum.GB:
						case CountryEnum.US:
						case CountryEnum.ES:
						case CountryEnum.FR:
							var expensesDetail = new ExpensesCreateEdit(_viewModel);
							expensesDetail.SetExpensesDeleteDelegate(ExpensesDeleteDelegate);
							expensesDetail.SetExpensesSaveDelegate(ExpensesUpdateDelegate);
							await Navigation.PushModalAsync(new NavigationPage(expensesDetail));
							break;
						}
					// Release happens after the modal push completes, so taps during the push
					// animation are ignored.
					this.ReleaseTapLock();
				}
			});
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			
			// Subscribes only when the event has no handlers, which prevents a duplicate
			// subscription on each appearance. SyncUpdateForDetail detaches itself after it runs
			// once.
			if (_viewModel.SyncCompletedModelEvent == null)
			{
				_viewModel.SyncCompletedModelEvent += SyncUpdateForDetail;
			}
			
			
			if (_isInitialLoad) {
				// The flag is cleared before the await, so an appearance while the sync is running
				// cannot start a second sync.
				_isInitialLoad = false;
				await SyncData();
			}
			
			
			//Here we are checking that is we have a reference or not then setting the
			//boolean varible on our View model which handles the visbilty of the reference
			//fields on the details page
			if (!String.IsNullOrEmpty (_viewModel.Expenses.Reference)) {
				// This only ever turns the reference section on. An expense with an empty
				// reference leaves the flag at whatever value the view model already holds.
				_viewModel.IsReferenceVisible = true;
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Detaching here means sync results rebuild the page only while it is on screen.
			if (_viewModel.SyncCompletedModelEvent != null)
			{
				_viewModel.SyncCompletedModelEvent -= SyncUpdateForDetail;
			}
		}

		/// <summary>
		/// Syncs the expense and decides from the outcome whether to keep showing it. Every branch
		/// hides the progress dialog that the constructor opened.
		/// </summary>
		protected async Task SyncData()
		{
			try {
				await EntitiesSyncHelper.Sync(_apiObject);
			} catch (ObjectDeletedException) {
				_ideviceDetails.HideDialog ();
				ExpenditureDataAccess.DeleteExpenditures (_viewModel.Expenses.Id);
				if (_expensesDeleteDelegate != null) {
					_expensesDeleteDelegate();
				}
				await Navigation.PopAsync();
				return;
			}  catch (Exception) {
				_ideviceDetails.HideDialog ();
				await Navigation.PopAsync();
				return;
			}

			var expenses = (Expenditures)_apiObject;
			// A voided expense is handled like a deleted one: local row removed, owner notified,
			// page popped.
			if (expenses != null && expenses.Voided)
			{
				ExpenditureDataAccess.DeleteExpenditures(_viewModel.Expenses.Id);
				_ideviceDetails.HideDialog ();
				if (_expensesDeleteDelegate != null)
				{
					_expensesDeleteDelegate();
				} 
				await Navigation.PopAsync();
			} 
			else if (_apiObject == null)
			{
				_ideviceDetails.HideDialog ();
				await Navigation.PopAsync();
			}
			else 
			{
				// A successful sync reloads the expense through the view model, so later reads of
				// _viewModel.Expenses see the synced values.
				_viewModel.Expenses = _viewModel.GetExpenditures (expenses.Id);
			}
			_ideviceDetails.HideDialog ();
		}

		/// <summary>
		/// Clears the layout first, so calling this again after an edit or sync replaces the
		/// children instead of adding to them. Order: header, separator, contact row, separator,
		/// then the country section. Canada, Britain and France also get the bound reference block.
		/// The US shows its reference as a payment row instead, and Germany and Spain show none.
		/// </summary>
		protected override void BuildView(StackLayout finalLayout)
		{
			finalLayout.Children.Clear();
			finalLayout.BackgroundColor = BrandingManager.LightGrey();

			var detailsLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				BackgroundColor = BrandingManager.White()
			};

			ExpenseTypeBuildLayout(detailsLayout);
			detailsLayout.Children.Add(SpacedSeperator());
			ContactBuildLayout(detailsLayout);
			detailsLayout.Children.Add(SpacedSeperator());

			switch (App.Country)
			{
				case CountryEnum.CA:
					TaxLayoutCA(detailsLayout);
					ReferenceBuildLayout(detailsLayout);
					break;
				case CountryEnum.US:
					detailsLayout.Children.Add(GetUSEXtraPaymentLayout());
					break;
				case CountryEnum.GB:
					detailsLayout.Children.Add(GetPaymentLayout());
					ReferenceBuildLayout(detailsLayout);
					break;
				case CountryEnum.DE:
					detailsLayout.Children.Add(GetGermanPaymentLayout());
					break;
				case CountryEnum.ES:
					detailsLayout.Children.Add(GetSpainPaymentLayout());
					break;
				case CountryEnum.FR:
					detailsLayout.Children.Add(GetFrancePaymentLayout());
					ReferenceBuildLayout(detailsLayout);
					break;
			}

			finalLayout.Children.Add(detailsLayout);
		}

		/// <summary>
		/// French rows are taller (20) with a larger font (16) and no padding.
		/// </summary>
		private StackLayout BuildFRPaymentRow(string label, string value)
		{
			var layout = BuildPaymentStackRow(label, value, 20, 16);
			layout.Padding = new Thickness (0, 0, 0, 0);
			return layout;
		}
		
		/// <summary>
		/// Builds a horizontal label/value row. A null value is shown as empty text.
		/// </summary>
		private StackLayout BuildPaymentStackRow(string label, string value, double height = 18, double fontSize = 14)
		{
			
			value = value ?? string.Empty;
			// An extra-user account with no payment method (null, or Id 0) gets an empty layout in
			// place of the payment-method row. The row is matched by comparing the label with its
			// translated text.
			if (AccountSettingsHelper.GetCurrentAccountType() == AccountTypeEnum.AccountsExtraUser &&
			    label == Vernacular.Catalog.GetString("paymentmethodLabel"))
			{
				if (_viewModel.Expenses.PaymentMethod == null || _viewModel.Expenses.PaymentMethod.Id == 0)
				{
					return new StackLayout();
				}
			}

			// The value column width is 55%, 50% or 45% of the screen on iOS, Android and Windows.
			// With the label column (45%, 50%, 40%), e.g. a 360-wide Android screen gives 180 +
			// 180.
			var valueLabel = new Label
			{
				WidthRequest = Device.OnPlatform(_screenWidth * .55, _screenWidth * .5, _screenWidth*.45),
				HeightRequest = height,
				TextColor = BrandingManager.Display(),
				FontSize = Font.SystemFontOfSize(fontSize).FontSize,
				XAlign = TextAlignment.End,
				Text = value,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
							{
								new Label
								{
									WidthRequest = Device.OnPlatform(_screenWidth*.45, _screenWidth*.5, _screenWidth*.4),
									HeightRequest = height,
									Text = label,
									TextColor = BrandingManager.TextDarkGrey(),
									FontSize = Font.SystemFontOfSize(fontSize).FontSize,
									FontAttributes = FontAttributes.Bold,
									XAlign = TextAlignment.End,
									LineBreakMode = LineBreakMode.TailTruncation,
									
								},
								valueLabel
							},
				Padding = new Thickness(0, 10, 0, 4)
			};
			return layout;
		}

		private StackLayout TaxAmount1BuildLayout()
		{
			// First tax row (GST). It is visible only when the expense's profile tax code exists
			// and contains GST.
			_taxAmount1Label = new Label
			{
				WidthRequest = Device.OnPlatform(_screenWidth *.45, _screenWidth*.5, _screenWidth*.4),
				HeightRequest = 18,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
				FontAttributes = FontAttributes.Bold,
				XAlign = TextAlignment.End,
				Text = _viewModel.TaxAmount1Title
			};
			
			_taxAmount1Value = new Label
			{
				WidthRequest = Device.OnPlatform(_screenWidth * .55, _screenWidth*.5, _screenWidth*.45),
				HeightRequest = 18,
				TextColor = BrandingManager.Display(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
				XAlign = TextAlignment.End,
				Text = _viewModel.Expenses.FormattedTaxAmount1
			};
			
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					_taxAmount1Label,
					_taxAmount1Value
				},
				Padding = new Thickness(0, 10, 0, 4),
				IsVisible = _viewModel.Expenses.ProfileTaxCode != null && _viewModel.Expenses.ProfileTaxCode.ContainGST
			};
			return layout;
		}

		private StackLayout TaxAmount2BuildLayout()
		{

			// Second tax row (PST). It is visible only when the profile tax code exists and
			// contains PST.
			_taxAmount2Label = new Label
			{
				WidthRequest = Device.OnPlatform(_screenWidth *.45, _screenWidth*.5, _screenWidth*.4),
				HeightRequest = 18,
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
				FontAttributes = FontAttributes.Bold,
				XAlign = TextAlignment.End,
				Text = _viewModel.TaxAmount2Title
			};
			
			_taxAmount2Value = new Label
			{
				WidthRequest = Device.OnPlatform(_screenWidth * .55, _screenWidth*.5, _screenWidth*.45),
				HeightRequest = 18,
				TextColor = BrandingManager.Display(),
				FontSize = Font.SystemFontOfSize(14).FontSize,
				XAlign = TextAlignment.End,
				Text = _viewModel.Expenses.FormattedTaxAmount2
			};
			
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					_taxAmount2Label,
					_taxAmount2Value
				},
				Padding = new Thickness(0, 10, 0, 4),
				IsVisible = _viewModel.Expenses.ProfileTaxCode != null && _viewModel.Expenses.ProfileTaxCode.ContainPST
			};
			return layout;
		}

		private void ExpensesDeleteDelegate()
		{
			// Passed to the editor as its delete callback, so deleting from the editor also leaves
			// this detail page. The pop is not awaited.
			Navigation.PopAsync();
		}


		private void ExpensesUpdateDelegate(int expenseId)
		{
			// Save callback from the editor: reloads the saved expense by Id and rebuilds the
			// whole view from it.
			_viewModel.Expenses = _viewModel.GetExpenditures(expenseId);
			InitalizeView();
		}

		private async void GetDeleteConfirmation(Expenditures expenses)
		{
			// Ignores a second delete request while one is already running.
			if (_isDeleting)
			{
				return;
			}

			// The expense is already gone on the server, so only the local copy is removed and the
			// page closes without asking.
			if (_viewModel.IsExpensesDeletedFromWeb) 
			{
				_isDeleting = true;
				ExpenditureDataAccess.DeleteExpenditures(expenses.Id);
				await Navigation.PopAsync();
				_isDeleting = false;
				return;
			}
			if(!HasInternet)
			{
				_isDeleting = false;
				GenericDialog(Vernacular.Catalog.GetString("NoConnectionTitle"), Vernacular.Catalog.GetString("NoConnectionMessage"));
				return;
			}
			// Returns true when the user picks Delete and false on Cancel. Cancel does nothing
			// further.
			var output = await DisplayAlert(Vernacular.Catalog.GetString("Expenses_DeleteConfirmationTitle_Alert_Message"),
						Vernacular.Catalog.GetString("Expenses_DeleteConfirmation_Alert_Message"),
					Vernacular.Catalog.GetString("DeleteItemButton"),
					Vernacular.Catalog.GetString("Cancel"));

			if (output)
			{
				try {
					_ideviceDetails.showDialog ();
					_isDeleting = true;
					// The server delete runs before the local one, so if it throws, the local
					// record stays and the catch shows a failure alert with the page still open.
					await expenses.Delete();
					ExpenditureDataAccess.DeleteExpenditures(expenses.Id);
					await Navigation.PopAsync(); 
					_ideviceDetails.HideDialog ();
					_isDeleting = false;
				} catch (Exception) {
					_ideviceDetails.HideDialog ();
					_isDeleting = false;
					await DisplayAlert(Vernacular.Catalog.GetString("Expenses_DeleteFailureTitle_Alert_Message"), Vernacular.Catalog.GetString("ExpenseDeleteFailure"), Vernacular.Catalog.GetString("OKButton"));
				}
			}
		}

		//Required as Germany has different text to the rest of the world
		private string SetVatText()
		{
			// Germany tests VatAmount and the other countries test TaxAmount. A multi-line expense
			// returns the multi-item text whatever the amount. Otherwise the result is
			// "includesvat" when the amount is above zero, or empty.
			var hasVat = App.Country == CountryEnum.DE ? _viewModel.Expenses.VatAmount > 0 : _viewModel.Expenses.TaxAmount > 0;
			return IsMultiLineExpense ? Vernacular.Catalog.GetString("Expense_MultiItemExpenseText") : hasVat ? Vernacular.Catalog.GetString("includesvat") : string.Empty;
		}
		
		private void ExpenseTypeBuildLayout(StackLayout layout)
		{
			// Title line: Germany shows the reference, and other countries show the destination
			// name, or empty when there is none. A multi-line expense replaces either with the
			// multi-item text.
			var contact = App.Country == CountryEnum.DE ? _viewModel.Expenses.Reference : _viewModel.Expenses.Destination != null ? _viewModel.Expenses.Destination.Name : string.Empty;
			var expenseTypeLabel = new Label
			{
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(18).FontSize,
				FontAttributes = FontAttributes.Bold,
				Text = IsMultiLineExpense ? Vernacular.Catalog.GetString("Expense_MultiItemExpenseText") : contact
			};

			// A formatted zero is the fallback for any country the switch does not list.
			var grossAmount = CultureUtilities.FormatCurrencyCulture(0).Trim();
			
			switch (App.Country)
			{
				case CountryEnum.CA:
					grossAmount = _viewModel.Expenses.CurrencyAmount;
					break;
				case CountryEnum.GB :
				case CountryEnum.US:
				case CountryEnum.ES:
					grossAmount = _viewModel.Expenses.CurrencyGrossAmount;
					break;
				case CountryEnum.DE:
				case CountryEnum.FR:
					grossAmount = _viewModel.Expenses.CurrencyGrossTotal;
					break;
			}
			
			
			var gross = new Label
			{
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(32).FontSize, 
				FontAttributes = FontAttributes.Bold,
				Text = grossAmount
			};

			var headerBarText = new Label
			{
				TextColor = BrandingManager.Display(),
				FontSize = Font.SystemFontOfSize(14).FontSize
			};

			// The third header line varies by country: payment method name for Canada, bold
			// reference for Spain, VAT text for Britain and Germany, and the date in larger bold
			// text for France. The US leaves it blank.
			switch (App.Country)
			{
				case CountryEnum.CA:
					headerBarText.Text = _viewModel.Expenses.PaymentMethod.Name;
					break;
				case CountryEnum.ES:
					headerBarText.Text = _viewModel.Expenses.Reference;
					headerBarText.FontAttributes = FontAttributes.Bold;
					break;
				case CountryEnum.GB:
				case CountryEnum.DE:
					// Same VAT test as SetVatText, inlined so Britain and Germany also get the
					// bold styling.
					var hasVat = App.Country == CountryEnum.DE ? _viewModel.Expenses.VatAmount > 0 : _viewModel.Expenses.TaxAmount > 0;
					headerBarText.Text = IsMultiLineExpense ? Vernacular.Catalog.GetString("Expense_MultiItemExpenseText") : hasVat ? Vernacular.Catalog.GetString("includesvat") : string.Empty;
					headerBarText.FontAttributes = FontAttributes.Bold;
					break;
				case CountryEnum.FR:
					headerBarText.Text = _viewModel.Expenses.FormattedExpensesDate;
					headerBarText.FontSize = Font.SystemFontOfSize(18).FontSize;
					headerBarText.FontAttributes = FontAttributes.Bold;
					break;
			}

			 
			var headerBar = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Fill,
				Children =
				{
					expenseTypeLabel,
					gross,
					headerBarText
				},
				Padding = new Thickness(20, 14, 0, 0),
			};
			layout.Children.Add(headerBar);
		}

		private void ContactBuildLayout(StackLayout layout)
		{
			var valueLabel = new Label
			{
				WidthRequest = _screenWidth * .38,
				TextColor = BrandingManager.Display(),
				FontSize = Font.SystemFontOfSize(18).FontSize,
				YAlign = TextAlignment.Center,
				XAlign = TextAlignment.End,
				Text = _viewModel.Expenses.Contact?.DisplayName
			};

			var contactButtonText = string.Empty;
			contactButtonText = Device.OnPlatform(Vernacular.Catalog.GetString("Detail_Expense_ContactIcon_IOS"), Vernacular.Catalog.GetString("Detail_Expense_ContactIcon_Andr"), Vernacular.Catalog.GetString("Detail_Expense_ContactIcon_Win"));
			var viewContact = new Image
			{
				Source = contactButtonText
			};

			// The icon is tappable only for a saved contact with a nonzero Id. Otherwise it is
			// shown without any action.
			if(_viewModel.Expenses.Contact != null && _viewModel.Expenses.Contact.Id != 0){
				
				var tap = new TapGestureRecognizer();

				tap.Tapped += (s, e) =>
				{
					// App-wide flag, set before pushing, so another contact tap is ignored while
					// it stays set.
					if (App.Instance.IsContactClicked)
					{
						return;
					}
					App.Instance.IsContactClicked = true;
					Navigation.PushAsync(new Contacts.ContactDetail(_viewModel.Expenses.Contact.Id,
	                                          ModelEntityEnum.Expenditures, true));
				};

				viewContact.GestureRecognizers.Add(tap);	
				
			}  

			var contactNameLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Children =
				{
					valueLabel,
					viewContact
				}
			};
			
			var contactLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Children =
				{
					new Label
					{
						WidthRequest = _screenWidth * .4,
						TextColor = BrandingManager.TextDarkGrey(),
						Text = Vernacular.Catalog.GetString("paidtoLabel"),
						FontSize = Font.SystemFontOfSize(18).FontSize,
						YAlign = TextAlignment.Center,
						XAlign = TextAlignment.Start,
					},
					contactNameLayout,
				},
				Padding = new Thickness (20, 0, 10, 0)
			};
			
			var contactLinkLayout = new StackLayout
			{
				HeightRequest = 64,
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					contactLayout,
				}
			};
			
			layout.Children.Add(contactLinkLayout);
		}

		/// <summary>
		/// British payment section. The bank account row reads BankAccount.AccountName under the US
		/// culture layout and Source.Name otherwise. VAT rate and amount rows appear only when
		/// TaxAmount is above zero.
		/// </summary>
		private StackLayout GetPaymentLayout()
		{
			var paymentLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Children =
								{
									BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentdateLabel"), _viewModel.Expenses.FormattedExpensesDate),
									BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentmethodLabel"), _viewModel.Expenses.PaymentMethod?.Name),
									App.Instance.CultureSettings.UseUSLayout ?
									BuildPaymentStackRow(Vernacular.Catalog.GetString("bankaccountLabel"), _viewModel.Expenses.BankAccount.AccountName):
									BuildPaymentStackRow(Vernacular.Catalog.GetString("bankaccountLabel"), _viewModel.Expenses.Source.Name),
								},
				Spacing = 2,
				Padding = new Thickness(10, 10, 20, 10)
			};

			if (_viewModel.Expenses.TaxAmount > 0)
			{
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("vatrateLabel"), _viewModel.Expenses.TaxRate.Name));
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("vatamountLabel"), _viewModel.Expenses.FormattedTaxAmount));
			}

			return paymentLayout;
		}

		private StackLayout GetUSEXtraPaymentLayout()
		{
			var referenceLayout = BuildPaymentStackRow(Vernacular.Catalog.GetString("referenceLabel"), _viewModel.Expenses.Reference);
			// Bound to IsReferenceVisible through the page's binding context, so the row stays
			// hidden until OnAppearing finds a reference.
			referenceLayout.SetBinding(IsVisibleProperty, "IsReferenceVisible");

			var extraPaymentLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Children =
								{
									BuildPaymentStackRow	(Vernacular.Catalog.GetString("bankaccountLabel"), _viewModel.Expenses.BankAccount.AccountName),
									BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentdateLabel"), _viewModel.Expenses.FormattedExpensesDate),
									referenceLayout
								},
				Spacing = 2,
				Padding = new Thickness(10, 10, 20, 10)
			};

			if (_viewModel.Expenses.TaxAmount > 0)
			{
				extraPaymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("vatrateLabel"), _viewModel.Expenses.TaxRate.Name));
				extraPaymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("vatamountLabel"), _viewModel.Expenses.FormattedTaxAmount));
			}

			return extraPaymentLayout;
		}

		/// <summary>
		/// German payment section. Multi-line expenses skip the expense type, payment method and
		/// VAT rate rows. The VAT amount row still shows whenever VatAmount is above zero.
		/// </summary>
		private StackLayout GetGermanPaymentLayout()
		{
			var paymentLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 2,
				Padding = new Thickness(10, 10, 20, 10)
			};

			if (!IsMultiLineExpense)
			{
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("expenseType"), _viewModel.Expenses.LedgerAccountUs != null ? _viewModel.Expenses.LedgerAccountUs.DisplayName : string.Empty));
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentmethodLabel"), _viewModel.Expenses.BankAccount != null ? _viewModel.Expenses.BankAccount.AccountName : string.Empty));
			}

			paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentdateLabel"), _viewModel.Expenses.FormattedExpensesDate));

			if (_viewModel.Expenses.VatAmount != null && _viewModel.Expenses.VatAmount > 0)
			{
				if (!IsMultiLineExpense)
				{
					paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("vatrateLabel"), _viewModel.Expenses.TaxRate.FormatPercentage));
				}
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("vatamountLabel"), _viewModel.Expenses.FormattedVatAmount));
			}

			return paymentLayout;
		}

		private StackLayout GetSpainPaymentLayout()
		{
			var paymentLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Children =
								{
									BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentdateLabel"), _viewModel.Expenses.FormattedExpensesDate),
									BuildPaymentStackRow(Vernacular.Catalog.GetString("SubTotal_Label"), _viewModel.Expenses.CurrencyGrossTotal),
									BuildPaymentStackRow(Vernacular.Catalog.GetString("ExpenseDetail_PercentDeduction_Label"), CultureUtilities.GetFormattedQuantity(_viewModel.Expenses.DeductionPercent.ToString(NumericFormatString, App.Culture))),
									BuildPaymentStackRow(Vernacular.Catalog.GetString("ExpenseDetail_IRPFAmount_Label"), _viewModel.Expenses.FormattedIrpfAmount),
								},
				Spacing = 2,
				Padding = new Thickness(10, 10, 20, 10)
			};

			return paymentLayout;
		}
		
		/// <summary>
		/// Shorthand for the view model's current expense, which the French layout uses.
		/// </summary>
		protected Expenditures Expenses
		{
			get {
				return _viewModel.Expenses;
			}
		}

		private StackLayout GetFrancePaymentLayout()
		{
			var paymentLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Children =
				{
					BuildFRPaymentRow(Vernacular.Catalog.GetString("paymentmethodLabel"), Expenses.PaymentMethod?.Name),
					BuildFRPaymentRow(Vernacular.Catalog.GetString("bankaccountLabel"), Expenses.BankAccount?.AccountName),
					BuildFRPaymentRow(Vernacular.Catalog.GetString("Expenses_Detail_TotalPayment_Label"), Expenses.CurrencyGrossTotal)
				},
				Spacing = 2,
				Padding = new Thickness(10, 10, 20, 10)
			};

			// French VAT rows depend on the account setting, not on whether the expense has a VAT
			// amount.
			if (AccountSettingsHelper.ShouldShowVatFields())
			{
				paymentLayout.Children.Add(BuildFRPaymentRow(Vernacular.Catalog.GetString("vatrateLabel"), Expenses.TaxRate.FormatPercentage));
				paymentLayout.Children.Add(BuildFRPaymentRow(Vernacular.Catalog.GetString("vatamountLabel"), Expenses.FormattedVatAmount));
			}

			return paymentLayout;
		}

		/// <summary>
		/// Canadian payment section. Tax location, sales tax code and subtotal appear only when a
		/// tax location name is set. Both tax rows are always added, but each hides itself by tax
		/// code. The total repeats the header's CurrencyAmount.
		/// </summary>
		private void TaxLayoutCA(StackLayout layout)
		{
			var paymentLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Children =
								{
									BuildPaymentStackRow(Vernacular.Catalog.GetString("bankaccountLabel"), _viewModel.Expenses.BankAccount.AccountName),
									BuildPaymentStackRow(Vernacular.Catalog.GetString("paymentdateLabel"), _viewModel.Expenses.FormattedExpensesDate)
								},
				Spacing = 2,
				Padding = new Thickness(10, 10, 20, 10)
			};

			if (!string.IsNullOrEmpty(_viewModel.Expenses.TaxProfile.TaxLocation.Name))
			{
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("TaxLocationCanada_Label"), _viewModel.Expenses.TaxProfile.TaxLocation.Name));
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("Expenses_Detail_SalesTax_Label"), _viewModel.Expenses.TaxCodeName));
				paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("SubTotal_Label"), _viewModel.Expenses.CurrencyGrossTotal));
			}

			paymentLayout.Children.Add(TaxAmount1BuildLayout());
			paymentLayout.Children.Add(TaxAmount2BuildLayout());
			paymentLayout.Children.Add(BuildPaymentStackRow(Vernacular.Catalog.GetString("Expenses_Detail_TotalPayment_Label"), _viewModel.Expenses.CurrencyAmount));

			layout.Children.Add(paymentLayout);

		}

		/// <summary>
		/// Builds a grey "reference" header over the reference text. The header and content layouts
		/// are stored in fields, and the pair sits in a container whose visibility is bound to the
		/// view model.
		/// </summary>
		private void ReferenceBuildLayout(StackLayout layout)
		{
			var referenceLabel = new Label
			{
				Text = Vernacular.Catalog.GetString("referenceLabel"),
				TextColor = BrandingManager.TextDarkGrey(),
				HeightRequest = Device.OnPlatform(25, 32, 32),
				FontSize = Font.SystemFontOfSize(14).FontSize,
				FontAttributes = FontAttributes.Bold,
				YAlign = TextAlignment.Center,
				WidthRequest = 300,
				XAlign = TextAlignment.Start
			};

			_referenceHeaderLayout = new StackLayout
			{
				BackgroundColor = BrandingManager.LightGrey(),
				Children =
				{
					referenceLabel,
					
				},
				Padding = new Thickness (20, 0, 0, 0)
			};
			
			var referenceConent = new Label
			{
				TextColor = BrandingManager.TextDarkGrey(),
				FontSize = Font.SystemFontOfSize(18).FontSize
			};
			referenceConent.Text = _viewModel.Expenses.Reference;
			
			_referenceLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					referenceConent
				},
				Padding = new Thickness (20, 0, 0, 20)
				};
	
			var layoutContainer = new StackLayout
			{
				Children = {
					_referenceHeaderLayout,
					_referenceLayout
				},
				Orientation = StackOrientation.Vertical
			};
	
		
			layout.Children.Add(layoutContainer);
			
			//This is the key part for this, This binds the visiblity property to the view model.
			//We need to set this binding so that when we send then there needs to be no application restart
			//or must need to travel back to the expenses list
			layoutContainer.SetBinding(IsVisibleProperty, "IsReferenceVisible");
		}

		/// <summary>
		/// Runs when the view model reports a completed sync. It reads the expense straight from
		/// local data by the current Id and marks it dirty unless the view model says it was
		/// deleted from the web. It then rebuilds the page and unsubscribes, so it runs once per
		/// subscription.
		/// </summary>
		private void SyncUpdateForDetail(object sender, EventArgs e)
		{
			_viewModel.Expenses = ExpenditureDataAccess.GetExpenditures(_viewModel.Expenses.Id);
			_viewModel.Expenses.IsDirty = !_viewModel.IsExpensesDeletedFromWeb; 
			InitalizeView();
			
			if (_viewModel.SyncCompletedModelEvent != null)
			{
				_viewModel.SyncCompletedModelEvent -= SyncUpdateForDetail;
			}
		}

		/// <summary>
		/// Light grey spacer block, 32 units tall.
		/// </summary>
		protected BoxView Seperator() 
		{
			var separator = new BoxView
			{
				Color = BrandingManager.LightGrey(),
				HeightRequest = 32
			};
			return separator;
		}
	}
}

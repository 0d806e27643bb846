/*
 * Base for pages that create or edit one _apiObject. The root layout goes into a MyScrollView.
 * Save and the delete button both show the loading flag, call the object's async API and then
 * navigate away. A DataSyncException shows a localized error and clears the flag. The virtual
 * hooks do nothing by default, apart from dismissing the modal page and hiding the keyboard.
 */
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.BDL.Model;

using Sage.BelviVan.VelbeLix.Managers;
using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.BDL.Exceptions;
using Sage.BelviVan.VelbeLix.Helpers;
using System;
using Vernacular;
using Sage.BelviVan.VelbeLix.Controls;

namespace Sage.BelviVan.VelbeLix.View
{
	public class CreateEditPage : SingleObjectPage
	{
		public CreateEditPage (APIObject apiObject)
		{
			_apiObject = apiObject;
		}

		public CreateEditPage ()
		{
		}

		protected override void BuildView (StackLayout layout)
		{

		}

		protected override void InitalizeView ()
		{	
			var rootLayout = new StackLayout ()
			{ 
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			};

			// This uses MyScrollView in place of the base ScrollView, and it leaves the base
			// _mainLayout unset.
			var scrollView = new MyScrollView ();
			BuildView (rootLayout);
			scrollView.Content = rootLayout;
			Content = scrollView;
		}

		protected void AddDeleteButton (StackLayout layout, APIObject objectToDelete)
		{
			var deleteButton = new Button () {
				Text = Catalog.GetString ("DeleteItemButton"),
				TextColor = Color.Red,
			};
			// NavManager must be assigned before the button is clicked. On success two pages are
			// popped and the loading flag stays set. Errors other than DataSyncException escape
			// the async lambda.
			deleteButton.Clicked += async (sender, e) => {
				try {
					DisplayLoading ();
					await objectToDelete.Delete ();
					await NavManager.Pop2Pages ();
				} catch (DataSyncException) {
					HandleDataLoadException (Catalog.GetString ("DataSaveError"));
					HideLoading ();
				}
			};
			layout.Children.Add (deleteButton);
		}

		protected async void OnCancelCommand ()
		{
			// async void: callers cannot await the dismissal or see its errors.
			await Navigation.PopModalAsync ();
		}

		// Hooks the create/edit pages override.
		protected virtual Task CancelClicked (object sender, EventArgs e) { return Navigation.PopModalAsync (); }
		/// <summary>
		/// By default the back button dismisses the modal page, the same as cancel.
		/// </summary>
		protected virtual void BackButtonClicked () { OnCancelCommand (); }
		internal void HandleBackButton () { BackButtonClicked (); }
		protected virtual void OnPageTapped (object sender, EventArgs args) { DependencyService.Get<Support.DependencyService.IDeviceDetails> ().HideKeyboard (); }
		protected virtual void OnDelete () { }
		protected virtual void OnListItemTapped (ItemTappedEventArgs args) { }
		protected virtual void SelectTaxRate () { }
		/// <summary>
		/// These defaults return an already-completed task, so awaiting them finishes at once.
		/// </summary>
		protected virtual Task SelectContact () { return Task.FromResult (0); }
		protected virtual Task AddNewLineItem () { return Task.FromResult (0); }
		protected virtual Task DisplayItemActionSheet (BDL.Model.LineItems.LineItem lineItem) { return Task.FromResult (0); }

		/// <summary>
		/// After a successful save this pops the normal navigation stack, not the modal stack.
		/// </summary>
		protected async Task Save ()
		{	
			try {
				DisplayLoading ();
				await _apiObject.Save();
				await Navigation.PopAsync ();
			} catch (DataSyncException) {
				HandleDataLoadException (Catalog.GetString ("DataSaveError"));
				HideLoading ();
			}
		}
	}
}

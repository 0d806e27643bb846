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
			deleteButton.Clicked += async (sender, e) => {
				DisplayLoading ();
				await objectToDelete.Delete ();
				await NavManager.Pop2Pages ();
			};
			layout.Children.Add (deleteButton);
		}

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

/*
 * Provides abstract Xamarin.Forms base pages for showing a list of API objects or a single one.
 * For the list page, InitalizeView creates a vertical stack and lets BuildView fill it, by default
 * with a ListView whose taps go to ItemTapped. It then nests that stack in a horizontal stack and
 * sets the result as the page content. Subclasses customise behaviour through virtual hooks, whose
 * defaults do nothing or return null or the input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Sage.BelviVan.VelbeLix.ViewModel;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.View
{
	public abstract class ListPage : BasePage
	{
		public static readonly BindableProperty FilterProperty = BindableProperty.Create<ListPage, string> ( p => p.FilterTitle, String.Empty );
		public string FilterTitle
		{
			get { return ( string ) GetValue ( FilterProperty ); }
			set { SetValue ( FilterProperty, value ); }
		}
		
		private List<APIObject> _registeredObjects;
		protected ListView _list;
		
		public ListPage () : base()
		{
			_registeredObjects = new List<APIObject> ();
			// The subclass override runs inside the base constructor, so it executes before any
			// derived constructor body and cannot rely on fields that body sets.
			RegisterAPIObjects ( _registeredObjects );
		}
		
		public ListPage ( int id )
			: base ()
		{
		}
		
		protected override void BuildView ( StackLayout layout )
		{
			_list = new ListView ();
			// Taps are forwarded without awaiting the returned task.
			_list.ItemTapped += ( object sender, ItemTappedEventArgs e ) =>
			{
				ItemTapped ( e );
			};
			
			layout.Children.Add ( _list );
		}

		protected override void InitalizeView ()
		{
			StackLayout horiz_layout = new StackLayout ()
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			};
			StackLayout layout = new StackLayout ()
			{
				Spacing = 0
			};
			BuildView ( layout );
			horiz_layout.Children.Add ( layout );
			
			Content = horiz_layout;
		}
		
		protected virtual void RegisterAPIObjects ( List<APIObject> registeredObjects )
		{
		}
		
		protected virtual DataTemplate GetTemplate ()
		{
			return null;
		} 
		
		protected virtual Task ItemTapped ( ItemTappedEventArgs args )
		{
			return null;
		}
		
		protected virtual ListView GetList ()
		{
			return null;
		}
		
		protected virtual IReadOnlyList<APIObject> SortData ( List<APIObject> data )
		{
			return data;
		}
		
		protected virtual void AddCreateIcon ()
		{
			string icon = String.Empty;
			// Picks the iOS, Android or Windows icon name from the localization catalog, according
			// to the platform the app is running on.
			icon = Device.OnPlatform<string> ( Catalog.GetString ( "AddIcon_IOS" ), Catalog.GetString ( "AddIcon_Andr" ), Catalog.GetString ( "AddIcon_Win" ) );
			
			ToolbarItems.Add ( new ToolbarItem ( Catalog.GetString ( "AddItem" ), icon, () =>
					{
						// Resets the inherited lastLoaded to DateTime.MinValue before calling the
						// create hook.
						lastLoaded = DateTime.MinValue;
						OnCreateClicked();
					} ) );
		}
		
		protected virtual void CloseDrawerIfVisible ()
		{
			// Broadcasts CloseMenuNow with a fresh MenuPage as sender, so only subscribers
			// registered for the MenuPage sender type receive it.
			MessagingCenter.Send<MenuPage> ( new MenuPage (), "CloseMenuNow" );
		}

		protected virtual Task OnCreateClicked ()
		{
			return null;
		}
	}
	
	public abstract class SingleObjectPage : BasePage
	{
		/// <summary>
		/// Holds the one object a derived page shows; nothing in this class assigns it.
		/// </summary>
		protected APIObject _apiObject;
		
		public SingleObjectPage ()
			: base ()
		{
		}
	}

}

// Stand-in for Xamarin.Forms: pages (Page, ContentPage, NavigationPage, MasterDetailPage), toolbar items, alerts and
// action sheets, and the Application with its main page and modal stack. Appearing/Disappearing follow the platform:
// a page appears when it becomes the page on screen (MainPage once the platform is attached, the top of the modal
// stack, a NavigationPage's current page, a MasterDetailPage's Master and Detail) and disappears when it stops being it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	// Carried by the Page.AlertSignalName message; the platform shows the alert and calls SetResult with the answer
	// (true for Accept, false for Cancel).
	public class AlertArguments
	{
		public AlertArguments (string title, string message, string accept, string cancel)
		{
			Title = title;
			Message = message;
			Accept = accept;
			Cancel = cancel;
			Result = new TaskCompletionSource<bool> ();
		}

		public string Title { get; private set; }
		public string Message { get; private set; }
		public string Accept { get; private set; }
		public string Cancel { get; private set; }
		public TaskCompletionSource<bool> Result { get; private set; }

		public void SetResult (bool result)
		{
			Result.TrySetResult (result);
		}
	}

	// Carried by the Page.ActionSheetSignalName message; the platform shows the sheet and calls SetResult with the
	// text of the button chosen (Cancel when dismissed).
	public class ActionSheetArguments
	{
		public ActionSheetArguments (string title, string cancel, string destruction, IEnumerable<string> buttons)
		{
			Title = title;
			Cancel = cancel;
			Destruction = destruction;
			Buttons = buttons == null ? new string [0] : buttons.Where (b => b != null).ToArray ();
			Result = new TaskCompletionSource<string> ();
		}

		public string Title { get; private set; }
		public string Cancel { get; private set; }
		public string Destruction { get; private set; }
		public IEnumerable<string> Buttons { get; private set; }
		public TaskCompletionSource<string> Result { get; private set; }

		public void SetResult (string result)
		{
			Result.TrySetResult (result);
		}
	}

	public enum ToolbarItemOrder
	{
		Default,
		Primary,
		Secondary,
	}

	public class ToolbarItem : Element
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (ToolbarItem), null);
		public static readonly BindableProperty IconProperty = BindableProperty.Create ("Icon", typeof (FileImageSource), typeof (ToolbarItem), null);

		public ToolbarItem (string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
		{
			if (activated == null)
				throw new ArgumentNullException (nameof (activated));
			Text = name;
			Icon = icon;
			Clicked += (sender, e) => activated ();
			Order = order;
			Priority = priority;
		}

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public FileImageSource Icon {
			get { return (FileImageSource)GetValue (IconProperty); }
			set { SetValue (IconProperty, value); }
		}

		public ToolbarItemOrder Order { get; set; }
		public int Priority { get; set; }

		public event EventHandler Clicked;

		// The platform calls this when the user taps the item.
		public void Activate ()
		{
			Clicked?.Invoke (this, EventArgs.Empty);
		}
	}

	public class Page : VisualElement
	{
		public const string AlertSignalName = "Xamarin.SendAlert";
		public const string ActionSheetSignalName = "Xamarin.ShowActionSheet";
		public const string BusySetSignalName = "Xamarin.BusySet";

		public static readonly BindableProperty TitleProperty = BindableProperty.Create ("Title", typeof (string), typeof (Page), null);
		public static readonly BindableProperty IconProperty = BindableProperty.Create ("Icon", typeof (FileImageSource), typeof (Page), null);
		public static readonly BindableProperty IsBusyProperty = BindableProperty.Create ("IsBusy", typeof (bool), typeof (Page), false,
			propertyChanged: (bindable, oldValue, newValue) => ((Page)bindable).OnIsBusyChanged ((bool)newValue));

		readonly ElementCollection<ToolbarItem> toolbarItems;
		bool hasAppeared;

		public Page ()
		{
			toolbarItems = new ElementCollection<ToolbarItem> (this);
		}

		public string Title {
			get { return (string)GetValue (TitleProperty); }
			set { SetValue (TitleProperty, value); }
		}

		public FileImageSource Icon {
			get { return (FileImageSource)GetValue (IconProperty); }
			set { SetValue (IconProperty, value); }
		}

		public bool IsBusy {
			get { return (bool)GetValue (IsBusyProperty); }
			set { SetValue (IsBusyProperty, value); }
		}

		public IList<ToolbarItem> ToolbarItems => toolbarItems;

		// True between this page's Appearing and its Disappearing.
		public bool HasAppeared => hasAppeared;

		public event EventHandler Appearing;
		public event EventHandler Disappearing;

		internal override IEnumerable<Element> ContextChildren => LogicalChildren.Concat (toolbarItems);

		// The pages shown together with this one (a container's current pages): they appear and disappear with it.
		internal virtual IEnumerable<Page> ShownChildren => Enumerable.Empty<Page> ();

		public Task<string> DisplayActionSheet (string title, string cancel, string destruction, params string [] buttons)
		{
			var args = new ActionSheetArguments (title, cancel, destruction, buttons);
			MessagingCenter.Send (this, ActionSheetSignalName, args);
			return args.Result.Task;
		}

		public Task DisplayAlert (string title, string message, string cancel)
		{
			return DisplayAlert (title, message, null, cancel);
		}

		public Task<bool> DisplayAlert (string title, string message, string accept, string cancel)
		{
			if (string.IsNullOrEmpty (cancel))
				throw new ArgumentNullException (nameof (cancel));
			var args = new AlertArguments (title, message, accept, cancel);
			MessagingCenter.Send (this, AlertSignalName, args);
			return args.Result.Task;
		}

		protected virtual void OnAppearing ()
		{
		}

		protected virtual void OnDisappearing ()
		{
		}

		// Back pressed on this page: true when the page handled it. A modal page pops itself; otherwise the platform
		// handles the back key (the activity goes to the background).
		protected virtual bool OnBackButtonPressed ()
		{
			var application = Parent as Application;
			if (application == null || ReferenceEquals (this, application.MainPage))
				return false;
			application.PopModal ();
			return true;
		}

		// The platform calls this when the user presses back while this page is the one on screen.
		public bool SendBackButtonPressed ()
		{
			return OnBackButtonPressed ();
		}

		// The platform calls these when the page comes on screen and when it leaves it (both are ignored when
		// repeated); a container passes them on to the pages it shows.
		public void SendAppearing ()
		{
			if (hasAppeared)
				return;
			hasAppeared = true;
			if (IsBusy)
				MessagingCenter.Send (this, BusySetSignalName, true);
			OnAppearing ();
			Appearing?.Invoke (this, EventArgs.Empty);
			foreach (Page child in ShownChildren.ToList ())
				child?.SendAppearing ();
		}

		public void SendDisappearing ()
		{
			if (!hasAppeared)
				return;
			hasAppeared = false;
			if (IsBusy)
				MessagingCenter.Send (this, BusySetSignalName, false);
			foreach (Page child in ShownChildren.ToList ())
				child?.SendDisappearing ();
			OnDisappearing ();
			Disappearing?.Invoke (this, EventArgs.Empty);
		}

		// Appearing and Disappearing reach a page when the platform next attaches or detaches views: through the
		// main-thread queue when the device runs one (so after the code that navigated has finished), else at once.
		internal static void Shown (Page page)
		{
			if (page != null)
				Device.BeginInvokeOnMainThread (page.SendAppearing);
		}

		internal static void Hidden (Page page)
		{
			if (page != null)
				Device.BeginInvokeOnMainThread (page.SendDisappearing);
		}

		void OnIsBusyChanged (bool busy)
		{
			if (hasAppeared)
				MessagingCenter.Send (this, BusySetSignalName, busy);
		}
	}

	public class ContentPage : Page
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create ("Content", typeof (View), typeof (ContentPage), null,
			propertyChanged: (bindable, oldValue, newValue) => ((ContentPage)bindable).ReplaceContent ((View)oldValue, (View)newValue));

		public View Content {
			get { return (View)GetValue (ContentProperty); }
			set { SetValue (ContentProperty, value); }
		}

		public override IReadOnlyList<Element> LogicalChildren => Content == null ? NoChildren : new Element [] { Content };

		void ReplaceContent (View oldValue, View newValue)
		{
			ReleaseChild (oldValue);
			AdoptChild (newValue);
		}
	}

	public class NavigationPage : Page
	{
		public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.Create ("BackButtonTitle", typeof (string), typeof (Page), null);
		public static readonly BindableProperty HasBackButtonProperty = BindableProperty.Create ("HasBackButton", typeof (bool), typeof (Page), true);
		public static readonly BindableProperty TitleIconProperty = BindableProperty.Create ("TitleIcon", typeof (FileImageSource), typeof (Page), null);

		readonly List<Page> stack = new List<Page> ();

		public NavigationPage ()
		{
		}

		public NavigationPage (Page root)
		{
			if (root == null)
				throw new ArgumentNullException (nameof (root));
			stack.Add (root);
			AdoptChild (root);
		}

		public Page CurrentPage => stack.LastOrDefault ();
		public Page RootPage => stack.FirstOrDefault ();

		public override IReadOnlyList<Element> LogicalChildren => stack.Cast<Element> ().ToList ();
		internal override IEnumerable<Page> ShownChildren => stack.Count == 0 ? Enumerable.Empty<Page> () : new [] { CurrentPage };

		public static void SetBackButtonTitle (BindableObject page, string value) => page.SetValue (BackButtonTitleProperty, value);
		public static void SetHasBackButton (Page page, bool value) => page.SetValue (HasBackButtonProperty, value);
		public static void SetTitleIcon (BindableObject bindable, FileImageSource value) => bindable.SetValue (TitleIconProperty, value);

		protected override bool OnBackButtonPressed ()
		{
			Page current = CurrentPage;
			if (current != null && current.SendBackButtonPressed ())
				return true;
			if (stack.Count > 1) {
				Pop ();
				return true;
			}
			return base.OnBackButtonPressed ();
		}

		internal void Push (Page page)
		{
			if (page == null)
				throw new ArgumentNullException (nameof (page));
			if (stack.Contains (page))
				throw new InvalidOperationException ("The page is already on the navigation stack.");
			Page previous = CurrentPage;
			stack.Add (page);
			AdoptChild (page);
			if (HasAppeared) {
				Hidden (previous);
				Shown (page);
			}
		}

		internal Page Pop ()
		{
			if (stack.Count <= 1)
				return null;
			Page popped = stack [stack.Count - 1];
			stack.RemoveAt (stack.Count - 1);
			if (HasAppeared) {
				Hidden (popped);
				Shown (CurrentPage);
			}
			ReleaseChild (popped);
			return popped;
		}

		internal void RemovePage (Page page)
		{
			if (page == null)
				throw new ArgumentNullException (nameof (page));
			if (ReferenceEquals (page, CurrentPage) && ReferenceEquals (page, RootPage))
				throw new InvalidOperationException ("Cannot remove root page when it is also the currently displayed page.");
			if (ReferenceEquals (page, CurrentPage)) {
				Pop ();
				return;
			}
			if (!stack.Remove (page))
				throw new ArgumentException ("Page to remove must be contained on this Navigation Page", nameof (page));
			ReleaseChild (page);
		}
	}

	public class MasterDetailPage : Page
	{
		public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create ("IsPresented", typeof (bool), typeof (MasterDetailPage), false,
			propertyChanged: (bindable, oldValue, newValue) => ((MasterDetailPage)bindable).IsPresentedChanged?.Invoke (bindable, EventArgs.Empty));

		Page master;
		Page detail;

		public Page Master {
			get { return master; }
			set {
				if (value != null && value.Title == null)
					throw new InvalidOperationException ("Title property must be set on Master page");
				Replace (ref master, value);
			}
		}

		public Page Detail {
			get { return detail; }
			set { Replace (ref detail, value); }
		}

		// True while the master (the side menu) is shown over the detail.
		public bool IsPresented {
			get { return (bool)GetValue (IsPresentedProperty); }
			set { SetValue (IsPresentedProperty, value); }
		}

		public event EventHandler IsPresentedChanged;

		public override IReadOnlyList<Element> LogicalChildren => new Element [] { master, detail }.Where (p => p != null).ToList ();
		internal override IEnumerable<Page> ShownChildren => new [] { master, detail }.Where (p => p != null);

		protected override bool OnBackButtonPressed ()
		{
			if (IsPresented && master != null && master.SendBackButtonPressed ())
				return true;
			if (detail != null && detail.SendBackButtonPressed ())
				return true;
			return base.OnBackButtonPressed ();
		}

		void Replace (ref Page field, Page value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			if (ReferenceEquals (field, value))
				return;
			Page old = field;
			field = value;
			if (HasAppeared) {
				Hidden (old);
				Shown (value);
			}
			ReleaseChild (old);
			AdoptChild (value);
			OnPropertyChanged (propertyName);
		}
	}

	public class Application : Element
	{
		static Application current;

		readonly List<Page> modalStack = new List<Page> ();
		Page mainPage;
		bool platformAttached;

		public Application ()
		{
			current = this;
		}

		public static Application Current {
			get { return current; }
			set { current = value; }
		}

		// Setting the main page replaces what the platform shows: the modal stack is cleared and the old pages disappear.
		public Page MainPage {
			get { return mainPage; }
			set {
				if (value == null)
					throw new ArgumentNullException (nameof (value));
				if (ReferenceEquals (mainPage, value))
					return;
				Page old = mainPage;
				List<Page> modals = modalStack.ToList ();
				modalStack.Clear ();
				mainPage = value;
				if (platformAttached) {
					for (int i = modals.Count - 1; i >= 0; i--)
						Page.Hidden (modals [i]);
					Page.Hidden (old);
					Page.Shown (value);
				}
				foreach (Page modal in modals)
					ReleaseChild (modal);
				ReleaseChild (old);
				AdoptChild (value);
				OnPropertyChanged ();
			}
		}

		// The modal pages over the main page, bottom first.
		public IReadOnlyList<Page> ModalStack => modalStack.ToList ();

		// The page on screen: the top modal page, else the main page.
		public Page TopPage => modalStack.Count > 0 ? modalStack [modalStack.Count - 1] : mainPage;

		public override IReadOnlyList<Element> LogicalChildren => (mainPage == null ? Enumerable.Empty<Element> () : new Element [] { mainPage }).Concat (modalStack).ToList ();

		// The platform calls AttachPlatform when it starts showing the application (FormsApplicationActivity.LoadApplication):
		// the page on screen appears, and from then on main page changes and modal pushes and pops raise Appearing and
		// Disappearing. DetachPlatform (the activity destroyed) makes the page on screen disappear.
		public void AttachPlatform ()
		{
			if (platformAttached)
				return;
			platformAttached = true;
			Page.Shown (TopPage);
		}

		public void DetachPlatform ()
		{
			if (!platformAttached)
				return;
			platformAttached = false;
			Page.Hidden (TopPage);
		}

		// The platform calls these as the application starts, goes to the background and comes back.
		public void SendStart ()
		{
			OnStart ();
		}

		public void SendSleep ()
		{
			OnSleep ();
		}

		public void SendResume ()
		{
			OnResume ();
		}

		protected virtual void OnStart ()
		{
		}

		protected virtual void OnSleep ()
		{
		}

		protected virtual void OnResume ()
		{
		}

		internal void PushModal (Page modal)
		{
			if (modal == null)
				throw new ArgumentNullException (nameof (modal));
			if (modalStack.Contains (modal) || ReferenceEquals (modal, mainPage))
				throw new InvalidOperationException ("The page is already shown.");
			Page below = TopPage;
			modalStack.Add (modal);
			AdoptChild (modal);
			if (platformAttached) {
				Page.Hidden (below);
				Page.Shown (modal);
			}
		}

		internal Page PopModal ()
		{
			if (modalStack.Count == 0)
				throw new InvalidOperationException ("PopModalAsync failed because there is no modal page to pop.");
			Page modal = modalStack [modalStack.Count - 1];
			modalStack.RemoveAt (modalStack.Count - 1);
			if (platformAttached) {
				Page.Hidden (modal);
				Page.Shown (TopPage);
			}
			ReleaseChild (modal);
			return modal;
		}
	}
}

// Stand-in for Xamarin.Forms: INavigation as every visual element offers it. Pushes and pops go to the NavigationPage
// the element sits in, modal pushes and pops to the Application's modal stack.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public interface INavigation
	{
		IReadOnlyList<Page> ModalStack { get; }
		Task<Page> PopAsync ();
		Task<Page> PopAsync (bool animated);
		Task<Page> PopModalAsync ();
		Task<Page> PopModalAsync (bool animated);
		Task PushAsync (Page page);
		Task PushAsync (Page page, bool animated);
		Task PushModalAsync (Page page);
		Task PushModalAsync (Page page, bool animated);
		void RemovePage (Page page);
	}

	internal sealed class NavigationProxy : INavigation
	{
		static readonly IReadOnlyList<Page> Empty = new Page [0];

		readonly VisualElement owner;

		public NavigationProxy (VisualElement owner)
		{
			this.owner = owner;
		}

		// The nearest NavigationPage at or above the owner.
		NavigationPage NavigationPage {
			get {
				for (Element e = owner; e != null; e = e.Parent) {
					var navigationPage = e as NavigationPage;
					if (navigationPage != null)
						return navigationPage;
				}
				return null;
			}
		}

		Application Application {
			get {
				for (Element e = owner; e != null; e = e.Parent) {
					var application = e as Application;
					if (application != null)
						return application;
				}
				return Application.Current;
			}
		}

		NavigationPage RequireNavigationPage (string operation)
		{
			NavigationPage navigationPage = NavigationPage;
			if (navigationPage == null)
				throw new InvalidOperationException (operation + " is not supported globally on Android, please use a NavigationPage.");
			return navigationPage;
		}

		Application RequireApplication ()
		{
			Application application = Application;
			if (application == null)
				throw new InvalidOperationException ("There is no Application to show modal pages on.");
			return application;
		}

		public IReadOnlyList<Page> ModalStack => Application == null ? Empty : Application.ModalStack;

		public Task<Page> PopAsync () => PopAsync (true);

		public Task<Page> PopAsync (bool animated) => Task.FromResult (RequireNavigationPage ("PopAsync").Pop ());

		public Task<Page> PopModalAsync () => PopModalAsync (true);

		public Task<Page> PopModalAsync (bool animated)
		{
			try {
				return Task.FromResult (RequireApplication ().PopModal ());
			} catch (InvalidOperationException e) {
				return Task.FromException<Page> (e);
			}
		}

		public Task PushAsync (Page page) => PushAsync (page, true);

		/// <summary>
		/// The animated flag is ignored and the returned task is already complete, unlike
		/// Xamarin.Forms, where animated chooses whether the transition is animated and the task
		/// finishes with the navigation.
		/// </summary>
		public Task PushAsync (Page page, bool animated)
		{
			RequireNavigationPage ("PushAsync").Push (page);
			return Task.CompletedTask;
		}

		public Task PushModalAsync (Page page) => PushModalAsync (page, true);

		public Task PushModalAsync (Page page, bool animated)
		{
			RequireApplication ().PushModal (page);
			return Task.CompletedTask;
		}

		public void RemovePage (Page page) => RequireNavigationPage ("RemovePage").RemovePage (page);
	}
}

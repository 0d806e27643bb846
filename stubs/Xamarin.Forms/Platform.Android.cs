// Stand-in for Xamarin.Forms.Platform.Android: the activity that hosts the application, the renderers the app derives
// from, and the platform that makes them. Platform.RenderPage (called on resume and by a device before it shows a page)
// walks the page's visual tree and gives each element, once, the renderer registered for its type with
// [assembly: ExportRenderer] (the app's own first, else the defaults below), runs its OnElementChanged, and keeps the
// renderers' native views in a tree that mirrors the elements shown; the page's root view is the activity's content
// view, so the renderers see OnAttachedToWindow and OnDetachedFromWindow as the page comes and goes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AContext = Android.Content.Context;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;
using EditText = Android.Widget.EditText;
using ImageView = Android.Widget.ImageView;
using LinearLayout = Android.Widget.LinearLayout;
using TextView = Android.Widget.TextView;
using ViewGroup = Android.Views.ViewGroup;

[assembly: ExportRenderer (typeof (VisualElement), typeof (VisualElementRenderer<VisualElement>))]
[assembly: ExportRenderer (typeof (Page), typeof (PageRenderer))]
[assembly: ExportRenderer (typeof (Entry), typeof (EntryRenderer))]
[assembly: ExportRenderer (typeof (Button), typeof (ButtonRenderer))]
[assembly: ExportRenderer (typeof (Label), typeof (LabelRenderer))]
[assembly: ExportRenderer (typeof (Image), typeof (ImageRenderer))]
[assembly: ExportRenderer (typeof (Picker), typeof (PickerRenderer))]
[assembly: ExportRenderer (typeof (DatePicker), typeof (DatePickerRenderer))]
[assembly: ExportRenderer (typeof (ListView), typeof (ListViewRenderer))]
[assembly: ExportRenderer (typeof (Cell), typeof (CellRenderer))]
[assembly: ExportRenderer (typeof (ViewCell), typeof (ViewCellRenderer))]
[assembly: ExportRenderer (typeof (ImageCell), typeof (ImageCellRenderer))]

namespace Xamarin.Forms.Platform
{
	// The library's resource ids, filled in by the app's generated Resource.UpdateIdValues.
	public class Resource
	{
		public class String
		{
			public static int ApplicationName;
			public static int Hello;
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	// The activity that shows a Xamarin.Forms application.
	public class FormsApplicationActivity : global::Android.App.Activity
	{
		Application application;
		bool started, paused;

		protected void LoadApplication (Application application)
		{
			if (application == null)
				throw new ArgumentNullException (nameof (application));
			this.application = application;
			Application.Current = application;
			application.AttachPlatform ();
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			if (application != null && !started)
				application.SendStart ();
			started = true;
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			if (application == null)
				return;
			if (paused)
				application.SendResume ();
			paused = false;
			Platform.RenderPage (application.TopPage);
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			paused = true;
			application?.SendSleep ();
		}

		protected override void OnDestroy ()
		{
			application?.DetachPlatform ();
			base.OnDestroy ();
		}

		// Back goes to the page on screen first; when it does not handle it, the activity does.
		public override void OnBackPressed ()
		{
			Page page = application?.TopPage;
			if (page != null && page.SendBackButtonPressed ())
				return;
			base.OnBackPressed ();
		}
	}

	public static class Platform
	{
		static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer> ();
		static readonly ConditionalWeakTable<Cell, AView> cellViews = new ConditionalWeakTable<Cell, AView> ();
		static readonly ConditionalWeakTable<ViewGroup, List<AView>> attached = new ConditionalWeakTable<ViewGroup, List<AView>> ();
		static Dictionary<Type, Type> registry;
		static int assemblyCount;
		static Page titled;

		// Shows the page (Application.Current.TopPage) in the activity of Forms.Context: renders what is new in its tree,
		// makes its root view the content view, and puts the title of the page shown in the action bar when it changes.
		public static void RenderPage (Page page)
		{
			if (page == null)
				return;
			var activity = Forms.Context as global::Android.App.Activity;
			Page shown = ShownPage (page);
			if (activity != null && !ReferenceEquals (shown, titled)) {
				titled = shown;
				activity.ActionBar.Title = shown.Title;
			}
			AView root = Render (page, null);
			if (activity != null && activity.ContentView != root)
				activity.SetContentView (root);
		}

		public static IVisualElementRenderer GetRenderer (VisualElement element)
		{
			IVisualElementRenderer renderer;
			return element != null && renderers.TryGetValue (element, out renderer) ? renderer : null;
		}

		static Page ShownPage (Page page)
		{
			var navigation = page as NavigationPage;
			if (navigation?.CurrentPage != null)
				return ShownPage (navigation.CurrentPage);
			var masterDetail = page as MasterDetailPage;
			return masterDetail?.Detail != null ? ShownPage (masterDetail.Detail) : page;
		}

		static readonly HashSet<Type> logged = new HashSet<Type> ();

		static AView Render (Element element, ViewGroup parent)
		{
			AView view;
			var visual = element as VisualElement;
			var cell = element as Cell;
			if (visual != null)
				view = (GetRenderer (visual) ?? CreateRenderer (visual)).View;
			else if (cell != null)
				view = cellViews.GetValue (cell, c => ((CellRenderer)Create (c)).GetCell (c, null, parent, Forms.Context ?? parent?.Context));
			else
				return null;
			ViewGroup host = (view as ListViewRenderer)?.Control ?? view as ViewGroup;
			var page = element as Page;
			IEnumerable<Element> children = page != null && !(page is ContentPage) ? page.ShownChildren : element.LogicalChildren;
			List<AView> views = children.Select (child => Render (child, host)).Where (v => v != null).ToList ();
			if (host != null)
				Reconcile (host, views);
			return view;
		}

		static IVisualElementRenderer CreateRenderer (VisualElement element)
		{
			var renderer = (IVisualElementRenderer)Create (element);
			renderers.Add (element, renderer);
			renderer.SetElement (element);
			return renderer;
		}

		// A new renderer of the type registered for the element's type or its nearest base type.
		static object Create (Element element)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies ();
			if (registry == null || assemblies.Length != assemblyCount) {
				assemblyCount = assemblies.Length;
				registry = new Dictionary<Type, Type> ();
				foreach (var assembly in assemblies.OrderBy (a => a == typeof (Platform).Assembly ? 0 : 1))
					foreach (ExportRendererAttribute export in assembly.GetCustomAttributes (typeof (ExportRendererAttribute), false))
						registry [export.HandlerType] = export.TargetType;
			}
			Type type = element.GetType ();
			while (!registry.ContainsKey (type))
				type = type.BaseType;
			// The app's own renderers say once (on the log) which element they render.
			if (registry [type].Assembly != typeof (Platform).Assembly && logged.Add (registry [type]))
				Console.Error.WriteLine ("[Platform] {0} renders {1}", registry [type].Name, element.GetType ().Name);
			return Activator.CreateInstance (registry [type], true);
		}

		// Makes the host's children the views given, keeping the host's own views (a renderer's native control).
		static void Reconcile (ViewGroup host, List<AView> views)
		{
			List<AView> old = attached.GetOrCreateValue (host);
			foreach (AView gone in old.Except (views).Where (v => v.Parent == host).ToList ())
				host.RemoveView (gone);
			foreach (AView view in views.Where (v => v.Parent != host)) {
				view.Parent?.RemoveView (view);
				host.AddView (view);
			}
			old.Clear ();
			old.AddRange (views);
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs (TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; private set; }
		public TElement NewElement { get; private set; }
	}

	public interface IVisualElementRenderer
	{
		VisualElement Element { get; }
		AView View { get; }
		void SetElement (VisualElement element);
	}

	// A renderer is a native view group showing one element; it follows the element's property changes.
	public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		public VisualElementRenderer () : base (Forms.Context)
		{
		}

		public TElement Element { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;
		AView IVisualElementRenderer.View => this;

		void IVisualElementRenderer.SetElement (VisualElement element)
		{
			SetElement ((TElement)element);
		}

		public void SetElement (TElement element)
		{
			TElement old = Element;
			if (old != null)
				old.PropertyChanged -= OnElementPropertyChanged;
			Element = element;
			if (element != null)
				element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged (new ElementChangedEventArgs<TElement> (old, element));
		}

		protected virtual void OnElementChanged (ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
		}
	}

	// A renderer whose element is shown by one native control (Control), made by the renderer or set by a subclass.
	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		public TNativeView Control { get; private set; }

		protected void SetNativeControl (TNativeView control)
		{
			if (Control != null)
				RemoveView (Control);
			Control = control;
			AddView (control);
		}

		protected override void OnElementChanged (ElementChangedEventArgs<TView> e)
		{
			base.OnElementChanged (e);
			if (e.NewElement != null && Control == null) {
				TNativeView control = CreateNativeControl ();
				if (control != null)
					SetNativeControl (control);
			}
			if (e.NewElement != null && Control != null)
				UpdateNativeControl ();
		}

		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);
			if (Element != null && Control != null)
				UpdateNativeControl ();
		}

		internal virtual TNativeView CreateNativeControl () => null;

		// Carries the element's values to the control.
		internal virtual void UpdateNativeControl ()
		{
		}
	}

	public class PageRenderer : VisualElementRenderer<Page>
	{
	}

	public class EntryRenderer : ViewRenderer<Entry, EditText>
	{
		internal override EditText CreateNativeControl ()
		{
			var edit = new EditText (Context);
			edit.TextChanged += (sender, e) => Element?.SetValueFromRenderer (Entry.TextProperty, edit.Text);
			return edit;
		}

		internal override void UpdateNativeControl ()
		{
			Control.Text = Element.Text;
			Control.Hint = Element.Placeholder;
		}
	}

	public class ButtonRenderer : ViewRenderer<Button, AButton>
	{
		internal override AButton CreateNativeControl ()
		{
			var button = new AButton (Context);
			button.Click += (sender, e) => Element?.SendClicked ();
			return button;
		}

		internal override void UpdateNativeControl ()
		{
			Control.Text = Element.Text;
		}
	}

	public class LabelRenderer : ViewRenderer<Label, TextView>
	{
		internal override TextView CreateNativeControl () => new TextView (Context);

		internal override void UpdateNativeControl ()
		{
			Control.Text = Element.Text ?? Element.FormattedText?.ToString ();
		}
	}

	public class ImageRenderer : ViewRenderer<Image, ImageView>
	{
		internal override ImageView CreateNativeControl () => new ImageView (Context);
	}

	// A picker shows its value in a field that opens the chooser when tapped (the element takes the focus).
	public class PickerRenderer : ViewRenderer<Picker, EditText>
	{
		internal override EditText CreateNativeControl ()
		{
			var edit = new EditText (Context) { Focusable = false };
			edit.Click += (sender, e) => Element?.Focus ();
			return edit;
		}

		internal override void UpdateNativeControl ()
		{
			Control.Text = Element.SelectedIndex >= 0 ? Element.Items [Element.SelectedIndex] : null;
			Control.Hint = Element.Title;
		}
	}

	public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
	{
		internal override EditText CreateNativeControl ()
		{
			var edit = new EditText (Context) { Focusable = false };
			edit.Click += (sender, e) => Element?.Focus ();
			return edit;
		}

		internal override void UpdateNativeControl ()
		{
			Control.Text = Element.Date.ToString (Element.Format);
		}
	}

	// The list's rows (the cells' views) are children of its native list view.
	public class ListViewRenderer : ViewRenderer<ListView, AListView>
	{
		internal override AListView CreateNativeControl () => new AListView (Context);
	}

	// Makes the native view of a cell; a TextCell shows its text.
	public class CellRenderer
	{
		public AView GetCell (Cell item, AView convertView, ViewGroup parent, AContext context)
		{
			return GetCellCore (item, convertView, parent, context);
		}

		protected virtual AView GetCellCore (Cell item, AView convertView, ViewGroup parent, AContext context)
		{
			var layout = new LinearLayout (context);
			var text = item as TextCell;
			if (text != null)
				layout.AddView (new TextView (context) { Text = text.Text });
			return layout;
		}
	}

	// A ViewCell's view is rendered into the cell's layout.
	public class ViewCellRenderer : CellRenderer
	{
	}

	// An image beside a layout of the text and the detail.
	public class ImageCellRenderer : CellRenderer
	{
		protected override AView GetCellCore (Cell item, AView convertView, ViewGroup parent, AContext context)
		{
			var layout = new LinearLayout (context) { Orientation = global::Android.Widget.Orientation.Horizontal };
			var texts = new LinearLayout (context) { Orientation = global::Android.Widget.Orientation.Vertical };
			texts.AddView (new TextView (context) { Text = ((TextCell)item).Text });
			texts.AddView (new TextView (context));
			layout.AddView (new ImageView (context));
			layout.AddView (texts);
			return layout;
		}
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid (this Color self)
		{
			return global::Android.Graphics.Color.Argb ((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
		}
	}

	public static class FontExtensions
	{
		// The font's size in scaled pixels (sp).
		public static float ToScaledPixel (this Font self)
		{
			return (float)self.FontSize;
		}
	}
}

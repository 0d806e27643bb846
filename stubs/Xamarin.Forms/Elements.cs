// Stand-in for Xamarin.Forms: the element tree (Element with Parent and LogicalChildren, VisualElement, View) and
// gesture recognizers. A device walks Application.Current.MainPage down through LogicalChildren.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
	public abstract class Element : BindableObject
	{
		internal static readonly IReadOnlyList<Element> NoChildren = new Element [0];

		Element parent;

		public Element Parent {
			get { return parent; }
			set {
				if (ReferenceEquals (parent, value))
					return;
				parent = value;
				SetInheritedBindingContext (this, value == null ? null : value.BindingContext);
				OnParentSet ();
				OnPropertyChanged ();
			}
		}

		// The elements this one holds (a layout's children, a page's content, a navigation stack's pages, a list's cells):
		// the tree a device walks to show the screen.
		public virtual IReadOnlyList<Element> LogicalChildren => NoChildren;

		// The children that inherit this element's BindingContext; a list's cells carry their own item.
		internal virtual IEnumerable<Element> ContextChildren => LogicalChildren;

		// Sets a value as the native control does when the user changes it (typing, picking, toggling): bindings stay,
		// two-way bindings carry the value back to their source.
		public void SetValueFromRenderer (BindableProperty property, object value)
		{
			SetValueFromControl (property, value);
		}

		protected virtual void OnParentSet ()
		{
		}

		protected override void OnBindingContextChanged ()
		{
			object context = BindingContext;
			foreach (Element child in ContextChildren)
				SetInheritedBindingContext (child, context);
			base.OnBindingContextChanged ();
		}

		internal void AdoptChild (Element child)
		{
			if (child != null)
				child.Parent = this;
		}

		internal void ReleaseChild (Element child)
		{
			if (child != null && ReferenceEquals (child.Parent, this))
				child.Parent = null;
		}
	}

	// A list of child elements that parents what is added to it and un-parents what leaves it.
	internal class ElementCollection<T> : ObservableCollection<T> where T : Element
	{
		readonly Element owner;

		public ElementCollection (Element owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem (int index, T item)
		{
			if (item == null)
				throw new ArgumentNullException (nameof (item));
			base.InsertItem (index, item);
			owner.AdoptChild (item);
		}

		protected override void SetItem (int index, T item)
		{
			T old = this [index];
			base.SetItem (index, item);
			owner.ReleaseChild (old);
			owner.AdoptChild (item);
		}

		protected override void RemoveItem (int index)
		{
			T old = this [index];
			base.RemoveItem (index);
			owner.ReleaseChild (old);
		}

		protected override void ClearItems ()
		{
			var old = new List<T> (this);
			base.ClearItems ();
			foreach (T item in old)
				owner.ReleaseChild (item);
		}
	}

	public class FocusEventArgs : EventArgs
	{
		public FocusEventArgs (VisualElement visualElement, bool isFocused)
		{
			VisualElement = visualElement;
			IsFocused = isFocused;
		}

		public VisualElement VisualElement { get; private set; }
		public bool IsFocused { get; private set; }
	}

	public class VisualElement : Element
	{
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create ("IsVisible", typeof (bool), typeof (VisualElement), true);
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create ("IsEnabled", typeof (bool), typeof (VisualElement), true);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create ("BackgroundColor", typeof (Color), typeof (VisualElement), Color.Default);
		public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create ("WidthRequest", typeof (double), typeof (VisualElement), -1d);
		public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create ("HeightRequest", typeof (double), typeof (VisualElement), -1d);
		public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create ("MinimumHeightRequest", typeof (double), typeof (VisualElement), -1d);
		public static readonly BindableProperty TranslationYProperty = BindableProperty.Create ("TranslationY", typeof (double), typeof (VisualElement), 0d);
		public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create ("IsFocused", typeof (bool), typeof (VisualElement), false,
			propertyChanged: (bindable, oldValue, newValue) => ((VisualElement)bindable).OnIsFocusedChanged ((bool)newValue));
		public static readonly BindableProperty WidthProperty = BindableProperty.Create ("Width", typeof (double), typeof (VisualElement), -1d);
		public static readonly BindableProperty HeightProperty = BindableProperty.Create ("Height", typeof (double), typeof (VisualElement), -1d);

		static VisualElement focused;
		INavigation navigation;

		public bool IsVisible {
			get { return (bool)GetValue (IsVisibleProperty); }
			set { SetValue (IsVisibleProperty, value); }
		}

		public bool IsEnabled {
			get { return (bool)GetValue (IsEnabledProperty); }
			set { SetValue (IsEnabledProperty, value); }
		}

		public Color BackgroundColor {
			get { return (Color)GetValue (BackgroundColorProperty); }
			set { SetValue (BackgroundColorProperty, value); }
		}

		public double WidthRequest {
			get { return (double)GetValue (WidthRequestProperty); }
			set { SetValue (WidthRequestProperty, value); }
		}

		public double HeightRequest {
			get { return (double)GetValue (HeightRequestProperty); }
			set { SetValue (HeightRequestProperty, value); }
		}

		public double MinimumHeightRequest {
			get { return (double)GetValue (MinimumHeightRequestProperty); }
			set { SetValue (MinimumHeightRequestProperty, value); }
		}

		public double TranslationY {
			get { return (double)GetValue (TranslationYProperty); }
			set { SetValue (TranslationYProperty, value); }
		}

		public double Width => (double)GetValue (WidthProperty);

		public bool IsFocused => (bool)GetValue (IsFocusedProperty);

		// Pushes go to the NavigationPage this element sits in, modal pushes to the application's modal stack.
		public INavigation Navigation => navigation ?? (navigation = new NavigationProxy (this));

		public event EventHandler<FocusEventArgs> Focused;
		public event EventHandler<FocusEventArgs> Unfocused;

		// Gives this element the input focus (as the platform does: the element that had it loses it). On a Picker or a
		// DatePicker the platform opens its chooser: a device shows the choices of the focused picker.
		public bool Focus ()
		{
			if (IsFocused)
				return true;
			// Not yet in a page: no renderer to take the focus, as on the platform.
			if (Parent == null)
				return false;
			VisualElement previous = focused;
			focused = this;
			previous?.Unfocus ();
			SetValueFromBinding (IsFocusedProperty, true);
			return true;
		}

		public void Unfocus ()
		{
			if (!IsFocused)
				return;
			if (ReferenceEquals (focused, this))
				focused = null;
			SetValueFromBinding (IsFocusedProperty, false);
		}

		// The element that has the input focus, if any.
		public static VisualElement FocusedElement => focused;

		// Places the element; this stand-in only stores its size.
		public void Layout (Rectangle bounds)
		{
			SetValueFromBinding (WidthProperty, bounds.Width);
			SetValueFromBinding (HeightProperty, bounds.Height);
		}

		void OnIsFocusedChanged (bool isFocused)
		{
			if (isFocused)
				Focused?.Invoke (this, new FocusEventArgs (this, true));
			else
				Unfocused?.Invoke (this, new FocusEventArgs (this, false));
		}
	}

	public class View : VisualElement
	{
		public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create ("HorizontalOptions", typeof (LayoutOptions), typeof (View), LayoutOptions.Fill);
		public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create ("VerticalOptions", typeof (LayoutOptions), typeof (View), LayoutOptions.Fill);

		readonly ElementCollection<GestureRecognizer> gestureRecognizers;
		readonly GestureList gestureList;

		public View ()
		{
			gestureRecognizers = new ElementCollection<GestureRecognizer> (this);
			gestureList = new GestureList (gestureRecognizers);
		}

		public LayoutOptions HorizontalOptions {
			get { return (LayoutOptions)GetValue (HorizontalOptionsProperty); }
			set { SetValue (HorizontalOptionsProperty, value); }
		}

		public LayoutOptions VerticalOptions {
			get { return (LayoutOptions)GetValue (VerticalOptionsProperty); }
			set { SetValue (VerticalOptionsProperty, value); }
		}

		public IList<IGestureRecognizer> GestureRecognizers => gestureList;

		internal override IEnumerable<Element> ContextChildren {
			get {
				foreach (Element child in LogicalChildren)
					yield return child;
				foreach (GestureRecognizer gesture in gestureRecognizers)
					yield return gesture;
			}
		}

		// IList<IGestureRecognizer> over the parented collection of recognizers.
		sealed class GestureList : Collection<IGestureRecognizer>
		{
			readonly ElementCollection<GestureRecognizer> inner;

			public GestureList (ElementCollection<GestureRecognizer> inner)
			{
				this.inner = inner;
			}

			protected override void InsertItem (int index, IGestureRecognizer item)
			{
				inner.Insert (index, (GestureRecognizer)item);
				base.InsertItem (index, item);
			}

			protected override void SetItem (int index, IGestureRecognizer item)
			{
				inner [index] = (GestureRecognizer)item;
				base.SetItem (index, item);
			}

			protected override void RemoveItem (int index)
			{
				inner.RemoveAt (index);
				base.RemoveItem (index);
			}

			protected override void ClearItems ()
			{
				inner.Clear ();
				base.ClearItems ();
			}
		}
	}

	public interface IGestureRecognizer
	{
	}

	public class GestureRecognizer : Element, IGestureRecognizer
	{
	}

	public sealed class TapGestureRecognizer : GestureRecognizer
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create ("Command", typeof (System.Windows.Input.ICommand), typeof (TapGestureRecognizer), null);
		public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create ("NumberOfTapsRequired", typeof (int), typeof (TapGestureRecognizer), 1);

		public System.Windows.Input.ICommand Command {
			get { return (System.Windows.Input.ICommand)GetValue (CommandProperty); }
			set { SetValue (CommandProperty, value); }
		}

		public int NumberOfTapsRequired {
			get { return (int)GetValue (NumberOfTapsRequiredProperty); }
			set { SetValue (NumberOfTapsRequiredProperty, value); }
		}

		// Handlers of a tap: added with += and, in some of the app's initializers, set with "Tapped = ...".
		public EventHandler Tapped { get; set; }

		// The platform calls this when the user taps the view the recognizer is attached to.
		public void SendTapped (View sender)
		{
			var command = Command;
			if (command != null && command.CanExecute (null))
				command.Execute (null);
			Tapped?.Invoke (sender, EventArgs.Empty);
		}
	}
}

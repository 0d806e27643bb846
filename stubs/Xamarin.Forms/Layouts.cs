// Stand-in for Xamarin.Forms: layouts (StackLayout, Grid, AbsoluteLayout, ScrollView, ContentView, Frame). They hold
// their children and the values that place them; no layout maths is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public abstract class Layout : View
	{
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create ("Padding", typeof (Thickness), typeof (Layout), default (Thickness));

		public Thickness Padding {
			get { return (Thickness)GetValue (PaddingProperty); }
			set { SetValue (PaddingProperty, value); }
		}

		// Called by the layout pass of a platform that measures; this stand-in has none.
		protected virtual void LayoutChildren (double x, double y, double width, double height)
		{
		}
	}

	public abstract class Layout<T> : Layout where T : View
	{
		readonly ElementCollection<T> children;

		protected Layout ()
		{
			children = new ElementCollection<T> (this);
		}

		public IList<T> Children => children;

		public override IReadOnlyList<Element> LogicalChildren => children.Cast<Element> ().ToList ();
	}

	public class StackLayout : Layout<View>
	{
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create ("Orientation", typeof (StackOrientation), typeof (StackLayout), StackOrientation.Vertical);
		public static readonly BindableProperty SpacingProperty = BindableProperty.Create ("Spacing", typeof (double), typeof (StackLayout), 6d);

		public StackOrientation Orientation {
			get { return (StackOrientation)GetValue (OrientationProperty); }
			set { SetValue (OrientationProperty, value); }
		}

		public double Spacing {
			get { return (double)GetValue (SpacingProperty); }
			set { SetValue (SpacingProperty, value); }
		}
	}

	public class Grid : Layout<View>
	{
		/// <summary>
		/// Row and Column can be set here only through Children.Add or SetValue, unlike
		/// Xamarin.Forms, which also offers the static Grid.SetRow, Grid.SetColumn and row and
		/// column spans.
		/// </summary>
		public static readonly BindableProperty RowProperty = BindableProperty.Create ("Row", typeof (int), typeof (Grid), 0);
		public static readonly BindableProperty ColumnProperty = BindableProperty.Create ("Column", typeof (int), typeof (Grid), 0);
		public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create ("RowSpacing", typeof (double), typeof (Grid), 6d);
		public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create ("ColumnSpacing", typeof (double), typeof (Grid), 6d);

		GridList gridChildren;

		public new IGridList<View> Children => gridChildren ?? (gridChildren = new GridList (base.Children));

		public double RowSpacing {
			get { return (double)GetValue (RowSpacingProperty); }
			set { SetValue (RowSpacingProperty, value); }
		}

		public double ColumnSpacing {
			get { return (double)GetValue (ColumnSpacingProperty); }
			set { SetValue (ColumnSpacingProperty, value); }
		}

		public interface IGridList<T> : IList<T> where T : View
		{
			/// <summary>
			/// Only the left/top overload is offered here, unlike Xamarin.Forms, whose IGridList
			/// also has Add (view, left, right, top, bottom), AddHorizontal and AddVertical.
			/// </summary>
			void Add (View view, int left, int top);
		}

		sealed class GridList : System.Collections.ObjectModel.Collection<View>, IGridList<View>
		{
			public GridList (IList<View> inner) : base (inner)
			{
			}

			public void Add (View view, int left, int top)
			{
				if (left < 0 || top < 0)
					throw new ArgumentOutOfRangeException (left < 0 ? nameof (left) : nameof (top));
				view.SetValue (RowProperty, top);
				view.SetValue (ColumnProperty, left);
				Add (view);
			}
		}
	}

	public class AbsoluteLayout : Layout<View>
	{
		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.Create ("LayoutBounds", typeof (Rectangle), typeof (AbsoluteLayout), new Rectangle (0, 0, -1, -1));

		public static void SetLayoutBounds (BindableObject bindable, Rectangle bounds) => bindable.SetValue (LayoutBoundsProperty, bounds);
	}

	public class ScrollView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create ("Content", typeof (View), typeof (ScrollView), null,
			propertyChanged: (bindable, oldValue, newValue) => ((ScrollView)bindable).ReplaceChild ((View)oldValue, (View)newValue));

		public View Content {
			get { return (View)GetValue (ContentProperty); }
			set { SetValue (ContentProperty, value); }
		}

		public override IReadOnlyList<Element> LogicalChildren => Content == null ? NoChildren : new Element [] { Content };

		void ReplaceChild (View oldValue, View newValue)
		{
			ReleaseChild (oldValue);
			AdoptChild (newValue);
		}
	}

	public class ContentView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create ("Content", typeof (View), typeof (ContentView), null,
			propertyChanged: (bindable, oldValue, newValue) => ((ContentView)bindable).ReplaceChild ((View)oldValue, (View)newValue));

		public View Content {
			get { return (View)GetValue (ContentProperty); }
			set { SetValue (ContentProperty, value); }
		}

		public override IReadOnlyList<Element> LogicalChildren => Content == null ? NoChildren : new Element [] { Content };

		void ReplaceChild (View oldValue, View newValue)
		{
			ReleaseChild (oldValue);
			AdoptChild (newValue);
		}
	}
}

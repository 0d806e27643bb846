// Stand-in for Xamarin.Forms: cells (TextCell, ImageCell, ViewCell), DataTemplate and ListView. The list makes one cell
// per item from its template (one header cell per group when grouping) when the cells are first asked for, and again
// after ItemsSource, the template or the source collection change; a device reads them as the list's LogicalChildren
// and taps one with NotifyRowTapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
	public abstract class Cell : Element
	{
		public double Height { get; set; } = -1;
	}

	/// <summary>
	/// Only Text is defined. Xamarin.Forms' TextCell also has Detail, TextColor, DetailColor,
	/// Command and CommandParameter, and none of them exist here.
	/// </summary>
	public class TextCell : Cell
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (TextCell), null);

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

	}

	/// <summary>
	/// Adds nothing to TextCell. Xamarin.Forms' ImageCell also has an ImageSource property.
	/// </summary>
	public class ImageCell : TextCell
	{
	}

	public class ViewCell : Cell
	{
		View view;

		public View View {
			get { return view; }
			set {
				if (ReferenceEquals (view, value))
					return;
				ReleaseChild (view);
				view = value;
				AdoptChild (view);
				OnPropertyChanged ();
			}
		}

		public override IReadOnlyList<Element> LogicalChildren => view == null ? NoChildren : new Element [] { view };
	}

	/// <summary>
	/// Only the Type constructor and SetBinding exist here, with no SetValue, so nothing ever adds
	/// to values and CreateContent applies only bindings. Xamarin.Forms' DataTemplate also takes a
	/// Func&lt;object&gt; and has SetValue.
	/// </summary>
	public class DataTemplate
	{
		readonly Func<object> loadTemplate;
		readonly Dictionary<BindableProperty, BindingBase> bindings = new Dictionary<BindableProperty, BindingBase> ();
		readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object> ();

		public DataTemplate (Type type)
		{
			if (type == null)
				throw new ArgumentNullException (nameof (type));
			loadTemplate = () => Activator.CreateInstance (type);
		}

		public void SetBinding (BindableProperty property, BindingBase binding)
		{
			if (property == null)
				throw new ArgumentNullException (nameof (property));
			if (binding == null)
				throw new ArgumentNullException (nameof (binding));
			values.Remove (property);
			bindings [property] = binding;
		}

		public object CreateContent ()
		{
			object content = loadTemplate ();
			var bindable = content as BindableObject;
			if (bindable != null) {
				foreach (var pair in values)
					bindable.SetValue (pair.Key, pair.Value);
				foreach (var pair in bindings)
					bindable.SetBinding (pair.Key, pair.Value);
			}
			return content;
		}
	}

	public static class TemplateExtensions
	{
		public static void SetBinding (this DataTemplate self, BindableProperty targetProperty, string path)
		{
			if (self == null)
				throw new ArgumentNullException (nameof (self));
			self.SetBinding (targetProperty, new Binding (path));
		}
	}

	public class ItemTappedEventArgs : EventArgs
	{
		public ItemTappedEventArgs (object group, object item)
		{
			Group = group;
			Item = item;
		}

		public object Group { get; private set; }
		public object Item { get; private set; }
	}

	public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create ("ItemsSource", typeof (IEnumerable), typeof (ItemsView<TVisual>), null,
			propertyChanged: (bindable, oldValue, newValue) => ((ItemsView<TVisual>)bindable).OnItemsChanged ((IEnumerable)oldValue, (IEnumerable)newValue));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create ("ItemTemplate", typeof (DataTemplate), typeof (ItemsView<TVisual>), null,
			propertyChanged: (bindable, oldValue, newValue) => ((ItemsView<TVisual>)bindable).OnTemplateChanged ());

		internal ItemsView ()
		{
		}

		public IEnumerable ItemsSource {
			get { return (IEnumerable)GetValue (ItemsSourceProperty); }
			set { SetValue (ItemsSourceProperty, value); }
		}

		public DataTemplate ItemTemplate {
			get { return (DataTemplate)GetValue (ItemTemplateProperty); }
			set { SetValue (ItemTemplateProperty, value); }
		}

		internal abstract void OnItemsChanged (IEnumerable oldValue, IEnumerable newValue);
		internal abstract void OnTemplateChanged ();
	}

	public class ListView : ItemsView<Cell>
	{
		public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create ("HasUnevenRows", typeof (bool), typeof (ListView), false);
		public static readonly BindableProperty RowHeightProperty = BindableProperty.Create ("RowHeight", typeof (int), typeof (ListView), -1);
		public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create ("IsGroupingEnabled", typeof (bool), typeof (ListView), false,
			propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).Invalidate ());
		public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create ("GroupHeaderTemplate", typeof (DataTemplate), typeof (ListView), null,
			propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).Invalidate ());
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create ("SelectedItem", typeof (object), typeof (ListView), null, BindingMode.OneWayToSource);

		// One shown row: a group header or an item, with the cell made for it.
		sealed class Row
		{
			public Cell Cell;
			public object Group;
			public object Item;
			public bool IsHeader;
		}

		readonly List<INotifyCollectionChanged> observed = new List<INotifyCollectionChanged> ();
		List<Row> rows;
		BindingBase groupDisplayBinding;
		BindingBase groupShortNameBinding;

		public bool HasUnevenRows {
			get { return (bool)GetValue (HasUnevenRowsProperty); }
			set { SetValue (HasUnevenRowsProperty, value); }
		}

		public int RowHeight {
			get { return (int)GetValue (RowHeightProperty); }
			set { SetValue (RowHeightProperty, value); }
		}

		public bool IsGroupingEnabled {
			get { return (bool)GetValue (IsGroupingEnabledProperty); }
			set { SetValue (IsGroupingEnabledProperty, value); }
		}

		public DataTemplate GroupHeaderTemplate {
			get { return (DataTemplate)GetValue (GroupHeaderTemplateProperty); }
			set { SetValue (GroupHeaderTemplateProperty, value); }
		}

		// The text of a group's default header cell, bound to the group.
		public BindingBase GroupDisplayBinding {
			get { return groupDisplayBinding; }
			set {
				groupDisplayBinding = value;
				Invalidate ();
			}
		}

		// The short name of a group (the index strip on iOS); kept but not shown on Android.
		public BindingBase GroupShortNameBinding {
			get { return groupShortNameBinding; }
			set { groupShortNameBinding = value; }
		}

		public object SelectedItem {
			get { return GetValue (SelectedItemProperty); }
			set { SetValue (SelectedItemProperty, value); }
		}

		public event EventHandler<ItemTappedEventArgs> ItemTapped;

		// The cells shown, in order: for a grouped list each group's header cell followed by the group's item cells.
		public override IReadOnlyList<Element> LogicalChildren => Rows.Select (r => (Element)r.Cell).ToList ();

		internal override IEnumerable<Element> ContextChildren => rows == null ? Enumerable.Empty<Element> () : rows.Select (r => (Element)r.Cell);

		// True for a cell that heads a group rather than showing an item.
		public bool IsGroupHeader (Cell cell)
		{
			Row row = Rows.FirstOrDefault (r => ReferenceEquals (r.Cell, cell));
			return row != null && row.IsHeader;
		}

		// The platform calls this when the user taps a row: the item becomes the SelectedItem, then the list's ItemTapped
		// is raised. Tapping a group header does nothing.
		public void NotifyRowTapped (Cell cell)
		{
			Row row = Rows.FirstOrDefault (r => ReferenceEquals (r.Cell, cell));
			if (row == null)
				throw new ArgumentException ("The cell is not one of this list's rows.", nameof (cell));
			if (row.IsHeader)
				return;
			// A tap here changes only SelectedItem and raises ItemTapped. Xamarin.Forms' ListView
			// also raises ItemSelected when its selected item changes, and this stub has no such
			// event.
			SetValueFromRenderer (SelectedItemProperty, row.Item);
			ItemTapped?.Invoke (this, new ItemTappedEventArgs (row.Group, row.Item));
		}

		internal override void OnItemsChanged (IEnumerable oldValue, IEnumerable newValue)
		{
			Invalidate ();
		}

		internal override void OnTemplateChanged ()
		{
			Invalidate ();
		}

		void Invalidate ()
		{
			foreach (var source in observed)
				source.CollectionChanged -= OnSourceCollectionChanged;
			observed.Clear ();
			if (rows != null) {
				foreach (Row row in rows)
					ReleaseChild (row.Cell);
			}
			rows = null;
			OnPropertyChanged ("LogicalChildren");
		}

		void OnSourceCollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
		{
			if (Device.IsInvokeRequired)
				Device.BeginInvokeOnMainThread (Invalidate);
			else
				Invalidate ();
		}

		List<Row> Rows {
			get {
				if (rows == null)
					rows = Realize ();
				return rows;
			}
		}

		List<Row> Realize ()
		{
			var result = new List<Row> ();
			IEnumerable source = ItemsSource;
			if (source == null)
				return result;
			Observe (source);
			if (!IsGroupingEnabled) {
				foreach (object item in source.Cast<object> ().ToList ())
					result.Add (new Row { Item = item, Cell = MakeCell (ItemTemplate, item) });
				return result;
			}
			foreach (object group in source.Cast<object> ().ToList ()) {
				result.Add (new Row { Group = group, IsHeader = true, Cell = MakeHeaderCell (group) });
				var items = group as IEnumerable;
				if (items == null || group is string)
					continue;
				Observe (items);
				foreach (object item in items.Cast<object> ().ToList ())
					result.Add (new Row { Group = group, Item = item, Cell = MakeCell (ItemTemplate, item) });
			}
			return result;
		}

		void Observe (IEnumerable source)
		{
			var notifying = source as INotifyCollectionChanged;
			if (notifying != null) {
				notifying.CollectionChanged += OnSourceCollectionChanged;
				observed.Add (notifying);
			}
		}

		Cell MakeHeaderCell (object group)
		{
			if (GroupHeaderTemplate != null)
				return MakeCell (GroupHeaderTemplate, group);
			var cell = new TextCell ();
			if (groupDisplayBinding != null)
				cell.SetBinding (TextCell.TextProperty, groupDisplayBinding);
			else
				cell.Text = group?.ToString ();
			cell.BindingContext = group;
			AdoptChild (cell);
			return cell;
		}

		Cell MakeCell (DataTemplate template, object item)
		{
			Cell cell;
			if (template == null) {
				cell = new TextCell { Text = item?.ToString () };
			} else {
				cell = template.CreateContent () as Cell;
				if (cell == null)
					throw new InvalidOperationException ("The list's DataTemplate must make a Cell.");
			}
			cell.BindingContext = item;
			AdoptChild (cell);
			return cell;
		}
	}
}

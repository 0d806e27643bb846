// The Android device stand-in: the screen. It reads what is on the phone's screen (the Xamarin.Forms page the app shows,
// or the Android views of an activity that is not the Forms one, and over them a dialog, an alert, a picker's chooser,
// another app or the home screen) and turns it into text lines, numbering what the user can tap, type into, pick or
// toggle, and what only informs, in tree order (toolbar first). A Screen keeps the actions of its numbers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using XF = Xamarin.Forms;
using AV = Android.Views;
using AW = Android.Widget;

namespace BelviVanVelbeLix.DeviceStandIn
{
	/// <summary>One numbered line: what it shows and what the commands do with it.</summary>
	public sealed class Item
	{
		public string Text;
		public int Depth;
		public Action Tap;
		public Action<string> Type;
		public Action<string> Pick;
		public Action Toggle;
	}

	/// <summary>What covers the page: its heading, the lines it shows without numbers, and its own numbered items.</summary>
	public sealed class Overlay
	{
		public string Heading;
		public List<string> Notes = new List<string> ();
		public List<Item> Items = new List<Item> ();
		public Action Back;
		public bool Away;   // another app or the home screen: the app is not in front

		public Overlay Button (string text, Action tap)
		{
			Items.Add (new Item { Text = "button " + Screen.Q (text), Tap = tap });
			return this;
		}
	}

	public sealed class Screen
	{
		readonly List<Item> page = new List<Item> ();
		string heading = "(nothing on screen)";

		public Overlay Overlay { get; private set; }

		/// <summary>The numbered items: the overlay's when one is up (the page under it takes no taps), else the page's.</summary>
		public IReadOnlyList<Item> Items => Overlay != null ? Overlay.Items : page;

		public string Text { get; private set; }

		public static string Q (string s)
		{
			if (s == null)
				return "-";
			return "\"" + s.Replace ("\\", "\\\\").Replace ("\"", "\\\"").Replace ("\r", "").Replace ("\n", "\\n") + "\"";
		}

		/// <summary>Reads the screen: the Forms page when the activity on top shows Forms, else the activity's views.</summary>
		public static Screen Read (Android.App.Activity activity, bool showsForms, Overlay overlay, string hud)
		{
			var screen = new Screen { Overlay = overlay };
			var app = XF.Application.Current;
			if (showsForms && app != null && app.TopPage != null)
				screen.ReadForms (app.TopPage, activity);
			else if (activity != null)
				screen.ReadActivity (activity);
			screen.Text = screen.Format (hud);
			return screen;
		}

		string Format (string hud)
		{
			var text = new StringBuilder ();
			text.Append ("+-- ").Append (heading).Append ('\n');
			var number = 0;
			if (Overlay == null) {
				foreach (var item in page)
					text.Append ("| ").Append (("[" + (++number) + "]").PadRight (5)).Append (' ', 2 * item.Depth).Append (item.Text).Append ('\n');
			} else if (page.Count > 0) {
				text.Append ("|      (" + page.Count + " lines of the page under it, which take no taps)\n");
			}
			if (hud != null)
				text.Append ("| hud ").Append (hud).Append ('\n');
			if (Overlay != null) {
				text.Append ("+-- ").Append (Overlay.Heading).Append ('\n');
				foreach (var note in Overlay.Notes)
					text.Append ("|      ").Append (note).Append ('\n');
				number = 0;
				foreach (var item in Overlay.Items)
					text.Append ("| ").Append (("[" + (++number) + "]").PadRight (5)).Append (' ', 2 * item.Depth).Append (item.Text).Append ('\n');
			}
			return text.Append ("+--").ToString ();
		}

		Item Add (int depth, string text)
		{
			var item = new Item { Depth = depth, Text = text };
			page.Add (item);
			return item;
		}

		// The Forms page on screen.

		void ReadForms (XF.Page top, Android.App.Activity activity)
		{
			var chain = new List<XF.Page> ();
			for (var p = top; p != null; p = Shown (p))
				chain.Add (p);
			var inner = chain.Last ();
			var navigation = chain.OfType<XF.NavigationPage> ().LastOrDefault ();
			heading = inner.GetType ().Name + " " + Q (inner.Title);
			if (navigation != null && navigation.LogicalChildren.Count > 1)
				heading += "  < back";
			var bar = activity == null ? null : activity.ActionBar.Title;
			if (!string.IsNullOrEmpty (bar) && bar != inner.Title)
				heading += "  (action bar " + Q (bar) + ")";
			foreach (var md in chain.OfType<XF.MasterDetailPage> ().Where (m => m.Master != null)) {
				var master = md;
				Add (0, "menu " + (md.IsPresented ? "(open)" : "(closed)")).Tap = () => master.SetValueFromRenderer (XF.MasterDetailPage.IsPresentedProperty, !master.IsPresented);
			}
			foreach (var tool in chain.SelectMany (p => p.ToolbarItems)) {
				var item = tool;
				Add (0, "toolbar " + Q (tool.Text ?? (string) tool.Icon) + (tool.Order == XF.ToolbarItemOrder.Secondary ? " (overflow)" : "")).Tap = item.Activate;
			}
			Walk (inner, 0);
		}

		/// <summary>The page a container shows (a navigation page's current page, the master when the menu is open, else the detail).</summary>
		internal static XF.Page Shown (XF.Page page)
		{
			var navigation = page as XF.NavigationPage;
			if (navigation != null)
				return navigation.CurrentPage;
			var md = page as XF.MasterDetailPage;
			if (md != null)
				return md.IsPresented && md.Master != null ? md.Master : md.Detail;
			return null;
		}

		void Walk (XF.Element element, int depth)
		{
			if (element == null)
				return;
			var visual = element as XF.VisualElement;
			if (visual != null && !visual.IsVisible)
				return;
			if (element is XF.ListView) {
				var list = (XF.ListView) element;
				var cells = list.LogicalChildren.OfType<XF.Cell> ().ToList ();
				Add (depth, "list (" + cells.Count + " rows)");
				foreach (var cell in cells)
					WalkCell (cell, list.IsGroupHeader (cell), depth + 1);
				return;
			}
			if (element is XF.Cell) {
				WalkCell ((XF.Cell) element, false, depth);
				return;
			}
			if (element is XF.Page && !(element is XF.ContentPage)) {
				foreach (var child in element.LogicalChildren)
					Walk (child, depth);
				return;
			}
			if (Control (element, depth))
				return;
			var view = element as XF.View;
			if (view != null && Taps (view).Any ()) {
				Add (depth, "tap-area " + Q (Summary (view))).Tap = () => Phone.TapView (view);
				depth++;
			}
			foreach (var child in element.LogicalChildren)
				Walk (child, depth);
		}

		/// <summary>A control's line (true), or false for a container.</summary>
		bool Control (XF.Element element, int depth)
		{
			var view = element as XF.View;
			var off = view != null && !view.IsEnabled ? " (disabled)" : "";
			var tap = view != null && Taps (view).Any () ? " (tap)" : "";
			Item item;
			if (element is XF.Label) {
				item = Add (depth, "label " + Q (LabelText ((XF.Label) element)) + tap);
			} else if (element is XF.Entry) {
				var entry = (XF.Entry) element;
				item = Add (depth, "entry " + (entry.Placeholder == null ? "" : Q (entry.Placeholder) + " ") + "= " + Q (entry.Text ?? "") + Focused (entry) + off);
				item.Type = text => Phone.TypeInto (entry, XF.Entry.TextProperty, text);
			} else if (element is XF.Editor) {
				var editor = (XF.Editor) element;
				item = Add (depth, "editor = " + Q (editor.Text ?? "") + Focused (editor) + off);
				item.Type = text => Phone.TypeInto (editor, XF.Editor.TextProperty, text);
			} else if (element is XF.SearchBar) {
				var search = (XF.SearchBar) element;
				item = Add (depth, "search " + (search.Placeholder == null ? "" : Q (search.Placeholder) + " ") + "= " + Q (search.Text ?? "") + off);
				item.Type = text => Phone.TypeInto (search, XF.SearchBar.TextProperty, text);
			} else if (element is XF.Button) {
				var button = (XF.Button) element;
				item = Add (depth, "button " + Q (button.Text ?? (string) button.Image ?? Property (button, "Background") as string) + off);   // an image-only button: its image or background drawable
				// A tap calls SendClicked alone. On a phone, the Forms button renderer also sends
				// Pressed and Released around the click.
				item.Tap = button.SendClicked;
			} else if (element is XF.Switch) {
				var toggle = (XF.Switch) element;
				item = Add (depth, "switch " + (toggle.IsToggled ? "on" : "off") + off);
				item.Toggle = item.Tap = () => toggle.SetValueFromRenderer (XF.Switch.IsToggledProperty, !toggle.IsToggled);
			} else if (element is XF.Picker) {
				var picker = (XF.Picker) element;
				var index = picker.SelectedIndex;
				item = Add (depth, "picker " + (picker.Title == null ? "" : Q (picker.Title) + " ") + "= " + Q (index >= 0 && index < picker.Items.Count ? picker.Items [index] : "")
					+ " (" + picker.Items.Count + " choices)" + off);
				item.Pick = value => Phone.PickItem (picker, value);
				item.Tap = () => picker.Focus ();
			} else if (element is XF.DatePicker) {
				var date = (XF.DatePicker) element;
				item = Add (depth, "date " + date.Date.ToString ("yyyy-MM-dd", CultureInfo.InvariantCulture) + " (shown " + Q (date.Date.ToString (date.Format ?? "d")) + ")" + off);
				item.Pick = value => Phone.PickDate (date, value);
				item.Tap = () => date.Focus ();
			} else if (element is XF.Image) {
				var source = ((XF.Image) element).Source as XF.FileImageSource;
				item = Add (depth, "image " + Q (source == null ? null : source.File) + tap);
			} else if (element is XF.ActivityIndicator) {
				if (((XF.ActivityIndicator) element).IsRunning)
					Add (depth, "busy (activity indicator)");
				return true;
			} else if (element is XF.BoxView) {
				return true;
			} else if (view != null && !(element is XF.Layout) && element.LogicalChildren.Count == 0) {
				// A control of the app's own (its renderer draws it): its Text, and a Checked/IsChecked toggle.
				var text = Property (view, "Text");
				var check = BindableField (view, "CheckedProperty") ?? BindableField (view, "IsCheckedProperty");
				item = Add (depth, view.GetType ().Name + (text == null ? "" : " " + Q (text.ToString ())) + (check == null ? "" : (true.Equals (view.GetValue (check)) ? " on" : " off")) + tap + off);
				if (check != null)
					item.Toggle = () => view.SetValueFromRenderer (check, !true.Equals (view.GetValue (check)));
			} else {
				return false;
			}
			if (item.Tap == null && view != null)
				item.Tap = () => Phone.TapView (view);
			return true;
		}

		void WalkCell (XF.Cell cell, bool header, int depth)
		{
			var text = cell is XF.TextCell ? Q (((XF.TextCell) cell).Text) : null;
			var detail = Property (cell, "Detail") as string;
			if (detail != null)
				text += " / " + Q (detail);
			var viewCell = cell as XF.ViewCell;
			if (viewCell != null)
				text = string.Join (" | ", Labels (viewCell.View).Select (Q));
			else if (text == null)
				text = Q ((Property (cell, "Text") ?? "").ToString ());
			var item = Add (depth, (header ? "header " : "cell ") + text);
			if (!header)
				item.Tap = () => Phone.TapCell (cell);
			if (viewCell != null)
				WalkInCell (viewCell.View, depth + 1);
		}

		/// <summary>In a view cell, the labels are the cell's text: only the other controls and tappable views get lines.</summary>
		void WalkInCell (XF.Element element, int depth)
		{
			var view = element as XF.View;
			if (view == null || !view.IsVisible)
				return;
			var tappable = Taps (view).Any ();
			if (!tappable && (view is XF.Label || view is XF.Image || view is XF.BoxView || view is XF.ActivityIndicator))
				return;
			if (view is XF.Layout) {
				if (tappable) {
					Add (depth, "tap-area " + Q (Summary (view))).Tap = () => Phone.TapView (view);
					depth++;
				}
				foreach (var child in view.LogicalChildren)
					WalkInCell (child, depth);
				return;
			}
			Walk (view, depth);
		}

		static string Focused (XF.VisualElement element)
		{
			return element.IsFocused ? " (focused)" : "";
		}

		static string LabelText (XF.Label label)
		{
			return label.Text ?? (label.FormattedText == null ? null : label.FormattedText.ToString ());
		}

		static IEnumerable<string> Labels (XF.Element element)
		{
			var visual = element as XF.VisualElement;
			if (element == null || (visual != null && !visual.IsVisible))
				yield break;
			if (element is XF.Label) {
				var text = LabelText ((XF.Label) element);
				if (!string.IsNullOrEmpty (text))
					yield return text;
			}
			foreach (var child in element.LogicalChildren)
				foreach (var text in Labels (child))
					yield return text;
		}

		static string Summary (XF.View view)
		{
			var texts = Labels (view).ToList ();
			if (texts.Count == 0)
				texts = view.LogicalChildren.OfType<XF.Image> ().Select (i => i.Source as XF.FileImageSource).Where (s => s != null).Select (s => s.File).ToList ();
			return string.Join (" | ", texts);
		}

		public static IEnumerable<XF.TapGestureRecognizer> Taps (XF.View view)
		{
			return view.GestureRecognizers.OfType<XF.TapGestureRecognizer> ();
		}

		static object Property (object target, string name)
		{
			var property = target.GetType ().GetProperty (name, BindingFlags.Public | BindingFlags.Instance);
			return property == null || property.GetIndexParameters ().Length > 0 ? null : property.GetValue (target);
		}

		static XF.BindableProperty BindableField (object target, string name)
		{
			var field = target.GetType ().GetField (name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			return field == null ? null : field.GetValue (null) as XF.BindableProperty;
		}

		// An activity that does not show Forms: its Android views.

		void ReadActivity (Android.App.Activity activity)
		{
			heading = "activity " + activity.GetType ().Name + (string.IsNullOrEmpty (activity.ActionBar.Title) ? "" : " " + Q (activity.ActionBar.Title));
			WalkAndroid (activity.ContentView, 0);
		}

		void WalkAndroid (AV.View view, int depth)
		{
			if (view == null || view.Visibility != AV.ViewStates.Visible)
				return;
			var off = view.Enabled ? "" : " (disabled)";
			Item item = null;
			if (view is AW.EditText) {
				var edit = (AW.EditText) view;
				item = Add (depth, "entry " + (edit.Hint == null ? "" : Q (edit.Hint) + " ") + "= " + Q (edit.Text) + off);
				// Typing sets the whole text at once, with the field focused only around the
				// assignment, so a text listener sees one change. A phone's keyboard changes the
				// text one key at a time.
				item.Type = text => { edit.RequestFocus (); edit.Text = text; edit.ClearFocus (); };
			} else if (view is AW.CompoundButton) {
				var check = (AW.CompoundButton) view;
				item = Add (depth, "switch " + Q (check.Text) + (check.Checked ? " on" : " off") + off);
				item.Toggle = () => check.PerformClick ();
			} else if (view is AW.Button) {
				item = Add (depth, "button " + Q (((AW.Button) view).Text) + off);
			} else if (view is AW.TextView) {
				item = Add (depth, "label " + Q (((AW.TextView) view).Text));
			} else if (view is AV.ViewGroup) {
				foreach (var child in ((AV.ViewGroup) view).Children)
					WalkAndroid (child, depth);
				return;
			} else {
				item = Add (depth, view.GetType ().Name);
			}
			item.Tap = () => view.PerformClick ();
		}
	}
}

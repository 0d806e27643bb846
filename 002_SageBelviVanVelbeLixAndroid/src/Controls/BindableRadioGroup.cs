/*
 * Renders a list of strings as a vertical column of CustomRadioButtons and keeps at most one of
 * them checked, in step with the bindable SelectedIndex. Setting ItemsSource rebuilds the buttons
 * and numbers them by position. A user's check flows back through OnCheckedChanged into
 * SelectedIndex and the CheckedChanged event. An outside change to SelectedIndex flows in through
 * OnSelectedIndexChanged. Both paths end in UpdateCheckedButton.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.BelviVan.VelbeLix.Helpers;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
	public class BindableRadioGroup : StackLayout
	{
		/// <summary>
		/// One-way: the group only reads the list, and each new value replaces every button.
		/// </summary>
		public static BindableProperty ItemsSourceProperty = BindableProperty.Create<BindableRadioGroup, IEnumerable<string>> (o => o.ItemsSource, default(IEnumerable<string>), BindingMode.OneWay, null, OnItemsSourceChanged);

		/// <summary>
		/// Two-way, so a user's pick is written back to the bound source.
		/// </summary>
		public static BindableProperty SelectedIndexProperty = BindableProperty.Create<BindableRadioGroup, int> (o => o.SelectedIndex, default(int), BindingMode.TwoWay, null, OnSelectedIndexChanged);

		public event System.EventHandler<int> CheckedChanged;

		/// <summary>
		/// Used as the indexed Select overload, so Id is the zero-based position: for ["A","B","C"]
		/// the ids are 0, 1 and 2.
		/// </summary>
		private static CustomRadioButton CreateRadioButton (string text, int id)
		{
			return new CustomRadioButton {Text = text, Id = id};
		}

		private static void OnItemsSourceChanged (BindableObject bindable,IEnumerable<string> oldvalue, IEnumerable<string> newvalue)
		{
			var bindableRadioGroup = bindable as BindableRadioGroup;
			if (!(bindable is BindableRadioGroup))
				return;

			bindableRadioGroup.UpdateitemSource (newvalue);
		}

		/// <summary>
		/// Children are cleared first, so a null list leaves the group empty; after the rebuild the
		/// current SelectedIndex is applied again so the new buttons reflect it.
		/// </summary>
		private void UpdateitemSource (IEnumerable<string> value)
		{
			Children.Clear ();
			if (value == null)
				return;

			foreach (var radioButton in value.Select(CreateRadioButton)) {
				radioButton.CheckedChanged += OnCheckedChanged;
				Children.Add (radioButton);
			}
			UpdateCheckedButton (SelectedIndex);
		}


		/// <summary>
		/// Only a button becoming checked matters, so the unchecking done by UpdateCheckedButton is
		/// ignored here; listeners get the button as sender and its Id, then SelectedIndex is set
		/// and the other buttons are unchecked.
		/// </summary>
		private void OnCheckedChanged (object sender, EventArgs<bool> e)
		{
			if (!e.Value)
				return;

			var btn = sender as CustomRadioButton;
			if (CheckedChanged != null)
				CheckedChanged (sender, btn.Id);

			SelectedIndex = btn.Id;
			UpdateCheckedButton (btn.Id);
		}

		private static IEnumerable<CustomRadioButton> Rads (BindableRadioGroup bg)
		{
			return bg.Children.Cast<CustomRadioButton>();
		}

		private IEnumerable<CustomRadioButton> Radios {
			get { return Rads(this); }
		}

		public IEnumerable<string> ItemsSource {
			get { return GetValue (ItemsSourceProperty) as IEnumerable<string>; }
			set { SetValue (ItemsSourceProperty, value); }
		}

		public int SelectedIndex {
			get { return (int)GetValue (SelectedIndexProperty); }
			set { SetValue (SelectedIndexProperty, value); }
		}

		private void UpdateCheckedButton (int id)
		{
			foreach (var rad in Radios) {
				rad.Checked = rad.Id == id;
			}
		}

		/// <summary>
		/// -1 means no selection and is skipped, which leaves the buttons as they are.
		/// </summary>
		private static void OnSelectedIndexChanged (BindableObject bindable, int oldvalue, int newvalue)
		{
			if (newvalue == -1) {
				return;
			}
			var bindableRadioGroup = bindable as BindableRadioGroup;
			if (!(bindable is BindableRadioGroup))
				return;

			bindableRadioGroup.UpdateCheckedButton (newvalue);
		}
	}
}

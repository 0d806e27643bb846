/*
 * Exposes a list of items as display strings, plus a selected index, for a radio group to bind to,
 * and raises PropertyChanged when the index changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
	public class CountrySelectionViewModel <T> : INotifyPropertyChanged
	{
		private readonly List<T> _itemSource;
		private readonly Func<T, string> _displayFunc;

		public CountrySelectionViewModel (List<T> source, Func<T, string> displayFunc)
		{
			// Starts at -1 for no selection; the field's default of 0 differs, so this assignment
			// takes effect.
			SelectedIndex = -1;

			_itemSource = source;
			_displayFunc = displayFunc;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public IEnumerable<string> ItemSource {
			// Re-projected through the display function on each read.
			get { return _itemSource.Select (_displayFunc); }
		}

		private int selectedIndex;

		public int SelectedIndex {
			get { return selectedIndex; }
			set {
				// Equal values return early, so no notification is raised for them.
				if (value == selectedIndex)
					return;

				selectedIndex = value;
				var e = "SelectedIndex";
				if (PropertyChanged == null)
					return;

				PropertyChanged (this, new PropertyChangedEventArgs (e));
			}
		}
	}
}

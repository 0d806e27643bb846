/*
 * Wraps a list of items in an observable collection and tags the whole group with a key, so
 * grouped list views can bind both.
 */
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Sage.BelviVan.VelbeLix.BDL.Model;

namespace Sage.BelviVan.VelbeLix.View.Base
{
	public class GroupPage<K,T> : ObservableCollection<T> 
	{
		public GroupPage (K key, IEnumerable<T> items)
		{
			Key = key;
			foreach (var item in items)
				this.Items.Add (item);
		}

		public K Key { get; private set; }
	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Represents an observable collection that has properties for key and label,
	/// so that it can be used effectively in other presentations, such as ListView
	/// groups.
	/// </summary>
	/// <typeparam name="K">Key.</typeparam>
	/// <typeparam name="T">Type.</typeparam>
	public class Grouping<K, T> : ObservableCollection<T>
	{
		public K Key { get; private set; }

		public virtual string KeyLabel
		{
			get
			{
				// Throws if Key is null.
				return Key.ToString ();
			}
		}
		/// <summary>
		/// Items are added to the inner list directly, so no collection-changed events are raised
		/// while the group is filled.
		/// </summary>
		public Grouping (K key, IEnumerable<T> items)
		{
			Key = key;
			foreach (var item in items)
			{
				Items.Add (item);
			}
		}
	}
}

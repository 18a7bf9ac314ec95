using System;
using System.Collections.Generic;
using Xamarin.Forms;

using QUAVOVEL.Resources;

namespace QUAVOVEL.Views
{
	public class GMPicker : Picker
	{
        public Action SetItemsCallback { get; set; }

        public void SetItems(IEnumerable<string> items)
        {
            // The index is set before the items are replaced, so it can point at an item the new
            // list lacks.
            SelectedIndex = 0;
            if (Items.Count > 0)
            {
                Items.Clear();
            }

            foreach (var i in items)
            {
                Items.Add(i);
            }

            // Runs after the whole new list has been added.
            if (SetItemsCallback != null)
            {
                SetItemsCallback();
            }
        }

    }
}

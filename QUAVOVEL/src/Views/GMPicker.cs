/*
 * Picker whose SetItems replaces every item, selects the first one and then runs SetItemsCallback.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using QUAVOVEL.Resources;

namespace QUAVOVEL.Views
{
	public class GMPicker : Picker
	{
        public Action SetItemsCallback { get; set; }

        /// <summary>
        /// The old items are dropped before the new ones are added, so repeated calls never
        /// accumulate entries.
        /// </summary>
        public void SetItems(IEnumerable<string> items)
        {
            if (Items.Count > 0)
            {
                Items.Clear();
            }

            foreach (var i in items)
            {
                Items.Add(i);
            }
            // Set after the items are replaced, since clearing them resets the selection.
            SelectedIndex = 0;

            // Runs after the selection is set, so the callback already sees index 0.
            if (SetItemsCallback != null)
            {
                SetItemsCallback();
            }
        }

    }
}

/*
 * Carries the new text that GMSearchBar.OnSearchTextChanged passes to SearchTextChanged handlers.
 */
using System;

namespace QUAVOVEL.Views
{
	public class GMSearchTextChangedEventArgs : EventArgs
	{
		public string NewText { get; set; }
	}
}

using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Address search entry. The platform renderer raises SearchTextChanged through OnSearchTextChanged
	/// and sets the placeholder actions and SelectText.
	/// </summary>
	public class GMSearchBar : Entry
	{
		public Action<string> SetStreetNameWithPlaceholder { get; set; }
		public Action RemoveHouseNumberPlaceholder { get; set; }
		public Action<int, int> SelectText { get; set; }

		public event EventHandler FocusRequested;
		public event EventHandler<GMSearchTextChangedEventArgs> SearchTextChanged;

		public new bool Focus()
		{
			FocusRequested?.Invoke(this, EventArgs.Empty);
			return base.Focus();
		}

		public void OnSearchTextChanged(string text)
		{
			SearchTextChanged?.Invoke(this, new GMSearchTextChangedEventArgs { NewText = text });
		}
	}
}

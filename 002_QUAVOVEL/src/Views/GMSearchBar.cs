using System;
using Xamarin.Forms;
using QUAVOVEL.UI;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Address search entry. SearchTextChanged is raised once per new text, except while the text
	/// ends with the house number placeholder. The platform renderer sets the placeholder actions
	/// and SelectText.
	/// </summary>
	public class GMSearchBar : Entry
	{
		string lastSearchText;

		public Action<string> SetStreetNameWithPlaceholder { get; set; }
		public Action RemoveHouseNumberPlaceholder { get; set; }
		public Action<int, int> SelectText { get; set; }

		public event EventHandler FocusRequested;
		public event EventHandler<GMSearchTextChangedEventArgs> SearchTextChanged;

		public GMSearchBar()
		{
			TextChanged += (sender, args) =>
			{
				var placeholder = LocalizationHelper.GetLocalizedString("Placeholder_HouseNumber");
				if (!(args.NewTextValue ?? string.Empty).EndsWith(placeholder))
					OnSearchTextChanged(args.NewTextValue);
			};
		}

		public new bool Focus()
		{
			FocusRequested?.Invoke(this, EventArgs.Empty);
			return base.Focus();
		}

		public void OnSearchTextChanged(string text)
		{
			if (text == lastSearchText)
				return;
			lastSearchText = text;
			SearchTextChanged?.Invoke(this, new GMSearchTextChangedEventArgs { NewText = text });
		}
	}
}

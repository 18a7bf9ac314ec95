using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// PIN login field: Login is raised as soon as a complete PIN has been entered.
	/// </summary>
	public class GMLoginControl : ContentView
	{
		public GMPinEntry PINInputEntry { get; private set; }

		public event EventHandler Login;

		public GMLoginControl()
		{
			PINInputEntry = new GMPinEntry();
			PINInputEntry.EntryComplete += (sender, args) => Login?.Invoke(this, EventArgs.Empty);
			Content = PINInputEntry;
		}
	}
}

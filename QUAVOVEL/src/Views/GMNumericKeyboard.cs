/*
 * A XAML-defined grid keypad that re-raises its number, delete and confirm button clicks as its
 * own events, passing the pressed button on as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL;

namespace QUAVOVEL.Views
{	
	public partial class GMNumericKeyboard : Xamarin.Forms.Grid
	{
        public event EventHandler NumberKeyClicked;
        public event EventHandler DeleteKeyClicked;
        public event EventHandler ConfirmKeyClicked;

		public GMNumericKeyboard ()
		{
			this.InitializeComponent ();

            // Must follow InitializeComponent, which creates the XAML-named DeleteButtonTouchView
            // and DeleteButton fields.
            DeleteButtonTouchView.AddTarget(DeleteButton);
		}

        public void NumberButtonClicked(object sender, EventArgs args)
        {
            this.NumberKeyClicked(sender, args);
        }

        public void DeleteButtonClicked(object sender, EventArgs args)
        {
            this.DeleteKeyClicked(sender, args);
        }

        public void ConfirmButtonClicked(object sender, EventArgs args)
        {
            this.ConfirmKeyClicked(sender, args);
        }
	}
}

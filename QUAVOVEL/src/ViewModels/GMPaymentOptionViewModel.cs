/*
 * Wraps a credit card view model as a row in a payment-option list. It marks that model
 * IsForPayment and passes through its card, icon and a two-line label.
 */
using QUAVOVEL.Models;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	public class GMPaymentOptionViewModel : GMBaseViewModel
	{
		GMCreditCardViewModel CardVM;
		Color iconBackgroundColor;

		public GMCreditCard Card { get { return CardVM?.Card; } }

		public GMPaymentOptionViewModel(GMCreditCard card)
			: this(new GMCreditCardViewModel(card))
		{
		}

		public GMPaymentOptionViewModel(GMCreditCardViewModel cardVM)
			: base()
		{
			CardVM = cardVM;
			CardVM.IsForPayment = true;
		}

		public Color IconBackgroundColor
		{
			get { return iconBackgroundColor; }
			set
			{
				// The notice is raised only when the colour actually changes.
				if (iconBackgroundColor != value)
				{
					iconBackgroundColor = value;
					NotifyPropertyChanged();
				}
			}
		}

		public FileImageSource IconSource { get { return CardVM?.IconSource; } }

		public string LabelString
		{
			get
			{
				if (CardVM != null)
				{
					// The card header and footer are joined by the platform newline.
					return string.Format("{0}{1}{2}", CardVM.CardHeader, System.Environment.NewLine, CardVM.CardFooter);
				}

				return string.Empty;
			}
		}
	}
}

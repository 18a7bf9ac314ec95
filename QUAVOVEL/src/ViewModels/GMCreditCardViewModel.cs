/*
 * Presents one GMCreditCard in a payment list. Its header, footer, description and icon are worked
 * out from the card's fields on each read. The icons are shared static resource values, and each
 * new instance caches four of them. Because these properties are computed rather than stored,
 * NotifyChangesManual raises change notifications for them and then for the card itself; only
 * IsSelected notifies by itself.
 */
using System;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	public class GMCreditCardViewModel : GMBaseViewModel
	{
		static readonly GMResourceValue<FileImageSource> VisaLogo = new GMResourceValue<FileImageSource>("VisaImageSource");
		static readonly GMResourceValue<FileImageSource> MCLogo = new GMResourceValue<FileImageSource>("MasterCardImageSource");
		static readonly GMResourceValue<FileImageSource> InCarImage = new GMResourceValue<FileImageSource>("InCarPaymentImageSource");
		static readonly GMResourceValue<FileImageSource> MobilePayImage = new GMResourceValue<FileImageSource>("MobilePayImageSource");

		static readonly GMResourceValue<FileImageSource> VisaPaymentLogo = new GMResourceValue<FileImageSource>("VisaPaymentImageSource");
		static readonly GMResourceValue<FileImageSource> MCPaymentLogo = new GMResourceValue<FileImageSource>("MasterCardPaymentImageSource");
		static readonly GMResourceValue<FileImageSource> MobilePayPaymentLogo = new GMResourceValue<FileImageSource>("MobilePayPaymentImageSource");
		static readonly GMResourceValue<FileImageSource> AddPaymentImage = new GMResourceValue<FileImageSource>("AddPaymentImageSource");

		bool isSelected;

		public GMCreditCard Card { get; private set; }

		public bool IsForPayment {
			get;
			set;
		}

		public GMCreditCardViewModel (GMCreditCard card)
		{
			Card = card;

			VisaLogo.Cache();
			MCLogo.Cache();
			InCarImage.Cache();
			MobilePayImage.Cache();
		}

		/// <summary>
		/// Uses the masked number first, then the short description for in-car or third-party
		/// payments, then a localized label for the add-new entry; any other card has no header.
		/// </summary>
		public string CardHeader {
			get {
				if (!String.IsNullOrEmpty(MaskedCardNumber))
					return MaskedCardNumber;

				if (Card.IsCarPayment || Card.IsThirdPartyPayment)
					return ShortDescription;

				if (Card.PaymentType == GMPaymentType.AddNew)
					return LocalizationHelper.GetLocalizedString("Label_AddCard");

				return null;
			}
		}

		public bool IsSelected {
			get { return isSelected; }
			set {
				if (isSelected != value) {
					isSelected = value;
					NotifyPropertyChanged("IsSelected");
				}
			}
		}

		public string ShortDescription {
			get {
				if (Card.IsCarPayment)
					return LocalizationHelper.GetLocalizedString("Label_InCarPayment");
				if (Card.IsThirdPartyPayment)
					return Card.DisplayName;
				
				// For a regular card, CardName "visa" with LastDigits "1234" gives "VISA ****
				// 1234".
				return String.Format("{0} **** {1}", Card.CardName.ToUpper(), Card.LastDigits);
			}
		}

		public string MaskedCardNumber {
			get {
				// Keeps only the last four characters behind a fixed prefix, so a masked number
				// ending in 1234 shows as "---- 1234"; a null or empty number gives null.
				return String.IsNullOrEmpty(Card.MaskedCardNumber) ? null : "---- " + Card.MaskedCardNumber.Substring(Card.MaskedCardNumber.Length - 4);
			}
		}

		public string Expiration {
			get {
				// Null unless both month and year are present; otherwise they are joined with a
				// slash.
				return !String.IsNullOrEmpty(Card.ExpireMonth) && !String.IsNullOrEmpty(Card.ExpireYear)
					? Card.ExpireMonth + "/" + Card.ExpireYear
					: null;
			}
		}

		public string CardFooter {
			get
			{
				return !String.IsNullOrEmpty(Expiration) ? Expiration : null;
			}
		}
			
		public FileImageSource IconSource
		{
			get {
				// The card type name is matched by lowercase substring, with MasterCard checked
				// before Visa, and IsForPayment picks the payment variant of each logo. An in-app
				// card of any other type, or an unlisted payment type, falls through to null.
				switch (Card.PaymentType) {
					case GMPaymentType.InCar:
						return InCarImage;
					case GMPaymentType.InApp:
						var cardType = Card.CardTypeName.ToLower();
						if (cardType.Contains("mastercard") || cardType.Contains("mc"))
							return IsForPayment ? MCPaymentLogo : MCLogo;
						if (cardType.Contains("visa"))
							return IsForPayment ? VisaPaymentLogo : VisaLogo;
						break;
					case GMPaymentType.MobilePay:
						return IsForPayment ? MobilePayPaymentLogo : MobilePayImage;
					case GMPaymentType.AddNew:
						return AddPaymentImage;
				}
				return null;
			}
		}

		public override void NotifyChangesManual()
		{
			base.NotifyChangesManual();

			NotifyPropertyChanged("IconSource");
			NotifyPropertyChanged("CardFooter");
			NotifyPropertyChanged("CardHeader");
			NotifyPropertyChanged("IsSelected");
			NotifyPropertyChanged("ShortDescription");
			Card.NotifyChangesManual();
		}
	}
}

/*
 * Describes a payment method. It can be a stored card, or one of the static built-in entries, such
 * as in-car payment, a third-party method or an "add new card" placeholder. For stored cards, the
 * payment type, short card name and card type enum come from the text in CardTypeName. The
 * built-in entries set their type explicitly instead. Lookup helpers search the third-party list
 * by Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace QUAVOVEL.Models
{
    public class GMCreditCard : GMBaseModel
    {
        // Payment is made in the car
        public static readonly GMCreditCard InCarPayment = new GMCreditCard { Id = 0, paymentType = GMPaymentType.InCar, IsCarPayment = true };

        /// <summary>
        /// The Ids here are 0 for in-car payment, 3 for MobilePay and -1 for the add-new
        /// placeholder. The lookups below match on these values.
        /// </summary>
        public static readonly GMCreditCard MobilePay = new GMCreditCard { Id = 3, paymentType = GMPaymentType.MobilePay, IsCarPayment = false, IsThirdPartyPayment = true, DisplayName = "MobilePay" };

        // Add card is just a virtual card that lets the user go to AddEditCard
        public static readonly GMCreditCard AddNewCard = new GMCreditCard { Id = -1, paymentType = GMPaymentType.AddNew, IsCarPayment = false, IsThirdPartyPayment = false };

        public static readonly List<GMCreditCard> ThirdPartyPayments = new List<GMCreditCard> { GMCreditCard.MobilePay };

        /// <summary>
        /// Returns true only when the third-party list holds an entry with this Id. It gives the
        /// same result as testing ThirdPartyMethodWithID for null.
        /// </summary>
        public static bool IsThirdParty(int PaymentID)
        {
            return ThirdPartyPayments != null && ThirdPartyPayments.Count > 0 && ThirdPartyPayments.FirstOrDefault(p => p.Id == PaymentID) != null;
        }

        /// <summary>
        /// Returns the first third-party entry whose Id matches, or null when there is none.
        /// </summary>
        public static GMCreditCard ThirdPartyMethodWithID(int PaymentID)
        {
            if (ThirdPartyPayments != null && ThirdPartyPayments.Count > 0)
            {
                return ThirdPartyPayments.FirstOrDefault(p => p.Id == PaymentID);
            }

            return null;
        }

        #region variables

        /// <summary>
        /// This field is set only through the object initializers of the static entries. It stays
        /// null for cards built from service data, and then PaymentType is inferred.
        /// </summary>
        GMPaymentType? paymentType;

        #endregion

        #region properties

        public int Id { get; set; }
        /// <summary>
        /// An explicit paymentType always wins. Otherwise a card name containing "mastercard", "mc"
        /// or "visa", ignoring case, gives InApp. For example, "Visa Debit" gives InApp. Any other
        /// name gives Unknown.
        /// </summary>
        public GMPaymentType PaymentType
        {
            get
            {
                if (paymentType != null)
                    return (GMPaymentType) paymentType;

                if (CardTypeName.ToLower().Contains("mastercard") || CardTypeName.ToLower().Contains("mc"))
                {
                    return GMPaymentType.InApp;
                }

                if (CardTypeName.ToLower().Contains("visa"))
                {
                    return GMPaymentType.InApp;
                }

                return GMPaymentType.Unknown;
            }
        }

        public string TicketIdentifier { get; set; }
        public string MaskedCardNumber { get; set; }
        public int CardType { get; set; }
        public string ExpireMonth { get; set; }
        public string ExpireYear { get; set; }
        public string CardTypeName { get; set; }
        public bool IsDefault {
			get;
			set;
		}
        public string DisplayName { get; private set; }
        public bool IsCarPayment { get; private set; }
        public bool IsThirdPartyPayment { get; private set; }

		/// <summary>
		/// Returns the last four characters of the masked number, so "XXXXXXXX1234" gives "1234". A
		/// null or empty number gives an empty string.
		/// </summary>
		public string LastDigits
		{
			get
			{
				if (!string.IsNullOrEmpty (MaskedCardNumber))
				{
					return this.MaskedCardNumber.Substring (this.MaskedCardNumber.Length - 4);
				}

				return string.Empty;
			}
		}

        /// <summary>
        /// Uses the same name tests as PaymentType, but tells MC and VISA apart.
        /// </summary>
        public GMCardType CardTypeValue
        {
            get
            {
                if (CardTypeName.ToLower().Contains("mastercard") || CardTypeName.ToLower().Contains("mc"))
                {
                    return GMCardType.MC;
                }

                if (CardTypeName.ToLower().Contains("visa"))
                {
                    return GMCardType.VISA;
                }

                return GMCardType.Unknown;
            }
        }

        /// <summary>
        /// Mastercard-like names are shortened to "MC". Every other name is returned unchanged.
        /// </summary>
        public string CardName
        {
            get
            {
                if (CardTypeName.ToLower().Contains("mastercard") || CardTypeName.ToLower().Contains("mc"))
                {
                    return "MC";
                }
                else
                {
                    return CardTypeName;
                }
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Raises IsDefault as well, after the base notification. This makes bound views pick up
        /// IsDefault when it was changed in a way that raised no event.
        /// </summary>
        public override void NotifyChangesManual ()
		{
			base.NotifyChangesManual ();

			// This is required when setting properties outside of clr wrappers
			this.NotifyPropertyChanged ("IsDefault");
		}

		#endregion
    }
}

/*
 * Maps a slider to Order.Passengers, either one to one or with the first step standing for a group
 * of one to four. The constructor sets the initial slider position from the order. The
 * PassengersSliderValue setter writes the mapped count back through UpdatePassengersNumber, and
 * PassengersString renders the count. AvailableSeats and Limit both default to the ushort maximum,
 * which leaves CapacityMessage empty.
 */
using QUAVOVEL.Models;
using System;

namespace QUAVOVEL.ViewModels
{
    /// <summary>
    /// Represents the passenger count selection of an order.
    /// </summary>
    public class GMOrderPassengersViewModel : GMOrderViewModel
    {
        bool UseAllNumbers;
        ushort AvailableSeats;
        ushort Limit;

        // If we use all numbers, the slider value is the number of passengers.
        // Otherwise, the first slider step stands for 1-4 passengers.
        public GMOrderPassengersViewModel(bool useAllNumbers = false, ushort available = UInt16.MaxValue, ushort limit = UInt16.MaxValue): base () {
            UseAllNumbers = useAllNumbers;
            AvailableSeats = available;
            Limit = limit;
            
            if (UseAllNumbers)
            {
                // This goes through the setter, which writes the value back to the order when it
                // changes. The other branch sets the field directly, leaving the order untouched.
                this.PassengersSliderValue = this.Order.Passengers;
            }
            else
            {
                if (this.Order.Passengers > 1)
                {
                    // Inverse of UpdatePassengersNumber: 6 passengers puts the slider at step 3.
                    passengersSliderValue = this.Order.Passengers - 3;
                } else {
                    passengersSliderValue = 1;
                }
            }
            
        }

		public bool IsOverCapacity
		{
			get
			{
				return this.Order.Passengers > AvailableSeats;
			}
		}

        double passengersSliderValue;
        public double PassengersSliderValue
        {
            get
            {
                return passengersSliderValue;
            }
            set
            {
                // Fractional values are ignored, so only whole slider steps change the order. For
                // example, 2.4 is dropped and 2 is accepted.
                if ((passengersSliderValue != value) && (Math.Round(value) == value))
                {
                    passengersSliderValue = value;
                    UpdatePassengersNumber();
                    NotifyPropertyChanged("PassengersSliderValue");
                }
            }
        }

        public string PassengersString
        {
            get
            {
                string numberValue = string.Empty;
                if ((this.Order.Passengers == 1) && (!UseAllNumbers))
                {
                    numberValue = "1-4";
                }
                else
                {
                    numberValue = this.Order.Passengers.ToString();
                }

                return string.Format(numberValue);
            }
        }

		public string CapacityMessage
		{
			get
			{
				// Shown only when the seats available are fewer than the configured limit, with
				// the seat count inserted into the localized format.
				if (this.AvailableSeats < this.Limit)
				{
					return string.Format(UI.LocalizationHelper.GetLocalizedString("Flexx_CapacityLimit_Format"), this.AvailableSeats);
				}

				return string.Empty;
			}
		}

        void UpdatePassengersNumber()
        {
            ushort newValue = (ushort)PassengersSliderValue;
            if (!UseAllNumbers)
            {
                if (newValue > 1) {
                    // Step 1 or lower means the 1-4 group, stored as 1 passenger. Step 2 gives 5
                    // passengers and step 3 gives 6.
                    newValue += 3;
                } else {
                    newValue = 1;
                }
            }
            
            this.Order.Passengers = newValue;
            this.NotifyPropertyChanged("PassengersString");
        }
    }
}

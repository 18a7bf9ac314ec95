/*
 * Exposes single flags of the current order's Properties bit field as bool properties for binding.
 * Each property reads through GetOrderProperty and writes through SetOrderProperty, which set or
 * clear only that one flag and leave the others unchanged.
 */
using QUAVOVEL.Models;

namespace QUAVOVEL.ViewModels
{
    public class GMOrderAdditionalExtrasViewModel : GMOrderViewModel
    {
        public bool GetOrderProperty(GMOrderProperties property)
        {
            return Order.Properties.HasFlag(property);
        }

        public void SetOrderProperty(GMOrderProperties property, bool value)
        {
            if (value)
            {
                // Bitwise OR adds the flag, and setting a flag that is already set changes
                // nothing.
                Order.Properties |= property;
            }
            else
            {
                // AND with the complement clears just this flag. For example, if Properties holds
                // Wheelchair and StationWagon, clearing Wheelchair leaves only StationWagon.
                Order.Properties &= ~property;
            }
        }

        public bool NeedsWheelchair
        {
            get { return GetOrderProperty(GMOrderProperties.Wheelchair); }
            set { SetOrderProperty(GMOrderProperties.Wheelchair, value); }
        }

        public bool NeedsStationWagon
        {
            get { return GetOrderProperty(GMOrderProperties.StationWagon); }
            set { SetOrderProperty(GMOrderProperties.StationWagon, value); }
        }

        public bool NeedsChildSeatSmall
        {
            get { return GetOrderProperty(GMOrderProperties.ChildSeatSmall); }
            set { SetOrderProperty(GMOrderProperties.ChildSeatSmall, value); }
        }

        public bool NeedsChildSeatRegular
        {
            get { return GetOrderProperty(GMOrderProperties.ChildSeatRegular); }
            set { SetOrderProperty(GMOrderProperties.ChildSeatRegular, value); }
        }

        public bool NeedsChildSeatLarge
        {
            get { return GetOrderProperty(GMOrderProperties.ChildSeatLarge); }
            set { SetOrderProperty(GMOrderProperties.ChildSeatLarge, value); }
        }
    }
}

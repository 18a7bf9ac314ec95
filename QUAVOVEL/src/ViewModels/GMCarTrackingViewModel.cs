/*
 * Wraps one car-tracking record and exposes display strings derived from it for binding: car name,
 * ETA, status, company rating, name and logo. None of these properties stores its own value; each
 * reads the record on access. Assigning the record always calls NotifyChangesManual, which
 * re-announces every derived property, so the bindings refresh even when the same instance is
 * assigned again after its fields have changed.
 */
using QUAVOVEL.UI;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
    public class GMCarTrackingViewModel : GMBaseViewModel
    {		
        GMCar trackingData;

        /// <summary>
        /// Raises no notifications; the derived properties reflect the record once bindings first
        /// read them.
        /// </summary>
        public GMCarTrackingViewModel(GMCar data) {
            trackingData = data;

        }
			

        public GMCar TrackingData
        {
            get
            {
                return trackingData;
            }
            set
            {
                if (trackingData != value)
                {
                    trackingData = value;
                    NotifyPropertyChanged("TrackingData");
                }
                // Runs even when the value is unchanged, so reassigning a mutated instance still
                // refreshes every label.
                NotifyChangesManual();
            }
        }

        public string CarNameString
        {
            get
            {
                return TrackingData != null ? TrackingData.CarID : null;
            }
        }

        public string ETALabelString
        {
            get
            {
                // Falls back to the lowercase localized "Unknown" when there is no record or the
                // ETA is NaN; any other ETA is formatted as a time string.
                string eta = LocalizationHelper.GetLocalizedString("Unknown").ToLower();
                if (TrackingData != null && !double.IsNaN(TrackingData.ETA))
                {
                    eta = Utilities.GetFormattedTimeString(TrackingData.ETA);
                }

                return eta;
            }
        }

        public string StatusLabel
        {
            get
            {
                if (TrackingData != null)
                {
                    // Only the Sent and Arrived statuses have labels; every other status, and a
                    // missing record, give null.
                    switch (TrackingData.Status)
                    {
                        case GMCarStatus.Sent:
                            return LocalizationHelper.GetLocalizedString("Car_OnItsWay");
                        case GMCarStatus.Arrived:
                            return LocalizationHelper.GetLocalizedString("Car_Arrived");
                    };

                }
                return null;
            }
        }

        public string CompanyRatingLabel
        {
            get
            {
                // A rating of zero or less is treated as having no rating and yields null.
                if (TrackingData != null && TrackingData.CompanyRating > 0)
                {
                    return string.Format(LocalizationHelper.GetLocalizedString("Format_Rating"), TrackingData.CompanyRating);
                }

                return null;
            }

        }

        public string CompanyNameLabel
        {
            get
            {
                return TrackingData != null ? TrackingData.CompanyName : null;
            }
        }

        public ImageSource CompanyLogoURL
        {
            get
            {
                if(TrackingData != null && !string.IsNullOrEmpty(TrackingData.CompanyLogoURL))
                {
                    // An empty or missing logo URL gives null; a non-empty string that is not a
                    // valid absolute URI makes the Uri constructor throw.
                    return ImageSource.FromUri(new System.Uri(this.TrackingData.CompanyLogoURL));                   
                }

                return null;
            }
        }

        /// <summary>
        /// Calls the base first, then raises every derived property name, because those properties
        /// have no setters that could raise their own notifications.
        /// </summary>
        public override void NotifyChangesManual()
        {
            base.NotifyChangesManual();

            NotifyPropertyChanged("ETALabelString");
            NotifyPropertyChanged("CarNameString");
            NotifyPropertyChanged("StatusLabel");

            NotifyPropertyChanged("CompanyRatingLabel");
            NotifyPropertyChanged("CompanyNameLabel");
            NotifyPropertyChanged("CompanyLogoURL");
        }

    }
}

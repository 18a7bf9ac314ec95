/*
 * Shows the forms calendar element as a TimesSquare `CalendarPickerView` and keeps its selected
 * date in step with the element. When an element is first attached, the renderer inflates the
 * picker layout and turns `Element.ValidDates` into two lists: sorted midnight dates, and a copy
 * whose last entry is one day later. It sets up the picker over that range with a date filter,
 * then selects the element's date. A date picked in the picker is written back to `SelectedDate`.
 * Changes to `ValidDates` re-run the setup, and changes to `SelectedDate` are pushed to the
 * control. Taps on dates the picker rejects show a toast.
 */
using Square.TimesSquare;
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Java.Util;
using Java.Text;
using QUAVOVEL.Droid.Dependencies;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMCalendar), typeof(QUAVOVEL.Droid.Renderers.GMCalendarRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    public class GMCalendarRenderer : ViewRenderer<GMCalendar, CalendarPickerView>
    {
        protected override void OnElementChanged (ElementChangedEventArgs<GMCalendar> e)
		{
			base.OnElementChanged (e);

			// Setup runs only on the first attach; replacing an old element or detaching leaves
			// the existing control as it is.
			if ((e.OldElement != null) || (Element == null)) {
				return;
			}

            var view = LayoutInflater.From(Context).Inflate(Resource.Layout.GMCalendar, null, false);
            var calendarView = view as CalendarPickerView;

            SetValidDates();
            InitializeCalendar(calendarView);
            // `InitializeCalendar` returns before `Init` when there are no valid dates, so a date
            // is selected only when the picker was actually set up.
            if (Element.SelectedDate != DateTime.MinValue && ValidDatesAdjusted.Count > 0)
            {
                calendarView.SelectDate(Element.SelectedDate);
            }

            SetNativeControl(calendarView);
            calendarView.DateSelected += DateSelected;
            calendarView.InvalidDateSelected += InvalidDateSelected;
        }

        void InvalidDateSelected (object sender, CalendarPickerView.InvalidDateSelectedEventArgs e)
        {
            PlatformHelper.DisplayNativeToast(LocalizationHelper.GetLocalizedString("Error_NoDeparturesForSelectedDate"), TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Sorted ascending and cut to midnight, for example [3rd, 1st, 2nd] becomes [1st, 2nd,
        /// 3rd]; the adjusted list is [1st, 2nd, 4th], whose last entry is the picker's upper
        /// bound.
        /// </summary>
        List<DateTime> ValidDates = new List<DateTime>();
        List<DateTime> ValidDatesAdjusted = new List<DateTime>();

        /// <summary>
        /// When `Element.ValidDates` is null, both lists keep their earlier contents. With a single
        /// date, `lastIndex` is 0, so that only date is the one moved a day later.
        /// </summary>
        void SetValidDates()
        {
            if (Element.ValidDates != null)
            {
                ValidDates = Element.ValidDates
                    .OrderBy(x => x)
                    .Select(d => d.GetMidnight())
                    .ToList();
                var lastIndex = ValidDates.Count - 1;

                ValidDatesAdjusted = 
                    ValidDates.Select((d, idx) => idx < lastIndex ? d : d.AddDays(1)).ToList();
            }
        }

        void DateSelected(object sender, CalendarPickerView.DateSelectedEventArgs e)
        {
            if (Element != null)
            {
                Element.SelectedDate = e.Date;
            }
        }

        /// <summary>
        /// Rebuilt from `ValidDates` on every calendar setup and handed to the picker as its
        /// selectable-date filter.
        /// </summary>
        DateFilter DateFilter;
		protected override void OnElementPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
			base.OnElementPropertyChanged (sender, e);

			if ((Element != null) && (Control != null)) {
                if (e.PropertyName == GMCalendar.ValidDatesProperty.PropertyName) {
                    SetValidDates();
                    var calendarView = Control as CalendarPickerView;
                    InitializeCalendar(calendarView);
                } else if (e.PropertyName == GMCalendar.SelectedDateProperty.PropertyName
                           && Element.SelectedDate != DateTime.MinValue) {
                    // `DateSelected` writes the picked date back into `SelectedDate`, so a user
                    // pick also reaches this branch and selects the same date again on the
                    // control.
                    Control.SelectDate(Element.SelectedDate);
                }
            }
        }

        void InitializeDateFilter()
        {
            if (ValidDates != null)
            {
                DateFilter = new DateFilter() { ValidDates = ValidDates };
            }
            else
            {
                DateFilter = null;
            }
        }

        /// <summary>
        /// Must run after `SetValidDates`, because it reads both lists as they are now.
        /// </summary>
        void InitializeCalendar(CalendarPickerView calendar)
        {
            InitializeDateFilter();

            if (ValidDatesAdjusted.Count == 0)
            {
                return;
            }

            var minMonth = ValidDates.First();
            var maxMonth = ValidDatesAdjusted.Last();
            // The range runs from the first valid date to one day past the last. The first valid
            // date starts out selected, and every valid date is highlighted.
            calendar.Init(minMonth, maxMonth)
                    .InMode(CalendarPickerView.SelectionMode.Single)
                    .WithSelectedDate(minMonth)
                    .WithHighlightedDates(ValidDates);
            // The filter is set after `Init` has configured the picker.
            calendar.SetDateSelectableFilter(DateFilter);
        }
    }
}

using System;
using System.Collections.Generic;

using Square.TimesSquare;

namespace QUAVOVEL.Droid.Renderers
{
    /// <summary>
    /// Lets the calendar pick only the given dates; they are compared by day.
    /// </summary>
    public class DateFilter : Java.Lang.Object, IDateSelectableFilter
    {
        public List<DateTime> ValidDates { get; set; }

        public bool IsDateSelectable(DateTime date)
        {
            return ValidDates != null && ValidDates.Exists(d => d.Date == date.Date);
        }
    }
}

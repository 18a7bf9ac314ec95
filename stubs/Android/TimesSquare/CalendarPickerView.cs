// Stand-in for Square.TimesSquare (the calendar picker view binding): a date range and a filter for the dates that can be selected.
using System;
using System.Collections.Generic;
using global::Android.Content;

namespace Square.TimesSquare
{
	public interface IDateSelectableFilter
	{
		bool IsDateSelectable(DateTime date);
	}

	public class CalendarPickerView : global::Android.Widget.ListView
	{
		DateTime minDate, maxDate;
		IDateSelectableFilter filter;

		public CalendarPickerView(Context context) : base(context) { }

		public enum SelectionMode
		{
			Single = 0
		}

		public class DateSelectedEventArgs : EventArgs
		{
			public DateSelectedEventArgs(DateTime date) { Date = date; }

			public DateTime Date { get; }
		}

		public class InvalidDateSelectedEventArgs : EventArgs
		{
		}

		public class FluentInitializer
		{
			readonly CalendarPickerView view;

			internal FluentInitializer(CalendarPickerView view) { this.view = view; }

			public FluentInitializer InMode(SelectionMode mode) => this;

			public FluentInitializer WithSelectedDate(DateTime selectedDate)
			{
				view.SelectDate(selectedDate);
				return this;
			}

			public FluentInitializer WithHighlightedDates(ICollection<DateTime> dates) => this;
		}

		public event EventHandler<DateSelectedEventArgs> DateSelected;

		public event EventHandler<InvalidDateSelectedEventArgs> InvalidDateSelected;

		/// <summary>Days from minDate (inclusive) to maxDate (exclusive) can be shown.</summary>
		public FluentInitializer Init(DateTime minDate, DateTime maxDate)
		{
			if (maxDate <= minDate)
				throw new ArgumentException("minDate must be before maxDate");
			this.minDate = minDate.Date;
			this.maxDate = maxDate.Date;
			return new FluentInitializer(this);
		}

		public void SetDateSelectableFilter(IDateSelectableFilter filter)
		{
			this.filter = filter;
		}

		/// <summary>False for a date outside the range or refused by the filter.</summary>
		public bool SelectDate(DateTime date) => date.Date >= minDate && date.Date < maxDate && (filter == null || filter.IsDateSelectable(date.Date));
	}
}

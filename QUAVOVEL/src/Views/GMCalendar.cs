using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Month calendar on which only ValidDates can be picked; the pick goes to SelectedDate
	/// (two-way when bound).
	/// </summary>
	public class GMCalendar : View
	{
		public static readonly BindableProperty ValidDatesProperty = BindableProperty.Create(nameof(ValidDates), typeof(IEnumerable<DateTime>), typeof(GMCalendar), null);

		public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(GMCalendar), DateTime.MinValue, BindingMode.TwoWay);

		public IEnumerable<DateTime> ValidDates
		{
			get { return (IEnumerable<DateTime>)GetValue(ValidDatesProperty); }
			set { SetValue(ValidDatesProperty, value); }
		}

		public DateTime SelectedDate
		{
			get { return (DateTime)GetValue(SelectedDateProperty); }
			set { SetValue(SelectedDateProperty, value); }
		}
	}
}

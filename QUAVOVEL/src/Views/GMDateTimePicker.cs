/*
 * Shows a date picker and a time picker side by side as one value. Date adds the picked day and
 * time of day together, and setting it splits a DateTime back into the two pickers. ValueSet is
 * raised after either picker changes.
 */
using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Picks a date and a time of day, not before MinimumDate; ValueSet is raised after each pick.
	/// </summary>
	public class GMDateTimePicker : ContentView
	{
		readonly DatePicker datePicker = new DatePicker();
		readonly TimePicker timePicker = new TimePicker();

		public DateTime MinimumDate
		{
			get { return datePicker.MinimumDate; }
			// Only the day part is kept, so a minimum of 5 March 14:30 still allows 09:00 on 5
			// March.
			set { datePicker.MinimumDate = value.Date; }
		}

		public DateTime Date
		{
			get { return datePicker.Date + timePicker.Time; }
			set
			{
				datePicker.Date = value.Date;
				timePicker.Time = value.TimeOfDay;
			}
		}

		public event EventHandler ValueSet;

		public GMDateTimePicker()
		{
			Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { datePicker, timePicker } };
			datePicker.DateSelected += (sender, args) => ValueSet?.Invoke(this, EventArgs.Empty);
			// A change to Time raises ValueSet even when it comes from the Date setter.
			timePicker.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName == TimePicker.TimeProperty.PropertyName)
					ValueSet?.Invoke(this, EventArgs.Empty);
			};
		}
	}
}

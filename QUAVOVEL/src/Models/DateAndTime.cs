/*
 * Holds a calendar date and a time of day as separate parts. A real change to either one calls the
 * optional handler with this instance. ToDateTime joins the parts again as local time.
 */
using System;

namespace QUAVOVEL.Models
{
	public class DateAndTime : GMBaseModel
	{
		private DateTime date;
		private TimeSpan time;
		private Action<DateAndTime> ChangeHandler;

		public DateTime Date
		{
			get
			{
				return date;
			}

			set
			{
				if (date != value)
				{
					date = value; 

					if (ChangeHandler != null)
					{
						ChangeHandler (this);
					}
				}
			}
		}

		public TimeSpan Time
		{
			get
			{
				return time;
			}

			set
			{
				if (time != value)
				{
					time = value; 

					if (ChangeHandler != null)
					{
						ChangeHandler (this);
					}
				}
			}
		}

		public DateAndTime ()
		{
		}

		public DateAndTime (DateTime dateTime, Action<DateAndTime> changeHandler)
		{
			ChangeHandler = changeHandler;

			date = dateTime.Date;
			// Seconds are dropped, so 14:35:50 is stored as 14:35:00. The handler is not called,
			// because the fields are written directly.
			time = new TimeSpan (dateTime.Hour, dateTime.Minute, 0);
		}

		public DateTime ToDateTime ()
		{
			// Date's own time part is ignored. Only Time supplies the hours, minutes and seconds.
			return DateTime.SpecifyKind (new DateTime (Date.Year, Date.Month, Date.Day, Time.Hours, Time.Minutes, Time.Seconds), DateTimeKind.Local);
		}
	}
}

/*
 * Edits the current order's date through a DateAndTime callback: a future time is stored, anything
 * else becomes DateTime.MinValue, meaning now.
 */
using System;
using QUAVOVEL.Models;

namespace QUAVOVEL.ViewModels
{
	public class GMOrderDateSelectionViewModel : GMOrderViewModel
	{
	    public DateAndTime OrderDate { get; set; }

		public GMOrderDateSelectionViewModel () : base(null)
		{
		    this.OrderDate = new DateAndTime(Order.Date > DateTime.MinValue ? Order.Date : DateTime.Now, a =>
			{
				var date = a.ToDateTime();

				if (date > DateTime.Now)
					Order.Date = date;
				else
					Order.Date = DateTime.MinValue;
			});
		}

	    public bool IsValid()
	    {
	        return this.OrderDate.ToDateTime() >= DateTime.Now;
	    }
	}
}

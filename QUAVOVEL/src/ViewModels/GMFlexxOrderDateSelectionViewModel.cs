/*
 * Holds the list of valid dates and the chosen date for date selection, with the base view model
 * constructed from null.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	public class GMFlexxOrderDateSelectionViewModel : GMOrderViewModel
	{
		public List<DateTime> ValidDates { get; private set; }
		public DateTime SelectedDate { get; set; }

		public GMFlexxOrderDateSelectionViewModel(List<DateTime> dates) : base(null)
		{
			ValidDates = dates;
		}
	}
}

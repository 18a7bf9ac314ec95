/*
 * Shows a departure-date picker over a normalized list of dates and, on Done, passes the view
 * model's selected date to a caller-supplied callback, then pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Pages
{
    public partial class FlexxDepartureDatePage : ContentPage
    {
        private Action<DateTime> DateAcceptedAction;

        GMFlexxOrderDateSelectionViewModel ViewModel
        {
            get { return BindingContext as GMFlexxOrderDateSelectionViewModel; }
            set { BindingContext = value; }
        }

        public FlexxDepartureDatePage(List<DateTime> validDates, Action<DateTime> doneAction, DateTime selectedDate)
        {
            // Dates pass through Utilities.GetMidnight, then duplicates are dropped and the list
            // is sorted ascending.
            var workingList = (from d in validDates
                               select Utilities.GetMidnight(d)).Distinct().OrderBy(x => x).ToList();

            ViewModel = new GMFlexxOrderDateSelectionViewModel(workingList);                       

            // A default DateTime counts as no preselection.
            if (selectedDate != default(DateTime))
            {
                ViewModel.SelectedDate = selectedDate;
            }

            DateAcceptedAction = doneAction;

            InitializeComponent();
        }

        public async void OnDoneClicked(object sender, EventArgs args)
        {
            // The callback runs before the pop, and a null callback is skipped.
            if (DateAcceptedAction != null) DateAcceptedAction(ViewModel.SelectedDate);

            await Navigation.PopAsync();
        }

    }
}

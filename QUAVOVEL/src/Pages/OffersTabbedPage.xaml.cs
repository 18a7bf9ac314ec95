/*
 * Builds a four-tab page of additional options (date, passenger count, extras, campaign) and
 * reports the outcome through its Save and Cancel events. The date tab depends on the platform: an
 * iOS-specific page on iOS, and a date-and-time page elsewhere. Confirming raises Save, while both
 * the back button and the cancel handler raise Cancel.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using QUAVOVEL.UI;

namespace QUAVOVEL.Pages
{
    public partial class OffersTabbedPage : TabbedPage
    {
		#region boolean canClose

        private bool _canClose;
		#endregion


        public event EventHandler Cancel;

        public event EventHandler Save;

        public OffersTabbedPage()
        {
            InitializeComponent();

            ContentPage datePage = null;
            if (Device.OS == TargetPlatform.iOS)
                datePage = new AdditionalPropertiesDatePageiOS();
            else
                datePage = new AdditionalPropertiesDateAndTimePage(false);

            Children.Add(datePage);

            // Expedited and disabled passenger options are turned off, and their caps are set to
            // ushort.MaxValue.
            const bool canExpedit = false;
            const bool canDisabled = false;
            const ushort maxAmountOfExpeditedPassengers = ushort.MaxValue;
            const ushort maxAmountOfDisabledPassengers = ushort.MaxValue;

            Children.Add(new AdditionalPropertiesNumberOfPassangersPage(canExpedit, canDisabled, maxAmountOfExpeditedPassengers, maxAmountOfDisabledPassengers));

            Children.Add(new AdditionalPropertiesExtraPage(false));

            Children.Add(new AdditionalPropertiesCampainPage(false));

            // The navigation bar is shown only on iOS and Android.
            NavigationPage.SetHasNavigationBar(this, Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android);
        }

        private void Accept()
        {
            if (Save != null) Save(this, new EventArgs());
        }

        protected override bool OnBackButtonPressed()
        {
            CancelClicked(this, new EventArgs());

            // Cancel is raised first, and the shared constant returned here decides whether the
            // default back action also runs.
            return Constants.PreventBackButtonActionValue;
        }

        async void ShowExitDialog()
        {
            bool exitResult = await DisplayAlert("!!!", "Er du sikker på at du ikke ønsker å lagre endringene?", "Ja", "Nei");

            // Only after confirmation is the page marked closable and the back press sent again.
            if (exitResult)
            {
                _canClose = true;
                SendBackButtonPressed();
            }
        }

		public void ConfirmAdditionalOptionsClicked(object sender, EventArgs args)
		{
			Accept();
		}

		public void CancelClicked(object sender, EventArgs args)
		{
			if (Cancel != null) Cancel(this, new EventArgs());
		}
    }
}

using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using QUAVOVEL.UI;
using QUAVOVEL.Resources;
using Xamarin.Forms;
                using System.Runtime.CompilerServices;

namespace QUAVOVEL.Pages
{
	/// <summary>
	/// Page that shows a generic user action.
	/// </summary>
	public partial class GenericModalDialogPage : GMModalDialogPage
    {
        /// <summary>
        /// The maximum number of allowed errors.
        /// </summary>
        private const ushort ErrorLimit = 3;

        /// <summary>
        /// The number of attempts made.
        /// </summary>
        private ushort Attempts = 0;

        /// <summary>
        /// The view model.
        /// </summary>
        private GMGenericUserActionViewModel ViewModel
        {
            get { return BindingContext as GMGenericUserActionViewModel; }
            set { BindingContext = value;  }
        }

        /// <summary>
        /// The height to apply to the buttons.
        /// </summary>
        private double ButtonHeight
        {
            // Looked up per access with this page as context, so a page-level resource overrides
            // the app-wide one.
            get { return ResourceHelper.GetStaticResource<double>("RowHeight", this); }
        }

        /// <summary>
        /// The color to apply to destructive buttons.
        /// </summary>
        private Color DestructiveButtonColor
        {
            get { return ResourceHelper.GetStaticResource<Color>("DestructiveForegroundColor", null); }
        }

        /// <summary>
        /// The default button font.
        /// </summary>
        private string DefaultButtonFontFamilyName
        {
            get { return ResourceHelper.GetStaticResource<string>("BoldFontName", null); }
        }

        /// <summary>
        /// Brush to use for layout separators.
        /// </summary>
        private Color SeparatorColor
        {
            get
            {
                return ResourceHelper.GetStaticResource<Color>("SeparatorColor", this);
            }
        }

        /// <summary>
        /// The last index selected from the action sheet.
        /// </summary>
        private int LastIndex = -1;

        /// <summary>
        /// Creates a new instance of this page.
        /// </summary>
        /// <param name="action">The action to resolve.</param>
        public GenericModalDialogPage(GMGenericUserAction action)
        {
            // Load.
            InitializeComponent();

            // Apply context.
            ViewModel = new GMGenericUserActionViewModel(action);

            // Reference view.
            ReferenceView.ParentLevelOffset = 2;

            // Load actions based on size.
            for (int i = 0; i < action.Actions.Length; i++)
            {
                // Add separator.
                if (i > 0)
                {
                    // Separators only go between buttons: n actions give n-1 rules.
                    ActionsContainer.Children.Add(new GMHorizontalRule()
                    {
                        Color = SeparatorColor,
                        HorizontalOptions = LayoutOptions.Fill,
                    });
                }

                // Check text.
                string actionText = action.Actions[i];

                // Create button.
                Button actionButton = new Button() {
					// Common traits.
					Text = actionText,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = this.ButtonHeight,
                    BorderWidth = 0,
                    BorderRadius = 0,
                };

                // Check if destructive.
                if (i == action.DestructiveActionIndex)
                {
                    // Destructive and default styling are independent, so one button can be both
                    // red and bold.
                    actionButton.TextColor = this.DestructiveButtonColor;
               }
                if (i == action.DefaultActionIndex)
                {
                    actionButton.FontAttributes = FontAttributes.Bold;
                    actionButton.FontFamily = this.DefaultButtonFontFamilyName;
                }

                // Apply class ID.
                actionButton.ClassId = i.ToString();
 
				// Listen for clicks.
				actionButton.Clicked += ActionClicked;

                // Add button.
                ActionsContainer.Children.Add(actionButton);
            }
        }

        /// <summary>
        /// Invoked when the user clicks one of the actions.
        /// </summary>
        /// <param name="sender">The button clicked.</param>
        /// <param name="args">The args.</param>
        private void ActionClicked(object sender, EventArgs args)
        {
            // Can't cancel these.
            if (this.ViewModel.IsLoading)
            {
                // Taps are ignored while a response is in flight, so one request is never
                // overlapped by another.
                return;
            }

            // Verify action.
            Button selectedAction = sender as Button;
            if(selectedAction == null)
            {
                return;
            }

            // Get the index.
            int selectedIndex = int.Parse(selectedAction.ClassId);

            // Remember.
            if (selectedIndex != LastIndex)
            {
                // Reset.
                Attempts = 0;
            }
            // The attempt count is per choice: picking another action starts its count at zero, so
            // switching choices never reaches the limit early.
            LastIndex = selectedIndex;

            // If responses are enabled, perform it now.
            if (this.ViewModel.Data.NeedsResponse)
            {
                // Dim
                this.ActionsContainer.Opacity = 0;

                // Respond to action.
                ViewModel.RespondWithIndex(selectedIndex, RespondSuccess, RespondFailure);
            }
            // Handle like local.
            else
            {
                // With no response needed the choice is treated as accepted at once and the page
                // closes.
                RespondSuccess();
            }
        }

        /// <summary>
        /// Invoked when responded successfully.
        /// </summary>
        private async void RespondSuccess()
        {
            // Show icon.
            this.SuccessIcon.Opacity = 1;
            // Keeps the success icon visible for three quarters of a second before the dialog
            // closes.
            await Task.Delay(750);

            // Dismiss.
            await this.DismissDialogAsync();
        }

        /// <summary>
        /// Invoked when responded with error.
        /// </summary>
        private async void RespondFailure(string errorMessage)
        {
            // Count.
            Attempts++;

            // Check number of attempts.
            if (Attempts >= ErrorLimit)
            {
                // Show failure notice.
                await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), errorMessage ?? string.Empty, LocalizationHelper.GetLocalizedString("OK"));

                // Dismiss.
                await this.DismissDialogAsync();
            }
            // Allow more attempts.
            else
            {
                // Show.
                this.ActionsContainer.Opacity = 1;

                // Show failure notice.
                await this.DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), errorMessage ?? LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
            }
        }  
	}
}

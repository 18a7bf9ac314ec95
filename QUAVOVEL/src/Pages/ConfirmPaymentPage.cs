/*
 * A modal dialog where the user either pays for a trip or declines the payment. The constructor
 * builds the view models and subscribes to the shared MobilePay manager. Each appearance while the
 * page is not busy fetches the saved cards and rebuilds the option list. Tapping an option leads
 * to one of three flows: add a card, pay with MobilePay, or pay with a saved card, which sets the
 * payment method, asks for a PIN and then charges. A successful payment or decline, or a third
 * failure of the same kind, ends with CleanUp and dismissal; only the success paths raise
 * Processed.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Newtonsoft.Json;

using Flurl;
using Flurl.Http;

using static QUAVOVEL.Core.App;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Payments;
using QUAVOVEL.Pages;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using QUAVOVEL.UI;
using QUAVOVEL.Views;

namespace QUAVOVEL.Pages
{
	public partial class ConfirmPaymentPage : GMModalDialogPage
	{
		public override GMModalDialogPage.GMModalTransitionType PresentTransitionType 
		{
			get
			{ 
				return GMModalDialogPage.GMModalTransitionType.ScaleAndBounce;
			}
		}

		public override bool NeedsLightStatusBar
		{
			get
			{
				return true;
			}
		}

		public int SelectedItemChanged { get; private set; }

		/// <summary>
		/// Raised after a successful payment or decline, once the success icon has shown for 750 ms
		/// and before the dialog is dismissed.
		/// </summary>
		public event EventHandler Processed;

		/// <summary>
		/// Wraps BindingContext; because it reads with "as", it returns null if the context holds
		/// any other type.
		/// </summary>
		GMTripPaymentViewModel ViewModel
		{
			get { return BindingContext as GMTripPaymentViewModel ; }
			set { BindingContext = value; }
		}

		/// <summary>
		/// FailedAcceptAttempts counts failed card charges and FailedDeclineAttempts counts failed
		/// declines; either one reaching FailedLimit closes the dialog. Starting a decline resets
		/// the charge counter, and confirming a PIN resets the decline counter.
		/// </summary>
		byte FailedDeclineAttempts, FailedAcceptAttempts;
		const byte FailedLimit = 3;

		GMPaymentInfoViewModel PaymentInfoViewModel;

		bool ShouldSetPaymentMethodForDIBS;

		public ConfirmPaymentPage ( GMPayForTripUserAction paymentData )
		{
			// Required
			InitializeComponent ();

			FailedAcceptAttempts = 0;
			FailedDeclineAttempts = 0;
			ReferenceView.ParentLevelOffset = 4;

			ViewModel = new GMTripPaymentViewModel ( paymentData );
			PaymentInfoViewModel = new GMPaymentInfoViewModel();
			CardsListView.BindingContext = PaymentInfoViewModel;

			SetUpExternalApps ();

			CanDismissWithBackButton = true;
			DisplayNavigationBar ( false , false, false );

			// Keeps the busy overlay the same height as the form whenever the form is resized.
			FormContainer.SizeChanged += FormContainerSizeChanged;
			// Shows the overlay before the first fetch; ReloadCards then calls ShowLoading again,
			// which returns early because the overlay is already visible.
			ShowLoading ();
		}

		void FormContainerSizeChanged ( object sender , EventArgs e )
		{
			if ( FormContainer.Height > 0 )
			{
				// The padding is subtracted so the overlay, padding included, fills the form: a
				// 400-unit form with 20 units of vertical padding gives a request of 380.
				BusyIndicatorContainer.HeightRequest = FormContainer.Height - BusyIndicatorContainer.Padding.VerticalThickness;
			}
		}

		protected override void OnAppearing ()
		{
			// Cards are reloaded on every appearance while the page is not busy, including after
			// modal pages pushed from here are popped.
			base.OnAppearing ();

			// autofetch the cards
			if ( !IsBusy )
				ReloadCards ();
		}

		/*
		 * Custom handling for disabling back button when appropriate
		 * */
		protected override bool OnBackButtonPressed ()
		{
			// The back button acts as Decline only while dismissal is allowed; both branches
			// return the same Constants value.
			if ( CanDismissWithBackButton )
			{
				OnDeclineClicked ( this , new EventArgs () );
				return Constants.PreventBackButtonActionValue;
			}
			return Constants.PreventBackButtonActionValue;
		}

		// Method to fetch user cards
		void ReloadCards ()
		{
			// Set before the fetch so a second OnAppearing does not start another fetch; both
			// fetch callbacks clear it.
			IsBusy = true;
			ShowLoading ();

			PaymentInfoViewModel.FetchCards ( FetchCardsSuccessCallback , FetchCardsFailureCallback );
		}

		void SetUpExternalApps ()
		{
			// Note: We deliberately manage payment callbacks here, its th responsibility of this page to manage
			// handlers in the event app is backgrounded.
			MPayManager.SharedInstance.PaymentSucceeded += MPaySuccessHandler;
			// These handlers sit on a shared singleton and must be removed through CleanUp;
			// otherwise the singleton keeps a reference to this page and still calls its handlers
			// after it is dismissed.
			MPayManager.SharedInstance.PaymentCanceled += MPayCancelHandler;
			MPayManager.SharedInstance.PaymentFailed += MPayErrorHandler;
		}

		void CleanUp ()
		{
			MPayManager.SharedInstance.PaymentSucceeded -= MPaySuccessHandler;
			MPayManager.SharedInstance.PaymentCanceled -= MPayCancelHandler;
			MPayManager.SharedInstance.PaymentFailed -= MPayErrorHandler;

			// Also detaches the Tapped handler from every option view still in the list.
			foreach ( var child in CardsListView.Children )
			{
				if ( child is GMPaymentOptionView )
				{
					( child as GMPaymentOptionView ).Tapped -= PaymentOptionTapped;
				}
			}
		}

		void ShowLoading ( string message = null )
		{
			// Because of this early return, a message passed while the overlay is already visible
			// is ignored and the old text stays.
			if ( BusyIndicatorContainer.IsVisible )
				return;
			
			BusyIndicator.Text = message;
			BusyIndicatorContainer.IsVisible = true;
		}

		void HideLoading ()
		{
			BusyIndicatorContainer.IsVisible = false;
		}

		void PopulateCards ()
		{
			// Detaches Tapped from each existing option view before it is discarded, so rebuilding
			// the list leaves no handlers on old views.
			if ( CardsListView.Children.Count > 0 )
			{
				var paymentCards = CardsListView.Children.OfType<GMPaymentOptionView> ();

				var paymentCardsList = paymentCards.ToList();
				for ( int i = 0; i < paymentCardsList.Count; i++ )
				{
					var paymentView = paymentCardsList [ i ];
					paymentView.Tapped -= PaymentOptionTapped;
					if ( CardsListView.Children.Contains ( paymentView ) )
					{
						CardsListView.Children.Remove ( paymentView );
					}
				}
			}
			// Also removes any children that are not payment option views.
			CardsListView.Children.Clear ();
			foreach ( GMCreditCardViewModel card in PaymentInfoViewModel.Cards )
			{
				GMPaymentOptionView view = new GMPaymentOptionView ( card.Card );
				view.Tapped += PaymentOptionTapped;
				CardsListView.Children.Add ( view );
			}
			// add "MobilePay" and "Add Payment Method" cards too
			GMPaymentOptionView mobilePayPaymentView = new GMPaymentOptionView ( GMCreditCard.MobilePay );
			mobilePayPaymentView.Tapped += PaymentOptionTapped;
			CardsListView.Children.Add ( mobilePayPaymentView );

			GMPaymentOptionView addNewPaymentView = new GMPaymentOptionView ( GMCreditCard.AddNewCard );
			addNewPaymentView.Tapped += PaymentOptionTapped;
			CardsListView.Children.Add ( addNewPaymentView );
		}

		void LockControlsAndSetBusy ()
		{
			IsBusy = true;

			// Hides Decline and the card list during a service call; RestoreControls reverses each
			// of these steps.
			DeclineButton.Opacity = 0;
			DeclineButton.IsEnabled = false;
			CardsListView.Opacity = 0;

			ShowLoading ();
		}

		void RestoreControls ()
		{
			HideBusy ();
			HideLoading ();

			CardsListView.Opacity = 1;

			DeclineButton.Opacity = 1;
			DeclineButton.IsEnabled = true;
		}

		void HideBusy ()
		{
			IsBusy = false;
		}

		async void AddCardClicked ( object sender , EventArgs args )
		{
			PaymentWindowPage paymentWindowPage = new PaymentWindowPage ( true );

			paymentWindowPage.PaymentWindowFinished += async (o, e) => 
			{
				// True only when the args are EventArgsWithBool with Condition set; any other args
				// mean the cards must be reloaded, and in that case there is a 550 ms wait before
				// the pop.
				Boolean isNotUpdatingCards = (e is EventArgsWithBool) && (e as EventArgsWithBool).Condition;
				if ( !isNotUpdatingCards )
				{
					await System.Threading.Tasks.Task.Delay ( 550 );
				}

				await paymentWindowPage.Navigation.PopModalAsync ();
				PlatformHelper.UpdateStatusBarForPage ( this );

				if(!isNotUpdatingCards)
				{
					ReloadCards();
				}
			};
			await Navigation.PushModalAsync ( new GMModalNavigationPage ( paymentWindowPage , true , false , false ) );
		}

		async void OnDeclineClicked ( object sender , EventArgs args )
		{
			// Wierd condition, but here we just dismiss
			if ( !ViewModel.CanDeclinePayment )
			{
				CleanUp ();
				await DismissDialogAsync ();
				return;
			}

			// Back stays disabled during the decline and is turned back on only after a failure
			// that can still be retried.
			CanDismissWithBackButton = false;
			FailedAcceptAttempts = 0;
			LockControlsAndSetBusy ();
			ViewModel.DeclinePayment ( PaymentDeclinedSuccess , PaymentDeclinedFailure );
		}

		#region : Method/Handlers :

		void FetchCardsSuccessCallback ()
		{
			PopulateCards ();
			HideLoading ();
			IsBusy = false;
		}

		async void FetchCardsFailureCallback ()
		{
			HideLoading ();
			IsBusy = false;

			await DisplayAlert ( LocalizationHelper.GetLocalizedString ( "Error_LoadingCards" ) , LocalizationHelper.GetLocalizedString ( "Error_TryAgain" ) , LocalizationHelper.GetLocalizedString ( "OK" ) );
		}
		void PaymentOptionTapped ( object sender , GMCreditCard card )
		{
			// The Add Payment Method entry opens the add-card flow instead of becoming the
			// selected payment method.
			if ( card.PaymentType == GMPaymentType.AddNew )
			{
				AddCardClicked ( sender , new EventArgs () );
				return;
			}

			// Note - we use the selected GMCreditCardViewModel only for reference, not the actual card .
			// payment
			ViewModel.PaymentMethod = new GMCreditCardViewModel ( card );
			ProceedWithSelectedMethod ();
		}

		void ProceedWithSelectedMethod ()
		{
			// Note - we use the selected GMCreditCardViewModel only for reference, not the actual card .
			var card = ViewModel.PaymentMethod?.Card;
			if ( card == null ) return;

			// payment
			if ( card == GMCreditCard.MobilePay )
			{
				BeginMPayPayment ();
				return;
			}

			// A card that is not MobilePay and has an Id of zero or less starts no payment.
			if ( card.Id > 0 )
			{
				BeginDIBSPayment ();
			}	
		}

		/// <summary>
		/// Shared failure callback for both the card and the MobilePay set-method calls; it hides
		/// the overlay and shows an alert.
		/// </summary>
		async void SetPaymentMethodFailure ()
		{
			HideLoading ();
			string msg = LocalizationHelper.GetLocalizedString ( "Error" );
			string title = LocalizationHelper.GetLocalizedString ( "Error_TryAgain" );
			await DisplayAlert ( msg , title , LocalizationHelper.GetLocalizedString ( "OK" ) );
		}

		/// <summary>
		/// First step of the card flow: set the payment method, then show the PIN page, then charge
		/// the card.
		/// </summary>
		void BeginDIBSPayment ()
		{
			CanDismissWithBackButton = false;
			ShowLoading ( ViewModel.PaymentMethodLoadingMessage );

			// Lets call service to set the payment method
			ViewModel.BeginSetPaymentMethod ( SetDIBSPaymentMethodSuccess , SetPaymentMethodFailure );
		}

		async void SetDIBSPaymentMethodSuccess ()
		{
			var enterPinPage = new EnterPINPage ();
			// On cancel the page waits 550 ms, pops the PIN page and hides the overlay; no charge
			// is made.
			enterPinPage.Canceled += async ( sender , args ) => 
			{
				await Task.Delay ( 550 ); // adding a forced delay to enable smoothe animation before popping page
				await Navigation.PopModalAsync ();

				PlatformHelper.UpdateStatusBarForPage ( this );
				HideLoading ();
			};

			enterPinPage.PINConfirmed += async ( sender , args ) => 
			{
				// Controls are locked before the pop, so the page is already busy when it
				// reappears and OnAppearing does not reload the cards.
				LockControlsAndSetBusy ();
				await Navigation.PopModalAsync ();
				PlatformHelper.UpdateStatusBarForPage ( this );
				FailedDeclineAttempts = 0;
				ViewModel.BeginDIBSPayment ( PaymentSuccess , DIBSFailure );
			};

			Page pageTouse = enterPinPage;
			// On iOS the PIN page is wrapped in a modal navigation page with its bar hidden; on
			// other platforms it is pushed directly.
			if ( Device.OS == TargetPlatform.iOS )
			{
				pageTouse = new GMModalNavigationPage ( enterPinPage , true , false , false );
				NavigationPage.SetHasNavigationBar ( pageTouse , false );
			}
			await Navigation.PushModalAsync ( pageTouse );
		}

		async void DIBSFailure ()
		{
			RestoreControls ();
			// last charge failed?
			FailedAcceptAttempts++;
			if ( FailedAcceptAttempts < FailedLimit )
			{
				await DisplayAlert ( LocalizationHelper.GetLocalizedString ( "Error" ) , LocalizationHelper.GetLocalizedString ( "Error_TryAgain" ) , LocalizationHelper.GetLocalizedString ( "OK" ) );
				return;
			}

			CleanUp ();
			await DisplayAlert ( LocalizationHelper.GetLocalizedString ( "Error" ) , string.Empty, LocalizationHelper.GetLocalizedString ( "OK" ) );

			PlatformHelper.InvokeAfter ( TimeSpan.FromMilliseconds ( 450 ) , async () => 
			{
				await DismissDialogAsync ();
			});
		}

		async void BeginMPayPayment ()
		{
			// If the MobilePay app is missing, no payment starts. Android offers to install it,
			// and other platforms only show a message.
			if ( !MPayManager.SharedInstance.HasMPayApp )
			{
				string alertTitle = LocalizationHelper.GetLocalizedString ( "Error_MobilePayNotInstalled_Title" );
				if ( Device.OS == TargetPlatform.Android )
				{
					bool wantsInstall = await DisplayAlert ( alertTitle , LocalizationHelper.GetLocalizedString ( "Error_MobilePayNotInstalled_Message" ) , LocalizationHelper.GetLocalizedString ( "Yes" ) , LocalizationHelper.GetLocalizedString ( "No" ) );
					if ( wantsInstall )
					{
						MPayManager.SharedInstance.RequestMPayAppInstallation ();
					}
				}
				else
				{
					await DisplayAlert ( alertTitle , LocalizationHelper.GetLocalizedString ( "Error_MobilePayNotInstalled_AltMessage" ) , LocalizationHelper.GetLocalizedString ( "OK" ) );
				}
				return;
			}

			// disable back button
			CanDismissWithBackButton = false;
			ShouldSetPaymentMethodForDIBS = true;

			// Set the loading message
			ShowLoading ( LocalizationHelper.GetLocalizedString ( "Payment_MobilePay_Message" ) );

			// The payment method is set first. On success the controls are locked and control
			// passes to the MobilePay app, whose result comes back through the three handlers
			// subscribed in SetUpExternalApps.
			ViewModel.BeginSetPaymentMethod ( 
				() =>
				{
					// as the user will lock device for payment and will not be able to click buttons anyway, we lock the controls now
					LockControlsAndSetBusy ();

					// now initiate payment
					MPayManager.SharedInstance.BeginMobilePayment ( ViewModel.PrepareMPayData () ); 
				},
				SetPaymentMethodFailure
			);
		}

		async void MPayCancelHandler ( object sender , MPayMobilePaymentCancelResult cancelData )
		{
			GMLog.LogMethod ( GetType () , "MPayCancelHandler" );
			// A cancel restores the controls but keeps the subscriptions, so the user can choose a
			// payment option again.
			RestoreControls ();

			string msg = LocalizationHelper.GetLocalizedString ( "Error_PaymentCanceled" );

			await DisplayAlert ( msg , string.Empty, LocalizationHelper.GetLocalizedString ( "OK" ) );
		}

		void MPaySuccessHandler ( object sender , MPayMobilePaymentSuccessResult successData )
		{
			GMLog.LogMethod ( GetType () , "MPaySuccessHandler" );
			HideBusy ();
			HideLoading ();

			PaymentSuccess ();
		}

		async void MPayErrorHandler ( object sender , MPayMobilePaymentErrorResult errorData )
		{
			GMLog.LogMethod ( GetType () , "MPayErrorHandler" );
			RestoreControls ();

			// The alert title is the error description or a generic error. The message is
			// FailureReason and RecoverySuggestion, each on its own line, or the generic try-again
			// text if both are empty: a reason of "X" with no suggestion gives "X" followed by a
			// line break.
			string msg = !string.IsNullOrEmpty ( errorData.Description ) ? errorData.Description : LocalizationHelper.GetLocalizedString ( "Error" );
			var additinalErrors = new StringBuilder ( "" );
			string alertMsg = LocalizationHelper.GetLocalizedString ( "Error_TryAgain" );

			if ( errorData.FailureReason != null && errorData.FailureReason != "" )
			{
				additinalErrors.AppendLine ( errorData.FailureReason );
			}
			if ( errorData.RecoverySuggestion != null && errorData.RecoverySuggestion != "" )
			{
				additinalErrors.AppendLine ( errorData.RecoverySuggestion );
			}
			if ( additinalErrors.Length > 0 )
			{
				alertMsg = additinalErrors.ToString ();
			}

			await DisplayAlert ( msg, alertMsg , LocalizationHelper.GetLocalizedString ( "OK" ) );
		}

		async void PaymentSuccess ()
		{
			// Records the order id on the current user if there is one, then shows the success
			// icon for 750 ms, raises Processed and dismisses.
			CurrentUser?.SuccessfulPayments.Add ( ViewModel.PaymentData.ToFromOrderID );
			HideBusy();
			HideLoading();

			CleanUp ();

			DeclineButton.Opacity = 0;
			SuccessIcon.Opacity = 1;
			await Task.Delay ( 750 );

			if ( Processed != null )
			{
				Processed ( this , new EventArgs () );
			}
			await DismissDialogAsync ();
		}

		/// <summary>
		/// Same ending as a successful payment, but no order id is recorded.
		/// </summary>
		async void PaymentDeclinedSuccess ()
		{
			HideBusy();
			HideLoading();

			CleanUp ();

			DeclineButton.Opacity = 0;
			SuccessIcon.Opacity = 1;
			await Task.Delay ( 750 );

			if ( Processed != null )
			{
				Processed ( this , new EventArgs () );
			}
			await DismissDialogAsync ();
		}

		async void PaymentDeclinedFailure ()
		{
			RestoreControls ();
			// last charge failed?
			FailedDeclineAttempts++;
			// Same three-try rule as DIBSFailure; while tries remain, the back button is enabled
			// again after the alert.
			if ( FailedDeclineAttempts < FailedLimit )
			{
				await DisplayAlert ( LocalizationHelper.GetLocalizedString ( "Error" ) , LocalizationHelper.GetLocalizedString ( "Error_TryAgain" ) , LocalizationHelper.GetLocalizedString ( "OK" ) );
				CanDismissWithBackButton = true;
				return;
			}

			CleanUp ();
			await DisplayAlert ( LocalizationHelper.GetLocalizedString ( "Error" ) , string.Empty, LocalizationHelper.GetLocalizedString ( "OK" ) );

			PlatformHelper.InvokeAfter ( TimeSpan.FromMilliseconds ( 450 ) , async () => 
			{
				await DismissDialogAsync ();
			});
		}


		#endregion
	}
}

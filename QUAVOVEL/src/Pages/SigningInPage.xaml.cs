/*
 * Runs the screen shown while a user is signed in and then located. The constructor reads the
 * login behavior flags and puts either the old or the new view model into BindingContext.
 * OnAppearing either starts sign-in once or, for an already authorized user, a position fetch. A
 * successful sign-in leads to BeginFetchPosition, whose timed fetch reports to
 * PositionFetchCallback. That callback stores the position and opens the main page, or offers
 * Retry or Skip. Failed sign-ins show an alert and go back or to the splash page.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Pages.Launch.Registration;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages
{
	public partial class SigningInPage : GMResultPage
	{
		/// <summary>
		/// This flag is cleared on first use, so the page appearing again does not repeat the
		/// sign-in.
		/// </summary>
		bool signInOnLoad;
		bool IsAutoSignIn;
		bool IsNewUser;
		bool IsFacebook;
		bool ShouldRefreshFBToken;
		bool UseOldLogIn;

		/// <summary>
		/// Counts the fetch results still awaited. BeginFetchPosition sets it to 1, and the
		/// callback acts only while it is above zero.
		/// </summary>
		ushort PositionFetchCount;

		[Obsolete]
		GMRegisterUserViewModel ViewModelOld { get { return BindingContext as GMRegisterUserViewModel; } set { BindingContext = value; } }

		GMLogInViewModel ViewModel { get { return BindingContext as GMLogInViewModel; } set { BindingContext = value; } }

		/// <summary>
		/// Belongs to the fetch in progress; starting a new fetch cancels the previous one.
		/// </summary>
		CancellationTokenSource CancelGPSSource;

		[Obsolete("Do not use - for linker only")]
		public SigningInPage()
		{
		}

		public SigningInPage(GMLoginBehavior loginBehavior)
		{
			GMLog.Log("Signing in page created with behavior: {0}", loginBehavior);
			signInOnLoad = loginBehavior.HasFlag(GMLoginBehavior.SignInOnLoad);
			IsAutoSignIn = loginBehavior.HasFlag(GMLoginBehavior.IsAutoLogin);
			IsNewUser = loginBehavior.HasFlag(GMLoginBehavior.IsNewUser);
			IsFacebook = loginBehavior.HasFlag(GMLoginBehavior.IsFacebookUser);
			ShouldRefreshFBToken = loginBehavior.HasFlag(GMLoginBehavior.RefreshFacebookToken);
			UseOldLogIn = loginBehavior.HasFlag(GMLoginBehavior.IsOldLogin);

			InitializeComponent();

			StatusLabel.Text = LocalizationHelper.GetLocalizedString("Label_SigningIn");

			if (UseOldLogIn)
			{
				ViewModelOld = new GMRegisterUserViewModel(null, IsNewUser);
			}
			else
			{
				ViewModel = new GMLogInViewModel();
			}

			NavigationPage.SetHasNavigationBar(this, false);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			App.ModalNavigationSource = null;
			if (Device.OS == TargetPlatform.WinPhone)
			{
				App.Services.LocationManager.SetUp();
			}

			App.Services.PlatformHelper.TrackPageInGA("signing in page");

			if (signInOnLoad)
			{
				signInOnLoad = false;
				BeginSignIn();
			}
			else
			{
				// Without sign-in on load, only an already authorized user moves on to locating.
				if (App.CurrentUser.AuthorizationStatus == AuthorizationStatus.Authorized)
				{
					BeginFetchPosition();
				}
			}
		}

		async void SignInCallback(AuthResponse status)
		{
			if (status == AuthResponse.OK)
			{
				BeginFetchPosition();
			}
			else
			{
				var errorTitle = LocalizationHelper.GetLocalizedString("Error");
				var errorMessage = LocalizationHelper.GetLocalizedString("Error_TryAgain");
				var neutralButton = LocalizationHelper.GetLocalizedString("OK");

				// The alert is awaited before navigating. A manual sign-in goes back, and an
				// automatic one returns to the splash page.
				await DisplayAlert(errorTitle, errorMessage, neutralButton);

				if (IsAutoSignIn == false)
				{
					await this.NavigateBackAsync();
				}
				else
				{
					App.Services.NavigationManager.ShowSplashPage(this);
				}
			}

		}

		[Obsolete]
		async void SignInCallbackOld(AuthorizationStatus status, string errorTitle, string errorMessage)
		{
			GMLog.Log("Signing in callback with status: {0}", status);
			if (status == AuthorizationStatus.Authorized)
			{
				// On success, the account conversion step is prefilled from the current user. Once
				// the country is detected, the number's country prefix is stripped when it matches
				// that country.
				var conversionViewModel = new GMCreateAccountViewModel(true);
				conversionViewModel.Name = App.CurrentUser.Name;
				conversionViewModel.Email = App.CurrentUser.Email;
				conversionViewModel.PhoneNumber = App.CurrentUser.Phone;
				conversionViewModel.DetectCountry(async () =>
				{
					var country = conversionViewModel.PhoneCountry;
					if (country != null && country != GMCountry.Empty && GMPhoneHelper.IsPhoneNumberFromCountry(conversionViewModel.PhoneNumber, country))
					{
						conversionViewModel.PhoneNumber = GMPhoneHelper.PhoneNumberWithoutPrefix(conversionViewModel.PhoneNumber, country);
						conversionViewModel.ValidPhoneSet();
					}
					await this.NavigateForwardAsync(new CreateUserPageStep3(conversionViewModel), true);
				});
			}
			else
			{
				var title = !string.IsNullOrEmpty(errorTitle) ? errorTitle : LocalizationHelper.GetLocalizedString("Error");
				var message = !string.IsNullOrEmpty(errorMessage) ? errorMessage : LocalizationHelper.GetLocalizedString("Error_TryAgain");
				var neutralButton = LocalizationHelper.GetLocalizedString("OK");

				// Here navigation happens before the alert is shown and awaited.
				if (IsAutoSignIn == false)
				{
					await Navigation.PopAsync();
				}
				else
				{
					App.Services.NavigationManager.ShowSplashPage(this);
				}

				// A wrong password swaps the button to Cancel and offers a reset. Accepting the
				// reset sends a RegistrationError notification carrying the status.
				if (status == AuthorizationStatus.WrongPassword)
				{
					neutralButton = LocalizationHelper.GetLocalizedString("Cancel");
					var positiveButton = LocalizationHelper.GetLocalizedString("Register_ForgotPassword").Replace("?", "");
					var shouldResetPassword = await DisplayAlert(title, message, positiveButton, neutralButton);
					if (shouldResetPassword)
					{
						App.Services.NotificationManager.Send(new GMNotification(AuthorizationStatus.WrongPassword), "RegistrationError");
					}
				}
				else
				{
					await DisplayAlert(title, message, neutralButton);
				}
			}
		}

		void BeginFetchPosition()
		{
			PositionFetchCount = 1;
			StatusLabel.Text = LocalizationHelper.GetLocalizedString("Label_FetchingLocation");
			StatusIndicator.Opacity = 1;
			FetchPositionWithCallback(PositionFetchCallback);
		}

		/// <summary>
		/// This async void wrapper lets synchronous callers start a fetch. FetchPosition catches
		/// its own exceptions, so failures still reach the callback.
		/// </summary>
		async void FetchPositionWithCallback(Action<GMPosition> callback)
		{
			await FetchPosition(callback);
		}

		async Task FetchPosition(Action<GMPosition> callback)
		{
			if ((CancelGPSSource != null) && !CancelGPSSource.IsCancellationRequested)
			{
				CancelGPSSource.Cancel();
			}
			CancelGPSSource = new CancellationTokenSource();
			var locationManager = App.Services.LocationManager;
			GMPosition result = null;
			// WinPhone gets two attempts and other platforms one, each with a 12000 ms timeout.
			// For example, on WinPhone a first null result leaves retries at 1, so a second
			// attempt runs; the loop stops early once a position arrives.
			int retries = (Device.OS == TargetPlatform.WinPhone) ? 2 : 1;
			try
			{
				while (result == null && retries > 0)
				{
					GMLog.Log("Fetching position, retries left {0}", retries);
					var timeOut = Device.OnPlatform(12000, 12000, 12000);
					Task<GMPosition> positionTask = locationManager.GetCurrentPositionAsync(timeOut, CancelGPSSource.Token);
					result = await positionTask;
					// A cancelled task that returns null without throwing is only logged, and it
					// still uses up an attempt.
					if ((result == null) && positionTask.IsCanceled)
					{
						GMLog.Log("{0}", "Result is empty and task is canceled");
					}
					retries--;
				}
			}
			catch (OperationCanceledException)
			{
				GMLog.Log("{0}", "Position fetch canceled");
			}
			catch (Exception e)
			{
				GMLog.Log("Position fetch exception: {0}", e);
			}

			// After an exception or cancellation, the callback receives null, so failures are
			// handled in one place.
			if (callback != null)
			{
				callback(result);
			}
		}

		void PositionFetchCallback(GMPosition result)
		{
			if (PositionFetchCount > 0)
			{
				if (result != null)
				{
					// A position already set elsewhere is kept, and the fetched one is discarded.
					if (App.CurrentUser.CurrentPosition == null) // just to make sure we don't overwrite it if it is set meanwhile
					{
						App.CurrentUser.CurrentPosition = result;
					}
				}

				PositionFetchCount--;
				if (PositionFetchCount == 0)
				{
					// Alerts and label changes are posted to the main thread.
					Device.BeginInvokeOnMainThread(async () =>
					{
						if (App.CurrentUser.CurrentPosition != null)
						{
							// The main page opens after a 300 ms delay.
							App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), async () =>
							{
								await App.Services.NavigationManager.ShowMainPage(this);
							});
						}
						else
						{
							StatusLabel.Text = " ";
							StatusIndicator.Opacity = 0;
							var title = LocalizationHelper.GetLocalizedString("Error_GPS_Title");
							var message = LocalizationHelper.GetLocalizedString("Error_GPS_Message");
							var positiveButton = LocalizationHelper.GetLocalizedString("Retry");
							var negativeButton = LocalizationHelper.GetLocalizedString("Skip");
							var shouldRetry = await DisplayAlert(title, message, positiveButton, negativeButton);
							if (shouldRetry)
							{
								// Retry calls BeginFetchPosition again, which resets the counter
								// to 1 and restores the status text and indicator.
								BeginFetchPosition();
							}
							else
							{
								await App.Services.NavigationManager.ShowMainPage(this);
							}
						}
					});
				}
			}
		}

		void BeginSignIn()
		{
			// The callback that receives the result depends on which view model the constructor
			// chose.
			if (UseOldLogIn)
			{
				ViewModelOld.BeginAuthorize(SignInCallbackOld);
			}
			else
			{
				ViewModel.BeginAutoLogIn(SignInCallback);
			}
		}
	}
}

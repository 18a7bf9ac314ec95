/*
 * Hosts the Xamarin.Forms app on Android and connects its notification bus to native screens.
 * OnCreate does one-time setup for the process, guarded by the static IsInitialized flag
 * (analytics and a certificate validation callback). It then initializes Forms, maps and Facebook,
 * and creates and loads Core.App only when none exists yet. Reaching the map page subscribes to
 * the photo, camera, payment and install notifications; logging out or destroying the activity
 * unsubscribes them. Native screens are opened with StartActivityForResult under three request
 * codes, and OnActivityResult sends each result back to MobilePay, the Facebook callback manager
 * or the bus.
 */
namespace QUAVOVEL.Droid
{
	using System;
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using QUAVOVEL.Core;
	using QUAVOVEL.Droid.GCM;
	using QUAVOVEL.Models;
	using QUAVOVEL.Payments;
	using System.Collections.Generic;
	using QUAVOVEL.Utils;
	using QUAVOVEL.Services;
	using Xamarin.Forms;
	using Xamarin.Forms.Maps;
	using Xamarin.Forms.Platform.Android;
	using QUAVOVEL.Droid.Dependencies;
	using Environment=QUAVOVEL.Services.GMPushEnvironment;
	using Xamarin;
	using Xamarin.Facebook;
	using Xamarin.Media;
	using System.Net;
	using System.Net.Security;
	using System.Threading.Tasks;
	using DK.Pelleren.Mobilepay.Sdk;
	using DK.Pelleren.Mobilepay.Sdk.Model;
	using Math = Java.Math;

	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : FormsApplicationActivity, IGMNotificationSubscriber
	{
		/// <summary>
		/// Every instance returns the same type-name string, so the notification manager sees one
		/// subscriber identity for this activity type.
		/// </summary>
		public string SubscriberName
		{
			get { return SubscriberKey; }
		}

		/// <summary>
		/// These request codes are how OnActivityResult tells which launched screen has returned.
		/// </summary>
		private const int ShowPhotoLibraryIntentCode = 42;
		private const int ShowCameraIntentCode = 41;
		private const int PaymentRequestCode = 13371337;

		private static readonly string SubscriberKey = typeof(MainActivity).ToString();
		/// <summary>
		/// This flag is static, so it survives activity recreation within the process and the
		/// guarded setup in OnCreate runs only once per process.
		/// </summary>
		private static bool IsInitialized;

		private FacebookClientAndroid facebookClient;

		/// <summary>
		/// Creates the client lazily. OnDestroy cleans the client and clears the field, so the next
		/// access after that builds a new one.
		/// </summary>
		private FacebookClientAndroid FacebookClient
		{
			get
			{
				if(facebookClient == null)
					facebookClient = new FacebookClientAndroid();

				return facebookClient;
			}
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			GMLog.LogMethod (GetType(), "OnCreate");
			StartService (new Intent (this, typeof (GMAppStatusCheckService)));

			// Push registration is reset on every create, and again on logout.
			GMPushIntentService.ResetRegistration();
			GMDevicesService.PushEnvironment = Environment.Development;
			var app = Core.App.CurrentInstance;

			if(!IsInitialized)
			{
				var appName = "Android";
				Insights.Initialize ("INSIGHTS_API_KEY_PLACEHOLDER", ApplicationContext, false);

				Insights.Identify(string.Format("{0}.android", ApplicationInfo.PackageName), new Dictionary<string, string> { { "name", appName }, { "Codename", ApplicationConfiguration.AppCodename.ToString() } });

				ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => {
					if (sender is WebRequest) {
						var uri = (sender as WebRequest).RequestUri;
						bool chainTrusted = (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.None;
						string[] splittedCertificate = certificate.Subject.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

						bool trustedCertifcate = false;
						foreach (string fromCertificate in splittedCertificate) {
							if (fromCertificate.Contains("CN")) {
								string[] cnString = fromCertificate.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

								if( cnString.Length == 2 ) {
									var commonName = cnString [1].Replace ("*", "");
									trustedCertifcate = uri.Host.Contains (commonName);

									//Certificates to facebook are different, always return trusted for this case.
									if( !trustedCertifcate && uri.Host.Contains("facebook.com") ) {
										trustedCertifcate = true;
										break;
									}

									break;
								}
							}
						}

						return (trustedCertifcate && chainTrusted);
					}

					return sslPolicyErrors == SslPolicyErrors.None;
				};

				IsInitialized = true;
			}

			FacebookSdk.SdkInitialize (this.ApplicationContext);

			// Forms and the maps are initialized only if not done already, for example when the
			// activity is recreated in the same process.
			if (!Forms.IsInitialized)
			{
				Forms.Init(this, savedInstanceState);
			}

			if (!FormsMaps.IsInitialized)
			{
				FormsMaps.Init(this, savedInstanceState);
			}

			var facebookClient = FacebookClient;
			FacebookSdk.ApplicationId = facebookClient.GetAppID();
			FacebookSdk.ApplicationName = facebookClient.GetDisplayName();
			
			// Checks for null first, so Contains is never called on a missing collection.
			if (FacebookSdk.LoggingBehaviors == null || !FacebookSdk.LoggingBehaviors.Contains(LoggingBehavior.IncludeAccessTokens))
			{
				FacebookSdk.AddLoggingBehavior(LoggingBehavior.IncludeAccessTokens);
			}

			// If a Core.App already exists it is reused as is: LoadApplication is not called and
			// the map and logout handlers are not attached again here.
			if(app == null)
			{
				app = new Core.App();
				GMPlatformHelperDroid.SetLocale();
				app.Locale = GMPlatformHelperDroid.GetFormsLocale();
				app.SetUpUI();

				app.NavigatedToMapPage += OnNavigatedToMapPage;
				app.LoggedOut += OnLoggedOut;

				LoadApplication(app);
			}

			// This subscription is made at creation rather than in SetUpSubscriptions, so a
			// Facebook login can be requested before the map page is reached.
			App.Services.NotificationManager.Subscribe<GMNotification>(this, "ShowFBLogin", _ =>{
				ShowFacebookLoginPage();
			});

			// IsRunning is set to true here and cleared in OnDestroy.
			app.IsRunning = true;
		}

		protected override void OnResume()
		{
			base.OnResume();
			GMLog.LogMethod(GetType(), "OnResume");

			//right after the app comes back from payment, set up again so we get notifications for whatever happened in the payment
			MPayManager.SharedInstance.SetUp();
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Only when the activity was launched with a data URI is that URI passed to analytics
			// tracking.
			if(Intent != null && Intent.Data != null)
			{
				App.Services.PlatformHelper.TrackURLInGA(new Uri(Intent.Data.ToString()));
			}
		}

		protected override void OnDestroy()
		{
			GMLog.LogMethod(GetType (), "OnDestroy");

			// The field is cleared so that the FacebookClient property would build a new client
			// after this point.
			if(facebookClient != null)
			{
				this.facebookClient.Clean();
				facebookClient = null;
			}

			// Any exception from detaching handlers, unsubscribing or clearing IsRunning is
			// logged, so base.OnDestroy still runs.
			try
			{
				App.CurrentInstance.NavigatedToMapPage -= OnNavigatedToMapPage;
				App.CurrentInstance.LoggedOut -= OnLoggedOut;
				TearDownSubscriptions ();
				App.CurrentInstance.IsRunning = false;
			}
			catch (Exception e)
			{
				GMLog.Log ("activity onDestroy exception: {0}", e);
			}

			base.OnDestroy ();
		}

		protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Payment results go to MobilePay before the Canceled check, so MobilePay also
			// receives cancellations.
			if (requestCode == PaymentRequestCode)
			{
				MPayManagerAndroid.HandlePaymentResult(data, resultCode);
			}

			// The Facebook callback manager receives every result, whatever its request code.
			FacebookClient.CallbackManager.OnActivityResult(requestCode, (int)resultCode, data);

			// Canceled
			if (resultCode == Result.Canceled)
				return;

			// Success
			if (requestCode == ShowPhotoLibraryIntentCode || requestCode == ShowCameraIntentCode)
			{
				// The continuation runs on the current synchronization context, and the
				// notification below is posted to the main thread.
				var mediaFile = await data.GetMediaFileExtraAsync(global::Xamarin.Forms.Forms.Context).ContinueWith(t => t.Result, TaskScheduler.FromCurrentSynchronizationContext());
				// A photo-library result becomes NativeMediaFileSelected, and a camera result
				// becomes PhotoTaken.
				var notificationName = requestCode == ShowPhotoLibraryIntentCode ? "NativeMediaFileSelected" : "PhotoTaken";

				Device.BeginInvokeOnMainThread(() => Core.App.Services.NotificationManager.Send<MediaFile> (mediaFile, notificationName));
			}
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			GMLog.LogMethod(GetType (), "OnNewIntent");

			ProcessIntent(intent);
		}

		/// <summary>
		/// Only intents that carry isRemoteMessage set to true and have non-null extras are passed
		/// to PushHelper; all others are ignored.
		/// </summary>
		void ProcessIntent(Intent intent)
		{
			if (intent != null)
			{
				if (intent.GetBooleanExtra("isRemoteMessage", false))
				{
					var extr = intent.Extras;

					if (extr != null)
					{
						PushHelper.HandleNotificationFromIntentWithExtras(extr);
					}
				}
			}
		}

		/// <summary>
		/// Called each time the map page is reached, through OnNavigatedToMapPage. The types and
		/// names used here must match those in TearDownSubscriptions.
		/// </summary>
		public void SetUpSubscriptions()
		{
			GMLog.LogMethod(GetType (), "SetUpSubscriptions");

			App.Services.NotificationManager.Subscribe<MediaPicker>(this, "ShowPhotoLibrary", picker =>
			{
				var imageIntent = picker.GetPickPhotoUI();
				StartActivityForResult(imageIntent, ShowPhotoLibraryIntentCode);
			});

			App.Services.NotificationManager.Subscribe<MediaPicker>(this, "ShowCamera", picker =>
			{
				// The camera UI opens with the front camera as the default.
				var imageIntent = picker.GetTakePhotoUI(new StoreCameraMediaOptions {DefaultCamera = CameraDevice.Front});
				StartActivityForResult(imageIntent, ShowCameraIntentCode);
			});

			App.Services.NotificationManager.Subscribe<GMNotification>(this, "BeginPayment", notification =>
			{
				// Only notifications whose UserInfo is an MPayMobilePayment start a payment; any
				// other payload is ignored.
				if (notification.UserInfo is MPayMobilePayment)
				{
					Device.BeginInvokeOnMainThread(() => BeginMobilePayPayment(notification.UserInfo as MPayMobilePayment));
				}
			});

			App.Services.NotificationManager.Subscribe<GMNotification>(this, "InstallApp", _ =>
			{
				Device.BeginInvokeOnMainThread(BeginShowInstallMPayIntent);
			});
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var itemID_home = 0x0102002c; //android.R.id.home;

			// The home button is consumed only when the Forms app handles it as a back press;
			// otherwise the base handling runs.
			if (item.ItemId == itemID_home && Core.App.CurrentInstance.SendBackButtonPressed())
			{
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Removes the four subscriptions made by SetUpSubscriptions. The ShowFBLogin subscription
		/// from OnCreate is not removed here.
		/// </summary>
		public void TearDownSubscriptions()
		{
			GMLog.LogMethod(GetType (), "TearDownSubscriptions");

			App.Services.NotificationManager.Unsubscribe<MediaPicker>(this, "ShowPhotoLibrary");
			App.Services.NotificationManager.Unsubscribe<MediaPicker>(this, "ShowCamera");
			App.Services.NotificationManager.Unsubscribe<GMNotification>(this, "BeginPayment");
			App.Services.NotificationManager.Unsubscribe<GMNotification>(this, "InstallApp");
		}

		#region Private methods

		private void OnNavigatedToMapPage(object sender, EventArgs args)
		{
			GMLog.LogMethod(GetType (), "OnNavigatedToMapPage");
			SetUpSubscriptions();
		}

		private void OnLoggedOut(object sender, EventArgs args)
		{
			GMLog.LogMethod(GetType (), "OnLoggedOut");

			TearDownSubscriptions();
			// The push registration is reset so it starts again after the next login.
			GMPushIntentService.ResetRegistration();
		}

		private void ShowFacebookLoginPage()
		{
			GMLog.LogMethod(GetType (), "ShowFacebookLoginPage");
			FacebookClient.BeginFBAuthorization(this);
		}

		/// <summary>
		/// If MobilePay.Instance is null, the exception is reported with the payment data attached
		/// and no payment screen opens.
		/// </summary>
		private void BeginMobilePayPayment(MPayMobilePayment paymentData)
		{
			var mPay = MobilePay.Instance;

			if(mPay == null)
			{
				var ex = new NullReferenceException("mPay instance is null");
				global::QUAVOVEL.Utils.Utilities.AddDiagnosticData(ex, paymentData);
				InsightsHelper.ReportException(ex, true);
			}
			else
			{
				var payment = new Payment();
				payment.OrderId = paymentData.OrderID;
				payment.BulkRef = paymentData.BulkRef;
				// The price is converted to a double before it becomes a BigDecimal, so the amount
				// carries the digits of that double value.
				payment.ProductPrice = new Math.BigDecimal(Convert.ToDouble(paymentData.Price));

				var intent = mPay.CreatePaymentIntent(payment);

				// The outcome comes back through OnActivityResult under PaymentRequestCode.
				StartActivityForResult(intent, PaymentRequestCode);
			}
		}

		/// <summary>
		/// A null MobilePay instance is reported here without diagnostic data. Otherwise the
		/// download intent is started without waiting for a result.
		/// </summary>
		private void BeginShowInstallMPayIntent()
		{
			var mPay = MobilePay.Instance;

			if(mPay == null)
			{
				var ex = new NullReferenceException("mPay instance is null");
				InsightsHelper.ReportException(ex, true);
			}
			else
			{
				var installMPayIntent = mPay.CreateDownloadMobilePayIntent(ApplicationContext);
				StartActivity(installMPayIntent);
			}
		}
		#endregion
	}
}

// Stand-in for Xamarin.Forms.Platform.Android.FormsApplicationActivity: the activity that hosts a Xamarin.Forms application.
// It shows the app (Host.Screen) and tells the app when it sleeps and resumes.
using global::Android.App;
using XApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsApplicationActivity : Activity
	{
		bool paused;

		public void LoadApplication(XApplication application)
		{
			Host.Screen.Load(application);
		}

		protected override void OnPause()
		{
			base.OnPause();
			paused = true;
			XApplication.Current?.SendSleep();
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (paused)
			{
				paused = false;
				XApplication.Current?.SendResume();
			}
		}
	}
}

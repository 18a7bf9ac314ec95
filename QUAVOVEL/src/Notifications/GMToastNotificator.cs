using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using QUAVOVEL.Core;

namespace QUAVOVEL.Notifications
{
	/// <summary>
	/// Toast notificator to display native toasts on the device, skipping messages that were shown recently.
	/// </summary>
	public class GMToastNotificator
	{
		// We use this to archive messages that has already been displayed, and not display them again within a certain time period
		private Dictionary<string, DateTime> Archive;

		/// <summary>
		/// The same title is not shown again within this window, counted from the first time it was
		/// shown; repeats inside the window do not extend it.
		/// </summary>
		static readonly TimeSpan MessageTimeFilter = TimeSpan.FromSeconds (60);

		/// <summary>
		/// Convenience method for showing a toast notification.
		/// <p>For showing a general notification to the user.</p>
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="content">Content.</param>
		public static void ShowToastNotification (string title, string content = null)
		{
			// A null title is dropped here before marshalling, and again inside the instance
			// methods.
			if (title == null)
			{
				return;
			}

			// hack for parse-sent toasts that always come on background thread
			Device.BeginInvokeOnMainThread(() => {
				App.Services.ToastNotificator.ShowStandardToast(title, content);
			});
		}

		/// <summary>
		/// Convenience method for showing a toast notification.
		/// <p>For showing a general notification to the user.</p>
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="content">Content.</param>
		/// <param name="type">The toast type.</param>
		public static void ShowToastNotificationWithType (GMToastType type, string title, string content = null)
		{
			if (title == null)
			{
				return;
			}

			// hack for parse-sent toasts that always come on background thread
			Device.BeginInvokeOnMainThread(() => {
				App.Services.ToastNotificator.ShowToastWithType(type, title, content);
			});
		}

		public GMToastNotificator ()
		{
			Archive = new Dictionary<string, DateTime>();
		}

		/// <summary>
		/// Prepare the toast notificator before use
		/// </summary>
		public void Prepare ()
		{
		}

		/// <summary>
		/// Clears Out the toasts from the toast archive
		/// </summary>
		public void ClearArchive ()
		{
			Archive.Clear ();
		}

		/// <summary>
		/// Show a standard toast with a title and a content
		/// </summary>
		/// <param name="title"> The ttle of the toast</param>
		/// <param name="message"> The message content of the toast.</param>
		public void ShowStandardToast (string title, string message = null, int duration = 5)
		{
			if (title == null)
			{
				return;
			}

			// Duplicates are keyed by title only; the same title with a different message is still
			// suppressed.
			if (Archive.ContainsKey (title))
			{
				DateTime pastCreation = Archive [title];
				// Uses local time, so a clock change can shorten or lengthen the suppression
				// window.
				if (DateTime.Now - pastCreation < MessageTimeFilter)
				{
					return;
				}
				else
				{
					Archive.Remove (title);
				}
			}

			// After the removal above this always holds; the entry is refreshed with the current
			// time.
			if (!Archive.ContainsKey (title))
			{
				Archive.Add (title, DateTime.Now);
			}

			// textual basic version follows
			App.Services.PlatformHelper.DisplayNativeToast (title, TimeSpan.FromSeconds (duration), message);
		}

		/// <summary>
		/// Show a toast of the given type with a title and a content
		/// </summary>
		/// <param name="type"> The toast type.</param>
		/// <param name="title"> The ttle of the toast</param>
		/// <param name="message"> The message content of the toast.</param>
		public void ShowToastWithType (GMToastType type, string title, string message = null)
		{
			if (title == null)
			{
				return;
			}

			// Shares one archive with ShowStandardToast, so a title shown as a standard toast also
			// suppresses a typed toast with that title, and the other way round.
			if (Archive.ContainsKey (title))
			{
				DateTime pastCreation = Archive [title];
				if (DateTime.Now - pastCreation < MessageTimeFilter)
				{
					return;
				}
				else
				{
					Archive.Remove (title);
				}
			}

			if (!Archive.ContainsKey (title))
			{
				Archive.Add (title, DateTime.Now);
			}

			// textual basic version follows
			App.Services.PlatformHelper.DisplayNativeToast (title, type, message);
		}

		/// <summary>
		/// Show an error toast with a title and a content
		/// </summary>
		/// <param name="title"> The ttle of the toast</param>
		/// <param name="message"> The message content of the toast.</param>
		public void ShowErrorToast (string title, string message = null, int duration = 5)
		{
			// Error toasts bypass the archive and the null-title check, so they are never
			// suppressed as duplicates.
			Device.BeginInvokeOnMainThread (() =>
				{
					App.Services.PlatformHelper.DisplayNativeToast (title, TimeSpan.FromSeconds (duration), message, null, true);
				});
		}

		/// <summary>
		/// Show a standard toast with a title and a content on the main thread
		/// </summary>
		/// <param name="title"> The ttle of the toast</param>
		/// <param name="message"> The message content of the toast.</param>
		public void ShowStandardToastOnMainThread (string title, string message = null, int duration = 5)
		{
			Device.BeginInvokeOnMainThread (() =>
				{
					ShowStandardToast (title, message, duration);
				});
		}
	}
}

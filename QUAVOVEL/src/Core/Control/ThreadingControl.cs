using System;
using Xamarin.Forms;

namespace QUAVOVEL.Core.Control
{
	public static class ThreadingControl
	{
		/// <summary>
		/// Runs the action on the main (UI) thread: at once when already there, otherwise queued to it.
		/// </summary>
		public static void CallInForeground(Action action)
		{
			if (Device.IsInvokeRequired)
				Device.BeginInvokeOnMainThread(action);
			else
				action();
		}
	}
}

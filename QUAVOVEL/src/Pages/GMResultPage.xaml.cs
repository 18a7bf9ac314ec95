/*
 * A page base that raises at most one of its Cancel or Done events. Once either fires, the shared
 * IsDismissed flag makes every later call return early.
 */
using System;

using Xamarin.Forms;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
	public class GMResultPage : GMBasePage
	{
		protected bool IsDismissed;

		public event EventHandler Cancel;

		public event EventHandler Done;

		/// <summary>
		/// With no Cancel subscriber the call does nothing and leaves IsDismissed unset, so a later
		/// call can still fire either event.
		/// </summary>
		public void OnCancel(object sender, EventArgs args)
		{
			if (Cancel != null)
			{
				if (IsDismissed)
				{
					return;
				}
				IsDismissed = true;
				Cancel(sender, args);
			}
		}

		public void OnDone(object sender, EventArgs args)
		{
			if (Done != null)
			{
				if (IsDismissed)
				{
					return;
				}
				IsDismissed = true;
				Done(sender, args);
			}
		}
	}
}

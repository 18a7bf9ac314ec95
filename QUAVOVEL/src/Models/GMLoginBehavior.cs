/*
 * Combinable login flags; SignInOnLoad jumps to 256, leaving 32 to 128 unused.
 */
using System;

namespace QUAVOVEL.Models
{
	[Flags]
	public enum GMLoginBehavior
	{
		None = 0,
		IsNewUser = 1,
		IsFacebookUser = 2,
		IsAutoLogin = 4,
		RefreshFacebookToken = 8,
		IsOldLogin = 16,
		SignInOnLoad = 256
	}
}

/*
 * Combinable flags; for example, Entered | Validated is 3, and None is zero.
 */
using System;

namespace QUAVOVEL.Models
{
	[Flags]
	public enum GMPaymentInfoStatus
	{
		None = 0,
		Entered = 1,
		Validated = 2,
		Error = 4
	}
}

/*
 * Combinable order requirements; for example, Wheelchair | ChildSeatSmall is 5.
 */
using System;

namespace QUAVOVEL.Models
{
	[Flags]
	public enum GMOrderProperties
	{
		None = 0,
		Wheelchair = 1,
		StationWagon = 2,
		ChildSeatSmall = 4,
		ChildSeatRegular = 8,
		ChildSeatLarge = 16
	}
}

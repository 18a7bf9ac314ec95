/*
 * Search tabs; None, listed first, is zero and so is the default value.
 */
using QUAVOVEL.Location;
using QUAVOVEL.Models;

namespace QUAVOVEL.ViewModels
{
	public enum GMSearchTab
	{
		None,
		POI,
		Recent
	}

}

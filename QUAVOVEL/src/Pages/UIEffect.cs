namespace QUAVOVEL.Pages
{
	/// <summary>
	/// The effect of a UIAction; 0 is no effect.
	/// </summary>
	public enum UIEffect
	{
		None = 0,
		ScrollToPickUp = 1,
		ScrollToDestination = 2,
		ScrollToDestinationSearch = 3,
		ScrollToOffers = 4,
	}
}

/*
 * Data for one taxi company in a trip offer. Its auto-properties raise no PropertyChanged, so
 * bound views see changes only after NotifyChangesManual from GMBaseModel is called.
 */
namespace QUAVOVEL.Models
{
	/// <summary>
	/// A taxi company as offered for a trip, with what it lets the user choose.
	/// </summary>
	public class GMCompany : GMBaseModel
	{
		public string ID { get; set; }
		public string Name { get; set; }
		public string PhoneNumber { get; set; }
		public string LogoURL { get; set; }
		public string Description { get; set; }
		public float Rating { get; set; }
		public bool IsFavorite { get; set; }
		public bool IsFlexx { get; set; }
		public bool SupportsInAppPayment { get; set; }
		public bool SupportsMaxiTaxi { get; set; }
		/// <summary>
		/// GMTripOption.CanOrderDirectly reads this flag together with the offer's cost estimate.
		/// </summary>
		public bool DirectOrdersEnabled { get; set; }
		public bool ArePricesFixed { get; set; }
		public string WaitingTime { get; set; }
		public GMOrderProperties SupportedOptions { get; set; }
		public bool CanChooseNumberOfPassengers { get; set; }
		public bool CanAddAdditionalProperties { get; set; }
		public bool CanAddCampaignCode { get; set; }
		public bool CanAddMessageToCar { get; set; }
	}
}

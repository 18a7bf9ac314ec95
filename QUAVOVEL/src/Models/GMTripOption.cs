namespace QUAVOVEL.Models
{
	/// <summary>
	/// One offer for a trip: a company and its price estimate.
	/// </summary>
	public class GMTripOption
	{
		public GMCompany Company { get; set; }
		public GMTripCost Cost { get; set; }
		public string CompanyMessage { get; set; }
		public GMOrderProperties OrderProperties { get; set; }

		/// <summary>
		/// The company takes orders through the app, and the offer's estimate (if any) allows it.
		/// </summary>
		public bool CanOrderDirectly
		{
			get { return Company != null && Company.DirectOrdersEnabled && (Cost == null || Cost.IsDirectOrder); }
		}

		public bool IsDiscounted
		{
			get { return Cost != null && (Cost.DiscountPercentage > 0 || Cost.PriceBeforeDiscount > Cost.Price); }
		}

		/// <summary>
		/// Without a message for this trip the company's description is shown instead.
		/// </summary>
		public bool ShouldDisplayCompanyDescription
		{
			get { return string.IsNullOrEmpty(CompanyMessage) && !string.IsNullOrEmpty(Company?.Description); }
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Nearby data.
	/// </summary>
	public class GMNearbyData : GMBaseModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMNearbyData"/> class.
		/// </summary>
		public GMNearbyData ()
		{
			// Every list starts empty, so readers need no null checks unless a subclass replaces
			// them.
			NearbyCars = new List<GMCar>();
			TrackingData = new List<GMCar>();
			UserActions = new List<GMUserAction>();
			FlexxRoutes = new List<GMFlexxRoute>();
		}

		/// <summary>
		/// Gets the nearby car.
		/// </summary>
		/// <value>The nearby cars.</value>
		public List<GMCar> NearbyCars { get; private set; }

		/// <summary>
		/// Gets the tracking data.
		/// </summary>
		/// <value>The tracking data.</value>
		public List<GMCar> TrackingData { get; private set; }

		/// <summary>
		/// Gets the user actions.
		/// </summary>
		/// <value>The user actions.</value>
		public List<GMUserAction> UserActions { get; private set; }

		/// <summary>
		/// Gets the Flexx routes.
		/// </summary>
		/// <value>The Flexx routes.</value>
		public List<GMFlexxRoute> FlexxRoutes { get; private set; }

		/// <summary>
		/// Gets the car being tracked (if present).
		/// </summary>
		/// <value>The tracked car.</value>
		public GMCar TrackedCar
		{
			get
			{
				// Only the first tracking entry counts as the tracked car; null when none is
				// present.
				return TrackingData.FirstOrDefault();
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// User profile
	/// </summary>
	public class GMUserProfile : GMBaseModel
	{
		/// <summary>
		/// Level of the user
		/// </summary>
		public int Level {
			get;
			set;
		}

		/// <summary>
		/// Amount of trips user has taken.
		/// </summary>
		public int TotalTrips {
			get;
			set;
		}

		/// <summary>
		/// Planned trips last amount shown
		/// </summary>
		public int UpcomingTrips {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the total receipts.
		/// </summary>
		/// <value>The total receipts.</value>
		public int TotalReceipts {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the number of invited friends.
		/// </summary>
		/// <value>The invited friends.</value>
		public int InvitedFriends {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the number of invited friends that accepted.
		/// </summary>
		/// <value>The invited friends that accepted.</value>
		public int InvitedFriendsAccepted {
			get;
			set;
		}

		public string ID {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		public string Email {
			get;
			set;
		}

		public string Phone {
			get;
			set;
		}

		public string PictureURL {
			get;
			set;
		}

		public GMPaymentInfoStatus PaymentInfoStatus
		{ get; set; }

		/// <summary>
		/// Gets or sets the points users gets for various actions and campaign
		/// </summary>
		/// <value>The points of the user.</value>
		public Dictionary<string, float> Points
		{ get; set; }

		/// <summary>
		/// Gets the total user points
		/// </summary>
		/// <value>The total points.</value>
		public float TotalPoints
		{ 
			get
			{
				if (Points != null) {
					// Sums every points entry; with no entries, or with Points set to null, the
					// total is 0.
					return Points.Select (kvp => kvp.Value).Sum();
				}

				return 0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMUserProfile"/> class.
		/// </summary>
		public GMUserProfile ()
		{
			Points = new Dictionary<string, float> ();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QUAVOVEL.Location;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// A taxi order: where from and to, when, for how many, with which extras and which offer.
	/// Changing anything that affects the price makes the order dirty, so offers are fetched again.
	/// </summary>
	public class GMOrder : GMBaseModel
	{
		#region Fields

		string id, referenceID, messageToCar, campaignCode;
		DateTime date;
		GMAddress pickUpPoint, destination;
		ushort passengers;
		GMOrderProperties properties;
		GMTripOption tripOption;
		GMOrderStatus status = GMOrderStatus.Unknown;
		bool isDirty, canCancel, isFinished, hasReceipt;

		#endregion

		#region Properties

		public string ID { get { return id; } set { Set(ref id, value); } }

		/// <summary>
		/// The booking reference given by the taxi company.
		/// </summary>
		public string ReferenceID
		{
			get { return referenceID; }
			set { if (Set(ref referenceID, value)) NotifyPropertyChanged(nameof(ReferenceIdentifier)); }
		}

		public string ReferenceIdentifier { get { return ReferenceID; } }

		/// <summary>
		/// Pick-up time; DateTime.MinValue means as soon as possible.
		/// </summary>
		public DateTime Date { get { return date; } set { Set(ref date, value, true); } }

		public GMAddress PickUpPoint { get { return pickUpPoint; } set { Set(ref pickUpPoint, value, true); } }
		public GMAddress Destination { get { return destination; } set { Set(ref destination, value, true); } }
		public ushort Passengers { get { return passengers; } set { Set(ref passengers, value, true); } }
		public GMOrderProperties Properties { get { return properties; } set { Set(ref properties, value, true); } }
		public string CampaignCode { get { return campaignCode; } set { Set(ref campaignCode, value, true); } }
		public string MessageToCar { get { return messageToCar; } set { Set(ref messageToCar, value); } }
		public GMTripOption TripOption { get { return tripOption; } set { Set(ref tripOption, value); } }
		public GMOrderStatus Status { get { return status; } set { Set(ref status, value); } }
		public bool CanCancel { get { return canCancel; } set { Set(ref canCancel, value); } }
		public bool IsFinished { get { return isFinished; } set { Set(ref isFinished, value); } }
		public bool HasReceipt { get { return hasReceipt; } set { Set(ref hasReceipt, value); } }

		/// <summary>
		/// The offers shown no longer match the order.
		/// </summary>
		public bool IsDirty { get { return isDirty; } set { Set(ref isDirty, value); } }

		public GMPosition[] RouteData { get; set; }

		public OrderGroup GroupingIndex
		{
			get
			{
				switch (Status)
				{
					case GMOrderStatus.PrePayOrder:
					case GMOrderStatus.CustomerIdentificationNeeded:
						return OrderGroup.PendingApproval;
					case GMOrderStatus.Unassigned:
					case GMOrderStatus.Assigned:
					case GMOrderStatus.OnItsWay:
					case GMOrderStatus.Arrived:
					case GMOrderStatus.PassengerOnBoard:
					case GMOrderStatus.AtDestination:
					case GMOrderStatus.Cancel_Pending:
						return IsFinished ? OrderGroup.Finished : OrderGroup.Upcoming;
					case GMOrderStatus.Finished:
					case GMOrderStatus.Finished_NoPayment:
						return OrderGroup.Finished;
					case GMOrderStatus.Canceled:
					case GMOrderStatus.BookingServiceFailed:
					case GMOrderStatus.DeletedByAdminOrBooking:
						return OrderGroup.Canceled;
					case GMOrderStatus.NoShow:
						return OrderGroup.NoShow;
					default:
						return IsFinished ? OrderGroup.Finished : OrderGroup.Other;
				}
			}
		}

		/// <summary>
		/// Orders that are over can be removed from the history; the others can only be canceled.
		/// </summary>
		public bool CanRemove
		{
			get
			{
				var group = GroupingIndex;
				return group == OrderGroup.Finished || group == OrderGroup.Canceled || group == OrderGroup.NoShow;
			}
		}

		public string OrderDescription
		{
			get { return string.Format("{0} -> {1}", PickUpPoint, Destination); }
		}

		#endregion

		#region Methods

		bool Set<T>(ref T field, T value, bool makesDirty = false, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;
			NotifyPropertyChanged(propertyName);
			if (makesDirty)
				IsDirty = true;
			return true;
		}

		/// <summary>
		/// Clears the extras (date, passengers, properties, message, campaign code); with
		/// additionalPropertiesOnly false also the addresses, the offer and the order's identity.
		/// </summary>
		public void Clear(bool additionalPropertiesOnly)
		{
			Date = DateTime.MinValue;
			Passengers = 1;
			Properties = GMOrderProperties.None;
			MessageToCar = null;
			CampaignCode = null;

			if (additionalPropertiesOnly)
				return;

			ID = null;
			ReferenceID = null;
			PickUpPoint = null;
			Destination = null;
			TripOption = null;
			RouteData = null;
			Status = GMOrderStatus.Unknown;
		}

		public GMOrder Copy()
		{
			var copy = new GMOrder();
			copy.OverwriteWith(this);
			return copy;
		}

		/// <summary>
		/// Takes every value of the other order, the dirty flag last.
		/// </summary>
		public void OverwriteWith(GMOrder other)
		{
			ID = other.ID;
			ReferenceID = other.ReferenceID;
			Date = other.Date;
			PickUpPoint = other.PickUpPoint;
			Destination = other.Destination;
			Passengers = other.Passengers;
			Properties = other.Properties;
			CampaignCode = other.CampaignCode;
			MessageToCar = other.MessageToCar;
			TripOption = other.TripOption;
			Status = other.Status;
			CanCancel = other.CanCancel;
			IsFinished = other.IsFinished;
			HasReceipt = other.HasReceipt;
			RouteData = other.RouteData;
			IsDirty = other.IsDirty;
		}

		public override string GetDiagnosticData()
		{
			return base.GetDiagnosticData() + string.Format("order {0} ({1}), status {2}, date {3}, {4}\n", ID, ReferenceID, Status, Date, OrderDescription);
		}

		#endregion
	}
}

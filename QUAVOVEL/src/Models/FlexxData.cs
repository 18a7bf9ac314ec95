using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVOVEL.Models
{
	public class FlexxDeparture
	{
		public const ushort MaximumCapacity = 16;

		public FlexxStop DepartureStop { get; set; }
		public DateTime DepartureDate { get; set; }
		public DateTime OrderDeadline { get; set; }
		public List<FlexxStop> Destinations { get; private set; }
		public ushort AvailableSeats { get; set; }
		public ushort MaximumSeats { get; set; }

		public FlexxDeparture()
		{
			Destinations = new List<FlexxStop>();
		}
	}

	public class FlexxStop : IComparable<FlexxStop>, IEquatable<FlexxStop>
	{
		public Location.GMAddress Address { get; set; }
		public int RouteIndex { get; set; }
		public bool IsDepartureStop { get; set; }
		public bool IsDestinationStop { get; set; }

		/// <summary>
		/// Ordering and equality use RouteIndex only. Two stops with the same index count as equal
		/// even when their addresses differ.
		/// </summary>
		public int CompareTo(FlexxStop other)
		{
			// Closest stops will go at top when ordering list ascending order
			return RouteIndex.CompareTo(other.RouteIndex);
		}

		/// <summary>
		/// Used by List.Contains and Distinct. GetHashCode uses RouteIndex, so Distinct groups
		/// stops by route index before it calls Equals.
		/// </summary>
		public bool Equals(FlexxStop other)
		{
			return RouteIndex.Equals(other.RouteIndex);
		}

		public override int GetHashCode()
		{
			return RouteIndex.GetHashCode();
		}
	}

	public class FlexxData
	{
		public DateTime ValidFrom { get; set; }
		public DateTime ValidTo { get; set; }
		public List<FlexxStop> AllStops { get; set; }
		public List<FlexxDeparture> AllDepartures { get; set; }

		public List<FlexxStop> AllFromStops { get; private set; }
		public List<FlexxStop> AllToStops { get; private set; }

		public FlexxData()
		{
			AllStops = new List<FlexxStop>();
			AllDepartures = new List<FlexxDeparture>();
		}

		/// <summary>
		/// Must run after AllStops is filled. Until then AllFromStops and AllToStops are null.
		/// </summary>
		public void BuildSupplementaryData()
		{
			// Record all stop lists
			this.AllFromStops = AllStops.Where(s => s.IsDepartureStop).OrderBy(s => s.RouteIndex).ToList();
			this.AllToStops = AllStops.Where(s => s.IsDestinationStop).OrderBy(s => s.RouteIndex).ToList();
		}

		public List<FlexxDeparture> GetValidDeparturesFromStop(FlexxStop departureStop, FlexxStop destinationStop = null)
		{
			// Takes the current time once, so every departure is checked against the same moment.
			// Only departures whose order deadline is still in the future are kept.
			DateTime expirationCheckDate = DateTime.Now;

			return AllDepartures.Where(d =>
				{
					// This departure must be from the requested departure stop
					if (d.DepartureStop == departureStop)
					{
						// The requested destination stop must be match 'null' or the destination stop must be in the departure's stop list
						if ((destinationStop == null || d.Destinations.Contains(destinationStop)))
						{
							// If all conditions are met record departure if not expired
							return d.OrderDeadline > expirationCheckDate;
						}
					}

					// If any of the above fails this particular departure will be dropped
					return false;
				}).OrderBy(d => d.DepartureDate).ToList();
		}

		/// <summary>
		/// Matches the departure stop by stop name and route index, not by reference. Address must
		/// be set on every departure stop.
		/// </summary>
		public List<FlexxStop> GetDestinationsFromStop(FlexxStop departureStop)
		{
			// Only include destinations from departures that has the following departure stop
			return AllDepartures.Where(d => d.DepartureStop.Address.RouteStopName == departureStop.Address.RouteStopName && d.DepartureStop.RouteIndex == departureStop.RouteIndex).
				// Select all destination stops from all departures of the same departure stop 
				SelectMany(d => d.Destinations).
				// Remove duplicates as may occur (Some stops might be destination stops in different routes)
				Distinct().
				// Order Ascending by distance from departure stop clients is standing now
				OrderBy(d => d.RouteIndex).
				ToList();
		}
	}
}

/*
 * Equality comparers that hand equality and hashing to the compared objects themselves, for use
 * with LINQ calls such as Distinct.
 */
using System.Collections.Generic;

namespace QUAVOVEL.Models
{
	internal class GMRouteStopComparer : IEqualityComparer<GMRouteStop>
	{
		public bool Equals(GMRouteStop x, GMRouteStop y)
		{
			return x.Equals(y);
		}

		public int GetHashCode(GMRouteStop obj)
		{
			return obj.GetHashCode();
		}
	}

	internal class GMFlexxRouteEqualityComparer : IEqualityComparer<GMFlexxRoute>
	{
		public bool Equals(GMFlexxRoute x, GMFlexxRoute y)
		{
			return x.Equals(y);
		}

		public int GetHashCode(GMFlexxRoute obj)
		{
			// Every route gets the same fixed hash. Hash-based lookups therefore compare each pair
			// through GMFlexxRoute.Equals.
			return 164136061;
		}
	}
}

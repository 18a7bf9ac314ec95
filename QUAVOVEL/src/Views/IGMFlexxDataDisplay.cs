/*
 * Views that take flexx routes, the type UserDataService caches.
 */
using System.Collections.Generic;
using QUAVOVEL.Models;

namespace QUAVOVEL.Views
{
	public interface IGMFlexxDataDisplay
	{
		void SetFlexxData (IEnumerable<GMFlexxRoute> flexxData);

	}
}

/*
 * Event arguments carrying one boolean, set once at construction.
 */
using System;

namespace QUAVOVEL
{
	public class EventArgsWithBool : EventArgs
	{
		public bool Condition { get; private set; }

		public EventArgsWithBool(bool condition)
		{
			Condition = condition;
		}
	}
}

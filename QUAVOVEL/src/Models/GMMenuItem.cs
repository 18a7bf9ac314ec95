/*
 * A menu entry with label, icon, per-platform visibility flags and a disabled flag; its Selected
 * event keeps handlers in the public SelectedHandlers list.
 */
using System;
using System.Collections.Generic;
using QUAVOVEL.Location;
using Xamarin.Forms;

namespace QUAVOVEL.Models
{
	public class GMMenuItem
	{
		#region Constructors

		public GMMenuItem ()
		{
			SelectedHandlers = new List<EventHandler>();
			// Every platform flag starts true and Disabled false, so a new item counts as shown on
			// all platforms until a caller clears one.
			iOS = true;
			Android = true;
			WinPhone = true;
			Disabled = false;
		}

		#endregion Constructors

		#region Public properties

		public string Label { get; set; }

		public List<EventHandler> SelectedHandlers { get; private set; }

		public event EventHandler Selected
		{
			add { SelectedHandlers.Add(value); }
			remove { SelectedHandlers.Remove(value); }
		}

		public ImageSource Icon { get; set; }

		public bool iOS { get; set; }

		public bool Android { get; set; }

		public bool WinPhone { get; set; }

		public bool Disabled { get; set; }

		#endregion Public properties
	}
}

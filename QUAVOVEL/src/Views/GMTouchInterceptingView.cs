using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Transparent view laid over other views that takes their touches: a touch highlights the
	/// targets and a tap raises Tapped. The platform renderer listens for touches on the native
	/// view TouchHandlerParentLevel parents up and calls OnTouchesBegan and OnTouchesEnded.
	/// </summary>
	public class GMTouchInterceptingView : View, IHighlightable
	{
		readonly List<View> targets = new List<View>();

		public int TouchHandlerParentLevel { get; set; }

		/// <summary>
		/// Highlights this view itself; used when it has no targets.
		/// </summary>
		public Action Highlight { get; set; }
		public Action Dehighlight { get; set; }

		public event EventHandler Tapped;

		public void AddTarget(View target)
		{
			if (target != null && !targets.Contains(target))
				targets.Add(target);
		}

		public void OnTouchesBegan()
		{
			SetHighlighted(true);
		}

		public void OnTouchesEnded(bool tapped)
		{
			SetHighlighted(false);
			if (tapped)
				Tapped?.Invoke(this, EventArgs.Empty);
		}

		void SetHighlighted(bool highlighted)
		{
			if (targets.Count == 0)
			{
				(highlighted ? Highlight : Dehighlight)?.Invoke();
				return;
			}
			foreach (var target in targets)
			{
				var highlightable = target as IHighlightable;
				if (highlightable != null)
					(highlighted ? highlightable.Highlight : highlightable.Dehighlight)?.Invoke();
			}
		}
	}
}

/*
 * Puts its own `SeekBar` listener on a stock slider, so a user drag reaches `GMSlider` as from/to
 * value pairs, plus a value-set event when the touch ends. The listener turns progress into
 * fractions of `Max`, and the renderer maps those fractions into the element's
 * `Minimum`..`Maximum` range.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using QUAVOVEL.Views;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMSlider), typeof(QUAVOVEL.Droid.Renderers.GMSliderRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
	internal class GMSliderChangeListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
	{
		public Action<double, double> ValueChangedHandler {
			get;
			set;
		}

		public Action ValueSetHandler {
			get;
			set;
		}

		/// <summary>
		/// Updated on every change, including changes made by code, so the next user change reports
		/// its true starting point.
		/// </summary>
		int lastProgress;

		public void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser)
		{
            GMLog.Log("progress changed from: {0} to {1}, from user: {2}, max: {3}", seekBar.Progress, progress, fromUser, seekBar.Max);
            var previousProgress = lastProgress;
            lastProgress = progress;
            // Changes made by code only update `lastProgress` and raise nothing.
            if (!fromUser)
                return;

			// For example, with `Max` 100, progress moving from 30 to 45 gives 0.3 to 0.45.
			var from = (double)previousProgress / (double)seekBar.Max;
			var to = (double)progress / (double)seekBar.Max;

			if (ValueChangedHandler != null) {
				ValueChangedHandler (from, to);
			}
		}

		public void OnStartTrackingTouch (SeekBar seekBar)
		{
			lastProgress = seekBar.Progress;
		}

		public void OnStopTrackingTouch (SeekBar seekBar)
		{
			if (ValueSetHandler != null) {
				ValueSetHandler ();
			}
		}
	}

	public class GMSliderRenderer: SliderRenderer
	{
		protected override void OnElementChanged (ElementChangedEventArgs<Slider> e)
		{
			base.OnElementChanged (e);

			if (Element == null) {
				return;
			}
			
			if (Control != null) {
				var listener = new GMSliderChangeListener ();
				listener.ValueSetHandler = RaiseValueSet;
				listener.ValueChangedHandler = RaiseValueChange;
				// Only one change listener is kept on the `SeekBar`, so this replaces any listener
				// set before it.
				Control.SetOnSeekBarChangeListener (listener);
			}
		}
		
		void RaiseValueChange (double from, double to)
		{
			if (Element == null) {
				return;
			}
			
			// For example, with `Minimum` 10 and `Maximum` 50, fractions 0.3 and 0.45 become 22
			// and 28.
			var range = Element.Maximum - Element.Minimum;
			((GMSlider)Element).RaiseValueChangedManual (Element.Minimum + from * range, Element.Minimum + to * range);
		}

		void RaiseValueSet ()
		{
			if (Element == null)
				return;
			
			((GMSlider)Element).RaiseValueSet ();
		}
	}
}

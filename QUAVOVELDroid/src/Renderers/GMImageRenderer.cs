/*
 * Draws a `GMImage` with the stock image renderer and gives it press feedback. The element's
 * `Highlight` and `Dehighlight` delegates point at methods that change the native view's alpha.
 * For interactive images, the native view's touches are handled here as well. A press dims the
 * image to the cached "ElementHighlightAlpha" resource value. A release or cancel restores full
 * opacity, and a release that passes the hit test raises the element's `Tapped`.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Util;
using QUAVOVEL.Views;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.UI;
using QUAVOVEL.Maps;
using QUAVOVEL.Utils;
using QUAVOVEL.Location;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMImage), typeof(QUAVOVEL.Droid.Renderers.GMImageRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
	public class GMImageRenderer: ImageRenderer
	{
		GMImage formsElement;
		ImageView nativeElement;

        GMResourceValue<double> HighlightAlpha = new GMResourceValue<double>("ElementHighlightAlpha");

        /// <summary>
        /// Keeps the touch lambda from being added twice to the same native view by this renderer
        /// instance.
        /// </summary>
        bool isTouchHandlerAssigned = false;

		protected override void OnElementChanged (ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged (e);

            if (e.OldElement == null)
            {
				formsElement = e.NewElement as GMImage;
				nativeElement = Control;

                formsElement.Highlight = Highlight;
                formsElement.Dehighlight = Dehighlight;

                // The alpha is cached here, before any `Highlight` call can read `Value`.
                HighlightAlpha.Cache();

                if (formsElement.IsInteractive)
                {
                    nativeElement.Enabled = true;
                    if (!isTouchHandlerAssigned)
                    {
                        nativeElement.Touch += (object sender, Android.Views.View.TouchEventArgs args) =>
                            HandleTouch(args.Event);
                        isTouchHandlerAssigned = true;
                    }
                }
			}
		}

		void Highlight ()
		{
			nativeElement.Alpha = (float)HighlightAlpha.Value;
		}

		void Dehighlight ()
		{
			nativeElement.Alpha = 1.0f;
		}

		/// <summary>
		/// Move events are ignored, so the image stays dimmed until Up or Cancel arrives.
		/// </summary>
		void HandleTouch (MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down) {
				Highlight ();
			} else if (e.Action == MotionEventActions.Up) {
				Dehighlight ();
				// A release is a tap only if the hit test passes using the element's
				// `HitDetectionTolerance`; the image is restored first either way.
				if (GMPlatformHelperDroid.HitTest (e, nativeElement, formsElement.HitDetectionTolerance)) {
					formsElement.RaiseTapped ();
				}
			} else if (e.Action == MotionEventActions.Cancel) {
				Dehighlight ();
			}
		}
	}
}

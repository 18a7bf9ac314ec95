/*
 * Draws a `GMListView` with the stock list renderer and reports each touch-down to the element.
 * When the element has an `OnTouchDown` callback, the touch's raw screen coordinates are passed
 * through `IndexOfItemAtPoint` and the resulting index goes to the callback.
 */
using System;
using Android;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Util;
using QUAVOVEL.Maps;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Utils;
using QUAVOVEL.Views;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMListView), typeof(QUAVOVEL.Droid.Renderers.GMListViewRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    public class GMListViewRenderer: ListViewRenderer
    {
        GMListView formsElement;
        Android.Widget.ListView nativeElement;

		protected override void OnElementChanged (ElementChangedEventArgs<Xamarin.Forms.ListView> e)
		{
			base.OnElementChanged (e);

			if (e.OldElement == null) {
				formsElement = e.NewElement as GMListView;
				nativeElement = Control;
			}
		}

        /// <summary>
        /// The callback only observes the touch; interception is still decided by the base result,
        /// so scrolling and item taps work as before.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down) {
                if (formsElement.OnTouchDown != null) {
                    var index = IndexOfItemAtPoint(ev.RawX, ev.RawY);
                    formsElement.OnTouchDown(index);
                }
            }

            return base.OnInterceptTouchEvent(ev);
        }

        int IndexOfItemAtPoint(float x, float y)
        {
            return -1;
        }
    }
}

/*
 * Draws a `GMInactiveImage` as a disabled `ImageView`, moves it vertically once after layout, and
 * copies `Opacity` changes onto the native alpha. The first layout pass that changes bounds and
 * has usable size applies the move. Centered images with an automatic offset are raised by half
 * their height. Other images are raised by `YOffset.Value`. Both cases then add `YOffsetFix`.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Util;
using QUAVOVEL.Views;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.UI;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMInactiveImage), typeof(QUAVOVEL.Droid.Renderers.GMInactiveImageRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    public class GMInactiveImageRenderer: ImageRenderer
    {
        GMInactiveImage formsElement;
        ImageView nativeElement;
        ViewGroup nativeParent;
        /// <summary>
        /// `SetY` is applied on top of the current Y, so the move must happen only once or repeated
        /// layouts would stack it. The flag is reset only when a new element attaches.
        /// </summary>
        bool appliedOffset = false;

        protected override void OnElementChanged (ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged (e);

            if (e.OldElement == null)
            {
                appliedOffset = false;

				formsElement = e.NewElement as GMInactiveImage;
                nativeElement = Control;

                nativeElement.Enabled = false;

                nativeParent = nativeElement.Parent as ViewGroup;
			}
		}

        protected override void OnLayout (bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // The offset waits for a layout pass that changed bounds and has a width above 0 and a
            // height above 16.
            if (changed && !appliedOffset && nativeElement.Width > 0 && nativeElement.Height > 16) {

                var offset = formsElement.YOffset;

                if (offset.IsAuto && formsElement.VerticalOptions.Alignment == LayoutAlignment.Center) {
                    // For example, Y 100, height 40 and fix 2 give 100 − 20 + 2 = 82.
                    nativeElement.SetY(nativeElement.GetY() - nativeElement.Height / 2f + (float)formsElement.YOffsetFix);
                } else {
                    // For example, Y 100, `YOffset` 10 and fix 2 give 100 − 10 + 2 = 92.
                    nativeElement.SetY(nativeElement.GetY() - (float)formsElement.YOffset.Value + (float)formsElement.YOffsetFix);
                }

                appliedOffset = true;
            }
        }

        protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Image.OpacityProperty.PropertyName) {
                // `Opacity` is copied straight into the native `Alpha` as a float.
                nativeElement.Alpha = (float)formsElement.Opacity;
            }
        }
	}
}

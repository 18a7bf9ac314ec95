/*
 * Draws a `GMLabel` as an Android `TextView` and adds press highlighting, shrink-to-fit text and
 * fonts loaded from asset files. On first attach, the renderer records the default text color and
 * the starting font size, and routes the element's highlight delegates to color changes. For
 * interactive labels it also handles touches. A press lowers the color's alpha, and a release
 * restores the color and raises `Tapped` when the hit test passes. When `Text` changes and a
 * minimum font is set, the text size is stepped down from the starting size until the text fits
 * the parent view.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Util;
using Android.Text;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Content;

using QUAVOVEL.UI;
using QUAVOVEL.Views;
using QUAVOVEL.Droid.Dependencies;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMLabel), typeof(QUAVOVEL.Droid.Renderers.GMLabelRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    public class GMLabelRenderer: LabelRenderer, ISupportsCustomFont
    {
        GMLabel formsElement;
        TextView nativeElement;

        GMResourceValue<double> HighlightAlpha = new GMResourceValue<double>("ElementHighlightAlpha");

        bool isTouchHandlerAssigned = false;

		protected override void OnElementChanged (ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged (e);

			// avoid nullref errors
			if (Element == null)
				return;

			if (e.OldElement == null)
			{
				formsElement = Element as GMLabel;
				nativeElement = Control;

				// An explicitly set forms color wins; otherwise the native view's current color
				// becomes the color restored after highlighting.
				DefaultColor = formsElement.TextColor != default(Xamarin.Forms.Color) ?
					formsElement.TextColor.ToAndroid() : GetCurrentColor();

                formsElement.Highlight = Highlight;
                formsElement.Dehighlight = Dehighlight;

                // The positive `FontSize` is preferred; otherwise `Font.FontSize` is used. This
                // value is the largest size the shrink-to-fit search will try.
                initialFontSize = formsElement.FontSize > 0 ? (float)formsElement.FontSize : (float)formsElement.Font.FontSize;

                HighlightAlpha.Cache();

                if (formsElement.IsInteractive && !isTouchHandlerAssigned)
                {
                    nativeElement.Enabled = true;
                    nativeElement.Touch += (object sender, Android.Views.View.TouchEventArgs args) =>
                        HandleTouch(args.Event);
                    isTouchHandlerAssigned = true;
				}
			}

            // Runs on every element change, not only the first, so the font follows the current
            // element.
            SetCustomFont (Element.FontFamily, Element.FontAttributes);
		}

        Android.Graphics.Color DefaultColor;
        float initialFontSize;
		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);
			
            if (e.PropertyName == Label.TextColorProperty.PropertyName)
			{
				// Read back after the base handler has run, so the color restored after a
				// highlight matches the new text color.
				DefaultColor = GetCurrentColor();
				return;
            }
            else if (e.PropertyName == Label.TextProperty.PropertyName)
            {

                // Fitting runs when either minimum is set; `MinimumFontSize` takes priority over
                // `MinimumFont` when it is not NaN.
                if (formsElement.MinimumFont != default(Font) || !double.IsNaN(formsElement.MinimumFontSize)) {

                    double minimumSize = double.IsNaN(formsElement.MinimumFontSize) ?
                        formsElement.MinimumFont.FontSize : formsElement.MinimumFontSize;

                    var text = formsElement.Text;

                    // The text is fitted to the parent view's width and height, not to the label's
                    // own bounds.
                    var layout = nativeElement.Parent as ViewGroup;
                    nativeElement.SetTextSize(ComplexUnitType.Dip,
                        FontSizeThatFits(new Xamarin.Forms.Size(layout.Width, layout.Height), nativeElement.Typeface, text, (float)minimumSize, initialFontSize));

                    nativeElement.Invalidate();
                    return;
                }
            }
			else if ((e.PropertyName == Label.FontFamilyProperty.PropertyName)
                || (e.PropertyName == Label.FontAttributesProperty.PropertyName))
			{
				SetCustomFont (Element.FontFamily, Element.FontAttributes);
			}
		}

        /// <summary>
        /// Converts dp to pixels with the current display metrics; for example, 14 dp at density 2
        /// gives 28 px.
        /// </summary>
        float GetPixelsFromFontSize(float value)
        {
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, value, GMPlatformHelperDroid.CurrentMetrics);
        }

        /// <summary>
        /// Tries sizes from `maxFontSize` downward in steps of 3 and stops at the first size whose
        /// one-line text fits. With max 20 and min 10 it tries 20, 17, 14, 11 and 8, and returns 8
        /// when none of them fit.
        /// </summary>
        float FontSizeThatFits(Xamarin.Forms.Size size, Typeface typeface, string text, float minFontSize, float maxFontSize)
        {
            var paint = new Paint();
            paint.SetTypeface(typeface);

            const float step = 3.0f;
            float testSize = maxFontSize + step;

            float height = 0;
            float width = 0;
            do
            {
                testSize -= step;
                paint.TextSize = GetPixelsFromFontSize(testSize);
                width = paint.MeasureText(text);
                // The line height is taken to be the text size in pixels; line spacing and
                // wrapping are not measured.
                height = paint.TextSize;
                if ((height <= size.Height) && (width <= size.Width))
                {
                    break;
                }
            }
            while (testSize > minFontSize);

            return testSize;
        }

        /// <summary>
        /// White's packed ARGB is −1 as a signed int, so the amount subtracted is zero and the
        /// native color int is wrapped unchanged.
        /// </summary>
        Android.Graphics.Color GetCurrentColor ()
		{
            var value = nativeElement.CurrentTextColor;

            var transparentWhite = Android.Graphics.Color.White.ToArgb();

            return new Android.Graphics.Color(value - (transparentWhite + 1));
		}

        /// <summary>
        /// Only the alpha changes: an alpha of 255 with `HighlightAlpha` 0.5 gives
        /// `Math.Round(127.5)`, which is 128.
        /// </summary>
        void Highlight()
        {
            var value = new Android.Graphics.Color(
                DefaultColor.R,
                DefaultColor.G,
                DefaultColor.B,
                (byte)Math.Round(DefaultColor.A * HighlightAlpha.Value));

            nativeElement.SetTextColor(value);
		}

		void Dehighlight ()
		{
			nativeElement.SetTextColor (DefaultColor);
		}

		/// <summary>
		/// Works like the image renderer: Down highlights, Up and Cancel restore `DefaultColor`,
		/// and only an Up that passes the hit test raises `Tapped`.
		/// </summary>
		void HandleTouch (MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down) {
				Highlight ();
			} else if (e.Action == MotionEventActions.Up) {
				Dehighlight ();
				if (GMPlatformHelperDroid.HitTest (e, nativeElement, formsElement.HitDetectionTolerance)) {
					formsElement.RaiseTapped ();
				}
			} else if (e.Action == MotionEventActions.Cancel) {
				Dehighlight ();
			}
		}

        /// <summary>
        /// With no file name the method returns without changing the typeface, so the style-based
        /// typeface is applied only when loading the asset throws. In that case the error is logged
        /// and the style fallback is used instead.
        /// </summary>
        public void SetCustomFont(string fileName, FontAttributes fallbackAttributes)
        {
            if (Control == null)
            {
                return;
            }

            var attr = TypefaceStyle.Normal;
            var isBold = fallbackAttributes.HasFlag(FontAttributes.Bold);
            var isItalic = fallbackAttributes.HasFlag(FontAttributes.Italic);

            if (isBold && isItalic)
            {
                attr = TypefaceStyle.BoldItalic;
            }
            else if (isBold)
            {
                attr = TypefaceStyle.Bold;
            }
            else if (isItalic)
            {
                attr = TypefaceStyle.Italic;
            }

            Typeface typeface = Typeface.DefaultFromStyle(attr);

            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    typeface = Typeface.CreateFromAsset(Forms.Context.Assets, fileName);
                }
                catch (Exception ex)
                {
                    Utils.ErrorHelper.LogError(String.Format("Unable to set custom font {0}", fileName), "{0}: {1}", fileName, ex);
                }
            }
            else
            {
                return;
            }

            Control.Typeface = typeface;
        }
    }
}

/*
 * Android renderer for a tappable link label. On first attachment it enables the native text view,
 * subscribes one touch handler and underlines the text when ShowUnderline is set. A touch down
 * hides the underline as pressed feedback, and a release or cancel restores it. A release inside
 * the hit area opens LinkUrl. SetCustomFont runs on each element change and on font property
 * changes, loading the named font file from the app assets.
 */
using System;
using System.ComponentModel;

using Android;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.UI;
using QUAVOVEL.Views;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMLinkLabel), typeof(QUAVOVEL.Droid.Renderers.GMLinkLabelRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
	/// <summary>
	/// Label that opens LinkUrl when tapped, hiding its underline while pressed as touch feedback.
	/// </summary>
	public class GMLinkLabelRenderer: LabelRenderer, ISupportsCustomFont
	{
		/// <summary>
		/// Set on first attachment; HandleTouch reads ShowUnderline, HitDetectionTolerance and
		/// LinkUrl from it.
		/// </summary>
		GMLinkLabel formsElement;
		TextView nativeElement;

        /// <summary>
        /// Guards against a second Touch subscription, which would open the link twice for one tap.
        /// </summary>
        bool isTouchHandlerAssigned = false;

		protected override void OnElementChanged (ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged (e);

			// avoid nullref errors
			if (Element == null)
				return;

			// Setup runs only on first attachment, while the SetCustomFont call below runs on
			// every element change with a non-null element.
			if (e.OldElement == null) {
				formsElement = Element as GMLinkLabel;
				nativeElement = Control;

                // Link labels are always interactive, unlike GMLabel which depends on
                // IsInteractive.
                nativeElement.Enabled = true;
                if (!isTouchHandlerAssigned)
                {
                    nativeElement.Touch += (object sender, Android.Views.View.TouchEventArgs args) =>
                        HandleTouch(args.Event);
                    isTouchHandlerAssigned = true;
				}

                if (formsElement.ShowUnderline) {
                    AddUnderline();
				}
			}

            SetCustomFont (Element.FontFamily, Element.FontAttributes);
		}

		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);

			if ((e.PropertyName == Label.FontFamilyProperty.PropertyName)
                || (e.PropertyName == Label.FontAttributesProperty.PropertyName))
            {
				SetCustomFont (Element.FontFamily, Element.FontAttributes);
			}
		}

		/// <summary>
		/// Up and Cancel both restore the underline, so a gesture ending either way leaves it shown
		/// again; other actions such as Move change nothing.
		/// </summary>
		void HandleTouch (Android.Views.MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down) {
                if (formsElement.ShowUnderline) {
                    RemoveUnderline();
                }
			} else if (e.Action == MotionEventActions.Up) {
                if (formsElement.ShowUnderline) {
                    AddUnderline();
                }
                // The underline is restored before this test, so a release outside the bounds plus
                // tolerance still resets the feedback but opens nothing.
                if (GMPlatformHelperDroid.HitTest (e, nativeElement, formsElement.HitDetectionTolerance)) {
                    // LinkUrl is opened only when it is an absolute URI.
                    Uri uri;
                    if (Uri.TryCreate(formsElement.LinkUrl, UriKind.Absolute, out uri)) {
                        Device.OpenUri(uri);
                    }
				}
			} else if (e.Action == MotionEventActions.Cancel) {
                if (formsElement.ShowUnderline) {
                    AddUnderline();
                }
			}
		}

		void AddUnderline ()
		{
			// Paint flags are combined so other flags such as anti-aliasing stay set.
			nativeElement.PaintFlags = nativeElement.PaintFlags | PaintFlags.UnderlineText;

			// Requests a new layout of the renderer after the paint change.
			this.ForceLayout ();
		}
		
		/// <summary>
		/// The inverted mask clears only the underline bit and leaves the other paint flags as they
		/// were.
		/// </summary>
		void RemoveUnderline ()
		{
			nativeElement.PaintFlags = nativeElement.PaintFlags &~ PaintFlags.UnderlineText;
	
			this.ForceLayout ();
		}

        public void SetCustomFont(string fileName, FontAttributes fallbackAttributes)
        {
            if (Control == null)
            {
                return;
            }

            // Attributes map to one style: Bold with Italic gives BoldItalic, either alone gives
            // Bold or Italic, and neither gives Normal.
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

            // This style-based typeface is applied only when loading the named file throws.
            Typeface typeface = Typeface.DefaultFromStyle(attr);

            // Without a file name the method returns early, keeping whichever typeface the base
            // renderer set.
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    typeface = Typeface.CreateFromAsset(Forms.Context.Assets, fileName);
                }
                catch(Exception ex)
                {
                    // The error is logged rather than rethrown, so the fallback typeface is still
                    // applied below.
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

/*
 * Android renderer for GMStrikethroughLabel. It draws the label's text struck through and can load
 * the typeface from an asset file named by FontFamily. Both effects are applied when a native view
 * is first attached. Strike-through is applied again after font, text, colour, renderer or
 * visibility changes, and the font again after font changes.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using QUAVOVEL.Utils;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMStrikethroughLabel), typeof(QUAVOVEL.Droid.Renderers.GMStrikethroughLabelRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
  public class GMStrikethroughLabelRenderer : LabelRenderer, ISupportsCustomFont
  {
    public void SetCustomFont (string fileName, FontAttributes fallbackAttributes)
    {
      if (Control == null) {
        return;
      }
      // The FontAttributes flags pick a default typeface style (Bold plus Italic gives
      // BoldItalic). That default is kept if loading the asset fails.
      var fallbackTypeface = Android.Graphics.TypefaceStyle.Normal;
      bool isBold = fallbackAttributes.HasFlag (FontAttributes.Bold);
      bool isItalic = fallbackAttributes.HasFlag (FontAttributes.Italic);
      if (isBold && isItalic) {
        fallbackTypeface = Android.Graphics.TypefaceStyle.BoldItalic;
      }
      else if (isBold) {
        fallbackTypeface = Android.Graphics.TypefaceStyle.Bold;
      }
      else if (isItalic) {
        fallbackTypeface = Android.Graphics.TypefaceStyle.Italic;
      }
      
      var typeface = Android.Graphics.Typeface.DefaultFromStyle (fallbackTypeface);

      // With no file name, the method returns without touching the view, so the fallback style is
      // not applied. A failed asset load is logged, and the default typeface for the requested
      // style is set instead.
      if (!String.IsNullOrEmpty (fileName)) {
        try {
          typeface = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, fileName);
        }
        catch (Exception ex) {
          ErrorHelper.LogError (String.Format ("Unable to set custom font {0}", fileName), "{0}: {1}", fileName, ex);
        }
      }
      else {
        return;
      }

      Control.Typeface = typeface;
    }

    protected override void OnElementChanged (ElementChangedEventArgs<Label> e)
    {
      base.OnElementChanged (e);
      
      // Work is done only on first attachment of a new element with a native view.
      if (e.OldElement != null || Element == null || Control == null) {
        return;
      }
      
      SetStrikeThrough ();
      SetCustomFont (Element.FontFamily, Element.FontAttributes);
    }

    protected override void OnElementPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      base.OnElementPropertyChanged (sender, e);
        
      if (e.PropertyName == Label.FontFamilyProperty.PropertyName || e.PropertyName == Label.FontAttributesProperty.PropertyName) {
        SetCustomFont (Element.FontFamily, Element.FontAttributes);
        SetStrikeThrough ();
      }
      else if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.TextColorProperty.PropertyName || e.PropertyName == "Renderer" && Element != null && Element.IsVisible || e.PropertyName == VisualElement.IsVisibleProperty.PropertyName && Element.IsVisible) {
        SetStrikeThrough ();
      }
    }

    private void SetStrikeThrough ()
    {
      if (Control == null) {
        return;
      }

      var paintFlags = Control.PaintFlags;
      // OR-ing keeps the existing paint flags and adds only strike-through, so repeated calls
      // change nothing further.
      paintFlags |= Android.Graphics.PaintFlags.StrikeThruText;
      Control.PaintFlags = paintFlags;
    }
  }
}

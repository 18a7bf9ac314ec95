/*
 * Renders GMTouchInterceptingView as a plain Android view and forwards touches to the Forms
 * element's callbacks. The touch listener is attached at the first layout with a non-zero size. It
 * goes on this view or on an ancestor TouchHandlerParentLevel levels up, so touches on a larger
 * parent can be captured. Down begins a touch, Cancel ends it as not tapped, and Up ends it with a
 * hit test. The element calls back into Highlight and Dehighlight to tint the native view.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using QUAVOVEL.UI;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Views;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMTouchInterceptingView), typeof(QUAVOVEL.Droid.Renderers.GMTouchInterceptingViewRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
  public class GMTouchInterceptingViewRenderer : ViewRenderer<GMTouchInterceptingView, Android.Views.View>
  {
    private GMTouchInterceptingView formsElement;
    private Android.Views.View nativeElement;

    private Android.Views.View viewForTouch;

    private bool isTouchHandlerAssigned;

    /// <summary>
    /// The highlight alpha comes from the ElementHighlightAlpha resource and is cached when the
    /// element is first set up.
    /// </summary>
    private readonly GMResourceValue<double> HighlightAlpha = new GMResourceValue<double> ("ElementHighlightAlpha");

    protected override void OnElementChanged (ElementChangedEventArgs<GMTouchInterceptingView> e)
    {
      base.OnElementChanged (e);

      if (e.OldElement == null) {
        formsElement = e.NewElement;
        // The element keeps these delegates, so it decides when to highlight while the renderer
        // owns the native view.
        formsElement.Highlight = Highlight;
        formsElement.Dehighlight = Dehighlight;
        
        nativeElement = new Android.Views.View (Context);
        nativeElement.Enabled = true;
        nativeElement.SetBackgroundColor (formsElement.BackgroundColor.ToAndroid ());

        HighlightAlpha.Cache ();

        SetNativeControl (nativeElement);
      }
    }

    protected override void OnLayout (bool changed, int l, int t, int r, int b)
    {
      base.OnLayout (changed, l, t, r, b);

      // Waiting for a sized layout means the view sits in its hierarchy, so its Parent links can
      // be walked. The flag limits this to one listener.
      if (Width > 0 && Height > 0 && !isTouchHandlerAssigned) {
        viewForTouch = nativeElement;
        // Example: with level 2 the walk goes from nativeElement to its parent, then to the
        // grandparent. If the last step yields no View, the handler stays unassigned and the next
        // layout tries again.
        for (int i = 0; i < formsElement.TouchHandlerParentLevel; i++) {
          viewForTouch = viewForTouch.Parent as Android.Views.View;
        }
        AssignTouchHandler (viewForTouch);
      }
    }

    private void AssignTouchHandler (Android.Views.View view)
    {
      if (view == null) {
        return;
      }
        
      view.Enabled = true;
      view.Touch += (sender, args) => HandleTouch(args.Event);
      isTouchHandlerAssigned = true;
    }

    private void HandleTouch (Android.Views.MotionEvent ev)
    {
      if (ev.Action == Android.Views.MotionEventActions.Down) {
        formsElement.OnTouchesBegan ();
        return;
      }

      if (ev.Action == Android.Views.MotionEventActions.Cancel) {
        formsElement.OnTouchesEnded (false);
        return;
      }

      if (ev.Action == Android.Views.MotionEventActions.Up) {
        // Up counts as a tap only if GMPlatformHelperDroid.HitTest accepts the event against
        // viewForTouch. Move and other actions are ignored.
        bool isTapped = GMPlatformHelperDroid.HitTest (ev, viewForTouch, 0f);
        formsElement.OnTouchesEnded (isTapped);
      }

    }

    private void Highlight ()
    {
      // Highlight tints with white at the resource alpha. Dehighlight sets transparent rather than
      // the element's original background colour.
      nativeElement.SetBackgroundColor (Color.White.MultiplyAlpha (HighlightAlpha).ToAndroid ());
    }

    private void Dehighlight ()
    {
      nativeElement.SetBackgroundColor (Color.Transparent.ToAndroid ());
    }
  }
}

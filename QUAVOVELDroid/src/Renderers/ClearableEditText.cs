/*
 * An EditText that shows a clear button as its right compound drawable and empties its text when
 * that button is tapped. All three constructors run CommonInit, which sizes the button, removes
 * the background and registers the control as its own touch listener. A listener set from outside
 * is only stored, and it receives just the touches that miss the button.
 */
using System;

using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

using QUAVOVEL.UI;

namespace QUAVOVEL.Droid.Renderers
{
    // Edit text with a clear button shown as the right compound drawable
    internal class ClearableEditText : EditText, View.IOnTouchListener
    {
        /// <summary>
        /// Image of the right-hand button; the width of its bounds defines the tappable strip at
        /// the right edge in OnTouch.
        /// </summary>
        private Drawable ClearButtonDrawable;

        /// <summary>
        /// Listener passed to SetOnTouchListener; OnTouch forwards only touches outside the clear
        /// button to it.
        /// </summary>
        private View.IOnTouchListener TouchListener;

        private GMResourceValue<double> HighlightAlpha = new GMResourceValue<double>("ElementHighlightAlpha");

        public ClearableEditText(Context context) : base(context)
        {
            CommonInit();
        }

        public ClearableEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            CommonInit();
        }

        public ClearableEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            CommonInit();
        }

        /// <summary>
        /// Stores the listener instead of registering it. CommonInit has already registered this
        /// control, and registering another listener would replace it and disable the clear button.
        /// </summary>
        public override void SetOnTouchListener(View.IOnTouchListener l)
        {
            TouchListener = l;
        }

        private Drawable GetCompoundDrawableAtIndex(int index)
        {
            var drawables = GetCompoundDrawables();
            if (drawables != null && drawables.Length > index)
            {
                return drawables[index];
            }
            return null;
        }

        private void CommonInit()
        {
            // Keeps a right drawable that is already set, for example from layout attributes, and
            // otherwise uses the close resource.
            ClearButtonDrawable = GetCompoundDrawableAtIndex(2);
            if (ClearButtonDrawable == null)
            {
                ClearButtonDrawable = Resources.GetDrawable(QUAVOVEL.Droid.Resource.Drawable.close);
            }

            // Draws the button at a quarter of its intrinsic size, so a 96x96 image becomes 24x24.
            var iw = ClearButtonDrawable.IntrinsicWidth / 4;
            var ih = ClearButtonDrawable.IntrinsicHeight / 4;
            ClearButtonDrawable.SetBounds(0, 0, iw, ih);

            // Goes to the base method because this class's override only stores the listener.
            base.SetOnTouchListener(this);
            Background = null;
            HighlightAlpha.Cache();

            SetCompoundDrawables(GetCompoundDrawableAtIndex(0), GetCompoundDrawableAtIndex(1), ClearButtonDrawable, GetCompoundDrawableAtIndex(3));
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            var drawable = GetCompoundDrawableAtIndex(2);
            // A touch hits the button when x is greater than Width - PaddingRight - button width.
            // With width 300, padding 10 and a 24 pixel button, any x above 266 counts.
            if (drawable != null && e.GetX() > Width - PaddingRight - ClearButtonDrawable.Bounds.Width())
            {
                if (e.Action == MotionEventActions.Up)
                {
                    drawable.SetAlpha(255);
                    Text = string.Empty;
                }
                else if (e.Action == MotionEventActions.Down)
                {
                    // Dims the button while it is pressed. An alpha of 0.5 gives 127.5, which
                    // Math.Round turns into 128.
                    drawable.SetAlpha((int)Math.Round((double)HighlightAlpha * 255));
                }
                // Consumes button touches, so the outside listener never sees them.
                return true;
            }

            if (TouchListener != null)
            {
                TouchListener.OnTouch(v, e);
            }
            return false;
        }
    }
}

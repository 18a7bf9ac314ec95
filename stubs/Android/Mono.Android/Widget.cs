// Stand-in for Mono.Android (Android.Widget): Android is a device; not available here.
// Widgets keep their state; toasts go to the host's screen.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
	}

	public class TextView : View
	{
		Drawable[] compound = new Drawable [4];
		// as on Android, never null
		string text = "";

		public TextView (Context context) : base (context) { }

		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public string Text {
			get { return text; }
			set {
				text = value ?? "";
				AfterTextChanged?.Invoke (this, new AfterTextChangedEventArgs ());
			}
		}
		public string Hint { get; set; }
		public Typeface Typeface { get; set; }
		public PaintFlags PaintFlags { get; set; }
		public int CurrentTextColor { get; private set; } = unchecked ((int) 0xFF000000);
		public int SelectionStart { get; protected set; }
		public int SelectionEnd { get; protected set; }

		public void SetTextColor (Color color) { CurrentTextColor = color.ToArgb (); }
		/// <summary>
		/// Hint color and text size are ignored here.
		/// </summary>
		public void SetHintTextColor (Color color) { }
		public void SetTextSize (ComplexUnitType unit, float size) { }
		public Drawable[] GetCompoundDrawables () => (Drawable[]) compound.Clone ();
		public void SetCompoundDrawables (Drawable left, Drawable top, Drawable right, Drawable bottom) { compound = new [] { left, top, right, bottom }; }
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context) { }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr) : base (context) { }

		public void SetSelection (int index) => SetSelection (index, index);
		/// <summary>
		/// No check against the text length here; Android throws IndexOutOfBoundsException for a
		/// position past the text.
		/// </summary>
		public void SetSelection (int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
	}

	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
	}

	public class ListView : ViewGroup
	{
		public ListView (Context context) : base (context) { }

		public Drawable Divider { get; set; }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }

		public int Max { get; set; } = 100;
		/// <summary>
		/// Not kept within 0 to Max here, unlike Android.
		/// </summary>
		public int Progress { get; set; }
	}

	public abstract class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar (Context context) : base (context) { }
	}

	public class SeekBar : AbsSeekBar
	{
		public SeekBar (Context context) : base (context) { }

		/// <summary>
		/// The listener is dropped.
		/// </summary>
		public void SetOnSeekBarChangeListener (IOnSeekBarChangeListener l) { }

		public interface IOnSeekBarChangeListener : IJavaObject
		{
			void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser);
			void OnStartTrackingTouch (SeekBar seekBar);
			void OnStopTrackingTouch (SeekBar seekBar);
		}
	}

	public class RatingBar : AbsSeekBar
	{
		public RatingBar (Context context) : base (context) { }

		public int NumStars { get; set; } = 5;
		/// <summary>
		/// Setting Rating never raises RatingBarChange here; Android tells its listener of changes
		/// made in code too.
		/// </summary>
		public float Rating { get; set; }
		public float StepSize { get; set; } = 0.5f;
		public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

		public class RatingBarChangeEventArgs : EventArgs
		{
			public RatingBarChangeEventArgs (float rating) { Rating = rating; }
			public float Rating { get; }
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public class Toast : Java.Lang.Object
	{
		readonly string text;

		Toast (string text) { this.text = text; }

		public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (text);

		public void Show () => Host.Screen.Toast (text);
	}
}

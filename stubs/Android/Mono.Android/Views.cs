// Stand-in for Mono.Android (Android.Views): Android is a device; not available here.
// Nothing is drawn: views keep their properties, and renderers that use them compile.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public interface IViewParent : IJavaObject
	{
	}

	public class View : Java.Lang.Object
	{
		readonly Handler handler = new Handler (Host.MainLoop.Context);

		public View (Context context) { Context = context; }
		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Context Context { get; }
		public Resources Resources => Context?.Resources ?? Resources.ForApp;
		/// <summary>Views live on the main thread; their handler posts to it.</summary>
		public Handler Handler => handler;
		public IViewParent Parent { get; internal set; }
		public int Id { get; set; }
		public float Alpha { get; set; } = 1f;
		public Drawable Background { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Selected { get; set; }
		public bool IsFocused { get; private set; }
		public ViewStates Visibility { get; set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int PaddingRight { get; private set; }
		float y;

		public event EventHandler<TouchEventArgs> Touch;

		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }
		protected virtual void OnAttachedToWindow () { }
		/// <summary>
		/// Both do nothing here; on Android they schedule a new layout and a redraw.
		/// </summary>
		public void ForceLayout () { }
		public void Invalidate () { }
		/// <summary>
		/// Focus here follows Enabled alone and is never cleared; Android also needs a focusable,
		/// shown view and moves focus off the previous one.
		/// </summary>
		public bool RequestFocus () => IsFocused = Enabled;
		public float GetY () => y;
		public void SetY (float y) { this.y = y; }
		/// <summary>
		/// Only the right padding is kept; Android keeps all four sides.
		/// </summary>
		public void SetPadding (int left, int top, int right, int bottom) { PaddingRight = right; }
		public void SetMinimumHeight (int minHeight) { }
		public void SetBackgroundColor (Color color) { Background = new ColorDrawable (color); }
		public void SetBackgroundResource (int resid) { Background = Resources.GetDrawable (resid); }
		/// <summary>
		/// The listener is dropped and Touch is never raised, so no touch reaches a view here,
		/// unlike Android.
		/// </summary>
		public virtual void SetOnTouchListener (IOnTouchListener l) { }

		/// <summary>
		/// Left and Top are never set in this stub, so the location always comes out as 0, 0,
		/// unlike Android.
		/// </summary>
		public void GetLocationOnScreen (int[] location)
		{
			int x = 0, top = 0;
			for (View v = this; v != null; v = v.Parent as View) {
				x += v.Left;
				top += v.Top;
			}
			location [0] = x;
			location [1] = top;
		}

		public interface IOnTouchListener : IJavaObject
		{
			bool OnTouch (View v, MotionEvent e);
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}

	public abstract class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View> ();

		protected ViewGroup (Context context) : base (context) { }
		protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public int ChildCount => children.Count;
		public View GetChildAt (int index) => index >= 0 && index < children.Count ? children [index] : null;

		public void RemoveViewAt (int index)
		{
			children [index].Parent = null;
			children.RemoveAt (index);
		}

		public virtual bool OnInterceptTouchEvent (MotionEvent ev) => false;
	}

	public enum ViewStates
	{
		Visible = 0,
		Gone = 8,
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		float x, y;

		MotionEvent () { }

		public MotionEventActions Action { get; private set; }
		public float RawX => x;
		public float RawY => y;
		public float GetX () => x;
		public float GetY () => y;
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Cancel = 3,
		PointerDown = 5,
		PointerUp = 6,
		Pointer2Down = 261,
		Pointer2Up = 262,
		Pointer3Down = 517,
		Pointer3Up = 518,
	}

	public class GestureDetector : Java.Lang.Object
	{
		public GestureDetector (Context context, IOnGestureListener listener) { }

		public bool OnTouchEvent (MotionEvent ev) => false;

		public interface IOnGestureListener : IJavaObject
		{
			bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
		}
	}

	public class ScaleGestureDetector : Java.Lang.Object
	{
		public ScaleGestureDetector (Context context, IOnScaleGestureListener listener) { }

		/// <summary>
		/// Always 1, and neither detector here calls its listener, unlike Android.
		/// </summary>
		public float ScaleFactor => 1f;

		public bool OnTouchEvent (MotionEvent ev) => false;

		public interface IOnScaleGestureListener : IJavaObject
		{
			bool OnScale (ScaleGestureDetector detector);
			bool OnScaleBegin (ScaleGestureDetector detector);
		}

		public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
		{
			public virtual bool OnScale (ScaleGestureDetector detector) => false;
			public virtual bool OnScaleBegin (ScaleGestureDetector detector) => true;
		}
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	sealed class WindowManager : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display ();
	}

	/// <summary>The stand-in phone's screen: 1080 x 1920 pixels at density 3 (xxhdpi).</summary>
	public class Display : Java.Lang.Object
	{
		internal Display () { }

		public void GetSize (Point outSize)
		{
			outSize.X = 1080;
			outSize.Y = 1920;
		}

		public void GetMetrics (DisplayMetrics outMetrics)
		{
			outMetrics.Density = 3f;
			outMetrics.ScaledDensity = 3f;
		}
	}

	public class Window : Java.Lang.Object
	{
		internal Window (Context context) { DecorView = new Android.Widget.FrameLayout (context); }

		public View DecorView { get; }
	}

	public abstract class LayoutInflater : Java.Lang.Object
	{
		public static LayoutInflater From (Context context) => new Inflater ();

		// No layout files are compiled here; only renderers inflate, and nothing draws them.
		public View Inflate (int resource, ViewGroup root) => null;
		public View Inflate (int resource, ViewGroup root, bool attachToRoot) => null;

		sealed class Inflater : LayoutInflater { }
	}
}

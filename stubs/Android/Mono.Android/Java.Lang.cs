// Stand-in for Mono.Android (Java.Lang): Android is a device; not available here.
// Managed peers have no Java object behind them: Handle stays zero.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IJavaObject
	{
		public Object () { }

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; private set; }

		protected virtual IntPtr ThresholdClass => IntPtr.Zero;

		protected virtual Type ThresholdType => typeof (Object);

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
		}

		// Without a VM no handle ever names a Java object, so there is no peer to return.
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
			Handle = IntPtr.Zero;
		}
	}

	public abstract class Enum : Object
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

// Stand-in for Mono.Android (Android.Text, Android.Util): Android is a device; not available here.
using System;
using Android.Runtime;

namespace Android.Text
{
	public class AfterTextChangedEventArgs : EventArgs
	{
	}
}

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
	}

	public interface IAttributeSet : IJavaObject
	{
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; }
		public float ScaledDensity { get; set; }
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit) {
			case ComplexUnitType.Dip: return value * metrics.Density;
			case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
			default: return value;
			}
		}
	}
}

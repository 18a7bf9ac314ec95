// Stand-in for Mono.Android (Android.Graphics, Android.Graphics.Drawables): Android is a device;
// not available here. Nothing is drawn; colours, sizes and bounds are kept.
using System;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		public Color (int argb)
		{
			A = (byte) (argb >> 24); R = (byte) (argb >> 16); G = (byte) (argb >> 8); B = (byte) argb;
		}

		public Color (byte r, byte g, byte b, byte a)
		{
			R = r; G = g; B = b; A = a;
		}

		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		public static Color White => new Color (unchecked ((int) 0xFFFFFFFF));

		public int ToArgb () => A << 24 | R << 16 | G << 8 | B;

		public static implicit operator int (Color color) => color.ToArgb ();

		/// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
		public static Color ParseColor (string colorString)
		{
			// Colour names that Android also accepts, such as "red", throw ArgumentException here.
			if (colorString == null || colorString.Length < 7 || colorString [0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
				throw new ArgumentException ("Unknown color");
			var value = uint.Parse (colorString.Substring (1), NumberStyles.HexNumber);
			return new Color (unchecked ((int) (colorString.Length == 7 ? value | 0xFF000000 : value)));
		}
	}

	public sealed class Bitmap : Java.Lang.Object
	{
	}

	[Flags]
	public enum PaintFlags
	{
		UnderlineText = 8,
		StrikeThruText = 16,
	}

	public class Paint : Java.Lang.Object
	{
		public float TextSize { get; set; } = 12f;

		/// <summary>
		/// The typeface is only returned and is not kept by the paint, as it would be on Android.
		/// </summary>
		public Typeface SetTypeface (Typeface typeface) => typeface;

		/// <summary>No font metrics here: an average glyph is taken as half the text size wide.</summary>
		public float MeasureText (string text) => (text?.Length ?? 0) * TextSize * 0.5f;
	}

	public class Point : Java.Lang.Object
	{
		public Point () { }
		public Point (int x, int y) { X = x; Y = y; }

		public int X { get; set; }
		public int Y { get; set; }
	}

	public sealed class Rect : Java.Lang.Object
	{
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width () => Right - Left;
		public int Height () => Bottom - Top;
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface () { }

		/// <summary>
		/// The asset is never opened, unlike Android, which loads the font from it, and every call
		/// gives a new blank Typeface.
		/// </summary>
		public static Typeface CreateFromAsset (AssetManager mgr, string path) => new Typeface ();

		public static Typeface DefaultFromStyle (TypefaceStyle style) => new Typeface ();
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		public Rect Bounds { get; } = new Rect ();
		public virtual int IntrinsicWidth => -1;
		public virtual int IntrinsicHeight => -1;
		public int Alpha { get; private set; } = 255;

		public void SetAlpha (int alpha) { Alpha = alpha; }

		public void SetBounds (int left, int top, int right, int bottom)
		{
			Bounds.Left = left; Bounds.Top = top; Bounds.Right = right; Bounds.Bottom = bottom;
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color) { Color = color; }

		public Color Color { get; }
	}
}

// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Graphics: colours, typefaces, paints, bitmaps (read from the app's drawable files; a blank
// placeholder when a file is missing) and the drawables the renderers set as backgrounds.
using System;
using System.Globalization;
using System.IO;

namespace Android.Graphics
{
	/// <summary>An ARGB colour.</summary>
	public struct Color : IEquatable<Color>
	{
		readonly int argb;

		public Color (int argb)
		{
			this.argb = argb;
		}

		public Color (int r, int g, int b, int a)
		{
			argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public static Color Argb (int alpha, int red, int green, int blue)
		{
			return new Color (red, green, blue, alpha);
		}

		public static Color Transparent {
			get { return new Color (0); }
		}

		public static Color Black {
			get { return new Color (unchecked ((int) 0xff000000)); }
		}

		public static Color Gray {
			get { return new Color (unchecked ((int) 0xff888888)); }
		}

		public static implicit operator int (Color color)
		{
			return color.argb;
		}

		public static bool operator == (Color left, Color right)
		{
			return left.argb == right.argb;
		}

		public static bool operator != (Color left, Color right)
		{
			return left.argb != right.argb;
		}

		public bool Equals (Color other)
		{
			return argb == other.argb;
		}

		public override bool Equals (object obj)
		{
			return obj is Color && Equals ((Color) obj);
		}

		public override int GetHashCode ()
		{
			return argb;
		}

		public override string ToString ()
		{
			return "#" + unchecked ((uint) argb).ToString ("X8", CultureInfo.InvariantCulture);
		}
	}

	[Flags]
	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface (string family, TypefaceStyle style)
		{
			Family = family;
			Style = style;
		}

		public string Family { get; }

		public TypefaceStyle Style { get; }

		public static readonly Typeface Default = new Typeface ("sans-serif", TypefaceStyle.Normal);
		public static readonly Typeface DefaultBold = new Typeface ("sans-serif", TypefaceStyle.Bold);

		public static Typeface Create (Typeface family, TypefaceStyle style)
		{
			return new Typeface (family == null ? "sans-serif" : family.Family, style);
		}

		public override string ToString ()
		{
			return Family + (Style == TypefaceStyle.Normal ? string.Empty : " " + Style);
		}
	}

	public class Paint : Java.Lang.Object
	{
		public Color Color { get; set; } = Color.Black;

		public void Set (Paint src)
		{
			// Only the colour is copied; Android's Paint.set copies every attribute of src.
			Color = src.Color;
		}
	}

	/// <summary>An image: its size, read from the file's header (PNG, JPEG, GIF); a blank placeholder has no file.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		Bitmap (int width, int height, string name, string file)
		{
			Width = width;
			Height = height;
			Name = name;
			File = file;
		}

		public int Width { get; }

		public int Height { get; }

		/// <summary>The drawable's resource name.</summary>
		public string Name { get; }

		/// <summary>The file the image came from; null for a blank placeholder.</summary>
		public string File { get; }

		public bool IsPlaceholder {
			get { return File == null; }
		}

		internal static Bitmap Load (string file, string name, BitmapFactory.Options options)
		{
			// No pixels are decoded: only the header's width and height are read, and a file that
			// cannot be read or recognised falls back to 1x1.
			int width = 1, height = 1;
			if (file != null && !ReadSize (file, out width, out height)) {
				width = 1;
				height = 1;
			}
			// Any sample size divides here, so 3 turns 300 px into 100. Android rounds
			// InSampleSize down to a power of two, so it would use 2 and give 150.
			var sample = options == null || options.InSampleSize < 1 ? 1 : options.InSampleSize;
			width = Math.Max (1, width / sample);
			height = Math.Max (1, height / sample);
			if (options != null) {
				options.OutWidth = width;
				options.OutHeight = height;
				if (options.InJustDecodeBounds)
					return null;
			}
			return new Bitmap (width, height, name, file);
		}

		static bool ReadSize (string file, out int width, out int height)
		{
			width = height = 0;
			try {
				var bytes = System.IO.File.ReadAllBytes (file);
				if (bytes.Length >= 24 && bytes [0] == 0x89 && bytes [1] == (byte) 'P' && bytes [2] == (byte) 'N' && bytes [3] == (byte) 'G') {
					width = (bytes [16] << 24) | (bytes [17] << 16) | (bytes [18] << 8) | bytes [19];
					height = (bytes [20] << 24) | (bytes [21] << 16) | (bytes [22] << 8) | bytes [23];
					if (file.EndsWith (".9.png", StringComparison.OrdinalIgnoreCase)) {
						width -= 2;
						height -= 2;
					}
					return true;
				}
				if (bytes.Length >= 10 && bytes [0] == (byte) 'G' && bytes [1] == (byte) 'I' && bytes [2] == (byte) 'F') {
					width = bytes [6] | (bytes [7] << 8);
					height = bytes [8] | (bytes [9] << 8);
					return true;
				}
				if (bytes.Length >= 4 && bytes [0] == 0xff && bytes [1] == 0xd8) {
					var i = 2;
					while (i + 9 < bytes.Length) {
						if (bytes [i] != 0xff) {
							i++;
							continue;
						}
						var marker = bytes [i + 1];
						var length = (bytes [i + 2] << 8) | bytes [i + 3];
						if (marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc) {
							height = (bytes [i + 5] << 8) | bytes [i + 6];
							width = (bytes [i + 7] << 8) | bytes [i + 8];
							return true;
						}
						i += 2 + length;
					}
				}
			} catch (IOException) {
			}
			return false;
		}

		public override string ToString ()
		{
			return (Name ?? "bitmap") + " " + Width + "x" + Height + (IsPlaceholder ? " (placeholder)" : string.Empty);
		}
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }

			public int InSampleSize { get; set; }

			public int OutWidth { get; set; }

			public int OutHeight { get; set; }
		}

		/// <summary>The drawable's image (null with InJustDecodeBounds, which only fills OutWidth/OutHeight).</summary>
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id, Options opts)
		{
			return res.LoadBitmap (id, opts);
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		public override string ToString ()
		{
			return "ColorDrawable " + Color;
		}
	}

	public class ShapeDrawable : Drawable
	{
		public Paint Paint { get; } = new Paint ();

		// Nothing here reads a drawable's size.
		public void SetIntrinsicHeight (int height)
		{
		}
	}

	public class BitmapDrawable : Drawable
	{
		/// <summary>
		/// The resources are ignored here; Android uses their display density to set the drawable's
		/// target density.
		/// </summary>
		public BitmapDrawable (Android.Content.Res.Resources res, Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }

		/// <summary>The drawable resource it was made from, if any.</summary>
		public string ResourceName { get; internal set; }

		public override string ToString ()
		{
			return "drawable/" + (ResourceName ?? "bitmap") + (Bitmap != null && Bitmap.IsPlaceholder ? " (placeholder)" : string.Empty);
		}
	}
}

// Stand-in for Android.Graphics and Android.Graphics.Drawables of Xamarin.Android: colours are values, decoding
// a bitmap checks for a PNG/JPEG/GIF/BMP header, drawing is a no-op.
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	public struct Color : IEquatable<Color>
	{
		readonly int argb;

		public Color(int argb) { this.argb = argb; }

		public int ToArgb() => argb;

		public static Color White => new Color(unchecked((int)0xffffffff));
		public static Color Gray => new Color(unchecked((int)0xff888888));

		public static Color ParseColor(string colorString)
		{
			if (colorString.StartsWith("#", StringComparison.Ordinal))
			{
				return new Color(ResourceTable.ParseColor(colorString));
			}

			// A colour name resolves only to a static Color property of this stub, so only White
			// and Gray parse; Android's parseColor also knows names such as red, blue and black.
			var property = typeof(Color).GetProperty(colorString, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
			if (property == null)
			{
				throw new Java.Lang.IllegalArgumentException("Unknown color");
			}

			return (Color)property.GetValue(null);
		}

		public bool Equals(Color other) => argb == other.argb;

		public override bool Equals(object obj) => obj is Color other && Equals(other);

		public override int GetHashCode() => argb;

		public static bool operator ==(Color a, Color b) => a.argb == b.argb;

		public static bool operator !=(Color a, Color b) => a.argb != b.argb;

		public override string ToString() => "#" + ((uint)argb).ToString("x8", CultureInfo.InvariantCulture);
	}

	[Register("android/graphics/Bitmap", DoNotGenerateAcw = true)]
	public sealed class Bitmap : Java.Lang.Object
	{
		internal Bitmap()
		{
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
			{
				throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
			}

			// The bitmap holds no pixels and no size; Android allocates one with the given
			// dimensions.
			return new Bitmap();
		}

		public sealed class Config : Java.Lang.Object
		{
			Config(string name) { Name = name; }

			public string Name { get; }

			public static Config Argb8888 { get; } = new Config("ARGB_8888");

			public override string ToString() => Name;
		}
	}

	public static class BitmapFactory
	{
		[Register("android/graphics/BitmapFactory$Options", DoNotGenerateAcw = true)]
		public sealed class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
		}

		/// <summary>Null for data that is no image (or when only bounds are asked for, as Android does).</summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			var bytes = new byte[length];
			Array.Copy(data, offset, bytes, 0, length);
			// InSampleSize is ignored, and a bounds-only decode reports no size; Android fills the
			// options' outWidth and outHeight.
			if (!ImageHeader.TryReadSize(bytes, out _, out _) || opts != null && opts.InJustDecodeBounds)
			{
				return null;
			}

			return new Bitmap();
		}
	}

	internal static class ImageHeader
	{
		public static bool TryReadSize(byte[] b, out int width, out int height)
		{
			width = height = 0;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return width > 0 && height > 0;
			}

			if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
			{
				width = b[6] | (b[7] << 8);
				height = b[8] | (b[9] << 8);
				return width > 0 && height > 0;
			}

			if (b.Length >= 26 && b[0] == 'B' && b[1] == 'M')
			{
				width = BitConverter.ToInt32(b, 18);
				height = Math.Abs(BitConverter.ToInt32(b, 22));
				return width > 0 && height > 0;
			}

			if (b.Length >= 4 && b[0] == 0xff && b[1] == 0xd8)
			{
				var i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xff)
					{
						return false;
					}

					var marker = b[i + 1];
					var segment = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc)
					{
						height = (b[i + 5] << 8) | b[i + 6];
						width = (b[i + 7] << 8) | b[i + 8];
						return width > 0 && height > 0;
					}

					i += 2 + segment;
				}
			}

			return false;
		}
	}

	[Register("android/graphics/Canvas", DoNotGenerateAcw = true)]
	public sealed class Canvas : Java.Lang.Object
	{
		/// <summary>
		/// Draws nothing; Android's canvas draws into the given bitmap.
		/// </summary>
		public Canvas(Bitmap bitmap) { }
	}

	public static class PorterDuff
	{
		public sealed class Mode : Java.Lang.Object
		{
			Mode() { }

			public static Mode SrcIn { get; } = new Mode();
		}
	}
}

namespace Android.Graphics.Drawables
{
	[Register("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
	public abstract class Drawable : Java.Lang.Object
	{
		protected Drawable()
		{
		}

		protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual Drawable Mutate() => this;

		/// <summary>
		/// Empty body: Android tints the drawable with the colour and mode.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode)
		{
		}

		/// <summary>A drawable for a layout value: "#rrggbb" gives a colour, "@drawable/x" a resource.</summary>
		public static Drawable FromReference(string value)
		{
			value = ResourceTable.ResolveText(value);
			if (value.StartsWith("#", StringComparison.Ordinal))
			{
				return new ColorDrawable(new Color(ResourceTable.ParseColor(value)));
			}

			if (value.StartsWith("@color/", StringComparison.Ordinal))
			{
				return new ColorDrawable(new Color(ResourceTable.ParseColor(value)));
			}

			return new ResourceDrawable(ResourceTable.ResolveId(value, false));
		}
	}

	[Register("android/graphics/drawable/ColorDrawable", DoNotGenerateAcw = true)]
	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { }
	}

	[Register("android/graphics/drawable/BitmapDrawable", DoNotGenerateAcw = true)]
	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Resources res, Bitmap bitmap) { }
	}

	/// <summary>A drawable that stands for a drawable resource (by its id).</summary>
	public sealed class ResourceDrawable : Drawable
	{
		public ResourceDrawable(int resourceId) { ResourceId = resourceId; }

		public int ResourceId { get; }

		public override string ToString() => ResourceTable.Lookup(ResourceId)?.Value ?? "#" + ResourceId;
	}
}

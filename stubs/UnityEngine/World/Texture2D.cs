// Stand-in for the Unity engine's Texture and Texture2D (engine not available here): pixels held in memory, PNG through BigGustave.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		/// <summary>
		/// The mipmap argument is ignored and no mip levels are kept, unlike Unity, where true
		/// gives the texture a mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = Math.Max(width, 0);
			this.height = Math.Max(height, 0);
			this.format = format;
			pixels = new Color32[this.width * this.height];
			if (format == TextureFormat.RGB24)
			{
				Array.Fill(pixels, new Color32(0, 0, 0, 255));
			}
		}

		int Wrap(int v, int size)
		{
			return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, size - 1) : ((v % size) + size) % size;
		}

		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0)
			{
				return Color.clear;
			}
			return pixels[Wrap(y, height) * width + Wrap(x, width)];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				Color32 c = color;
				if (format == TextureFormat.RGB24)
				{
					c.a = 255;
				}
				pixels[y * width + x] = c;
			}
		}

		// Pixels are held directly, so there is nothing to upload.
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		// Nothing is rendered, so the frame read is blank (black).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					SetPixel(destX + x, destY + y, Color.black);
				}
			}
		}

		// PNG rows run top to bottom; texture rows run bottom to top.
		public byte[] EncodeToPNG()
		{
			BigGustave.PngBuilder png = BigGustave.PngBuilder.Create(width, height, format != TextureFormat.RGB24);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					png.SetPixel(new BigGustave.Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
				}
			}
			return png.Save();
		}

		// Replaces size and pixels with the PNG's; false when the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			BigGustave.Png png;
			try
			{
				// Only PNG is decoded here, whereas Unity's LoadImage also reads JPG data.
				png = BigGustave.Png.Open(data);
			}
			catch (Exception)
			{
				return false;
			}
			width = png.Width;
			height = png.Height;
			format = png.HasAlphaChannel ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					BigGustave.Pixel p = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color32(p.R, p.G, p.B, png.HasAlphaChannel ? p.A : (byte)255);
				}
			}
			return true;
		}
	}
}

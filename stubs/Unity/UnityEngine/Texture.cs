// Stand-in for the Unity engine's Texture and Texture2D: pixels in memory, read and written as
// real PNG through the BigGustave package. Pixels run row by row from the bottom, as in the engine.
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, DXT1 = 10 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }

		public byte[] EncodeToPNG()
		{
			PngBuilder png = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[(height - 1 - y) * width + x];
					png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, y);
				}
			return png.Save();
		}

		/// <summary>Reads a PNG and takes its size.</summary>
		public bool LoadImage(byte[] data)
		{
			Png png = Png.Open(data);
			width = png.Width;
			height = png.Height;
			pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, y);
					pixels[(height - 1 - y) * width + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return true;
		}
	}
}

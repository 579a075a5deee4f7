// Stands in for the engine's textures: pixels kept in memory, PNG written and read through
// StbImageWriteSharp and StbImageSharp. Rows run from the bottom up, as in the engine.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();

		public void SetPixels(Color[] colors)
		{
			pixels = (Color[])colors.Clone();
		}

		public void Apply()
		{
		}

		// A PNG's rows run from the top down.
		int Flipped(int i) => (height - 1 - i / width) * width + i % width;

		public byte[] EncodeToPNG()
		{
			byte[] rgba = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = pixels[Flipped(i)];
				float[] channels = { c.r, c.g, c.b, c.a };
				for (int k = 0; k < 4; k++)
				{
					rgba[i * 4 + k] = (byte)(Math.Clamp(channels[k], 0f, 1f) * 255 + 0.5f);
				}
			}
			MemoryStream png = new MemoryStream();
			new ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}

		public bool LoadImage(byte[] data)
		{
			ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			width = image.Width;
			height = image.Height;
			pixels = new Color[width * height];
			byte[] d = image.Data;
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[Flipped(i)] = new Color(d[i * 4] / 255f, d[i * 4 + 1] / 255f, d[i * 4 + 2] / 255f, d[i * 4 + 3] / 255f);
			}
			return true;
		}
	}
}

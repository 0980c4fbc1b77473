/*
 * Scales a Texture2D in place by bilinear sampling: it reads the pixels, blends a new array, then
 * resizes the texture and applies that array.
 */
using UnityEngine;

namespace Torvotor.Utils
{
	public static class TextureScale
	{
		/// <summary>Resizes the texture to width x height, each new pixel blending its four nearest old ones.</summary>
		public static void Bilinear(Texture2D texture, int width, int height)
		{
			Color[] source = texture.GetPixels();
			int w = texture.width, h = texture.height;
			Color[] result = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				float fy = height > 1 ? (float)y * (h - 1) / (height - 1) : 0;
				int y0 = (int)fy, y1 = System.Math.Min(y0 + 1, h - 1);
				for (int x = 0; x < width; x++)
				{
					// The first and last columns map onto the source's edges. For example, with
					// w=4 and width=7, x=3 gives fx=1.5, so the pixel is half column 1 and half
					// column 2.
					float fx = width > 1 ? (float)x * (w - 1) / (width - 1) : 0;
					int x0 = (int)fx, x1 = System.Math.Min(x0 + 1, w - 1);
					Color bottom = Mix(source[y0 * w + x0], source[y0 * w + x1], fx - x0);
					Color top = Mix(source[y1 * w + x0], source[y1 * w + x1], fx - x0);
					result[y * width + x] = Mix(bottom, top, fy - y0);
				}
			}
			texture.Resize(width, height);
			texture.SetPixels(result);
			texture.Apply();
		}

		private static Color Mix(Color a, Color b, float t)
		{
			return a + (b - a) * t;
		}
	}
}

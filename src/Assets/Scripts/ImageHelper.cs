/*
 * Decodes an image buffer into a texture, then gives each fully transparent pixel the colour of an
 * opaque neighbour, leaving its alpha at 0. It then compresses textures that are larger than 1500
 * on both sides. The texture is set to clamp and bilinear filtering.
 */
using UnityEngine;

internal static class ImageHelper
{
	public static Texture2D CreateTextureFromBuffer(byte[] image)
	{
		Texture2D texture2D = new Texture2D(0, 0, TextureFormat.Alpha8, false);
		if (null == texture2D)
		{
			return null;
		}
		texture2D.LoadImage(image);
		EraseBlackEdge(texture2D);
		CompressLargeImage(texture2D);
		texture2D.wrapMode = TextureWrapMode.Clamp;
		texture2D.filterMode = FilterMode.Bilinear;
		return texture2D;
	}

	public static void EraseBlackEdge(this Texture2D tx)
	{
		if (!(null == tx))
		{
			Color32[] pixels = tx.GetPixels32();
			int width = tx.width;
			int height = tx.height;
			// Images over 2560000 pixels, such as 1600×1600, are left unchanged.
			if (pixels.Length <= 2560000)
			{
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						int index = i * width + j;
						Color32 pixel = pixels[index];
						if (pixel.a != 0)
						{
							continue;
						}
						// Neighbours are tried left, right, up, then down, and the first opaque
						// one wins. Filled pixels keep alpha 0, so TryAdjacent rejects them and
						// colours spread only from originally opaque pixels.
						bool filled = false;
						if (!filled && j > 0)
						{
							filled = TryAdjacent(ref pixel, pixels[index - 1]);
						}
						if (!filled && j < width - 1)
						{
							filled = TryAdjacent(ref pixel, pixels[index + 1]);
						}
						if (!filled && i > 0)
						{
							filled = TryAdjacent(ref pixel, pixels[index - width]);
						}
						if (!filled && i < height - 1)
						{
							filled = TryAdjacent(ref pixel, pixels[index + width]);
						}
						pixels[index] = pixel;
					}
				}
				tx.SetPixels32(pixels);
				tx.Apply();
			}
		}
	}

	private static bool TryAdjacent(ref Color32 pixel, Color32 adjacent)
	{
		if (adjacent.a == 0)
		{
			return false;
		}
		pixel.r = adjacent.r;
		pixel.g = adjacent.g;
		pixel.b = adjacent.b;
		return true;
	}

	private static void CompressLargeImage(Texture2D texture)
	{
		// Example: 2000×1000 is not compressed, while 2000×2000 is.
		if (texture.width > 1500)
		{
			if (texture.height <= 1500)
			{
				return;
			}
			texture.Compress(false);
			texture.Apply();
		}
	}
}

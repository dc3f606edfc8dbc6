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
			if (pixels.Length <= 2560000)
			{
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						int num = i * width + j;
						Color32 pixel = pixels[num];
						if (pixel.a != 0)
						{
							continue;
						}
						bool flag = false;
						if (!flag && j > 0)
						{
							flag = TryAdjacent(ref pixel, pixels[num - 1]);
						}
						if (!flag && j < width - 1)
						{
							flag = TryAdjacent(ref pixel, pixels[num + 1]);
						}
						if (!flag && i > 0)
						{
							flag = TryAdjacent(ref pixel, pixels[num - width]);
						}
						if (!flag && i < height - 1)
						{
							flag = TryAdjacent(ref pixel, pixels[num + width]);
						}
						pixels[num] = pixel;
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

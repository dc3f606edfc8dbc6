/*
 * Loads images as Unity Texture2D objects, mostly by cutting them out of a packed resource
 * archive. OVal.hashResources maps a path below game/graphics to an offset, a length and an update
 * index. LoadBitmap reads that span from an in-memory copy, from the open OVal.fileResources
 * stream or from a numbered update file, then decodes it with LoadImage. Other paths go to
 * Resources.Load with the extension stripped. Spans up to BUFLEN reuse one static buffer across
 * calls.
 */
using System;
using UnityEngine;
using System.Drawing;
using System.IO;

public class OBitmap
{
	private static string endIndex = "0";
	/// <summary>
	/// 5 * 1024 * 1024 = 5,242,880 bytes; spans of at most this size are read into s_buffer rather
	/// than a new array.
	/// </summary>
	private const int BUFLEN = 5 * 1024 * 1024;
	private static
		byte[] s_buffer = new byte[BUFLEN];
	//The following are useful values to get a small image
	public static int computeSampleSize(int minSideLength, int maxNumOfPixels)
	{
		int initialSize = 0;
		int roundedSize;
		if (initialSize <= 8)
		{
			roundedSize = 1;
			while (roundedSize < initialSize)
			{
				roundedSize <<= 1;
			}
		}
		else
		{
			roundedSize = (initialSize + 7) / 8 * 8;
		}
		
		return roundedSize;
	}
	private static int computeInitialSampleSize(int minSideLength, int maxNumOfPixels)
	{
		int lowerBound = 0;
		int upperBound = 0;
		if (upperBound < lowerBound)
		{
			// return the larger one when there is no overlapping zone.
			return lowerBound;
		}
		
		if ((maxNumOfPixels == -1) && (minSideLength == -1))
		{
			return 1;
		}
		else if (minSideLength == -1)
		{
			return lowerBound;
		}
		else
		{
			return upperBound;
		}
	}
	//This function loads the bitmap from resurce file with final resized lengh both w and h
	public static System.Drawing.Bitmap LoadBitmapAssets(Resources res, String filename)
	{
		return  null;
	}
	
	public static System.Drawing.Bitmap LoadBitmap(byte[] data)
	{
		return null;
	}
	
	public static System.Drawing.Bitmap LoadBitmap(Resources res, int redId)
	{
		return null;
	}
	
	/// <summary>
	/// Removes ".png" and ".jpg" and lowercases the name, since Resources.Load takes paths without
	/// extension; returns null when nothing is found, otherwise the texture set to clamp and
	/// bilinear filtering.
	/// </summary>
	public static Texture2D LoadBitmapFromResource(string fileName)
	{
		if (fileName.Contains(".png"))
		{
			int index = fileName.IndexOf(".png");
			fileName = fileName.Replace(".png", "");
		}
		if (fileName.Contains(".jpg"))
		{
			int index = fileName.IndexOf(".jpg");
			fileName = fileName.Replace(".jpg", "");
		}
		
		fileName = fileName.ToLower();
		
		var bitmap = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		bitmap = Resources.Load(fileName) as Texture2D;
		if (bitmap != null)
		{
			bitmap.wrapMode = TextureWrapMode.Clamp;
			bitmap.filterMode = FilterMode.Bilinear;
		}
		return bitmap;
	}
	
	public static Texture2D LoadBitmap(string fileName)
	{
		Texture2D bitmap = null;
		  
		fileName = fileName.Replace("\\", "/");
		fileName = fileName.Replace("//", "/");
		fileName = fileName.ToLower();
		// The extension picks the starting format, ARGB32 for png and RGB24 for jpg; a name with
		// neither returns a 1x1 texture named OVal.faultTolerantTexture instead of null.
		if (fileName.Contains (".png")) {
			bitmap = new Texture2D (0, 0, TextureFormat.ARGB32, false);
		}
		else if (fileName.Contains (".jpg")) {
			bitmap = new Texture2D (0, 0, TextureFormat.RGB24, false);
		}
		else{
			OVal.print (">>> OBitmap：loadbitmap>>>filename has problem>>>"+fileName);
			bitmap = new Texture2D(1, 1, TextureFormat.RGB24, false);
			bitmap.name = OVal.faultTolerantTexture;
			return bitmap;
		}

		bool isLoadByBit = true;
		// Only paths containing game/graphics/ come from the archive; unless
		// OVal.bOtherFilesLoadByBit is set, paths that also contain "other" use Resources.Load.
		if(!OVal.bOtherFilesLoadByBit)
		{
			isLoadByBit = ((fileName.Contains("game/graphics/"))&&(!fileName.Contains ("other")));
		}
		else
		{
			isLoadByBit = (fileName.Contains("game/graphics/"));
		}

		if (isLoadByBit)		//if "game/graphics/path" in path then try load from Resources Client
		{
			// Removes the 13 characters of "game/graphics" and keeps the slash, so
			// "game/graphics/face/a.png" is looked up as "/face/a.png".
			fileName = fileName.Remove(fileName.IndexOf("game/graphics"),13);
			int[] pos = new int[2]{-1,-1};													// 重置为-1
			if (OVal.hashResources.Contains(fileName))
			{
				pos = (int[])OVal.hashResources[fileName];										// 取得文件在Resources.org中的位置
				// pos[0] is the byte offset, pos[1] the length and pos[2] the update index; zero
				// or less means the main archive, and a positive value selects an update file.
				int updateCounter = pos[2];														//取得位于哪一个update文件

				if (updateCounter <= 0)
				{
					// Outside the normal game on Android the archive comes from the OVal.ResBytes
					// array; elsewhere it comes from OVal.fileResources, but only when the file at
					// OVal.ResourcesPath exists and the stream can be read.
					if (!OVal.isNormalGame&&Application.platform == RuntimePlatform.Android)
					{
						if (pos[0] + pos[1] <= OVal.ResBytes.Length)
						{
							int needAlloc = pos[1];
							byte[] tempResByte = null;
							if (needAlloc > BUFLEN)
							{
								tempResByte = new byte[needAlloc];					// 分配返回文件的字节内存
							}
							else
							{
								tempResByte = s_buffer;
							}
							Array.Copy(OVal.ResBytes, pos[0], tempResByte, 0, pos[1]);
							bitmap.LoadImage(tempResByte);
							// Textures both wider and taller than 1500 pixels are compressed and
							// applied; one side over 1500 alone is not enough.
							if (bitmap.width > 1500 && bitmap.height > 1500) 
							{
								bitmap.Compress(false);
								bitmap.Apply();
							}
						}
					}
					else if (!File.Exists(OVal.ResourcesPath))														// Resources.org如果不存在
					{
					}
					else if (!OVal.fileResources.CanRead)															// 如果读取的资源文件不能读行
					{
						OVal.print (">>> OBitmap："+"File Cannot be Read!" + fileName );
					}
					else
					{
						OVal.fileResources.Seek(pos[0], SeekOrigin.Begin);				// 把资源文件的指针移到图片文件起始
						int fileResourceSize = (int)OVal.fileResources.Length;
						if (pos[0] + pos[1] <= fileResourceSize)							// 如果读取图片信息不会检查越界
						{
							int needAlloc = pos[1];
							byte[] tempResByte = null;
							if (needAlloc > BUFLEN)
							{
								tempResByte = new byte[needAlloc];					// 分配返回文件的字节内存
							}
							else
							{
								tempResByte = s_buffer;
							}
							OVal.fileResources.Read(tempResByte, 0, pos[1]);							// 读取文件内容到内存
							bitmap.LoadImage(tempResByte);
							if (bitmap.width > 1500 && bitmap.height > 1500) 
							{
								bitmap.Compress(false);
								bitmap.Apply();
							}
						}
						else
						{
							OVal.print (">>> OBitmap："+"Out of File Range!" + fileName );
						}
					}
				}
				else					//update_x存在， 则更新文件里
				{
					string path = System.IO.Path.GetDirectoryName(OVal.ResourcesPath);				// 获得Resources.org文件的目录
					// Update files sit beside the archive as "UpdateResources+N.oge" with N the
					// update index; each is opened, read into a new array of exact size and closed
					// by the using block.
					string tempPath = path + "/UpdateResources" + "+" + updateCounter + ".oge";				// 目录+ update_x
					if (File.Exists(tempPath))							//update_x目录存在的话
					{
						using (FileStream tempOFileResources = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read))	//用于保存临时保存文件资源的来源
						{
							tempOFileResources.Seek(pos[0], SeekOrigin.Begin);				// 把资源文件的指针移到图片文件起始
							int fileResourceSize = (int)tempOFileResources.Length;
							if (pos[0] + pos[1] <= fileResourceSize)							// 如果读取图片信息不会检查越界
							{
								byte[] tempResByte = new byte[pos[1]];					// 分配返回文件的字节内存

								tempOFileResources.Read(tempResByte, 0, pos[1]);					// 读取文件内容到内存
								bitmap.LoadImage(tempResByte);
								if (bitmap.width > 1500 && bitmap.height > 1500) 
								{
									bitmap.Compress(false);
									bitmap.Apply();
								}
							}
							else
							{
								OVal.print (">>> OBitmap："+"Out of File Range!" + fileName );
							}
						}
					}
				}
			}
			else
			{
				// When the key is missing, the empty texture created above is returned, not null;
				// the same happens when a needed file is absent or the span is out of range.
				OVal.print (">>> OBitmap："+"No Such File in Resources.org! <" + fileName + ">");
			}
		}
		else						//specified other path means that directly load from PC file system
		{
			if (fileName.Contains(".png"))
			{
				int index = fileName.IndexOf(".png");
				fileName = fileName.Replace(".png", "");
			}
			if (fileName.Contains(".jpg"))
			{
				int index = fileName.IndexOf(".jpg");
				fileName = fileName.Replace(".jpg", "");
			}
			
			bitmap = Resources.Load(fileName) as Texture2D;
			
		}

		if (bitmap != null)
		{
			// Only archive images whose path contains both "half" and "face" go through
			// ImageHelper.EraseBlackEdge.
			if (isLoadByBit && fileName.IndexOf ("half") > -1 && fileName.IndexOf ("face") > -1) {
				ImageHelper.EraseBlackEdge (bitmap);
			}
			bitmap.wrapMode = TextureWrapMode.Clamp;
			bitmap.filterMode = FilterMode.Bilinear;
		}
		return bitmap;
	}
	
	/// <summary>
	/// Returns an archive entry's raw encoded bytes, or null. Unlike LoadBitmap, it matches
	/// "Game/Graphics/" with that exact case and no separator fixes, and it reads only
	/// OVal.fileResources, ignoring the update index; other paths yield null.
	/// </summary>
	public static byte[] LoadBitmapByte(string fileName)
	{
		byte[] bitmap = null;
		if (fileName.Contains ("Game/Graphics/")) {
			fileName = fileName.Remove (fileName.IndexOf ("Game/Graphics"), 13);
			int[] pos = new int[2]{ -1, -1 };													// 重置为-1
			if (OVal.hashResources.Contains (fileName)) {
				pos = (int[])OVal.hashResources [fileName];										// 取得文件在Resources.org中的位置
				if (!OVal.fileResources.CanRead) {														// 如果读取的资源文件不能读行
					OVal.print (">>> OBitmap：" + "File Cannot be Read!");
				}
				else {
					OVal.fileResources.Seek(pos[0], SeekOrigin.Begin);				// 把资源文件的指针移到图片文件起始
					int fileResourceSize = (int)OVal.fileResources.Length;
					if (pos [0] + pos [1] <= fileResourceSize) {							// 如果读取图片信息不会检查越界
						bitmap = new byte[pos [1]];					// 分配返回文件的字节内存
						OVal.fileResources.Read(bitmap, 0, pos[1]);					// 读取文件内容到内存
						return bitmap;
					}
					else {
						OVal.print (">>> OBitmap：" + "Out of File Range!");
					}
				}
				FileStream tempOFileResources = new FileStream (OVal.ResourcesPath, FileMode.Open, FileAccess.Read, FileShare.Read);	// 用于保存临时保存文件资源的来源
				tempOFileResources.Close();
			}
		}
		else
		{
			if (fileName.Contains(".png"))
			{
				int index = fileName.IndexOf(".png");
				fileName = fileName.Replace(".png", "");
			}
			if (fileName.Contains(".jpg"))
			{
				int index = fileName.IndexOf(".jpg");
				fileName = fileName.Replace(".jpg", "");
			}
		}
		return bitmap;
	}
	public static void FindBitmapPos(string strFileName)
	{
	}
	public static System.Drawing.Bitmap LoadBitampAllPath(string fileName)
	{
		return null;
	}
	
	public static System.Drawing.Bitmap Zoom(System.Drawing.Bitmap bitmap)
	{
		if (bitmap == null)
		{
			return null;
		}
		return null;
	}
	
	public static System.Drawing.Bitmap Zoom(System.Drawing.Bitmap bitmap, float w, float h)
	{
		return bitmap;
	}
	
	public static void saveBmp(string path, Texture2D bmp)
	{
	}
}

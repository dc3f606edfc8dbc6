/*
 * Loads an animation data file into memory: header strings, an optional background texture,
 * per-part frame timing and image-index tables, and a list of decoded part textures. The
 * constructor opens the file through a LockedFileLoader, runs Parse and disposes the loader, so
 * every field Parse fills is set once the constructor returns. Parse reads strictly in file order,
 * and each section's count comes before its entries.
 */
using System.Collections.Generic;
using UnityEngine;
public class Dofadata
{
    public string magic;
    public int DecCount;
    /// <summary>
    /// Names and values are kept in two parallel lists, so DecName[i] pairs with DecValue[i].
    /// </summary>
    public List<string> DecName = new List<string>();
    public List<string> DecValue = new List<string>();
    public string name;
    public int BGLength;
    public Texture2D Bg;
    public int PartsCount;
    public List<string> PartName = new List<string>();
    public List<int> PartFrameCount = new List<int>();
    /// <summary>
    /// Keyed by part index (0 to PartsCount-1); each list holds that part's image indexes, one per
    /// frame.
    /// </summary>
    public Dictionary<int, List<int>> FrameDataIndex = new Dictionary<int, List<int>>();
    /// <summary>
    /// Uses the same keys as FrameDataIndex; each list holds the per-frame times in the same order.
    /// </summary>
    public Dictionary<int, List<int>> FrameTime = new Dictionary<int, List<int>>();
    public Dictionary<int, int> FrameSpace = new Dictionary<int, int>();
    public int PartsImageCount;
    public Dictionary<int, int> _anitype = new Dictionary<int, int>();
    public List<Texture2D> piclis = new List<Texture2D>();
    public string followname;
    public Dofadata(string filename)
    {
        using (OrgLoader orgLoader = new LockedFileLoader(filename))
        {
            this.Parse(orgLoader);
        }
    }
    protected void Parse(OrgLoader loader)
    {
        this.magic = loader.ReadMs();
        this.DecCount = loader.ReadInt();
        for (int i = 0; i < DecCount; i++)
        {
            this.DecName.Add(loader.ReadString());
        }
        // All names are read before any value, so the value loop starts only after the last name.
        for (int i = 0; i < DecCount; i++)
        {
            this.DecValue.Add(loader.ReadString());
        }
        this.name = loader.ReadString();
        this.BGLength = loader.ReadInt();
        // A length under 10 means no background bytes follow, so Bg stays null and the stream
        // continues with the part count.
        if (this.BGLength >= 10)
        {
            this.Bg = ImageHelper.CreateTextureFromBuffer(loader.ReadByte(this.BGLength));
        }
        this.PartsCount = loader.ReadInt();
        for (int i = 0; i < PartsCount; i++)
        {
            List<int> frameIndexes = new List<int>();
            List<int> frameTimes = new List<int>();
            this.PartName.Add(loader.ReadString());
            int frameCount = loader.ReadInt();
            this.PartFrameCount.Add(frameCount);
            for (int l = 0; l < frameCount; l++)
            {
                // Each frame is stored as a time followed by an image index.
                frameTimes.Add(loader.ReadInt());
                frameIndexes.Add(loader.ReadInt());
            }
            this.FrameDataIndex.Add(i, frameIndexes);
            this.FrameTime.Add(i, frameTimes);
        }
        this.PartsImageCount = loader.ReadInt();
        for (int i = 0; i < this.PartsImageCount; i++)
        {
            // Each part image is length-prefixed: an int byte count, then that many bytes.
            Texture2D texture2D = ImageHelper.CreateTextureFromBuffer(loader.ReadByte(loader.ReadInt()));
            // Buffers that fail to decode are dropped, so piclis can be shorter than
            // PartsImageCount and the images after a dropped one move down one index.
            if (null == texture2D)
            {
                continue;
            }
            // For a file whose name contains this marker, each transparent pixel takes the
            // background pixel at the same index. This needs Bg to be set and each part image to
            // have at least as many pixels as the background.
            if (this.name.IndexOf("时尚少女_540") > -1)
            {
                Color32[] pixels = texture2D.GetPixels32();
                Color32[] bgPixels = this.Bg.GetPixels32();
                int width = this.Bg.width;
                int height = this.Bg.height;
                // A texture of more than 2,560,000 pixels skips this step and is also left out of
                // piclis.
                if (pixels.Length > 2560000)
                {
                    continue;
                }
                for (int j = 0; j < height; j++)
                {
                    for (int n = 0; n < width; n++)
                    {
                        int pixelIndex = j * width + n;
                        Color32 color = pixels[pixelIndex];
                        Color32 bgColor = bgPixels[pixelIndex];
                        // Only fully transparent pixels are replaced; for example, a pixel
                        // (10,20,30,0) over a background pixel (200,100,50,255) becomes
                        // (200,100,50,255).
                        if (color.a == 0)
                        {
                            if (bgColor.a != 0)
                            {
                                color.r = bgColor.r;
                                color.g = bgColor.g;
                                color.b = bgColor.b;
                            }
                            pixels[pixelIndex] = bgColor;
                        }
                    }
                }
                texture2D.SetPixels32(pixels);
                // Apply pushes the edited pixel array back into the texture so the composited
                // image is what gets stored.
                texture2D.Apply();
            }
            this.piclis.Add(texture2D);
        }
    }
}

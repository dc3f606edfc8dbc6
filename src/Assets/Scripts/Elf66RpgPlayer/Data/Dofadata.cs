using System.Collections.Generic;
using UnityEngine;
public class Dofadata
{
    public string magic;
    public int DecCount;
    public List<string> DecName = new List<string>();
    public List<string> DecValue = new List<string>();
    public string name;
    public int BGLength;
    public Texture2D Bg;
    public int PartsCount;
    public List<string> PartName = new List<string>();
    public List<int> PartFrameCount = new List<int>();
    public Dictionary<int, List<int>> FrameDataIndex = new Dictionary<int, List<int>>();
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
        for (int j = 0; j < DecCount; j++)
        {
            this.DecValue.Add(loader.ReadString());
        }
        this.name = loader.ReadString();
        this.BGLength = loader.ReadInt();
        if (this.BGLength >= 10)
        {
            this.Bg = ImageHelper.CreateTextureFromBuffer(loader.ReadByte(this.BGLength));
        }
        this.PartsCount = loader.ReadInt();
        for (int k = 0; k < PartsCount; k++)
        {
            List<int> list = new List<int>();
            List<int> list2 = new List<int>();
            string item = loader.ReadString();
            this.PartName.Add(item);
            int num = loader.ReadInt();
            this.PartFrameCount.Add(num);
            for (int l = 0; l < num; l++)
            {
                list2.Add(loader.ReadInt());
                list.Add(loader.ReadInt());
            }
            this.FrameDataIndex.Add(k, list);
            this.FrameTime.Add(k, list2);
        }
        this.PartsImageCount = loader.ReadInt();
        for (int m = 0; m < this.PartsImageCount; m++)
        {
            int length = loader.ReadInt();
            byte[] buffer = loader.ReadByte(length);
            Texture2D texture2D = ImageHelper.CreateTextureFromBuffer(buffer);
            if (null == texture2D)
            {
                continue;
            }
            if (this.name.IndexOf("时尚少女_540") > -1)
            {
                Color32[] pixels = texture2D.GetPixels32();
                Color32[] pixels2 = this.Bg.GetPixels32();
                int width = this.Bg.width;
                int height = this.Bg.height;
                if (pixels.Length > 2560000)
                {
                    continue;
                }
                for (int j = 0; j < height; j++)
                {
                    for (int n = 0; n < width; n++)
                    {
                        int num2 = j * width + n;
                        Color32 color = pixels[num2];
                        Color32 color2 = pixels2[num2];
                        if (color.a == 0)
                        {
                            if (color2.a != 0)
                            {
                                color.r = color2.r;
                                color.g = color2.g;
                                color.b = color2.b;
                            }
                            pixels[num2] = color2;
                        }
                    }
                }
                texture2D.SetPixels32(pixels);
                texture2D.Apply();
            }
            this.piclis.Add(texture2D);
        }
    }
}

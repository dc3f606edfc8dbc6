using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 位图字体：读取 font.list 和 *.xfi，逐步生成字形，把文字画成子对象
/// </summary>
public static class UFont
{
    /// <summary>字体文件名："名字$大小.xfi" 的名字部分</summary>
    public static string BitmapFontName;
    /// <summary>字体文件名的大小部分</summary>
    public static int BitmapFontSize;
    /// <summary>全部字形已生成</summary>
    public static bool BitmapFontReady;
    /// <summary>行高</summary>
    public static float fontHeight;

    // 一个字形：xfi 里的数据和生成的图片
    private class Glyph
    {
        public string ch;
        public int width;
        public int height;
        public byte[] alpha;    // 透明度，从上一行开始
        public Sprite sprite;
    }

    private static List<Glyph> glyphList;                   // xfi 的顺序（未读取时为 null）
    private static Dictionary<string, Glyph> glyphs = new Dictionary<string, Glyph>();
    private static int processed;                           // 已生成的字形数
    private static List<GameObject> replayLines = new List<GameObject>();   // 回顾的各行

    /// <summary>读取字形文件（普通包自己取得数据）</summary>
    public static void loadXFIlist()
    {
        loadFontlist(File.ReadAllBytes(OVal.strFontFilePath + "font.list"));
        loadXFIlist(File.ReadAllBytes(OVal.strFontFilePath + BitmapFontName + "$" + BitmapFontSize + ".xfi"));
    }

    /// <summary>读取字形文件</summary>
    public static void loadXFIlist(byte[] xfi)
    {
        OReadData read = new OReadData(xfi);
        int lineHeight = read.ReadInt();
        int count = read.ReadInt();
        List<Glyph> list = new List<Glyph>();
        Dictionary<string, Glyph> dic = new Dictionary<string, Glyph>();
        for (int i = 0; i < count; i++)
        {
            Glyph g = new Glyph();
            g.ch = read.ReadString();
            g.width = read.ReadInt();
            g.height = read.ReadInt();
            g.alpha = read.ReadByte(g.width * g.height);
            list.Add(g);
            dic[g.ch] = g;
        }
        fontHeight = lineHeight;
        glyphList = list;
        glyphs = dic;
        processed = 0;
        BitmapFontReady = false;
    }

    /// <summary>读取 font.list</summary>
    public static void loadFontlist(byte[] fontList)
    {
        OReadData read = new OReadData(fontList);
        BitmapFontName = read.ReadString();
        BitmapFontSize = read.ReadInt();
    }

    /// <summary>生成接下来的 count 个字形</summary>
    public static void ProcessNextFonts(int count)
    {
        if (glyphList == null)
        {
            return;
        }
        for (int n = 0; n < count && processed < glyphList.Count; n++, processed++)
        {
            Glyph g = glyphList[processed];
            // 白色像素，透明度取字形数据；贴图从下一行开始
            Color32[] pixels = new Color32[g.width * g.height];
            for (int y = 0; y < g.height; y++)
            {
                for (int x = 0; x < g.width; x++)
                {
                    pixels[(g.height - 1 - y) * g.width + x] = new Color32 { r = 255, g = 255, b = 255, a = g.alpha[y * g.width + x] };
                }
            }
            Texture2D tex = new Texture2D(g.width, g.height, TextureFormat.ARGB32, false);
            tex.name = g.ch;
            tex.SetPixels32(pixels);
            tex.Apply();
            g.sprite = Sprite.Create(tex, new Rect(0, 0, g.width, g.height), new Vector2(0f, 1f));
        }
        if (processed >= glyphList.Count)
        {
            BitmapFontReady = true;
        }
    }

    /// <summary>已生成字形的比例 0..1</summary>
    public static float GetReadProgress()
    {
        if (glyphList == null)
        {
            return 0f;
        }
        if (glyphList.Count == 0)
        {
            return 1f;
        }
        return processed / (float)glyphList.Count;
    }

    /// <summary>在 parent 下画文字（先删掉 parent 下原来的字），从 (0,0) 开始，writeX 返回宽度；"|n" 换行</summary>
    public static void SetButtonFont(GameObject parent, string text, OColor color, int preFontNum, ref float writeX, ref float writeY)
    {
        foreach (Transform child in parent.transform)
        {
            Object.Destroy(child.gameObject);
        }
        Vector2 writePoint = Vector2.zero;
        float width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '|' && i + 1 < text.Length && text[i + 1] == 'n')
            {
                writePoint.x = 0;
                writePoint.y -= fontHeight;
                i++;
                continue;
            }
            SetCharFont(parent, text.Substring(i, 1), color, ref writePoint);
            if (writePoint.x > width)
            {
                width = writePoint.x;
            }
        }
        writeX = width;
        writeY = writePoint.y;
    }

    /// <summary>在 parent 下的 writePoint 画一个字，writePoint.x 前进（没有字形时前进半个字号）</summary>
    public static void SetCharFont(GameObject parent, string ch, OColor color, ref Vector2 writePoint)
    {
        if (LocalLang.preLang == LangType.TW)
        {
            ch = LocalLang.instance.GetFanValue(ch);   // 繁体
        }
        Glyph g;
        if (!glyphs.TryGetValue(ch, out g) || g.sprite == null)
        {
            writePoint.x += BitmapFontSize / 2f;
            return;
        }
        GameObject obj = new GameObject();
        obj.name = ch;
        Image img = obj.AddComponent<Image>();
        img.sprite = g.sprite;
        img.color = color.GetUnityColor();
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(g.width, g.height);
        obj.transform.SetParent(parent.transform, false);
        rt.localPosition = new Vector3(writePoint.x, writePoint.y, 0);
        writePoint.x += g.width;
    }

    /// <summary>
    /// 在 UCanvas.viewContent 的 writePoint 处画一行回顾，超出视图宽度时换行（writePoint.y 下移一行）；
    /// 每一行是一个字形的父对象，index 是已画的行数，writePoint.x 返回最后一行的宽度
    /// </summary>
    public static void SetReplayFont(string line, OColor color, ref int index, ref Vector2 writePoint)
    {
        float width = UCanvas.viewContent.GetComponent<RectTransform>().sizeDelta.x;
        GameObject holder = NewReplayLine(index++, writePoint);
        Vector2 p = Vector2.zero;
        for (int i = 0; i < line.Length; i++)
        {
            string ch = line.Substring(i, 1);
            Glyph g;
            float w = glyphs.TryGetValue(ch, out g) && g.sprite != null ? g.width : BitmapFontSize / 2f;
            if (p.x > 0 && p.x + w > width)
            {
                writePoint.y -= fontHeight;
                holder = NewReplayLine(index++, writePoint);
                p = Vector2.zero;
            }
            SetCharFont(holder, ch, color, ref p);
        }
        writePoint.x += p.x;
    }

    // 回顾的一行（字形的父对象）
    private static GameObject NewReplayLine(int index, Vector2 writePoint)
    {
        GameObject obj = new GameObject();
        obj.name = "Replay" + index;
        obj.transform.SetParent(UCanvas.viewContent.transform, false);
        obj.transform.localPosition = new Vector3(writePoint.x, writePoint.y, 0);
        replayLines.Add(obj);
        return obj;
    }

    /// <summary>删除回顾的字形（b 未使用，SReplay 传 false）</summary>
    public static void ClearReplayFont(bool b)
    {
        foreach (GameObject obj in replayLines)
        {
            Object.Destroy(obj);
        }
        replayLines.Clear();
    }

    /// <summary>释放字体数据</summary>
    public static void dispose()
    {
        if (glyphList != null)
        {
            foreach (Glyph g in glyphList)
            {
                if (g.sprite != null)
                {
                    Object.Destroy(g.sprite.texture);
                    Object.Destroy(g.sprite);
                }
            }
        }
        glyphList = null;
        glyphs = new Dictionary<string, Glyph>();
        processed = 0;
        BitmapFontReady = false;
        BitmapFontName = null;
        BitmapFontSize = 0;
        fontHeight = 0;
    }
}

// Stand-in for the game editor's export (not the editor): writes a game folder (Game.bin, Resources.oge,
// font.list, <font>$<size>.xfi, iapitem.dll) from a plain text description (format: Description.cs),
// with the project's own OWriteData. Every D* part is written in its reader's field order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class OrgMaker
{
    public static int Main(string[] args)
    {
        if (args.Length < 2 || args.Length > 3 || (args.Length == 3 && args[2] != "--independent"))
        {
            Console.Error.WriteLine("usage: OrgMaker <description.txt> <outDir> [--independent]");
            return 2;
        }
        try
        {
            Build(args[0], args[1], args.Length == 3);
        }
        catch (Exception e) when (e is FormatException || e is IOException || e is InvalidOperationException)
        {
            Console.Error.WriteLine("OrgMaker: " + e.Message);
            return 1;
        }
        Console.WriteLine("wrote " + Path.GetFullPath(args[1]));
        return 0;
    }

    /// <summary>Writes the game folder: normal = every file in outDir; independent = outDir/assets/ + outDir/Resources.oge</summary>
    public static void Build(string descriptionPath, string outDir, bool independent)
    {
        GameDescription d = GameDescription.Load(descriptionPath);
        GameWriter w = new GameWriter(d);
        byte[] gameBin = w.GameBin();
        byte[] resources = ResourcesOge(d);
        foreach (Rune r in d.Get("fontchars", "-")[0].EnumerateRunes())
            w.Chars.Add(r.Value);
        foreach (string k in d.UnusedKeys())
            Console.Error.WriteLine("OrgMaker: unknown key '" + k + "' ignored");
        string assets = independent ? Path.Combine(outDir, "assets") : outDir;
        OWriteData.writeFile(gameBin, Path.Combine(assets, "Game.bin"));
        OWriteData.writeFile(resources, Path.Combine(outDir, "Resources.oge"));

        string[] font = d.Get("font", "24", "SimHei");
        int size = int.Parse(font[0]);
        List<byte> list = new List<byte>();
        OWriteData.writeString(list, font[1]);
        OWriteData.writeInt(list, size, -1);
        OWriteData.writeFile(list.ToArray(), Path.Combine(assets, "font.list"));
        OWriteData.writeFile(Xfi(size, w.Chars), Path.Combine(assets, font[1] + "$" + size + ".xfi"));

        list = new List<byte>();
        OWriteData.writeInt(list, d.PayItems.Count, -1);
        foreach (KeyValuePair<string, int> p in d.PayItems)
        {
            OWriteData.writeString(list, p.Key);
            OWriteData.writeInt(list, p.Value, -1);
        }
        OWriteData.writeFile(list.ToArray(), Path.Combine(assets, "iapitem.dll"));
    }

    /// <summary>Name as OBitmap looks it up: lower case, "game/graphics" removed, leading '/'</summary>
    public static string ResourceName(string path)
    {
        string n = path.Replace('\\', '/').ToLowerInvariant().TrimStart('/');
        if (n.StartsWith("game/graphics"))
            n = n.Substring("game/graphics".Length);
        return "/" + n.TrimStart('/');
    }

    /// <summary>Resources.oge: count, index size, (name, absolute offset, length) each, then the files</summary>
    private static byte[] ResourcesOge(GameDescription d)
    {
        List<string> names = new List<string>();
        List<byte[]> files = new List<byte[]>();
        foreach (KeyValuePair<string, string> im in d.Images)
        {
            string name = ResourceName(im.Key);
            if (names.Contains(name))
                throw new InvalidOperationException("image packed twice: " + name);
            names.Add(name);
            files.Add(File.ReadAllBytes(Path.Combine(d.BaseDir, im.Value)));
        }
        foreach (string[] f in d.All("oaf", "", "", ""))
        {
            names.Add(ResourceName(f[0]));
            files.Add(Oaf(d.BaseDir, f[0], f[1], f[2]));
        }
        int indexSize = 0;
        foreach (string n in names)
            indexSize += 4 + Encoding.UTF8.GetByteCount(n) + 8;
        List<byte> list = new List<byte>();
        OWriteData.writeInt(list, names.Count, -1);
        OWriteData.writeInt(list, indexSize, -1);
        int offset = 8 + indexSize;
        for (int i = 0; i < names.Count; i++)
        {
            OWriteData.writeString(list, names[i]);
            OWriteData.writeInt(list, offset, -1);
            OWriteData.writeInt(list, files[i].Length, -1);
            offset += files[i].Length;
        }
        foreach (byte[] f in files)
            list.AddRange(f);
        return list.ToArray();
    }

    /// <summary>Dynamic picture (Dofadata): magic, no declarations, name, background (length + bytes), parts (name,
    /// frame count, per frame the frames it shows + picture index), pictures (length + bytes each, in first use order)</summary>
    public static byte[] Oaf(string baseDir, string path, string bg, string parts)
    {
        List<byte> list = new List<byte>();
        List<string> pics = new List<string>();
        OWriteData.writeString(list, "OAF");
        OWriteData.writeInt(list, 0, -1);
        OWriteData.writeString(list, Path.GetFileNameWithoutExtension(path));
        byte[] b = bg.Length > 0 ? File.ReadAllBytes(Path.Combine(baseDir, bg)) : new byte[0];
        OWriteData.writeInt(list, b.Length, -1);
        list.AddRange(b);
        string[] ps = parts.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        OWriteData.writeInt(list, ps.Length, -1);
        foreach (string p in ps)
        {
            string[] frames = p.Substring(p.IndexOf('=') + 1).Split(',');
            OWriteData.writeString(list, p.Substring(0, p.IndexOf('=')));
            OWriteData.writeInt(list, frames.Length, -1);
            foreach (string f in frames)
            {
                string pic = f.Substring(0, f.LastIndexOf(':'));
                if (!pics.Contains(pic))
                    pics.Add(pic);
                OWriteData.writeInt(list, int.Parse(f.Substring(f.LastIndexOf(':') + 1)), -1);
                OWriteData.writeInt(list, pics.IndexOf(pic), -1);
            }
        }
        OWriteData.writeInt(list, pics.Count, -1);
        foreach (string pic in pics)
        {
            b = File.ReadAllBytes(Path.Combine(baseDir, pic));
            OWriteData.writeInt(list, b.Length, -1);
            list.AddRange(b);
        }
        return list.ToArray();
    }

    /// <summary>Bitmap font: line height, glyph count, then per glyph the character, width, height and alpha bytes
    /// (top row first); placeholder glyphs (a box outline, blank for spaces) for printable ASCII and the texts' characters</summary>
    public static byte[] Xfi(int size, SortedSet<int> textChars)
    {
        SortedSet<int> order = new SortedSet<int>();
        for (int c = 0x20; c < 0x7f; c++)
            order.Add(c);
        foreach (int c in textChars)
            if (c > 0x7f)
                order.Add(c);
        List<byte> list = new List<byte>();
        OWriteData.writeInt(list, size + 4, -1);
        OWriteData.writeInt(list, order.Count, -1);
        foreach (int c in order)
        {
            int w = c < 0x80 ? size / 2 : size;
            OWriteData.writeString(list, char.ConvertFromUtf32(c));
            OWriteData.writeInt(list, w, -1);
            OWriteData.writeInt(list, size, -1);
            byte[] a = new byte[w * size];
            if (!Rune.IsWhiteSpace(new Rune(c)))
                for (int y = 0; y < size; y++)
                    for (int x = 0; x < w; x++)
                        if (x == 0 || y == 0 || x == w - 1 || y == size - 1)
                            a[y * w + x] = 255;
            list.AddRange(a);
        }
        return list.ToArray();
    }
}

/// <summary>Writes Game.bin; each method mirrors one reader's constructor</summary>
public class GameWriter
{
    /// <summary>Every character of the strings written (for the font's glyphs)</summary>
    public SortedSet<int> Chars = new SortedSet<int>();
    private GameDescription d;
    private List<byte> b = new List<byte>();

    public GameWriter(GameDescription d)
    {
        this.d = d;
    }

    private void I(int v) => OWriteData.writeInt(b, v, -1);
    private void I(string v) => I(int.Parse(v));
    private void B(string v) => B(v == "1" || v.ToLowerInvariant() == "true");
    private void B(bool v) => OWriteData.writeBool(b, v, -1);

    private void S(string s)
    {
        foreach (Rune r in s.EnumerateRunes())
            Chars.Add(r.Value);
        OWriteData.writeString(b, s);
    }

    private string[] Get(string key, params string[] defaults) => d.Get(key, defaults);
    private string V(string key, string def) => d.Get(key, def)[0];

    /// <summary>DFileName: int 0, int iFrom, string name</summary>
    private void FileName(string name)
    {
        I(0);
        I(0);
        S(name);
    }

    private void FileNameOf(string key) => FileName(Get(key, "")[0]);

    /// <summary>DMusicItem: int 0, DFileName, int volume</summary>
    private void Music(string key)
    {
        string[] m = Get(key, "", "100");
        I(0);
        FileName(m[0]);
        I(m[1]);
    }

    /// <summary>DButtonIndex: int 0, index, x, y (fields f[at..at+2])</summary>
    private void ButtonIndex(string[] f, int at)
    {
        I(0);
        I(f[at]);
        I(f[at + 1]);
        I(f[at + 2]);
    }

    private void ButtonIndex(string key) => ButtonIndex(Get(key, "0", "0", "0"), 0);

    private void ButtonIndexList(string key)
    {
        List<string[]> all = d.All(key, "0", "0", "0");
        I(all.Count);
        foreach (string[] f in all)
            ButtonIndex(f, 0);
    }

    /// <summary>DViewport: int 0, x, y, width, height</summary>
    private void Viewport(string key)
    {
        string[] size = Get("size", "960", "540");
        string[] v = Get(key, "0", "0", size[0], size[1]);
        I(0); I(v[0]); I(v[1]); I(v[2]); I(v[3]);
    }

    /// <summary>count, then per event int 0 + DEvent (code, indent, argc, args)</summary>
    private void Events(List<EventLine> events)
    {
        I(events.Count);
        foreach (EventLine e in events)
        {
            I(0); I(e.Code); I(e.Indent); I(e.Args.Length);
            foreach (string a in e.Args)
                S(a);
        }
    }

    /// <summary>OMain.NewDmain: "ORGDAT", DHeadr, DSystem, save size, project, stories, float buttons (104+)</summary>
    public byte[] GameBin()
    {
        b = new List<byte>();
        S("ORGDAT");
        string[] size = Get("size", "960", "540");
        int version = int.Parse(V("version", "104"));
        string title = V("title", "Untitled");
        // DHeadr
        string[] maxPic = Get("maxpic", size[0], size[1]);
        I(version); I(size[0]); I(size[1]); I(maxPic[1]); I(maxPic[0]);
        S(V("guid", "00000000-0000-0000-0000-000000000000"));
        S(title);
        I(V("pver", "0")); I(0); I(0);
        SystemData(version);
        I(V("savesize", "0"));
        S(Get("project", title)[0]);
        I(d.Stories.Count);
        foreach (Block s in d.Stories)
        {
            List<byte> outer = b;
            b = new List<byte>();
            S(s.Fields[1]);
            I(s.Fields[0]);
            Events(s.Events);
            byte[] blob = b.ToArray();
            b = outer;
            I(blob.Length);
            b.AddRange(blob);
        }
        if (version >= 104)
        {
            I(d.Floats.Count);
            foreach (Block f in d.Floats)
                FloatButtonData(f);
        }
        return b.ToArray();
    }

    private void SystemData(int version)
    {
        I(V("gameid", "0"));
        string[] font = Get("font", "24", "SimHei");
        string[] colors = Get("fontcolor", "255,255,255", "0,0,0");
        S(font[1]); I(font[0]); S(colors[0]); S(colors[1]);
        I(V("fontstyle", "0"));
        B(V("skiptitle", "0"));
        I(V("start", "1"));
        B(false);
        FileNameOf("icon");
        B(V("showad", "0"));
        string[] aw = Get("authorwords", "0", "");
        S(aw[1]);
        I(aw[0]);
        B(V("autorun", "0"));
        B(V("systemmenu", "1"));
        foreach (string se in new[] { "click", "move", "cancel", "error" })
            Music("se." + se);
        Title();
        GameMenu();
        CG();
        BGM();
        string[] save = Get("save.pic", "5", "10", "10");
        I(0); I(save[0]); I(save[1]); I(save[2]);
        MessageBox();
        I(0);
        FileNameOf("replay.back");
        ButtonIndex("replay.closebutton");
        Viewport("replay.viewport");
        Setting();
        List<string[]> buttons = d.All("button", "", "", "", "0", "0");
        I(buttons.Count);
        foreach (string[] f in buttons)
        {
            I(0); S(f[0]); FileName(f[1]); FileName(f[2]); I(f[3]); I(f[4]);
        }
        B(V("uiinitsave", "0"));
        if (version >= 103)
        {
            I(d.Cuis.Count);
            foreach (Block c in d.Cuis)
                CustomUIData(c);
            I(V("menuindex", "10001"));
        }
    }

    private void Title()
    {
        I(0);
        string logo = V("title.logo", "");
        B(Get("title.showlogo", logo.Length > 0 ? "1" : "0")[0]);
        FileName(logo);
        FileNameOf("title.image");
        B(V("title.draw", "1"));
        Music("title.bgm");
        ButtonIndexList("title.button");
    }

    private void GameMenu()
    {
        I(0);
        FileNameOf("menu.back");
        ButtonIndexList("menu.button");
    }

    private void CG()
    {
        I(0);
        FileNameOf("cg.back");
        string[] g = Get("cg.grid", "4", "150", "220");
        I(g[0]); I(g[1]); I(g[2]);
        string[] m = Get("cg.message", "0", "0", "0");
        B(m[0]); I(m[1]); I(m[2]);
        string[] p = Get("cg.pic", "5", "0", "0");
        I(p[0]); I(p[1]); I(p[2]);
        FileNameOf("cg.nopic");
        List<string[]> items = d.All("cg.item", "", "", "");
        I(items.Count);
        foreach (string[] f in items)
        {
            I(0); S(f[1]); FileName(f[0]); S(f[2]);
        }
        Viewport("cg.viewport");
        ButtonIndex("cg.backbutton");
        ButtonIndex("cg.closebutton");
    }

    private void BGM()
    {
        I(0);
        FileNameOf("bgm.back");
        string[] g = Get("bgm.grid", "4", "150", "220");
        I(g[0]); I(g[1]); I(g[2]);
        string[] show = Get("bgm.show", "0", "0");
        B(show[0]); B(show[1]);
        foreach (string k in new[] { "bgm.pic", "bgm.msg", "bgm.name" })
        {
            string[] xy = Get(k, "0", "0");
            I(xy[0]); I(xy[1]);
        }
        S(V("bgm.noname", ""));
        FileNameOf("bgm.nopic");
        List<string[]> items = d.All("bgm.item", "", "", "", "");
        I(items.Count);
        foreach (string[] f in items)
        {
            I(0); S(f[2]); FileName(f[0]); FileName(f[1]); S(f[3]);
        }
        Viewport("bgm.viewport");
        ButtonIndex("bgm.selectbutton");
        ButtonIndex("bgm.closebutton");
    }

    private void MessageBox()
    {
        I(0);
        // DTalkBox
        I(0);
        string[] back = Get("msg.back", "", "0", "0");
        FileName(back[0]); I(back[1]); I(back[2]);
        string[] text = Get("msg.text", "20", "20");
        I(text[0]); I(text[1]);
        string[] face = Get("msg.faceborder", "", "0", "0");
        FileName(face[0]); I(face[1]); I(face[2]);
        ButtonIndexList("msg.button");
        // DNameBox
        I(0);
        string[] name = Get("msg.name", "", "0", "0");
        FileName(name[0]); I(name[1]); I(name[2]);
        string[] nt = Get("msg.nametext", "10", "8", "0");
        I(nt[0]); I(nt[1]); B(nt[2]);
        I(V("msg.facestyle", "0"));
        I(V("msg.choicebutton", "0"));
    }

    private void Setting()
    {
        I(0);
        FileNameOf("setting.back");
        string[] t = Get("setting.title", "1", "0", "0", "0");
        B(t[0]); ButtonIndex(t, 1);
        string[] f = Get("setting.full", "0", "0", "0", "0");
        B(f[0]); ButtonIndex(f, 1);
        ButtonIndex("setting.win");
        B(V("setting.auto", "1"));
        ButtonIndex("setting.autoon");
        ButtonIndex("setting.autooff");
        ButtonIndex("setting.closebutton");
        string[] show = Get("setting.show", "1", "1", "1");
        B(show[0]); B(show[1]); B(show[2]);
        string[] bar = Get("setting.bar", "", "");
        FileName(bar[0]); FileName(bar[1]);
        foreach (string k in new[] { "setting.bgm", "setting.se", "setting.voice" })
        {
            string[] xy = Get(k, "0", "0");
            I(xy[0]); I(xy[1]);
        }
    }

    private void CustomUIData(Block c)
    {
        I(0);
        Events(c.Events);
        Events(c.After);
        I(c.Items.Count);
        foreach (Block it in c.Items)
        {
            string[] f = it.Fields;
            I(0);
            Events(it.Events);
            I(f[0]); B(f[1]); S(f[2]); S(f[3]); I(f[4]); B(f[5]);
            I(f[6]); I(f[7]); B(f[8]); I(f[9]); I(f[10]); S(f[11]);
        }
        I(c.Fields[0]); B(c.Fields[1]); B(c.Fields[2]);
    }

    private void FloatButtonData(Block fb)
    {
        Events(fb.Events);
        I(fb.Fields[0]); I(fb.Fields[1]); S(fb.Fields[2]);
        I(fb.Items.Count);
        foreach (Block el in fb.Items)
        {
            string[] e = el.Fields;
            I(e[0]); I(e[1]); I(e[2]); S(e[3]); B(e[4]); I(e[5]); I(e[6]); I(e[7]); S(e[8]);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.A.Module.Cloud;

/// <summary>
/// 存档辅助：截图、云存档的当前帧、二周目变量的读写，以及解锁记录和回顾记录
/// </summary>
public static class DSaveFile
{
    /// <summary>存档文件名（save 加槽号）</summary>
    public const string SaveFilePattern = "save*.oge";

    /// <summary>云存档的截图（PNG 的 base64）</summary>
    public static string screenShotBase64;

    /// <summary>存档缩略图（下一次存档写进存档文件）</summary>
    public static Texture2D screenShot;

    /// <summary>截取存档缩略图（本帧画完后）</summary>
    public static IEnumerator CaptureScreenshot(Rect area)
    {
        // ReadPixels needs the finished frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        // Destroys the previous texture first, so only one thumbnail is held.
        UnityEngine.Object.Destroy(screenShot);
        screenShot = Thumbnail(area);
    }

    /// <summary>截取云存档图片</summary>
    public static IEnumerator CaptureCloudScreenShot(Rect area)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = Thumbnail(area);
        screenShotBase64 = Convert.ToBase64String(tex.EncodeToPNG());
        // Only the base64 text is kept, so the texture is freed right away.
        UnityEngine.Object.Destroy(tex);
    }

    // 画面的 1/4 大小的缩略图：读取屏幕（本帧画完后），每 4 个像素取一个
    private static Texture2D Thumbnail(Rect area)
    {
        Texture2D screen = new Texture2D((int)area.width, (int)area.height, TextureFormat.RGB24, false);
        screen.ReadPixels(area, 0, 0);
        screen.Apply();
        // Each size is rounded, so 1280×720 becomes 320×180. Pixel (x, y) samples screen pixel
        // (4x, 4y).
        Texture2D tex = new Texture2D((int)(area.width / 4f + 0.5f), (int)(area.height / 4f + 0.5f), TextureFormat.RGB24, false);
        Color[] pixels = new Color[tex.width * tex.height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = screen.GetPixel(i % tex.width * 4, i / tex.width * 4);
        }
        tex.SetPixels(pixels);
        tex.Apply();
        UnityEngine.Object.Destroy(screen);
        return tex;
    }

    /// <summary>存档文件（存档位从 1 开始）</summary>
    public static string SavePath(int slot)
    {
        // For example, slot 3 gives save3.oge.
        return Path.Combine(OVal.saveFilePath, SaveFilePattern.Replace("*", slot.ToString()));
    }

    /// <summary>
    /// 存档：剧情名、日期、缩略图（PNG），剧情位置、变量、字符串、画面（图片、音乐、文本），回顾
    /// </summary>
    public static void SaveData(int slot)
    {
        // Config.xml 表示存档是新格式（9999 个变量，有天气和悬浮按钮）
        if (!File.Exists(OVal.XML_PATH))
        {
            // Written only once. The file's presence marks later saves as the new format.
            File.WriteAllText(OVal.XML_PATH, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Config SaveData=\"9999\" />\n");
        }
        OVal.IsOldSaveData = false;

        // Layout: name, date, PNG length plus bytes, logic, variables, strings, canvas, then the
        // replay count plus lines. LoadHeader and LoadData read in exactly this order.
        List<byte> list = new List<byte>();
        OWriteData.writeString(list, OVal.logic.StoryName, -1);
        OWriteData.writeString(list, TimeService.Instance.GetNowTime().ToString("yyyy/MM/dd HH:mm"), -1);
        // A missing screenshot is written as length 0, so LoadHeader returns pic as null.
        byte[] png = screenShot == null ? new byte[0] : screenShot.EncodeToPNG();
        OWriteData.writeInt(list, png.Length, -1);
        list.AddRange(png);
        OVal.logic.SaveLogic(list);
        OVal.system.vars.SaveData(list);
        OVal.system.strGame.SaveData(list);
        OVal.canvas.SaveData(list);
        OWriteData.writeInt(list, OVal.system.replay.replay.Count, -1);
        foreach (string line in OVal.system.replay.replay)
        {
            OWriteData.writeString(list, line, -1);
        }
        OWriteData.writeFile(OWriteData.listToByte(list), SavePath(slot));
    }

    /// <summary>存档位的剧情名、日期和缩略图（没有时为 null）；没有存档时返回 false</summary>
    public static bool LoadHeader(int slot, out string name, out string date, out Texture2D pic)
    {
        name = date = null;
        pic = null;
        if (!File.Exists(SavePath(slot)))
        {
            return false;
        }
        // Reads only the first three fields. The rest of the file is left unread.
        OReadData read = new OReadData(SavePath(slot));
        name = read.ReadString();
        date = read.ReadString();
        byte[] png = read.ReadByte(read.ReadInt());
        if (png.Length > 0)
        {
            // LoadImage resizes the 0×0 texture to the PNG's size.
            pic = new Texture2D(0, 0, TextureFormat.RGB24, false);
            pic.LoadImage(png);
        }
        return true;
    }

    /// <summary>读档，回到游戏画面；没有存档时什么也不做，返回 false</summary>
    public static bool LoadData(int slot)
    {
        if (!File.Exists(SavePath(slot)))
        {
            return false;
        }
        OReadData read = new OReadData(SavePath(slot));
        // Skips name, date and thumbnail, in the order SaveData wrote them.
        read.ReadString();
        read.ReadString();
        read.ReadByte(read.ReadInt());
        OVal.logic.LoadLogic(read);
        OVal.system.vars.LoadData(read, OVal.IsOldSaveData);
        OVal.system.strGame.LoadData(read, OVal.IsOldSaveData);
        // 文本在变量之后显示；回顾在最后替换（显示文本时追加的行不留下）
        OVal.canvas.LoadData(read, OVal.IsOldSaveData);
        List<string> replay = new List<string>();
        for (int i = read.ReadInt(); i > 0; i--)
        {
            replay.Add(read.ReadString());
        }
        OVal.system.replay.replay = replay;
        // The scene switches only after all state has been loaded.
        OVal.scene = new SGame();
        return true;
    }

    /// <summary>读云存档的一帧：剧情位置、变量、字符串、画面（图片、天气、音乐）、回顾，回到游戏画面</summary>
    public static void LoadData(FrameInfo f)
    {
        // Same order as the file-based LoadData. The replay list is copied, not shared with the
        // frame.
        OVal.logic.LoadLogic(f.Logic);
        OVal.system.vars.LoadData(f.SystemDefine.Vars);
        OVal.system.strGame.LoadData(f.SystemDefine.String);
        OVal.canvas.LoadData(f.Canvas, f.Music);
        OVal.system.replay.replay = new List<string>(f.RePlay.ReplayMessage);
        OVal.scene = new SGame();
    }

    /// <summary>当前游戏状态（云存档用），内容和存档文件相同</summary>
    public static FrameInfo GetCurrentFrameInfo()
    {
        FrameInfo f = new FrameInfo();
        f.Header = new DHeader();
        f.Header.Platform = "IPhone";
        f.Header.Version = OVal.version;
        f.Header.Name = OVal.data.ProjectName;
        f.Header.StoryName = OVal.logic.StoryName;
        // SaveTime is milliseconds from DateTimeToUnixTime, sent as text.
        f.Header.SaveTime = FunctionTools.DateTimeToUnixTime(TimeService.Instance.GetNowTime()).ToString();
        f.Header.IsFreeLimit = OMain.GetInstance().CountLimitFree() == "1";
        f.Logic = OVal.logic.SubStoryCount(new DLogic());
        f.Canvas = new DCanvas();
        f.Music = new DMusic();
        OVal.canvas.SaveData(f.Canvas, f.Music);
        f.Canvas.WeatherType = OVal.canvas.weather.currentType;
        // FloatStatus is 1 only when DataVersion is at least 104 and the float button is visible.
        f.Canvas.FloatStatus = OVal.DataVersion >= 104 && OVal.canvas.sFloatButton.isVisible ? 1 : 0;
        f.Canvas.CuiIndex = OVal.CUIFromIndex;
        f.Thumbnail = new DThumbnail();
        // This is the last CaptureCloudScreenShot result. It is null if none has run.
        f.Thumbnail.screenShot = screenShotBase64;
        f.SystemDefine = new DSystemDefine();
        OVal.system.vars.SaveData(f.SystemDefine);
        OVal.system.strGame.SaveData(f.SystemDefine);
        f.RePlay = new DGameReplay();
        f.RePlay.ReplayMessage = OVal.system.replay.replay.ToArray();
        return f;
    }

    /// <summary>读取二周目变量</summary>
    public static void LoadVarsEx()
    {
        // Without the file, varsEx keeps its current values.
        if (File.Exists(OVal.ExVarPath))
        {
            OVal.system.varsEx.LoadExData(new OReadData(OVal.ExVarPath), OVal.IsOldSaveData);
        }
    }

    /// <summary>保存二周目变量</summary>
    public static void SaveIVarsEx()
    {
        // Does nothing before the system data is loaded.
        if (OVal.system == null || OVal.system.varsEx == null)
            return;
        List<byte> list = new List<byte>();
        OVal.system.varsEx.SaveExData(list);
        OWriteData.writeFile(OWriteData.listToByte(list), OVal.ExVarPath);
    }

    /// <summary>
    /// 已解锁的CG和BGM
    /// </summary>
    public class SaveOther
    {
        /// <summary>已解锁的BGM序号</summary>
        public List<int> bgm_index = new List<int>();
        /// <summary>已解锁的CG序号</summary>
        public List<int> cg_index = new List<int>();

        public void LoadData()
        {
            // bgmcg.oge：BGM 个数与序号，CG 个数与序号
            bgm_index = new List<int>();
            // Both lists are reset before the file check, so a missing file gives empty lists.
            cg_index = new List<int>();
            if (!File.Exists(OVal.bgmcgPath))
                return;
            OReadData read = new OReadData(OVal.bgmcgPath);
            for (int i = read.ReadInt(); i > 0; i--)
                bgm_index.Add(read.ReadInt());
            for (int i = read.ReadInt(); i > 0; i--)
                cg_index.Add(read.ReadInt());
        }

        /// <summary>写入 bgmcg.oge（格式同 LoadData）</summary>
        public void SaveData()
        {
            // Duplicate numbers are written as they are. Nothing removes them.
            List<byte> list = new List<byte>();
            OWriteData.writeInt(list, bgm_index.Count, -1);
            foreach (int i in bgm_index)
                OWriteData.writeInt(list, i, -1);
            OWriteData.writeInt(list, cg_index.Count, -1);
            foreach (int i in cg_index)
                OWriteData.writeInt(list, i, -1);
            OWriteData.writeFile(list.ToArray(), OVal.bgmcgPath);
        }
    }

    /// <summary>
    /// 回顾记录（名字和文本）
    /// </summary>
    public class SaveReplay
    {
        /// <summary>所有行</summary>
        public List<string> replay = new List<string>();

        /// <summary>追加一行，isName 为 true 时是名字</summary>
        public void Add(string text, bool isName)
        {
            // Names are wrapped in 【】, which marks them apart from text lines.
            replay.Add(isName ? "【" + text + "】" : text);
        }
    }
}

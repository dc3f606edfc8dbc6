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

    /// <summary>云存档的截图</summary>
    public static string screenShotTex;

    /// <summary>截取存档缩略图</summary>
    public static IEnumerator CaptureScreenshot(Rect area)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>截取云存档图片</summary>
    public static IEnumerator CaptureCloudScreenShot(Rect area)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>当前游戏状态（云存档用）</summary>
    public static FrameInfo GetCurrentFrameInfo()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>读取二周目变量</summary>
    public static void LoadVarsEx()
    {
        if (File.Exists(OVal.ExVarPath))
        {
            OVal.system.varsEx.LoadExData(new OReadData(OVal.ExVarPath), OVal.IsOldSaveData);
        }
    }

    /// <summary>保存二周目变量</summary>
    public static void SaveIVarsEx()
    {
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
            cg_index = new List<int>();
            if (!File.Exists(OVal.bgmcgPath))
                return;
            OReadData read = new OReadData(OVal.bgmcgPath);
            for (int i = read.ReadInt(); i > 0; i--)
                bgm_index.Add(read.ReadInt());
            for (int i = read.ReadInt(); i > 0; i--)
                cg_index.Add(read.ReadInt());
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
            replay.Add(isName ? "【" + text + "】" : text);
        }
    }
}

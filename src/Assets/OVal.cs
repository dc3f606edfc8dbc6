using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 播放器的全局状态：当前场景、画布、解释器、游戏数据、文件路径、启动参数、屏幕参数和各种标志
/// </summary>
public static class OVal
{
    #region 场景与数据
    /// <summary>当前场景</summary>
    public static SBase scene { get; set; }
    /// <summary>游戏画布（图片、文本框、选项、菜单按钮）</summary>
    public static CMain canvas;
    /// <summary>主剧情解释器</summary>
    public static IMain logic;
    /// <summary>Game.bin 的内容</summary>
    public static DMain data;
    /// <summary>运行时状态（变量、字符串、音量、回顾、已解锁CG/BGM）</summary>
    public static DGameSystem system;
    /// <summary>Resources.oge 索引的读取器</summary>
    public static OReadData read;
    #endregion

    #region 游戏数据参数
    /// <summary>Game.bin 数据版本（≥103 自定义UI，≥104 悬浮按钮）</summary>
    public static int DataVersion;
    /// <summary>游戏宽度</summary>
    public static int GameWidth;
    /// <summary>游戏高度</summary>
    public static int GameHeight;
    /// <summary>图片图层数（事件 400–406 的图层 0–19）</summary>
    public static int iGamePicNum = 20;
    /// <summary>没有 Config.xml 时为 true（旧存档格式）</summary>
    public static bool IsOldSaveData;
    /// <summary>按旧安卓格式读取存档</summary>
    public static bool isCompatibleOldAndroid;
    /// <summary>启动后第一次读取二周目变量</summary>
    public static bool isFirstLoadData;
    /// <summary>原始字体大小</summary>
    public static int orgFontSize;
    #endregion

    #region 资源
    /// <summary>错误文件名的 1×1 占位图片的名字</summary>
    public static string faultTolerantTexture;
    /// <summary>资源路径（小写）→ int[3]{偏移, 长度, 更新文件序号}</summary>
    public static Hashtable hashResources;
    /// <summary>Resources.oge 的读取流</summary>
    public static FileStream fileResources;
    /// <summary>内存中的整个资源文件</summary>
    public static byte[] ResBytes;
    /// <summary>Other 目录的图片也从 Resources.oge 读取（编辑器把游戏的 Other 图片也打包在里面）</summary>
    public static bool bOtherFilesLoadByBit = true;
    /// <summary>未使用的图片数</summary>
    public static int unusedTexNum;
    /// <summary>图片变化（淡入淡出、移动、缩放、旋转、动画）中的图层</summary>
    public static List<ULayerImage> UpdatePicList;
    #endregion

    #region 文件路径
    /// <summary>Game.bin</summary>
    public static string strGameBinFile;
    /// <summary>Resources.oge</summary>
    public static string ResourcesPath;
    public static string ResourcesPathBase;
    /// <summary>huge.oge：二周目变量</summary>
    public static string ExVarPath;
    /// <summary>bgmcg.oge</summary>
    public static string bgmcgPath;
    /// <summary>Setting.ini</summary>
    public static string iniPath;
    /// <summary>iapitem.dll</summary>
    public static string strIapPath;
    /// <summary>font.list 和 *.xfi 所在目录</summary>
    public static string strFontFilePath;
    /// <summary>存档目录</summary>
    public static string saveFilePath;
    /// <summary>日志目录</summary>
    public static string logDirectort;
    /// <summary>log.txt</summary>
    public static string logPath;
    public static string audioPath;
    /// <summary>Config.xml</summary>
    public static string XML_PATH;
    /// <summary>userinfo.oge</summary>
    public static string userIDPath;
    /// <summary>varsEx.oge</summary>
    public static string varsExPath;
    public static string loadFileStatusPath;
    /// <summary>OrgMenu.jpg</summary>
    public static string OrgPath;
    /// <summary>flower.oge</summary>
    public static string flowerPath;
    public static string videoPath;
    /// <summary>动态图片目录</summary>
    public static string dynamicPicPath;
    /// <summary>本地云存档文件</summary>
    public static string cloudJsonPath;
    public static string cloudNormalEXJsonPath;
    public static string cloudFreeEXJsonPath;
    public static string localSaveJsonPath;
    /// <summary>安卓数据根目录（启动参数12）</summary>
    public static string androidRootPath;
    /// <summary>安卓 Resources.oge 路径（启动参数14）</summary>
    public static string androidResourcePath;
    #endregion

    #region 启动参数
    public static string guid;
    public static string userId;
    public static string version;
    public static string token;
    /// <summary>游戏序号（也是游戏目录名）</summary>
    public static string gindex;
    /// <summary>宿主屏幕宽度</summary>
    public static int iosToUnityGameWidth;
    /// <summary>宿主屏幕高度</summary>
    public static int iosToUnityGameHeight;
    /// <summary>已登录用户</summary>
    public static bool isFreeUser;
    /// <summary>普通包（安卓Java播放音频，没有鲜花）</summary>
    public static bool isNormalGame;
    public static bool isDianTangGame;
    /// <summary>关闭云功能</summary>
    public static bool CloseCloud;
    #endregion

    #region 付费与鲜花
    /// <summary>付费项目ID → 二周目变量序号</summary>
    public static Hashtable hashExVar = new Hashtable();
    public static int uflowerNum;
    /// <summary>开始时拥有的鲜花数</summary>
    public static int startOwnFlowerNum;
    /// <summary>当前鲜花数</summary>
    public static int curentOwnFlowerNum;
    /// <summary>支付中</summary>
    public static bool isPaying;
    public static bool isPayOrAwarding;
    /// <summary>内购中</summary>
    public static bool bBuying;
    #endregion

    #region 屏幕适配
    public static int ScreenWidth;
    public static int ScreenHeight;
    /// <summary>上下边距</summary>
    public static float marginTB;
    /// <summary>缩放比例</summary>
    public static float ratioRoom;
    /// <summary>触摸Y坐标的像素边距</summary>
    public static float marginTB2;
    /// <summary>每个游戏像素的屏幕像素数</summary>
    public static float GameCavasZoom;
    /// <summary>场景缩放</summary>
    public static float zoomSceneF;
    public static float glTopixelRatio;
    public static float glZoomRatio;
    #endregion

    #region 帧率
    /// <summary>目标帧率</summary>
    public static int FPS;
    /// <summary>实测帧率（≤60）</summary>
    public static int GameFPS;
    public static float FpsRadio;
    /// <summary>文字速度：0 立即，1 每行，2 两字，其他 每字</summary>
    public static int ReadSpeed = 3;
    #endregion

    #region 标志
    /// <summary>第一次启动</summary>
    public static bool isFirst = true;
    /// <summary>游戏结束</summary>
    public static bool isEnd;
    /// <summary>下一帧结束游戏</summary>
    public static bool isQuit;
    /// <summary>本帧有触摸移动</summary>
    public static bool isTouch;
    /// <summary>宿主菜单打开时为 false</summary>
    public static bool isOrgClick = true;
    /// <summary>震动中</summary>
    public static bool isShackRunning;
    public static bool isMall;
    /// <summary>菜单打开时暂停图片更新</summary>
    public static bool bIsNeedPicPause;
    /// <summary>下一帧截图</summary>
    public static bool bOpenCapturePic;
    /// <summary>强制推进文本</summary>
    public static bool bLoadPre;
    /// <summary>文字可见</summary>
    public static bool bTextVisible;
    /// <summary>事件时间记录中</summary>
    public static bool bStartEventRecord;
    /// <summary>在自定义UI中</summary>
    public static bool inSCui;
    /// <summary>在自定义UI中打开菜单</summary>
    public static bool inSCuiOpenScui;
    /// <summary>子界面关闭后返回的自定义UI序号，-1 无</summary>
    public static int CUIFromIndex = -1;
    #endregion

    /// <summary>输出日志</summary>
    public static void print(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    /// <summary>释放未使用的图片</summary>
    public static void ReleaseUnusedResource()
    {
        // The counter is cleared before unloading. UnloadUnusedAssets runs asynchronously, so
        // textures may still be in memory when this method returns.
        unusedTexNum = 0;
        UnityEngine.Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Copies only top-level files that match DSaveFile.SaveFilePattern. It returns without copying
    /// when saveFilePath is null, when it equals the guest folder (trailing slashes ignored), when
    /// the guest folder is missing, or when the target already holds any file.
    /// </summary>
    public static void FileCopy()
    {
        // 登录用户的存档目录为空时，把游客存档复制过去
        string guest = androidRootPath + gindex;
        if (saveFilePath == null || saveFilePath.TrimEnd('/') == guest.TrimEnd('/') || !Directory.Exists(guest))
            return;
        if (Directory.Exists(saveFilePath) && Directory.GetFiles(saveFilePath).Length > 0)
            return;
        Directory.CreateDirectory(saveFilePath);
        foreach (string f in Directory.GetFiles(guest, DSaveFile.SaveFilePattern))
        {
            // The target held no files when the check ran, so these copies do not meet an existing
            // file of the same name.
            File.Copy(f, Path.Combine(saveFilePath, Path.GetFileName(f)));
        }
    }

    /// <summary>获取付费项目信息</summary>
    public static void GetPayItemInfo()
    {
        // The map is replaced before the file check, so a missing iapitem.dll leaves an empty map
        // instead of the previous items.
        hashExVar = new Hashtable();
        if (strIapPath == null || !File.Exists(strIapPath))
            return;
        OReadData iapReader = new OReadData(strIapPath);
        // The file holds an int count, then count pairs of a string item id and an int variable
        // index. A repeated id keeps its last index.
        int itemCount = iapReader.ReadInt();
        for (int i = 0; i < itemCount; i++)
        {
            string item = iapReader.ReadString();
            hashExVar[item] = iapReader.ReadInt();
        }
    }

    /// <summary>分辨率适配</summary>
    public static void RatioMatch()
    {
        // 游戏区按屏幕宽度缩放，上下留边
        ScreenWidth = UnityEngine.Screen.width;
        ScreenHeight = UnityEngine.Screen.height;
        // The game area fills the screen width. For a 1080×2340 screen and a 540×960 game, the
        // zoom is 2 and marginTB is (1170 − 960) / 2 = 105 game pixels, which makes marginTB2 210
        // screen pixels. GameWidth must be set first; at 0 the zoom becomes infinite.
        GameCavasZoom = (float)ScreenWidth / GameWidth;
        ratioRoom = GameCavasZoom;
        // This is negative when the screen is relatively wider than the game, which moves the root
        // above the screen top.
        marginTB = (ScreenHeight / GameCavasZoom - GameHeight) / 2f;
        marginTB2 = marginTB * GameCavasZoom;
        zoomSceneF = 1f;
        UnityEngine.Transform root = UCanvas.UIRoot.transform;
        // Places the UI root at the top edge of the game area, marginTB2 screen pixels below the
        // top of the screen.
        root.position = new UnityEngine.Vector3(0, ScreenHeight - marginTB2, 0);
        root.localScale = new UnityEngine.Vector3(GameCavasZoom, GameCavasZoom, 1);
    }

    /// <summary>像素偏移 → 图层本地坐标</summary>
    public static float getWordP(int px)
    {
        // glTopixelRatio defaults to 0, so every offset maps to 0 until it is assigned.
        return px * glTopixelRatio;
    }

    /// <summary>保存事件时间记录</summary>
    public static void SaveEventTimeRecord()
    {
        // 没有代码把 bStartEventRecord 设为 true，也没有事件时间的记录：走不到这里
        throw new System.NotImplementedException();
    }

    /// <summary>记录一次游戏启动</summary>
    public static void writeGamedTime()
    {
        List<byte> list = new List<byte>();
        // Read-modify-write of the stored count. The first launch writes 1.
        OWriteData.writeInt(list, checkGamedTime() + 1, -1);
        OWriteData.writeFile(list.ToArray(), loadFileStatusPath + "gamedtime.oge");
    }

    /// <summary>游戏启动次数</summary>
    public static int checkGamedTime()
    {
        // The path is built by plain concatenation, so loadFileStatusPath must end with a
        // separator. A missing file counts as zero launches.
        string path = loadFileStatusPath + "gamedtime.oge";
        if (!File.Exists(path))
            return 0;
        return new OReadData(path).ReadInt();
    }
}

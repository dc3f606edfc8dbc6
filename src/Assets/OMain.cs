/*
 * Runs the game runtime as a Unity component. The host calls StartGame with a '|'-separated
 * settings string; StartGame fills OVal globals, picks file paths, then builds the game data
 * either at once in NewDmain (bytes fetched through the Android activity) or across frames in the
 * CreateDMain coroutine (files read with WWW). When loading ends, isCanUpdate lets Update process
 * input and drive SceneUpdate, which runs the SLoading screen, swaps to SStart, then steps the
 * scene, audio, fades and animated pictures. Cloud requests go through SendMessage, which gets MD5
 * hashes from native md5Success callbacks before posting via SendCloudMessage. EndGame and
 * OnDestroy save second-playthrough variables and cloud records, and EndGame tears down state so
 * StartGame can run again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Assets.A;
using Assets.A.Module.SaveLoad;
using System.Runtime.InteropServices;
using System;
using XUPorterJSON;
using Assets.A.Module.Cloud;

/// <summary>
/// Scene component that owns the per-frame loop, the load sequence and the cloud request building.
/// Most state it touches lives in static OVal, OperationCloud and UFont members, so calls here
/// change global game state rather than fields of this object.
/// </summary>
public class OMain : MonoBehaviour
{
    /// <summary>
    /// Time.time at the previous SampleFps call, paired with lastFrameCount so each sample covers
    /// only the interval since the last one; both start at zero, so the first sample averages over
    /// everything since startup.
    /// </summary>
    private static float lastTime;
    /// <summary>
    /// 用于计算帧率的内部变量
    /// </summary>
    private static int lastFrameCount;


    public int ver, pos;

    /// <summary>
    /// SStart 是否执行过
    /// </summary>
    bool isStart = false;
    /// <summary>
    /// Loading screen created in StartGame; SceneUpdate calls its update until Finish() returns
    /// true, then disposes it and sets it to null, and RotatePic polls the same field to know when
    /// to stop.
    /// </summary>
    SLoading loading;

    //设置SFL界面是否执行
    bool isCanUpdate = false;

    /// <summary>
    /// DMain 读取类
    /// </summary>
    public OReadData read;

    /// <summary>
    /// 加载资源进度
    /// </summary>
    private int curProgress;
    //加载界面改变的阶段性进度
    private int stageProgress = 0;

    /// <summary>
    /// Static flag that is true from StartGame until the data load ends; while it is set,
    /// SceneUpdate does not feed bitmap fonts to UFont.ProcessNextFonts.
    /// </summary>
    static bool isInit = false;

    //消息接口
    private AndroidJavaObject androidObj;

    /// <summary>
    /// 跳帧播放功能控制量
    /// </summary>
    private bool isSkipFrame = false;


    #region 完美支付
    /// <summary>
    /// The "__Internal" imports bind to functions linked into the iOS player binary; where no such
    /// symbol exists a call fails with an exception, which is why SendGameStateToIOS wraps its call
    /// in try/catch.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void iOSPauseUnity();
    [DllImport("__Internal")]
    private static extern void UnityFirstStartSendToIOS();
    //发送游戏状态给ios
    [DllImport("__Internal")]
    public static extern void IOSGetUnityCurrentGameState(string state);

    //发送需要做md5的字符串给ios
    [DllImport("__Internal")]
    public static extern void U3DToiOSMD5String(string s_Str);

    //唤出支付界面
    [DllImport("__Internal")]
    public static extern void UnityToiOSCallPay();

    //传字体类型给ios
    [DllImport("__Internal")]
    public static extern void ChangeWithFont(string type);

    //游戏结束后用于返回CurrentController的时间
    private int endTimer = 2;
    #endregion
    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="state"></param>
    private void SendGameStateToIOS(string state) 
    {
        try 
        {
            // Any failure of the native call is printed and written to the log file instead of
            // being thrown to the caller.
            IOSGetUnityCurrentGameState(state);
        }
        catch(Exception e)
        {
            OVal.print(e.Message);
            LogUtils.GetInstance().WriteLog(e.Message);
        }
    }


    /// <summary>
    /// Awake中添加回调方法  
    /// </summary>
    void Awake()
    {
        // Registering in Awake, which runs before Start, lets errors raised during Start and the
        // first frames reach LogCallBack as well.
        Application.RegisterLogCallback(LogCallBack);
    }

    /// <summary>
    /// 日志回调处理  
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="message"></param>
    /// <param name="type"></param>
    public void LogCallBack(string condition, string message, LogType type)
    {
        // Only errors and exceptions are written to the log file; warnings, asserts and plain logs
        // are dropped.
        if (type == LogType.Error || type == LogType.Exception)
        {
            LogUtils.GetInstance().WriteLog("condition: " + condition + " message: " + message + " type:" + type.ToString());
           
        }
    }

    /// <summary>
    /// ios传过来的支付状态
    /// </summary>
    /// <param name="status"></param>
    public void SendPayStatus(string status) 
    {    
        // The paying flag is cleared for every result. Any status other than "0" is parsed as a
        // flower count and added to both counters, e.g. "30" adds 30 to startOwnFlowerNum and
        // curentOwnFlowerNum and saves the new start total; text that is not an integer makes
        // Convert.ToInt32 throw before anything is saved.
        OVal.isPaying = false;
        if (!status.Equals("0"))
        {       
            //用户获得了多少鲜花
            //保存用户数据
            OVal.startOwnFlowerNum = OVal.startOwnFlowerNum + System.Convert.ToInt32(status);
            OVal.curentOwnFlowerNum = OVal.curentOwnFlowerNum + System.Convert.ToInt32(status);
            OVal.system.flower.SaveData(OVal.startOwnFlowerNum);

            // The recharge panel name depends on the language: "recharge_en" for English,
            // "recharge" otherwise. A GameObject named "Canvas" must exist; if the panel itself is
            // missing the method returns after the flowers are already saved.
            if (LocalLang.curLang != LangType.EN)
            {
                Transform rechargePanel = GameObject.Find("Canvas").transform.Find("recharge");
                if (rechargePanel == null)
                    return;
                rechargePanel.GetComponent<Recharge>().Hide();
            }
            else 
            {
                Transform rechargePanel = GameObject.Find("Canvas").transform.Find("recharge_en");
                if (rechargePanel == null)
                    return;
                rechargePanel.GetComponent<Recharge>().Hide();
            }
        }
        else 
        {
            // A status of exactly "0" adds no flowers and only raises isPayOrAwarding.
            OVal.isPayOrAwarding = true;
        }
    }

    /// <summary>
    /// mac用于获取支付状态
    /// </summary>
    /// <param name="st"></param>
    public void userPayOverForUnity(string st) 
    {
        // Forwards the desktop callback to the same handling as the iOS one.
        SendPayStatus(st); 
    }

    private static OMain instance = null;

    /// <summary>
    /// Returns the object that Start stored; if asked before any Start has run it stores and
    /// returns an OMain built with new, which Unity does not attach to a GameObject, and Start
    /// later replaces it.
    /// </summary>
    public static OMain GetInstance()
    {
        if (instance == null)
            instance = new OMain();
        else
            return instance;
        return instance;
    }

    //--------------------------------函数分割------------------------------//    

    void Start()
    {
       
        // Start overwrites whatever GetInstance may have created, so later callers reach the
        // component that lives in the scene.
        instance = this;

        // The frame-rate cap is applied here only on iPhone; the load paths also set it on the
        // first load for every platform.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = OVal.FPS;
        }
        // The server-time request starts as soon as the component starts, before any game is
        // loaded.
        GetServertime();
    }

    void Update()
    {
        // Update does nothing until NewDmain or CreateDMain has finished and set isCanUpdate;
        // after EndGame it stays true, so the end-of-game countdown below keeps running.
        if (!isCanUpdate)
            return;
        if (isStart)
        {
            // InputProcess receives isSkipFrame by reference and may change it before the
            // frame-skip test below.
            OInput.InputProcess(ref isSkipFrame);
            if (OVal.isQuit)
            {
                // The quit flag is cleared before EndGame so the next frame does not start a
                // second teardown.
                OVal.isQuit = false;
                EndGame();
                return;
            }
            // isSkipFrame is flipped each frame, so SceneUpdate runs on every other frame unless
            // the sampled rate is below 30: at a measured 60 fps the scene steps about 30 times a
            // second, while at 25 fps all 25 frames step it.
            if (!isSkipFrame || OVal.GameFPS < 30)
            {
                SceneUpdate();
            }
            isSkipFrame = !isSkipFrame;
        }

        if (OVal.isEnd)
        {
            // After EndGame sets isEnd, the counter runs 2 to 1 to 0 over two frames and the third
            // frame unloads unused assets and rearms the counter at 2, so the unload happens a few
            // frames after teardown.
            if (endTimer == 0)
            {
                endTimer = 2;
                Resources.UnloadUnusedAssets();
                OVal.isEnd = false;
            }
            else 
            {
                endTimer--;
            }
        }
        // The time service ticks every frame once updates are enabled, whether or not a game is
        // running.
        TimeService.Instance.TimeUpdate();
    }

    /// <summary>
    /// Marks that the one-time switch from the loading screen to SStart has been done; EndGame
    /// resets it so the next game repeats the switch.
    /// </summary>
    bool is_despose_loading = false;
    void SceneUpdate()
    {
        //开始游戏
        if (loading != null && !loading.Finish())
        {
            // Fonts are fed in batches of 35 per step only once isInit is false, that is, after
            // the data load has finished but while the loading screen is still showing.
            if (!UFont.BitmapFontReady && !isInit)
                UFont.ProcessNextFonts(35);
            loading.update();
        }
        else //创建那几个大类
        {
            if (!is_despose_loading)
            {
                // The flag is set first so the switch runs exactly once; loading is disposed and
                // nulled, SStart becomes the scene, and the Android side is told that loading
                // succeeded.
                is_despose_loading = true;
                loading.dispose();
                loading = null;
                OVal.scene = new SStart();
                // Uses androidObj obtained in StartGame, so this requires StartGame to have run.
                UnityToAndroidLoadSuccessTip();
            }
            else
            {
                if (OVal.scene != null)
                {
                    OVal.scene.update();
                    // A screenshot request is consumed here: the capture coroutine starts and the
                    // flag is cleared so only one capture runs per request.
                    if (OVal.bOpenCapturePic)
                    {
                        StartCoroutine(DSaveFile.CaptureScreenshot(new Rect(0, 0, Screen.width, Screen.height)));
                        OVal.bOpenCapturePic = false;
                    }
                }

                // Audio, fades and picture animations are stepped only after the loading screen
                // has been replaced.
                OAudio.Update();

                if (UCanvas.isFade)
                    UCanvas.FadeUpdate();

                if (OVal.UpdatePicList != null && OVal.UpdatePicList.Count > 0)
                {
                    // The loop runs from the end so that removing the current entry does not shift
                    // the entries still to be visited. While bIsNeedPicPause is set every entry is
                    // skipped, removal included, so paused pictures keep their pending animations.
                    for (int i = OVal.UpdatePicList.Count - 1; i >= 0; i--)
                    {
                        if (OVal.bIsNeedPicPause)
                            continue;

                        if (OVal.UpdatePicList[i].isFade)
                            OVal.UpdatePicList[i].UpdateFade();

                        if (OVal.UpdatePicList[i].isMove)
                            OVal.UpdatePicList[i].UpdateMove();

                        if (OVal.UpdatePicList[i].isZoom)
                            OVal.UpdatePicList[i].UpdateZoom();

                        if (OVal.UpdatePicList[i].isDynamic)
                            OVal.UpdatePicList[i].UpdateDynamic();

                        if (OVal.UpdatePicList[i].isRotation)
                            OVal.UpdatePicList[i].UpdateRotate();

                        // A picture leaves the update list only when all five of its animation
                        // flags are false, so finished pictures stop costing work each step.
                        if (!OVal.UpdatePicList[i].isFade && !OVal.UpdatePicList[i].isMove && !OVal.UpdatePicList[i].isZoom && !OVal.UpdatePicList[i].isDynamic && !OVal.UpdatePicList[i].isRotation )
                            OVal.UpdatePicList.Remove(OVal.UpdatePicList[i]);
                    }
                }
            }            
        }
    }



    /// <summary>
    /// 截取云存档图片
    /// </summary>
    public void ScreenShot()
    {
        // Captures the whole screen as the image kept with a cloud save.
        StartCoroutine(DSaveFile.CaptureCloudScreenShot(new Rect(0, 0, Screen.width, Screen.height)));
    }

    /// <summary>
    /// 制作方向比例尺
    /// </summary>
    public void makerTopixelRatio()
    {
        // Both load paths call this and makerZoomRatio just before OVal.RatioMatch, which consumes
        // the fixed ratios set here.
        OVal.glTopixelRatio = 0.018518519f;
    }
    /// <summary>
    /// Sets the second fixed ratio read by OVal.RatioMatch.
    /// </summary>
    public void makerZoomRatio()
    {
        OVal.glZoomRatio = 0.54f;
    }

    private IEnumerator GameFPSRunner()
    {
        // The first yield waits one frame, then a sample is taken every second; the loop ends only
        // when coroutines are stopped, as EndGame does through StopAllYield.
        yield return 0;
        while (true)
        {
            SampleFps();
            yield return new WaitForSeconds(1);
        }
    }

    public static void SampleFps()
    {
        // The rate is frames elapsed divided by seconds elapsed since the last call, truncated to
        // int and capped at 60; e.g. 45 frames over 1.0 s gives GameFPS 45 and FpsRadio 0.75,
        // while 70 frames gives 60 and 1.0.
        int currFrame = Time.frameCount;
        float currTime = Time.time;
        OVal.GameFPS = (int)((currFrame - lastFrameCount) / (currTime - lastTime));
        if (OVal.GameFPS >= 60)
        {
            OVal.GameFPS = 60;
        }
        OVal.FpsRadio = OVal.GameFPS / 60f;
        lastTime = currTime;
        lastFrameCount = currFrame;
    }



    /// <summary>
    /// 设置各个需要游戏所需的文件路径
    /// 传入游戏的表头，用于表示路径
    /// </summary>
    private void SetAllPath(string gameIndex, string userId)
    {
        //平台分支
        if (OVal.isNormalGame)
        {
            // Normal packages get per-game folders under OVal.androidRootPath; every other package
            // uses the standalone Android layout.
            SetAndroidPath(gameIndex, userId);
            return;
        }

        SetDuLiBaoPathAndroid(gameIndex, userId);
    }


    /// <summary>
    /// 传入游戏的表头，用于表示路径–点糖时
    /// </summary>
    public void SetDianTangPath(string gameIndex, string userId)
    {
        // Every path sits under persistentDataPath/gameIndex, and the per-user JSON files start
        // with the user id, e.g. game "g1" and user "u9" give .../g1/u9normalex.json. The
        // save-backup folder name is gameIndex followed by "+savebackup", beside the game folder
        // rather than inside it.
        OVal.cloudJsonPath = Application.persistentDataPath + "/" + gameIndex + "/" + userId + ".json";

        OVal.cloudNormalEXJsonPath = Application.persistentDataPath + "/" + gameIndex + "/" + userId + "normalex.json";
        OVal.cloudFreeEXJsonPath = Application.persistentDataPath + "/" + gameIndex + "/" + userId + "freeex.json";
        OVal.localSaveJsonPath = Application.persistentDataPath + "/" + gameIndex + "/" + userId + "freejson.json";
        OVal.dynamicPicPath = Application.persistentDataPath + "/" + gameIndex + "/graphic/";

        OVal.strGameBinFile = Application.persistentDataPath + "/" + gameIndex + "/Game.bin";
        OVal.ResourcesPath = Application.persistentDataPath + "/" + gameIndex + "/Resources.oge";
        OVal.ExVarPath = Application.persistentDataPath + "/" + gameIndex + "/huge.oge";
        OVal.bgmcgPath = Application.persistentDataPath + "/" + gameIndex + "/bgmcg.oge";
        OVal.iniPath = Application.persistentDataPath + "/" + gameIndex + "/Setting.ini";
        OVal.strIapPath = Application.persistentDataPath + "/" + gameIndex + "/iapitem.dll";
        OVal.strFontFilePath = Application.persistentDataPath + "/" + gameIndex + "/";
        OVal.saveFilePath = Application.persistentDataPath + "/" + gameIndex + "+savebackup/";
        OVal.logDirectort = Application.persistentDataPath + "/" + gameIndex;
        // The audio path is relative and carries no persistentDataPath prefix, unlike the other
        // paths set here.
        OVal.audioPath = gameIndex + "/Audio/";
        OVal.XML_PATH = Application.persistentDataPath + "/" + gameIndex + "/Config.xml";
        OVal.userIDPath = Application.persistentDataPath + "/" + gameIndex + "/userinfo.oge";
        OVal.varsExPath = Application.persistentDataPath + "/" + gameIndex + "/varsEx.oge";
        OVal.loadFileStatusPath = Application.persistentDataPath + "/" + gameIndex + "/";

        OVal.ResourcesPathBase = Application.persistentDataPath + "/" + gameIndex + "/";
        OVal.logPath = Application.persistentDataPath + "/" + gameIndex + "/log.txt";
        OVal.OrgPath = Application.persistentDataPath + "/" + gameIndex + "/OrgMenu.jpg";
    }


    /// <summary>
    /// 传入游戏的表头，用于表示路径–独立包
    /// </summary>
    public void SetDuLiBaoPath(string gameIndex, string userId)
    {
        // Read-only game files come from dataPath/Raw and writable files go straight under
        // persistentDataPath; gameIndex and userId are not used in this layout.
        OVal.strGameBinFile = Application.dataPath + "/Raw/Game.bin";
        OVal.ResourcesPath = Application.dataPath + "/Raw/Resources.oge";


        OVal.ExVarPath = Application.persistentDataPath + "/huge.oge";
        OVal.bgmcgPath = Application.persistentDataPath + "/bgmcg.oge";
        OVal.iniPath = Application.persistentDataPath + "/Setting.ini";
        OVal.strIapPath = Application.dataPath + "/Raw/iapitem.dll";
        OVal.strFontFilePath = Application.dataPath + "/Raw/";
        OVal.saveFilePath = Application.persistentDataPath + "/";
        OVal.flowerPath = Application.persistentDataPath + "/flower.oge";
        OVal.videoPath = Application.persistentDataPath + "/";
        OVal.XML_PATH = Application.persistentDataPath + "/Config.xml";

        OVal.varsExPath = Application.persistentDataPath + "/varsEx.oge";

        OVal.logPath = Application.persistentDataPath + "/log.txt";
        OVal.logDirectort = Application.persistentDataPath + "/";
        OVal.userIDPath = Application.persistentDataPath + "/userinfo.oge";

        OVal.dynamicPicPath = Application.persistentDataPath + "/graphic/";
        OVal.loadFileStatusPath = Application.persistentDataPath + "/";

        OVal.ResourcesPathBase = Application.persistentDataPath + "/";

    }


    /// <summary>
    /// 安卓平台下为正常包配置路径
    /// </summary>
    /// <param name="gameIndex"></param>
    /// <param name="userId"></param>
    private void SetAndroidPath(string gameIndex, string userId) 
    {
        // Paths are built by appending gameIndex directly to OVal.androidRootPath with no
        // separator added between them.
        OVal.userId = userId;
        OVal.cloudJsonPath = OVal.androidRootPath + gameIndex + "/" + userId + ".json";
        OVal.cloudNormalEXJsonPath = OVal.androidRootPath + gameIndex + "/" + userId + "normalex.json";
        OVal.cloudFreeEXJsonPath = OVal.androidRootPath + gameIndex + "/" + userId + "freeex.json";
        OVal.localSaveJsonPath = OVal.androidRootPath + gameIndex + "/" + userId + "freejson.json";
        OVal.dynamicPicPath = OVal.androidRootPath + gameIndex + "/graphic/";
        OVal.strGameBinFile = OVal.androidRootPath + gameIndex + "/Game.bin";
        OVal.ResourcesPath = OVal.androidRootPath + gameIndex + "/Resources.oge";
        OVal.ExVarPath = OVal.androidRootPath + gameIndex + "/huge.oge";
        OVal.bgmcgPath = OVal.androidRootPath + gameIndex + "/bgmcg.oge";
        OVal.iniPath = OVal.androidRootPath + gameIndex + "/Setting.ini";
        OVal.strIapPath = OVal.androidRootPath + gameIndex + "/iapitem.dll";
        OVal.strFontFilePath = OVal.androidRootPath + gameIndex + "/";
        // Non-free users share one save folder per game, while free users get a subfolder named by
        // their user id; neither form ends with a slash.
        if (!OVal.isFreeUser)
            OVal.saveFilePath = OVal.androidRootPath + gameIndex;
        else
            OVal.saveFilePath = OVal.androidRootPath + gameIndex + "/" + userId;
        OVal.logDirectort = OVal.androidRootPath + gameIndex;
        OVal.audioPath = gameIndex + "/Audio/";
        OVal.XML_PATH = OVal.androidRootPath + gameIndex + "/Config.xml";
        OVal.userIDPath = OVal.androidRootPath + gameIndex + "/userinfo.oge";
        OVal.varsExPath = OVal.androidRootPath + gameIndex + "/varsEx.oge";
        OVal.loadFileStatusPath = OVal.androidRootPath + gameIndex + "/";

        OVal.ResourcesPathBase = OVal.androidRootPath + gameIndex + "/";
        OVal.logPath = OVal.androidRootPath + gameIndex + "/log.txt";
        OVal.OrgPath = OVal.androidRootPath + gameIndex + "/OrgMenu.jpg";
    }

    /// <summary>
    /// 传入游戏的表头，用于表示路径-独立包在Android上
    /// </summary>
    public void SetDuLiBaoPathAndroid(string gameIndex, string userId)
    {
        OVal.strGameBinFile = Application.dataPath + "!/assets/Game.bin";
        OVal.ResourcesPath = OVal.androidResourcePath;
        print("Resource的路径是" + OVal.ResourcesPath);
       
        OVal.ExVarPath = OVal.androidRootPath + "/huge.oge";
        OVal.bgmcgPath = OVal.androidRootPath + "/bgmcg.oge";
        OVal.iniPath = OVal.androidRootPath + "/Setting.ini";
        OVal.strIapPath = Application.dataPath + "/assets/iapitem.dll";
        OVal.strFontFilePath = Application.dataPath + "!/assets/";
        OVal.saveFilePath = OVal.androidRootPath + "/";
        OVal.flowerPath = OVal.androidRootPath + "/flower.oge";
        OVal.videoPath = OVal.androidRootPath + "/";
        OVal.XML_PATH = OVal.androidRootPath + "/Config.xml";

        OVal.varsExPath = OVal.androidRootPath + "/varsEx.oge";

        OVal.logPath = OVal.androidRootPath + "/log.txt";
        OVal.logDirectort = OVal.androidRootPath + "/";
        OVal.userIDPath = OVal.androidRootPath + "/userinfo.oge";

        OVal.dynamicPicPath = OVal.androidRootPath + "/graphic/";
        OVal.loadFileStatusPath = OVal.androidRootPath + "/";

        OVal.ResourcesPathBase = OVal.androidRootPath + "/";

    }

    /// <summary>
    /// ios传过来的md5
    /// </summary>
    public void md5Success(string s_Str)
    {
        // Each native MD5 result is appended with a trailing comma, so after two callbacks the
        // buffer reads "h1,h2," and WaitMDFiveSendMessage splits it into the auth hash, the sign
        // hash and an empty last entry.
        s_MDFiveString = s_MDFiveString + s_Str + ",";
        Debug.Log(s_MDFiveString);
        return;
    }

    /// <summary>
    /// Unity告知安卓显示广告
    /// </summary>
    public void UnityToAndroidADTip()
    {
        // Requires StartGame to have run, since androidObj is assigned there.
        androidObj.Call("UnityToAndRoidAD");
    }

    /// <summary>
    /// Unity告知安卓分享
    /// </summary>
    public void UnityToAndroidShareTip()
    {
        androidObj.Call("UnityToAndRoidShare");
    }

    /// <summary>
    /// unity告诉安卓加载结束或者加载成功
    /// </summary>
    public void UnityToAndroidLoadSuccessTip() 
    {
        // Called by SceneUpdate right after SStart replaces the loading screen.
        androidObj.Call("UnityToAndroidLoadSuccess");
    }

    /// <summary>
    /// 用于清空MDFiveString
    /// </summary>
    public void ClearMDFiveString()
    {
        // Cleared after each request is sent so the next request's hashes start at index 0 of the
        // split.
        s_MDFiveString = string.Empty;
        return;
    }

    /// <summary>
    /// 用于获取s_MDFiveString
    /// </summary>
    public string GetMDFiveString()
    {
        return s_MDFiveString;
    }
    //MD5字段
    public string s_MDFiveString = string.Empty;
    /// <summary>
    /// Holds "0" or "1" as last set by CountLimitFree; it is empty until the first call, and the
    /// request builders call CountLimitFree before reading it.
    /// </summary>
    string s_Limit = string.Empty;

    /// <summary>
    /// True while a main request is waiting in WaitMDFiveSendMessage; it blocks a second main
    /// request, is cleared when that coroutine sends, and is also reset by EndGame.
    /// </summary>
    bool is_Message = false;
    /// <summary>
    /// Slot index for cloud_save, stored by SendMessage and read by GetPost after the coroutine's
    /// waits.
    /// </summary>
    int i_PointIndex = 0;
    /// <summary>
    /// Snapshot of the current frame taken when cloud_save is requested; GetPost later sets its
    /// index and serializes it.
    /// </summary>
    FrameInfo saveCurrentFrame;

    

    public void SendMessage(string post_Type, int i_Index = 1)
    {
       // The slot index is stored before the busy check, so a request already waiting that has not
       // yet reached GetPost uses the newest index.
       if (post_Type == "cloud_save")
        {
            i_PointIndex = i_Index;
        }
       if (!is_Message)
        {
            if(post_Type =="cloud_save")
            {
                // The frame is captured now, before the coroutine's waits, so the upload reflects
                // the moment of the request.
                saveCurrentFrame=DSaveFile.GetCurrentFrameInfo();
                //执行打开sceneFile的逻辑
                if (!OperationCloud.GetInstance().HaveCloudDataUnAdd && OVal.scene is SFile)
                {
                    SFile scenFile = OVal.scene as SFile;
                    scenFile.SaveBackClose(null);
                }
            }

            StartCoroutine(WaitMDFiveSendMessage(post_Type));
            is_Message = true;
        }
        else
        {
            // While another request is in flight, ex load and ex save are retried through
            // OperationCloud after 0.3 s, each guarded by its own flag so at most one retry per
            // kind is pending; every other type is dropped with a log line.
            if (post_Type=="cloud_load_ex"&&!isWaitLoadEx)
            {
                
                StartCoroutine(WaitSendLoadEx(post_Type));
                isWaitLoadEx = true;
               
            }
            if(post_Type =="cloud_save_ex"&&!isWaitSaveEx)
            {
               
                StartCoroutine(WaitSendSaveEx(post_Type));
                isWaitSaveEx = true;
            }
            Debug.Log("当前正在进行消息操作！"+post_Type);

           
        }
    }



    bool isWaitSaveEx = false;
    bool isWaitLoadEx = false;


    IEnumerator WaitSendLoadEx(string post_Type)
    {
        // The wait gives the in-flight request time to finish before OperationCloud issues the ex
        // download again; the flag is cleared afterwards so a later busy call can schedule another
        // retry.
        yield return new WaitForSeconds(0.3f);
        OperationCloud.GetInstance().DownLoadSaveExInfo();
        this.isWaitLoadEx = false;
    }

    IEnumerator WaitSendSaveEx(string post_Type)
    {
        // Same delayed retry as WaitSendLoadEx, for the ex upload.
        yield return new WaitForSeconds(0.3f);
        OperationCloud.GetInstance().UpLoadSaveExInfo();
        this.isWaitSaveEx = false;
    }

    IEnumerator WaitMDFiveSendMessage(string post_Type)
    {


        // Builds the request in stages: query list, two native MD5 calls with waits for their
        // callbacks, then the auth value and sign, then the POST body and the message type.
        string Mark_Url = OperationCloud.urlBase + post_Type + "?";
        string Mark_CheckUrl = CombinationCheckUrl(post_Type);
        List<string> list_Get = CountGetList(post_Type);
        string s_Trans = string.Empty;
        // CountGetList yields five entries, or six for the ex types, and "ts=..." is fifth either
        // way, so this picks the timestamp entry; Remove(0,3) strips "ts=", e.g. "ts=12345"
        // becomes "12345", which is sent for the auth hash.
        if (list_Get.Count <= 5)
        {
            s_Trans = list_Get[list_Get.Count - 1].Remove(0,3);
        }
        else
        {
            s_Trans = list_Get[list_Get.Count - 2].Remove(0, 3);
        }
        U3DToiOSMD5String(s_Trans);
        
        Debug.Log("Md5");
        // The wait lets the first md5Success callback land in s_MDFiveString before the second
        // hash is requested.
        yield return new WaitForSeconds(0.1f);
        string Mark_GetList = CombinationUrl(list_Get);
        string Mark_Sign = string.Empty;

        string Mark_Trans=string.Empty;

        // The parameters are joined with '&' in insertion order, which is already ASCII order
        // (client_type, cur_ver, gindex, token, ts, varsType), then a fixed suffix is appended and
        // the result is sent for the sign hash.
        for(int i=0;i<list_Get.Count;i++)
        {
            Mark_Trans+=list_Get[i];
            if(i<list_Get.Count-1)
            {
                Mark_Trans+="&";              
            }
        }
        Mark_Trans+="YOUR_APP_SECRET";
        U3DToiOSMD5String(Mark_Trans);

        Debug.Log("Md5");

        // A further wait lets the second callback arrive, so the split below normally yields the
        // auth hash first and the sign hash second.
        yield return new WaitForSeconds(0.2f);
        //md5数据切分
        string[] s_MDFiveArray = s_MDFiveString.Split(',');
        //认证值
        string Mark_Auth = s_MDFiveArray[0];
       // The auth code is the three characters from index 1 of the first hash, e.g. "9f3a..."
       // gives "f3a"; it is wrapped as {"r":"f3a"} and then Base64 encoded below.
       string authMd5= s_MDFiveArray[0];
       //md5 未及时返回时为空：照常发出，由服务器拒绝，走失败的处理
       string jsonAuth = authMd5.Length > 3 ? authMd5.Substring(1,3) : authMd5;
        Debug.Log("Auth-------------"+jsonAuth);
       Dictionary<string,string> jsonObject = new Dictionary<string, string>();
       jsonObject.Add("r",jsonAuth);
       jsonAuth = XUPorterJSON.MiniJSON.jsonEncode(jsonObject);
       
        Debug.Log("Auth-------------"+jsonAuth);
       //表单的值由 MessageItem 统一转义
       Mark_Auth = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(jsonAuth));
        //签名
        //* 签名字串: 将前前字句 api.domain 中, 不含 query、fragment 的全部字符, 及剩余参数 query 中的所有参数(auth 除外, sign 除外), 根据参数名的 ASCII 码表的顺序排序后做 md5 
        //签名内容中包含本平台未定义的其它参数不会导致认证失败
        //签名算法: md5

        Mark_Sign = "sign=" + (s_MDFiveArray.Length > 1 ? s_MDFiveArray[1] : string.Empty);
        // The URL is base + type + "?" + the joined parameters + "&sign=..."; the auth value
        // travels in the POST body rather than the query.
        Mark_Url = Mark_Url + Mark_GetList + "&" + Mark_Sign;
        Dictionary<string, string> dic_PostList = this.GetPost(post_Type, Mark_Auth, i_PointIndex);
          Debug.Log("Auth-------------"+Mark_Auth);
        // Types not listed in the switch keep the cloud-flag message type.
        int messageType = CloudStatic.S2C_CLOUD_FLAG; 
        switch (post_Type)
        {
            //下载贴图信息
            case "cloud_down_tex":
                messageType = CloudStatic.S2C_DOWN_SCREENSHOT;
                break;
            //获取可存档的记录标志
            case "cloud_flag":
                messageType = CloudStatic.S2C_CLOUD_FLAG;
                break;
            //下载档的记录
            case "cloud_load":
                messageType = CloudStatic.S2C_LOAD_CLOUD;
                break;
            //发送档的记录
            case "cloud_save":
                messageType = CloudStatic.S2C_SAVE_CLOUD;
                break;
            //二周目Ex值下载
            case "cloud_load_ex":
                messageType = CloudStatic.S2C_LOAD_VAREX_CLOUD;
                break;
            //二周目Ex值上传量
            case "cloud_save_ex":
                messageType = CloudStatic.S2C_SAVE_VAREX_CLOUD;
                break;
        }
        // After sending, the busy flag is cleared and the hash buffer emptied, which lets pending
        // ex retries and the next request proceed.
        SendCloudMessage.SendToServer(messageType, Mark_Url, dic_PostList);
        is_Message = false;
        //清空字段
        ClearMDFiveString();
    }

    string CombinationCheckUrl(string post_Type)
    {
        // For cloud_flag only the user id is included; other types add guid, content and varsEx,
        // e.g. "uid=U&guid=G&content=iPhone&varsEx=iPhone".
        List<string> list_UrlClip = new List<string>();
        string s_Trans = string.Empty;
        list_UrlClip.Add("uid=" + OVal.userId);
        //flag get post 通用，为新增游戏获取全次元基本信息
        if (post_Type != "cloud_flag")
        {
            list_UrlClip.Add("guid=" + OVal.guid);
            list_UrlClip.Add("content=iPhone");
            list_UrlClip.Add("varsEx=iPhone");
        }
        for (int i = 0; i < list_UrlClip.Count; i++)
        {
            s_Trans += list_UrlClip[i];
            if (i < list_UrlClip.Count - 1)
            {
                s_Trans += "&";
            }
        }
        return s_Trans;
    }
    //token
    List<string> CountGetList(string post_Type = "")
    {
        //获取认证参数字段收集
        List<string> list_Get = new List<string>();

        //平台身份识别: 1 表示 ios; 2 表示 android
        list_Get.Add("client_type=" + 1);
        //游戏当前版本号
        list_Get.Add("cur_ver=" + OVal.version);
        //游戏全次元uniquecode
        list_Get.Add("gindex=" + OVal.gindex);
        //限免评论效验
        this.CountLimitFree();
        
        // CountLimitFree has just run, so s_Limit is current for the varsType choice below.
        list_Get.Add("token=" + OVal.token);
        // The timestamp is always the fifth entry; WaitMDFiveSendMessage relies on that position
        // when it picks the value to hash for auth.
        list_Get.Add("ts=" + FunctionTools.DateTimeToUnixTime(DateTime.Now).ToString());
        //云存档上传获取最新的游戏变量值
        if (post_Type == "cloud_load_ex" || post_Type == "cloud_save_ex")
        {
            //二周目存档类型
            if (s_Limit.Equals("0"))
            {
                // With s_Limit "0", ex loads ask for "normal" unless isLoadFreeEx is set and ex
                // saves ask for "normal"; with "1" both ask for "limitfree".
                if (post_Type == "cloud_load_ex")
                {
                    if (!OperationCloud.GetInstance().isLoadFreeEx)
                        list_Get.Add("varsType=normal");//二周目存档类型[normal 普通的二周目变量]
                    else
                        list_Get.Add("varsType=limitfree");//[limitfree 限免变量]
                }
                else
                    list_Get.Add("varsType=normal");
            }
            else
                list_Get.Add("varsType=limitfree");//[limitfree 限免变量]
        }

        // The five-or-six entry count decides which entry WaitMDFiveSendMessage hashes for auth.
        return list_Get;
    }
    /// <summary>
    /// Every body carries auth, uid, guid and gindex; cloud_save, cloud_load_ex and cloud_save_ex
    /// add their own fields, and cloud_load and cloud_flag add nothing.
    /// </summary>
    Dictionary<string, string> GetPost(string post_Type, string Mark_Auth, int i_Index = 1)
    {
        Dictionary<string, string> dic_PostList = new Dictionary<string, string>();

        dic_PostList.Add("auth", Mark_Auth);
        dic_PostList.Add("uid", OVal.userId);
        dic_PostList.Add("guid", OVal.guid);
        dic_PostList.Add("gindex", OVal.gindex);
        switch (post_Type)
        {
            //获取上次存档
            case "cloud_load":
                // Loading the last save needs only the common fields.
                break;
            case "cloud_save":
                //清理全次元残留的标志
                //云存档按钮点击存档
                if (!OperationCloud.GetInstance().CloudAutoSave)
                {
                    #region 标志增加
                    //本地存档上传
                    //根据事实上传
                  
                    if (OperationCloud.GetInstance().FreeLoadSaveIndex == -1)
                    {
                        // A manual save with no pending free-limit slot sends only the snapshot,
                        // numbered one above its zero-based slot, e.g. slot 2 is sent under key
                        // "3".
                        saveCurrentFrame.index = i_Index + 1;
                     
                        OperationFrame frameOp = new OperationFrame();

                        string s_FrameString = frameOp.ParaseFrameInfo(saveCurrentFrame, i_Index + 1);
                        Debug.Log(s_FrameString);
                        dic_PostList.Add("content", s_FrameString);
                        // The JSON is parsed back and turned into a FrameInfo so LocalClouds holds
                        // the same form as the uploaded copy, and JustSaveIndex records which slot
                        // was written.
                        Hashtable ht_Frame = XUPorterJSON.MiniJsonExtensions.hashtableFromJson(s_FrameString);
                        Hashtable ht_FrameInfo = ht_Frame[(i_Index + 1).ToString()] as Hashtable;

                        FrameInfo frame = frameOp.DeParseFrameInfo(i_Index + 1, ht_FrameInfo, true, true);
                       
                        OperationCloud.GetInstance().JustSaveIndex = i_Index;
                        OperationCloud.GetInstance().LocalClouds[i_Index] = frame;
                    }
                    else
                    {
                        //获取本地数据
                        object[] frames = OperationCloud.GetInstance().LocalClouds;
                        // With a pending free-limit slot, that slot is always queued; any other
                        // slot still marked IsFreeLimit has the mark cleared, its save time moved
                        // forward, and is queued as well.
                        if (frames != null)
                        {
                            for (int i = 0; i < frames.Length; i++)
                            {
                                FrameInfo f = (FrameInfo)OperationCloud.GetInstance().LocalClouds[i];
                                if (f != null)
                                {
                                    if (i != OperationCloud.GetInstance().FreeLoadSaveIndex)
                                    {
                                        if (f.Header.IsFreeLimit)
                                        {
                                            //取消标志避免循环上传
                                            f.Header.IsFreeLimit = false;
                                            // SaveTime is parsed as a long and 1000 is added, e.g.
                                            // "5000" becomes "6000", so the re-uploaded record
                                            // differs in time from the one already stored; text
                                            // that is not a number throws.
                                            f.Header.SaveTime = (long.Parse(f.Header.SaveTime) + 1000).ToString();//+1000 防止时间一致的问题

                                            OperationCloud.GetInstance().CloudUnAddArray.Add(i);
                                        }
                                    }
                                    else
                                        OperationCloud.GetInstance().CloudUnAddArray.Add(i);


                                }
                            }
                        }
                        // The content is a hand-built JSON object keyed by slot number plus one,
                        // e.g. queued slots 2 and 4 give {"3":{...},"5":{...}}.
                        string s_FrameString = "{";
                        List<int> list_TrueUpdate = OperationCloud.GetInstance().CloudUnAddArray;
                        //增加标志，避免自动存档
                        if (list_TrueUpdate.Count != 0)
                        {
                            // Queued records set both flags, so the next cloud_save takes the
                            // flag-upload branch below, and SendMessage stops closing the file
                            // scene while data is pending.
                            OperationCloud.GetInstance().HaveCloudDataUnAdd = true;
                            OperationCloud.GetInstance().CloudAutoSave = true;
                        }
                        for (int i = 0; i < list_TrueUpdate.Count; i++)
                        {
                            FrameInfo frame = (FrameInfo)OperationCloud.GetInstance().LocalClouds[list_TrueUpdate[i]];
                            OperationFrame frameOp = new OperationFrame();
                            string s_TempFrame = frameOp.ParaseNormalFrameInfo(frame);
                            s_FrameString += "\"" + (list_TrueUpdate[i] + 1).ToString() + "\"" + ':' + s_TempFrame;
                            if (i == list_TrueUpdate.Count - 1)
                            {
                                s_FrameString += "}";
                            }
                            else
                            {
                                s_FrameString += ",";
                            }

                        }

                        dic_PostList.Add("content", s_FrameString);

                        //置为不存在状态
                        OperationCloud.GetInstance().FreeLoadSaveIndex = -1;
                    }
                    #endregion
                }
                else
                {
                    #region 标志上传
                    // The flag-upload branch sends the slots already queued in CloudUnAddArray in
                    // the same keyed form, without changing their headers.
                    string s_FrameString = "{";
                    List<int> list_TrueUpdate = OperationCloud.GetInstance().CloudUnAddArray;
                    for (int i = 0; i < list_TrueUpdate.Count; i++)
                    {
                        FrameInfo frame = (FrameInfo)OperationCloud.GetInstance().LocalClouds[list_TrueUpdate[i]];
                        OperationFrame frameOp = new OperationFrame();
                        string s_TempFrame = frameOp.ParaseNormalFrameInfo(frame);
                        s_FrameString += "\"" + (list_TrueUpdate[i] + 1).ToString() + "\"" + ':' + s_TempFrame;
                        if (i == list_TrueUpdate.Count - 1)
                        {
                            s_FrameString += "}";
                        }
                        else
                        {
                            s_FrameString += ",";
                        }

                    }

                    dic_PostList.Add("content", s_FrameString);

                    #endregion
                }
                break;
            case "cloud_load_ex":
                // With s_Limit "0" the type follows isLoadFreeEx; with "1" it is "limitfree" once
                // FreeDownExISOk is set, otherwise "limitfree" only at FreeDownStep 0 and "normal"
                // after.
                this.CountLimitFree();

                if (s_Limit.Equals("0"))
                {

                    if (!OperationCloud.GetInstance().isLoadFreeEx)
                        dic_PostList.Add("varsType", "normal");
                    else
                        dic_PostList.Add("varsType", "limitfree");
                }
                else if (OperationCloud.GetInstance().FreeDownExISOk)
                {
                    dic_PostList.Add("varsType", "limitfree");
                }
                else
                {
                    if (OperationCloud.GetInstance().FreeDownStep == 0)
                        dic_PostList.Add("varsType", "limitfree");
                    else
                        dic_PostList.Add("varsType", "normal");

                }



                // The current limit flag is sent next to varsType so the server sees both.
                dic_PostList.Add("limitfree", s_Limit);
                break;
            case "cloud_save_ex":
                this.CountLimitFree();

                //ex存档
                string s_EXTrans = GetExData();
                // The ex string is kept in OperationCloud as well as posted, prefixed with
                // "varsEx=".
                OperationCloud.GetInstance().ExString = s_EXTrans;
                dic_PostList.Add("varsEx", "varsEx=" + s_EXTrans);
                if (post_Type == "cloud_save_ex")
                {
                    // Limit "0" uploads as "normal" and keeps a normal local copy; limit "1"
                    // uploads as "limitfree" and keeps the limited-free copy.
                    if (s_Limit.Equals("0"))
                    {
                        dic_PostList.Add("varsType", "normal");
                        OperationCloud.GetInstance().SaveLocalEX(s_EXTrans, true);
                    }
                    else
                    {
                        dic_PostList.Add("varsType", "limitfree");
                        OperationCloud.GetInstance().SaveLocalEX(s_EXTrans, false);
                    }
                    dic_PostList.Add("limitfree", s_Limit);

                }
                break;
            //获取可存档的记录标志
            case "cloud_flag":
                break;
            default:
                break;
        }
        return dic_PostList;
    }

    /// <summary>
    /// 获取二周目变量值
    /// </summary>
    public string GetExData()
    {
        // The variable dump is followed by four '#' tagged fields, e.g. with limit "1" the tail
        // reads "#time=T#limit=1#new=true#platform=IPhone".
        this.CountLimitFree();

        string s_Trans = OVal.system.varsEx.SaveCloudExdata();
        s_Trans += "#time=" + FunctionTools.DateTimeToUnixTimeTen(System.DateTime.Now).ToString();
        s_Trans += "#limit=" + s_Limit;
        s_Trans+="#new=true";
        s_Trans+="#platform=IPhone";
        return s_Trans;
    }

    //检测计费
    public string CountLimitFree()
    {
        // An unlocked game always counts as "0"; otherwise "1" only while the time-limited free
        // flag is set.
        if (OperationCloud.GetInstance().isOpenLock)
        {
            s_Limit = "0";
        }
        else
        {
            if (OperationCloud.GetInstance().isTimeLimitFree)
                s_Limit = "1";
            else
                s_Limit = "0";
        }
        return s_Limit;
    }

    //连接拼凑URL
    private string CombinationUrl(List<string> list_frameInfo)
    {
        // Joins the parts with '&'; an empty list gives an empty string and one part is returned
        // unchanged.
        string s_Trans = string.Empty;
        for (int i = 0; i < list_frameInfo.Count; i++)
        {
            s_Trans += list_frameInfo[i];
            if (i < list_frameInfo.Count - 1)
            {
                s_Trans += "&";
            }
        }
        return s_Trans;
    }
    //调用计算生成自己所要的加密传递类型
    private string CountSign(List<string> Mark_UrlClipArray)
    {
        // Computes the sign in managed code with EncryptFile over the same '&'-joined text plus
        // fixed suffix that WaitMDFiveSendMessage sends to the native side, and returns it as
        // "sign=<hash>".
        string Mark_Sign = string.Empty;
        List<string> list_Trans = Mark_UrlClipArray;
        string s_Trans = string.Empty;
        for (int i = 0; i < list_Trans.Count; i++)
        {
            s_Trans += list_Trans[i];
            if (i < list_Trans.Count - 1)
            {
                s_Trans += "&";
            }
        }
        s_Trans += "YOUR_APP_SECRET";
        Mark_Sign = EncryptFile.MDFiveEncryptNormal(s_Trans);

        Debug.Log(Mark_Sign);
        return "sign=" + Mark_Sign;
    }

    /// <summary>
    /// 生成唯一验证码
    /// </summary>
    /// <param name="Mark_UnixTime"></param>
    private string CountAuth(string Mark_UnixTime)
    {
        // Drops the first three characters (e.g. "ts="), hashes the rest, takes three characters
        // from index 1, wraps them as {"r":...}, Base64 encodes and URL-escapes the result; if any
        // step throws, the stripped input is returned unhashed.
        string inputString = Mark_UnixTime.Remove(0, 3);
        string s_Trans = inputString;
        try
        {
            inputString = EncryptFile.MDFiveEncryptNormal(inputString, Encoding.UTF8);
            string authCode = inputString.Substring(1, 3);
            Dictionary<string, string> authJson = new Dictionary<string, string>();
            //convert to json
            authJson.Add("r", authCode);
            authCode = XUPorterJSON.MiniJSON.jsonEncode(authJson);
            s_Trans = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authCode));
            s_Trans = WWW.EscapeURL(s_Trans);
        }
        catch
        {
            Debug.Log("Exception");
        }
        return s_Trans;
    }

    /// <summary>
    /// Handle of the running CreateDMain coroutine; StartGame starts a new one only when it is
    /// null, and StopAllYield clears it.
    /// </summary>
    Coroutine createDMain;

    public void StartGame(string gameIndex)
    {
        Debug.Log ("*************" + gameIndex + "*****************");
        // The current Android activity is kept in androidObj for reading Game.bin in NewDmain and
        // for the UnityToAndroid notifications.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
		androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");  
        isInit = true;
        OVal.isEnd = false;
        OVal.isFirstLoadData = true;
        //数据分割
        string[] gameIndexStr = gameIndex.Split('|');


        //是否支持正常包
        if (gameIndexStr.Length>=11) 
        {
            // Field 10, when present, chooses normal versus standalone package; otherwise the
            // previous OVal.isNormalGame value stays. Boolean fields must read True or False for
            // Convert.ToBoolean.
            OVal.isNormalGame = Convert.ToBoolean(gameIndexStr[10]);
        }
        OVal.guid = gameIndexStr[0];
        //独立包或者是正常包
        if (!OVal.isNormalGame)
        {
            OVal.startOwnFlowerNum = System.Convert.ToInt32(gameIndexStr[1]);
            //语言和简繁体
            if (gameIndexStr.Length >= 12)
            {
                // Field 11 sets traditional (1), simplified (0) or no Chinese variant (other), and
                // field 13, when present, overrides both with English if it is 1, e.g.
                // "...|0|root|1" ends as EN.
                int tw = System.Convert.ToInt32(gameIndexStr[11]);
                int isEn = gameIndexStr.Length > 13 ? System.Convert.ToInt32(gameIndexStr[13]) : 0;
                if (tw == 1)
                {
                    LangType type = LangType.TW;
                    LocalLang.curLang = type;
                    LocalLang.preLang = type;
                }
                else if (tw == 0)
                {
                    LangType type = LangType.CN;
                    LocalLang.curLang = type;
                    LocalLang.preLang = type;
                }
                else
                {
                    LangType type = LangType.NONE;
                    LocalLang.curLang = type;
                    LocalLang.preLang = type;
                }

                if (isEn == 1)
                {
                    LangType type = LangType.EN;
                    LocalLang.curLang = type;
                    LocalLang.preLang = type;
                }

            }
        }
        else 
        {
            // Normal packages store the flower count from field 1 in uflowerNum instead of
            // startOwnFlowerNum.
            OVal.uflowerNum = System.Convert.ToInt32(gameIndexStr[1]);
        }
        
        OVal.isDianTangGame = System.Convert.ToBoolean(gameIndexStr[2]);
        OVal.userId = gameIndexStr[3];
        OVal.version = gameIndexStr[4];
        // Fields 7 and 8 are read without a length check, so the string must have at least nine
        // fields.
        OVal.iosToUnityGameWidth = System.Convert.ToInt32(gameIndexStr[7]);
        OVal.iosToUnityGameHeight = System.Convert.ToInt32(gameIndexStr[8]);

        if (gameIndexStr.Length > 8)
        {
            OVal.token = gameIndexStr[5];
            OVal.gindex = gameIndexStr[6];
        }
        else
        {
            OVal.token = string.Empty;
            OVal.gindex = string.Empty;
        }

        if (gameIndexStr.Length > 12)
        {
            // Field 12 is the Android root folder used by both Android path layouts.
            OVal.androidRootPath = gameIndexStr[12];

        }
        if (gameIndexStr.Length > 14) 
        {
            OVal.androidResourcePath = gameIndexStr[14];
            print("Android传过来的路径是" + OVal.androidResourcePath);
        }

        string s_strGameIndex = OVal.guid;
        // The guid value is overwritten, so the per-game folder name is the gindex from field 6.
        s_strGameIndex = OVal.gindex;

        //分支直接集中在内部
        if (gameIndexStr.Length >= 10)
        {
            // Field 9 marks a free user; with fewer than ten fields the user counts as not free.
            OVal.isFreeUser = Convert.ToBoolean(gameIndexStr[9]);
        }
        else if (gameIndexStr.Length < 10)
        {
            OVal.isFreeUser = false;
        }
        SetAllPath(s_strGameIndex, OVal.userId);

        // Users not marked free have cloud features turned off, which skips GetCloudState,
        // WriteCloudFile and the ex autosave; free users get OVal.FileCopy run before loading.
        if (!OVal.isFreeUser)
        {
            LogUtils.GetInstance().WriteLog("&&&&&&&&&&是游客");
            OVal.CloseCloud = true;
        }
        else
        {
            LogUtils.GetInstance().WriteLog("&&&&&&&&&&不是游客");
            OVal.CloseCloud = false;
            if (!OVal.CloseCloud)
            {
                OVal.FileCopy();
            }
        }
        OVal.print("uflowerNum = " + OVal.uflowerNum + "  isDianTang" + OVal.isDianTangGame);
        LogUtils.GetInstance().WriteLog("uflowerNum = " + OVal.uflowerNum + "  isDianTang" + OVal.isDianTangGame);
        LogUtils.GetInstance().WriteLog("userId = "+OVal.userId+" version = "+OVal.version);
        LogUtils.GetInstance().WriteLog("guid = " + gameIndexStr[0]);
        LogUtils.GetInstance().WriteLog("gameindex的所有值是： " + gameIndex);
        OVal.print("gameindex的所有值是： " + gameIndex);
        OVal.print(">>> OMain : Start 1. 创建 DMain ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 1. 创建 DMain ————————————————————————");

        

        // The UI is woken before the loading screen is created, which the loading screen and later
        // scenes draw into.
        UCanvas.UIAwake();
        loading = new SLoading();

        // Normal packages load synchronously inside this call; standalone packages load in a
        // coroutine that is started only if none is already running.
        if (OVal.isNormalGame)
        {
            NewDmain();
        }
        else if (createDMain == null)
        {
            createDMain = StartCoroutine(CreateDMain());
        }        
        // Starts the loading animation in both cases; it runs until the loading screen reports
        // Finish.
        StartCoroutine(RotatePic());
    }

    IEnumerator RotatePic() 
    {
        // Each frame rotates the loading picture and moves curProgress one step toward
        // stageProgress, e.g. from 20 to 40 takes 20 frames; only CreateDMain raises
        // stageProgress.
        while (loading != null && !loading.Finish())
        {
            loading.RotatePic();

            if (curProgress < stageProgress) 
            {
                curProgress++;
            }
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }



    /// <summary>
    /// 获取当前进度
    /// </summary>
    /// <returns></returns>
    public int GetCurProgress() 
    {
        // Read by the loading screen to draw its progress.
        return curProgress;
    }

    private void NewDmain()
    {
        // Reads Game.bin in a fixed order that must match the file: tag, header, system block,
        // save-data size, project name, stories, then float-button data.
        OVal.data = new DMain();
        
        //读取Game.bin
        OVal.print(">>> DMain：1. 加载Game.bin游戏配置文件 <"+OVal.strGameBinFile+">, \n读取文件头，创建DHeader");
        LogUtils.GetInstance().WriteLog(">>> DMain：1. 加载Game.bin游戏配置文件 <" + OVal.strGameBinFile + ">, \n读取文件头，创建DHeader");
        OVal.print("OVal.strGameBinFile: " + OVal.strGameBinFile);

        // Game.bin bytes come from the activity's getDataFromAsset method rather than from a file
        // stream.
        byte[] bytes = androidObj.Call<byte[]>("getDataFromAsset",OVal.strGameBinFile);

        read = new OReadData(bytes);

        string tags = read.ReadMs();
        // If the file does not start with the "ORGDAT" tag the method returns early, isCanUpdate
        // stays false and Update keeps doing nothing.
        if (tags != "ORGDAT") return;
        OVal.data.headr = new DHeadr(read);
        OVal.data.GWidth = OVal.data.headr.GWidth;
        OVal.data.GHeight = OVal.data.headr.GHeight;
        
        //"读取Resources.org"
        OVal.print(">>> DMain：2. 加载Resources.org游戏资源文件 <"+OVal.ResourcesPath+">");
        LogUtils.GetInstance().WriteLog(">>> DMain：2. 加载Resources.org游戏资源文件 <" + OVal.ResourcesPath + ">");
        // The first 8 bytes of the resource file hold the entry count and the index size; the
        // index itself is then read from offset 8 for iIndexSize bytes.
        OVal.read = new OReadData(OVal.ResourcesPath, 0, 8);

        int iResourceNum = OVal.read.ReadInt();
        OVal.print(">>> DMain：iResourceNum = "+iResourceNum);
        LogUtils.GetInstance().WriteLog(">>> DMain：iResourceNum = " + iResourceNum);
        int iIndexSize = OVal.read.ReadInt();
        OVal.print(">>> DMain：iIndexSize = "+iIndexSize);
        LogUtils.GetInstance().WriteLog(">>> DMain：iIndexSize = " + iIndexSize);

        OVal.read = new OReadData(OVal.ResourcesPath, 8, iIndexSize);

        OVal.hashResources = new Hashtable();
        for (int i = 0; i < iResourceNum; i++)
        {
            // Each name is lowercased and mapped to three ints: two read from the index and a
            // third set to -1. Hashtable.Add throws if two entries share a lowercased name.
            String strFileName = OVal.read.ReadString().ToLower();
            int[] iIndex = new int[3];
            iIndex[0] = OVal.read.ReadInt();
            iIndex[1] = OVal.read.ReadInt();
            OVal.hashResources.Add(strFileName, iIndex);
            iIndex[2] = -1;
        }

        // The update-file list is gathered and loaded after the resource index is built.
        OVal.data.GetUpdateFiles();
        OVal.data.LoadUpdateFiles(OVal.data.updateFiles);
        // The resource file is then held open for reading, with other readers allowed.
        OVal.fileResources = new FileStream(OVal.ResourcesPath, FileMode.Open, FileAccess.Read, FileShare.Read);

        //创建对象:DSystem7
        OVal.print(">>> DMain : 3 创建 DSystem");
        LogUtils.GetInstance().WriteLog(">>> DMain : 3 创建 DSystem");
        OVal.data.system = new DSystem(read);
        // The save-data size is read only to move past it.
        int iSaveDataSize = read.ReadInt();
        OVal.data.ProjectName = read.ReadString();

        int iStoryNum = read.ReadInt();
        OVal.print(">>> DMain : 4. 创建 DStory, Story Num = "+iStoryNum); //创建对象:DStory数组;
        OVal.data.Stories = new DStory[iStoryNum];
        for (int i = 0; i < iStoryNum; i++)
        {
            int iStoryLength = read.ReadInt();
            byte[] bSToryDat = read.ReadByte(iStoryLength);
            OReadData editRead = new OReadData(bSToryDat);
            String strName = editRead.ReadString();
            int iId = editRead.ReadInt();
            // Stories are kept as raw bytes keyed by the id inside each record; the name is read
            // only to reach the id, and the Stories array is allocated but not filled here.
            OVal.data.StoriesInfo.Add(iId, bSToryDat);
        }

        OVal.print(">>> DMain : 5 获取付费项目信息");
        LogUtils.GetInstance().WriteLog(">>> DMain : 5 获取付费项目信息");
        OVal.GetPayItemInfo();
        
        // Float-button records are read only when OVal.DataVersion is 104 or higher.
        if (OVal.DataVersion >= 104) 
        {
            //获取悬浮组件的数据
            OVal.print(">>> DMain : 6 获取悬浮组件信息");
            LogUtils.GetInstance().WriteLog(">>> DMain : 6 获取悬浮组件信息");
            int floatNum = read.ReadInt();
            OVal.data.flaotButtonDatas = new DFloatButtonData[floatNum];
            for (int i = 0; i < floatNum; i++) 
            {
                OVal.data.flaotButtonDatas[i] = new DFloatButtonData(read);
            }
        }

        read = null;
        if (!OVal.CloseCloud )
        {
            // Cloud login is marked before GetCloudState loads local ex data and registers the
            // cloud-flag listener.
            CloudStatic.Cloud_Is_Login = true;
            GetCloudState();
        }

        //创建对象:OMatch 分辨率适度
        OVal.print(">>> OMain : Start 2. 分辨率适配 ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 2. 分辨率适配 ————————————————————————");
        makerTopixelRatio();
        makerZoomRatio();
        OVal.RatioMatch();

        //创建对象:DGameSystem
        OVal.print(">>> OMain : Start 3. 创建DGameSystem（系统参数控制类） ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 3. 创建DGameSystem（系统参数控制类） ————————————————————————");
        try
        {
            // A failure building DGameSystem is logged and loading continues with OVal.system as
            // it was before.
            OVal.system = new DGameSystem(); 
        }
        catch (Exception e)
        {
            LogUtils.GetInstance().WriteLog("****************DGameSystem*******************");
            LogUtils.GetInstance().WriteLog(e.Message);
        }
        OVal.print(">>> OMain : Start 4. 创建图片管理集合  ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 4. 创建图片管理集合  ————————————————————————");
        OVal.UpdatePicList = new List<ULayerImage>();//创建集合进行图片变化数据的处理


        OVal.print(">>> OMain : Start 5. UI唤醒与初始化  ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 5. UI唤醒与初始化  ————————————————————————");

        OVal.print(">>> OMain : Start 6. 位图字体加载与字体初始化  ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 6. 位图字体加载与字体初始化  ————————————————————————");
        try 
        {
            UFont.loadXFIlist();
        }
        catch (Exception e)
        {
            LogUtils.GetInstance().WriteLog("****************weituziti*******************");
            LogUtils.GetInstance().WriteLog(e.Message);
        }

        OVal.print(">>> OMain : Start 7. 初始化Unity加载音频资源的控件  ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 7. 初始化Unity加载音频资源的控件  ————————————————————————");
        // Audio sources are set up only on the first load in the process; OVal.isFirst is cleared
        // further down.
        if (OVal.isFirst)
        {
            OAudio.InitAudioSource();

        }
        OVal.print(">>> OMain : Start 8. 创建加載遊戲界面  ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 8. 创建加載遊戲界面  ————————————————————————");
        // A missing Config.xml marks the save data as the old format.
        if (File.Exists(OVal.XML_PATH))
        {
            OVal.IsOldSaveData = false;
        }
        else
        {
            OVal.IsOldSaveData = true;
        }

        OVal.print(">>> OMain : Start 10. SStart函数结束  ————————————————————————");
        LogUtils.GetInstance().WriteLog(">>> OMain : Start 10. SStart函数结束  ————————————————————————");

        // The first load sets the frame rate and starts FPS sampling; later loads unload unused
        // assets instead.
        if (OVal.isFirst)
        {
            Application.targetFrameRate = OVal.FPS;
            StartCoroutine(GameFPSRunner());
            OVal.isFirst = false;
        }
        else
        {
            Resources.UnloadUnusedAssets();
        }
        // isStart enables the input and scene branch of Update, but isCanUpdate is set last, so
        // Update starts only after ex variables are loaded and the game extension is fetched.
        isStart = true;
        isInit = false;

        DSaveFile.LoadVarsEx();
        LogUtils.GetInstance().WriteLog("&&&&&&&&&&读取本地二周目成功");
        OVal.isFirstLoadData = false;
        GameExtension.Instance.GetGameExtension();
        this.isCanUpdate = true;
    }


    IEnumerator CreateDMain()
    {
        // Same load as NewDmain spread over frames: files come through WWW, each yield lets the
        // loading screen animate, and stageProgress 20, 40 and 60 drives its bar.
        string jarUrlPrefix = "jar:file://";
        // Waiting one frame lets StartGame return and the loading screen appear before work
        // begins.
        yield return null;
        
         OVal.data = new DMain();

         //读取Game.bin
         OVal.print(">>> DMain：1. 加载Game.bin游戏配置文件 <" + OVal.strGameBinFile + ">, \n读取文件头，创建DHeader");
         LogUtils.GetInstance().WriteLog(">>> DMain：1. 加载Game.bin游戏配置文件 <" + OVal.strGameBinFile + ">, \n读取文件头，创建DHeader");
         WWW www = new WWW(jarUrlPrefix + OVal.strGameBinFile);
         yield return www;
         if (www.error == null)
         {
             read = new OReadData(www.bytes);
         }
         else
         {
             Debug.LogError("Load GameBin Errror:" + www.error);
             // On a read error the coroutine stops here, leaving isCanUpdate false so Update stays
             // idle.
             yield break;
         }
         string tags = read.ReadMs();
         if (tags != "ORGDAT") yield break;
         OVal.data.headr = new DHeadr(read);
         OVal.data.GWidth = OVal.data.headr.GWidth;
         OVal.data.GHeight = OVal.data.headr.GHeight;
         //"读取Resources.org"
         OVal.print(">>> DMain：2. 加载Resources.org游戏资源文件 <" + OVal.ResourcesPath + ">");
         LogUtils.GetInstance().WriteLog(">>> DMain：2. 加载Resources.org游戏资源文件 <" + OVal.ResourcesPath + ">");

         www = new WWW("file://" + OVal.ResourcesPath);
         yield return www;
         if (www.error == null)
         {
             // The whole resource file is kept in memory in OVal.ResBytes, and the index is read
             // right after the 8-byte count and size header of those bytes.
             OVal.ResBytes = www.bytes;
             OVal.read = new OReadData(OVal.ResBytes);
         }
         else
         {
             Debug.LogError("Load Resources.org Errror:" + www.error);
             yield break;
         }

         stageProgress = 20;
         int iResourceNum = OVal.read.ReadInt();
         OVal.print(">>> DMain：iResourceNum = " + iResourceNum);
         LogUtils.GetInstance().WriteLog(">>> DMain：iResourceNum = " + iResourceNum);
         int iIndexSize = OVal.read.ReadInt();
         OVal.print(">>> DMain：iIndexSize = " + iIndexSize);
         LogUtils.GetInstance().WriteLog(">>> DMain：iIndexSize = " + iIndexSize);
         yield return null;
         OVal.hashResources = new Hashtable();

         for (int i = 0; i < iResourceNum; i++)
         {
             String strFileName = OVal.read.ReadString().ToLower();

             int[] iIndex = new int[3];
             iIndex[0] = OVal.read.ReadInt();
             iIndex[1] = OVal.read.ReadInt();
             OVal.hashResources.Add(strFileName, iIndex);
             iIndex[2] = -1;
         }
         OVal.data.GetUpdateFiles();
         yield return null;
         OVal.data.LoadUpdateFiles(OVal.data.updateFiles);

         yield return null;
         stageProgress = 40;
         //创建对象:DSystem7
         OVal.print(">>> DMain : 3 创建 DSystem");
         LogUtils.GetInstance().WriteLog(">>> DMain : 3 创建 DSystem");
         OVal.data.system = new DSystem(read);
         int iSaveDataSize = read.ReadInt();
         yield return null;
         OVal.data.ProjectName = read.ReadString();

         int iStoryNum = read.ReadInt();
         OVal.print(">>> DMain : 4. 创建 DStory, Story Num = " + iStoryNum); //创建对象:DStory数组;
         OVal.data.Stories = new DStory[iStoryNum];
         for (int i = 0; i < iStoryNum; i++)
         {
             int iStoryLength = read.ReadInt();
             byte[] bSToryDat = read.ReadByte(iStoryLength);
             OReadData editRead = new OReadData(bSToryDat);
             String strName = editRead.ReadString();
             int iId = editRead.ReadInt();
             OVal.data.StoriesInfo.Add(iId, bSToryDat);
         }


         OVal.print(">>> DMain : 5 获取付费项目信息");
         LogUtils.GetInstance().WriteLog(">>> DMain : 5 获取付费项目信息");
         OVal.GetPayItemInfo();

         if (OVal.DataVersion >= 104)
         {
             //获取悬浮组件的数据
             OVal.print(">>> DMain : 6 获取悬浮组件信息");
             LogUtils.GetInstance().WriteLog(">>> DMain : 6 获取悬浮组件信息");
             int floatNum = read.ReadInt();
             OVal.data.flaotButtonDatas = new DFloatButtonData[floatNum];
             yield return null;
             for (int i = 0; i < floatNum; i++)
             {
                 OVal.data.flaotButtonDatas[i] = new DFloatButtonData(read);
             }
         }

         read = null;
        if (!OVal.CloseCloud )
        {
            CloudStatic.Cloud_Is_Login = true;
            GetCloudState();
        }

         //创建对象:OMatch 分辨率适度
         OVal.print(">>> OMain : Start 2. 分辨率适配 ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 2. 分辨率适配 ————————————————————————");
         makerTopixelRatio();
         makerZoomRatio();
         OVal.RatioMatch();

         //创建对象:DGameSystem
         OVal.print(">>> OMain : Start 3. 创建DGameSystem（系统参数控制类） ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 3. 创建DGameSystem（系统参数控制类） ————————————————————————");
         try
         {
             OVal.system = new DGameSystem();
         }
         catch (Exception e)
         {
             LogUtils.GetInstance().WriteLog("****************DGameSystem*******************");
             LogUtils.GetInstance().WriteLog(e.Message);
         }

         stageProgress = 60;
         OVal.print(">>> OMain : Start 4. 创建图片管理集合  ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 4. 创建图片管理集合  ————————————————————————");
         OVal.UpdatePicList = new List<ULayerImage>();//创建集合进行图片变化数据的处理


         OVal.print(">>> OMain : Start 5. UI唤醒与初始化  ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 5. UI唤醒与初始化  ————————————————————————");

         OVal.print(">>> OMain : Start 6. 位图字体加载与字体初始化  ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 6. 位图字体加载与字体初始化  ————————————————————————");
         byte[] fontListByte = null;
         byte[] fontXfiByte = null;

         // The font list is read first because the .xfi file name below uses the font name and
         // size that loadFontlist sets.
         string fontlistUrl = jarUrlPrefix + OVal.strFontFilePath + "font.list";
         www = new WWW(fontlistUrl);
         yield return www;
         if (www.error == null)
         {
             fontListByte = www.bytes;
         }
         else
         {
             // On a read error the bytes stay null and are still handed to loadFontlist; any
             // exception it throws is written to the log.
             Debug.LogError("Load font.list Errror:" + www.error);
         }

         try
         {
             UFont.loadFontlist(fontListByte);
         }
         catch (Exception e)
         {
             LogUtils.GetInstance().WriteLog("****************weituziti*******************");
             LogUtils.GetInstance().WriteLog(e.Message);
         }

         // The file name is the bitmap font name, '$', then the size, e.g. name "song" and size 24
         // give "song$24.xfi".
         string fontxfiUrl = jarUrlPrefix + OVal.strFontFilePath + UFont.BitmapFontName + "$" + UFont.BitmapFontSize + ".xfi";

         www = new WWW(fontxfiUrl);
         yield return www;
         if (www.error == null)
         {
             fontXfiByte = www.bytes;
         }
         else
         {
             Debug.LogError("Load loadXFIlist2 Errror:" + www.error);
         }

         try
         {
             UFont.loadXFIlist(fontXfiByte);
         }
         catch (Exception e)
         {
             LogUtils.GetInstance().WriteLog("****************weituziti*******************");
             LogUtils.GetInstance().WriteLog(e.Message);
         }

         OVal.print(">>> OMain : Start 7. 初始化Unity加载音频资源的控件  ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 7. 初始化Unity加载音频资源的控件  ————————————————————————");
         if (OVal.isFirst)
         {
             OAudio.InitAudioSource();
         }
         OVal.print(">>> OMain : Start 8. 创建加載遊戲界面  ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 8. 创建加載遊戲界面  ————————————————————————");
         if (File.Exists(OVal.XML_PATH))
         {
             OVal.IsOldSaveData = false;
         }
         else
         {
             OVal.IsOldSaveData = true;
         }

         OVal.print(">>> OMain : Start 10. SStart函数结束  ————————————————————————");
         LogUtils.GetInstance().WriteLog(">>> OMain : Start 10. SStart函数结束  ————————————————————————");

         if (OVal.isFirst)
         {
             Application.targetFrameRate = OVal.FPS;
             StartCoroutine(GameFPSRunner());
             OVal.isFirst = false;
         }
         else
         {
             Resources.UnloadUnusedAssets();
         }
         isStart = true;
         isInit = false;

         DSaveFile.LoadVarsEx();
        LogUtils.GetInstance().WriteLog("&&&&&&&&&&读取本地二周目成功");
        OVal.isFirstLoadData = false;
        GameExtension.Instance.GetGameExtension();
        this.isCanUpdate = true;
    }
    /// <summary>
    /// 开启自动存档
    /// </summary>
    public void StartAutoSaveEx()
    {
        //执行自动存档
        if (!OVal.CloseCloud)
        {
            // The ex autosave loop runs only while cloud features are on.
            StartCoroutine(AutoSaveEx());
        }

    }
    public void GetCloudState() 
    {
        // Local ex data, flowers and cloud state are loaded first; the cloud-flag listener is
        // removed before being added so repeated calls leave one handler.
        OperationCloud.GetInstance().LoadLocalEX();
        OperationCloud.GetInstance().GetFlowers();
        OperationCloud.GetInstance().CheckCloudState();
        NotifySystem.RemoveListening(CloudStatic.S2C_CLOUD_FLAG,GetCloud);
        NotifySystem.Listening(CloudStatic.S2C_CLOUD_FLAG,GetCloud);
    }

    private void GetCloud(object notify) 
    {
        // Flowers are refreshed only when the cloud-flag reply set canCloud to 1.
        if (OperationCloud.GetInstance().canCloud == 1)
        {
            OperationCloud.GetInstance().GetFlowers();
        }
    }

    public void EndGame()
    {
        // Teardown order: save ex variables and cloud files, stop coroutines, raise isEnd for
        // Update's delayed unload, then dispose scene, logic, canvas, data, cloud state, fonts and
        // audio, and reset the flags StartGame depends on.
        OVal.print("开始调用EndGame");

        DSaveFile.SaveIVarsEx();

        if (!OVal.CloseCloud )
        {
            WriteCloudFile();
        }
        // Stopping coroutines first ends the autosave loop, the FPS sampler and any loading before
        // their data is disposed.
        StopAllYield();
        OVal.isEnd = true;
        OVal.scene.dispose();
        OVal.scene = null;
        OVal.logic.EndInterpreter();
        OVal.logic = null;


        OVal.canvas.Dispose();
        OVal.canvas = null;
        
        OVal.data.Dispose();
        OVal.data = null;

        if (!OVal.CloseCloud )
        {
            OperationCloud.GetInstance().Dispose();
        }
        UFont.dispose();
        
        OAudio.AudioStop();
        OVal.print("游戏结束");
        isStart = false;
        this.is_Message = false;
        // Resetting this flag makes SceneUpdate run the loading-to-SStart switch again on the next
        // game.
        is_despose_loading = false;
        OVal.print("call by self");
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// web菜单关闭响应
    /// </summary>
    public void OrgMenuClose()
    {
        // Raised when the host reports the web menu was closed.
        OVal.isOrgClick = true;
    }


    /// <summary>
    /// 进行自动存档
    /// </summary>
    /// <returns></returns>
    IEnumerator AutoSaveEx() 
    {
        // After AutoSaveExTime, unchanged ex variables with a pending free-limit slot upload that
        // slot; changed variables upload the ex data only when no request is in flight, and
        // otherwise stay marked changed for the next cycle.
        yield return new WaitForSeconds(OperationCloud.AutoSaveExTime);
        if (!OVal.system.varsEx.HaveChange)
        {
            if (OperationCloud.GetInstance().FreeLoadSaveIndex != -1)
            {
                //触发本地上传
                OperationCloud.GetInstance().UpLoadSaveInfo(OperationCloud.GetInstance().FreeLoadSaveIndex);
            }
        }
        else if (!this.is_Message)
        {
            Debug.Log("自动存档");
            OperationCloud.GetInstance().UpLoadSaveExInfo();
            // The change marks are cleared right after the upload call so the same changes are not
            // sent again.
            OVal.system.varsEx.HaveChange = false;
            OVal.system.varsEx.EXVarChangeCount=0;
        }
        // The loop restarts itself each cycle and ends only when coroutines are stopped.
        StartCoroutine(AutoSaveEx());
    }

    /// <summary>
    /// 协程暂停
    /// </summary>
    public void StopAllYield() 
    {
        //清除所有的协程
        StopAllCoroutines();
        // Standalone packages also clear the CreateDMain handle so the next StartGame can start
        // that coroutine again.
        if (!OVal.isNormalGame)
        {
            StopCoroutine(createDMain);
            if (createDMain != null)
            {
                createDMain = null;
            }
        }
    }

    /// <summary>
    /// 存档记录及二周目额外变量存档
    /// </summary>
    public void WriteCloudFile()
    {
        try
        {
            string s_Infos = string.Empty;
            List<string> list_Usefuls = new List<string>();
            List<object> GameClouds = OperationCloud.GetInstance().GameClouds;
            object[] LocalClouds = OperationCloud.GetInstance().LocalClouds;
            if (GameClouds != null)
            {
                // Each slot takes the server copy from GameClouds when present, otherwise the
                // local copy, written as "record&%@\n"; the slot numbers used are then appended,
                // e.g. slots 0 and 2 end the text with "1,3".
                for (int i = 0; i < GameClouds.Count; i++)
                {
                    //存取云存档
                    if (GameClouds[i] != null)
                    {
                        int index = i + 1;
                        list_Usefuls.Add(index.ToString());
                       
                        CloudSaveFile c_File = new CloudSaveFile();
                        s_Infos += c_File.GetFrameInfo((FrameInfo)GameClouds[i], index) + "&%@\n";
                    }
                    else if (LocalClouds[i] != null)
                    {
                        int index = i + 1;
                        list_Usefuls.Add(index.ToString());
                       
                        CloudSaveFile c_File = new CloudSaveFile();
                        s_Infos += c_File.GetFrameInfo((FrameInfo)LocalClouds[i], index) + "&%@\n";
                    }
                }
                string s_Usefuls = string.Empty;
                for (int i = 0; i < list_Usefuls.Count; i++)
                {
                    s_Usefuls += list_Usefuls[i];
                    if (i < list_Usefuls.Count - 1)
                    {
                        s_Usefuls += ",";
                    }
                }
                s_Infos += s_Usefuls;
                CloudJsonFile.WriteCloundFile(s_Infos, 1);
            }

            //记录免费使用记录
            string[] s_FreeLimits = OperationCloud.GetInstance().LocalFreeLimitArray;
            string s_FreeLimit = string.Empty;
            for (int i = 0; i < s_FreeLimits.Length; i++)
            {
                if (i < s_FreeLimits.Length - 1)
                {
                    s_FreeLimit += s_FreeLimits[i] + ",";
                }
                else
                {
                    s_FreeLimit += s_FreeLimits[i];
                }
            }
            CloudJsonFile.WriteSaveFile(s_FreeLimit);

            //保存ex变量值
            this.CountLimitFree();

            string s_EX = GetExData();
            // Limit "0" writes the ex data as the normal copy and limit "1" as the limited-free
            // copy, both to file and into OperationCloud.
            if (s_Limit.Equals("0"))
            {
                CloudJsonFile.WriteCloundEXFile(s_EX, true);
                OperationCloud.GetInstance().SaveLocalEX(s_EX, true);
            }
            else
            {
                CloudJsonFile.WriteCloundEXFile(s_EX, false);
                OperationCloud.GetInstance().SaveLocalEX(s_EX, false);
            }
        }
        catch
        {
        }
    }



    /// <summary>
    /// 收到ios的鲜花数量
    /// </summary>
    public void OrgMenuGetFlower(string flowerNum)
    {
        // The count sent by the host replaces uflowerNum, and cloud flowers are refreshed only
        // when cloud is on and allowed.
        OVal.uflowerNum = System.Convert.ToInt32(flowerNum);
        if(!OVal.CloseCloud)
        {
            if (OperationCloud.GetInstance().canCloud == 1)
            {
                OperationCloud.GetInstance().GetFlowers();
            }
        }
    }

    public void OnDestroy()
    {
        // On destroy the cloud file is written before ex variables are saved, the reverse of
        // EndGame's order.
        if (!OVal.CloseCloud)
        {
           WriteCloudFile();
        }
        DSaveFile.SaveIVarsEx();
           
    }


    public void GetServertime() 
    {
        StartCoroutine(GetServerTime());
    }

    /// <summary>
    /// Endpoint queried once at start for the server's current time.
    /// </summary>
    private string url = "https://www.gameportal.example/api/newClient?action=get_server_time&uid=1&token=1";

    /// <summary>
    /// Shared between GetServerTime and GetServerTimeMethod, which reads the reply text from it.
    /// </summary>
    private WWW www;

    private IEnumerator GetServerTime() 
    {
        www = new WWW(url);
        yield return www;
        // If the request fails the local clock is used instead; the timestamp is seconds since
        // 1970-01-01 taken as local time.
        if (www.error != null)
        {
            int year = System.DateTime.Now.Year;
            int month = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;
            int week = (int)System.DateTime.Now.DayOfWeek;
            int hour = System.DateTime.Now.Hour;
            int minute = System.DateTime.Now.Minute;
            int second = System.DateTime.Now.Second;
            int timestamp = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
            TimeService.Instance.VerifyWithServer(year, month, day, hour, minute, second, timestamp);
        }
        else
        {
            // On success the reply is parsed and passed on in the same form as the local fallback.
            GetServerTimeMethod();
        }
    }

    private void GetServerTimeMethod() 
    {
        // The reply must hold a "data" object with year through second fields and a "timestramp"
        // field; the week value is parsed but not passed on.
        Hashtable result = MiniJsonExtensions.hashtableFromJson(www.text);
        string status = result["status"].ToString();
        Hashtable Data = result["data"] as Hashtable;
        int year = Convert.ToInt32(Data["year"].ToString());
        int month = Convert.ToInt32(Data["month"].ToString());
        int day = Convert.ToInt32(Data["day"].ToString());
        int week = Convert.ToInt32(Data["week"].ToString());
        int hour = Convert.ToInt32(Data["hour"].ToString());
        int minute = Convert.ToInt32(Data["minute"].ToString());
        int second = Convert.ToInt32(Data["second"].ToString());
        int timestamp = Convert.ToInt32(Data["timestramp"].ToString());
        TimeService.Instance.VerifyWithServer(year, month, day, hour, minute, second, timestamp);
    }
}

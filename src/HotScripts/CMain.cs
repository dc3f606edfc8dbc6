using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.InteropServices;
using Assets.A.Module.Cloud;

public class CMain
{
    // 立绘类

    public ULayerImage[] GgamePicParent; // 图层父类

    public URawImage[] GamePictrue; // 游戏图层  

    public List<URawImage> rImgs = new List<URawImage>();
    #region 文本类
    public CMessage message; // 文本类
    #endregion
    #region 按钮类
    public CButtonChoice ButtonChoice; // 按钮图片类
    public CTextChoice TextChoice; // 文本类

    #endregion

    private System.Random m_randomCreator;

    // 画面效果
    private URawImage flicker = null;

    // 菜单按钮
    public UButton menu;
    public UButton orgMenu;
    public UButton langButton;

    public SFloatButton sFloatButton;

    //震动效果
    private int ShakePower = 0; //震动幅度
    private int ShakeSpeed = 0; //震动速度
    private int ShakeDuration = 0; //震动总时间

    private int ShakeDirection = 1; //挣得方向
    private int Shake = 0; //震动偏移量

    // 闪屏效果
    private int FlashDuration = 0; //時間

    //天氣
    public CWeather weather = null;

    // 分享到微信
    private bool orgClick;

    private bool IsOafForceStop = false;

    ///是否已经被乱！！
    private bool isException;

    /// <summary>
    /// "__Internal" resolves the symbol from native code linked into the player itself, as on iOS.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "callOrgMenu")]
    public static extern void callOrgMenu(String type);

    public CMain()
    {
        // 创建随机数对象
        m_randomCreator = new System.Random();

        // 创建 Flicker 图层
        flicker = new URawImage(UCanvas.Flickers);
        flicker.Name = "Flicker";
        flicker.SetRImgPic(null);
        flicker.SetSize(OVal.GameWidth, OVal.GameHeight);
        flicker.SetRImgLocation(0, 0);
        flicker.Opacity = 0;
        flicker.Visible = false;


        // 游戏主图层数组
        GgamePicParent = new ULayerImage[OVal.iGamePicNum];
        for (int i = 0; i < GgamePicParent.Length; i++)
        {
            GgamePicParent[i] = new ULayerImage(UCanvas.ImgLayer);
            GgamePicParent[i].Name = "游戏图层[" + i + "]";
            GgamePicParent[i].SetRImgLocation(0, 0);
            GgamePicParent[i].Visible = false;
        }

        // 游戏主图层数组
        GamePictrue = new URawImage[OVal.iGamePicNum];
        for (int i = 0; i < GamePictrue.Length; i++)
        {
            // Each entry is the image inside the matching parent layer, so both arrays index the
            // same layers. This loop must run after the parents exist.
            GamePictrue[i] = GgamePicParent[i].rImg;
            GamePictrue[i].Name = "游戏图层[" + i + "]";
            GamePictrue[i].SetRImgLocation(0, 0);
            GamePictrue[i].Visible = false;
        }
        OVal.print(">>> CMain : 1. 创建CMessage");
        // 文本框体-选字-类实例化
        message = new CMessage();
        OVal.print(">>> CMain :2. 创建CButtonChoice");
        ButtonChoice = new CButtonChoice(); // 按钮图片-选字类
        OVal.print(">>> CMain : 3. 创建CTextChoice");
        TextChoice = new CTextChoice(); // 文本-选字-类实例化

        // The float button exists only from DataVersion 104. Every other access to it is gated on
        // the same check.
        if (OVal.DataVersion >= 104)
        {
            this.sFloatButton = new SFloatButton();
        }

        // 计算按钮缩放
        float scale = GetCurrentScale();

        menu = new UButton(UCanvas.UIRoot);
        Texture2D normal;
        Texture2D hover;
        if (LocalLang.curLang == LangType.EN)
        {
            normal = OBitmap.LoadBitmap("menu_en.png");
            hover = OBitmap.LoadBitmap("menu2_en.png");

        }
        else
        {
            normal = OBitmap.LoadBitmap("menu.png");
            hover = OBitmap.LoadBitmap("menu2.png");
        }
        menu.isCheckClick = false;
        menu.SetBtnBG(new[] { normal, hover });
        menu.SetBtnScale(scale, scale);
        menu.SetBtnLocation(OVal.GameWidth - normal.width - 20, 20);
        menu.btn.onClick.AddListener(() =>
        {
            MenuClick(menu);
        }
        );
        menu.SetDisplay(false);

        if (!OVal.isNormalGame)
        {
            orgMenu = new UButton(UCanvas.UIRoot);
            Texture2D orgMenuNormal;
            Texture2D orgMenuHover;
            if (LocalLang.curLang == LangType.EN)
            {
                orgMenuNormal = OBitmap.LoadBitmap("org_menu_noselect.png");
                orgMenuHover = OBitmap.LoadBitmap("org_menu.png");
            }
            else
            {
                orgMenuNormal = OBitmap.LoadBitmap("org_menu_icon_normal.png");
                orgMenuHover = OBitmap.LoadBitmap("org_menu_icon_select.png");
            }
            orgMenu.isCheckClick = false;
            orgMenu.SetBtnBG(new[] { orgMenuNormal, orgMenuHover });
            orgMenu.SetBtnScale(scale, scale);
            // All side buttons share the menu button's x so they line up in one column. Their y
            // values of 20, 40+h and 60+2h stack them with 20-pixel gaps when the icons have equal
            // height.
            orgMenu.SetBtnLocation(OVal.GameWidth - normal.width - 20, 40 + orgMenuNormal.height);
            orgMenu.btn.onClick.AddListener(() =>
            {
                // The result is kept so the next Update skips its frame and the same click does
                // not also advance the game.
                orgClick = OrgMenuClick(orgMenu);
            }
            );
            orgMenu.SetDisplay(false);

            langButton = new UButton(UCanvas.UIRoot);
            Texture2D langBtnNormal = null;
            Texture2D langBtnHover = null;
            if (LocalLang.preLang == LangType.TW)
            {
                langBtnNormal = OBitmap.LoadBitmap("btntw.png");
                langBtnHover = OBitmap.LoadBitmap("btntw2.png");
            }
            else
            {
                langBtnNormal = OBitmap.LoadBitmap("btncn.png");
                langBtnHover = OBitmap.LoadBitmap("btncn2.png");
            }
            langButton.isCheckClick = false;
            langButton.SetBtnBG(new[] { langBtnNormal, langBtnHover });
            langButton.SetBtnScale(scale, scale);
            langButton.SetBtnLocation(OVal.GameWidth - normal.width - 20, 60 + langBtnNormal.height * 2);
            langButton.btn.onClick.AddListener(() =>
            {
                LangButtonClick(langButton);
            }
            );
            langButton.SetDisplay(false);

        }

        ShakeInit();
        FlashInit();
        WeatherInit();
    }

    private static float GetCurrentScale()
    {
        float scale = 1;
        // A 4:3 screen or a game width of 960 or more scales by width, so 1280 gives 1.333. A
        // width of exactly 540 keeps 1. Anything else scales by height, so a height of 720 gives
        // 1.333. The f suffix keeps the division in floating point.
        if ((Screen.width * 3 == Screen.height * 4)
            || OVal.GameWidth >= 960)
        {
            scale = OVal.GameWidth / 960f;
        }
        else if (OVal.GameWidth == 540)
        {
            scale = 1;
        }
        else
        {
            scale = OVal.GameHeight / 540f;
        }
        return scale;
    }


    /// <summary>
    /// 主引擎的逻辑
    /// </summary>
    public void Update()
    {
        TouchHelper.GetInstance().SetIsTouchMove();
        // A click on the share button or a pending touch uses up this frame. Both flags are
        // cleared and nothing else updates until the next frame.
        if (orgClick || OVal.isTouch)
        {
            orgClick = false;
            OVal.isTouch = false;
            return;
        }
        // Choices, text, shake and flash only advance while isOrgClick is set. OrgMenuClick clears
        // it during auto run.
        if (OVal.isOrgClick)
        {

            // 选字类UI控制器
            ButtonChoice.Update();
            // 文本选字类控制器
            TextChoice.Update();
            //文本管理
            message.update();

            //抖屏效果
            UpdateShack();
            //闪屏效果
            UpdateFlash();
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {

        for (int i = 0; i < GamePictrue.Length; i++)
        {
            GamePictrue[i].DestroyRImg();
            GamePictrue[i] = null;
        }
        GamePictrue = null;

        flicker.DestroyRImg();
        flicker = null;

        // 文本框体-选字-类实例化
        message.Dispose();
        message = null;

        TextChoice.Dispose();
        TextChoice = null; // 文本-选字-类实例化
        ButtonChoice.Dispose();
        ButtonChoice = null; // 选字类UI

        this.weather.Stop();
        this.weather = null;

        menu.DestroyBtn();
        // The side buttons are created only when this is not a normal game.
        if (!OVal.isNormalGame)
        {
            orgMenu.DestroyBtn();
            langButton.DestroyBtn();
        }

        Resources.UnloadUnusedAssets();

    }

    // <summary>
    // 游戏主界面清空
    // </summary>
    public void Clear()
    {

        // Resets any offset the shake left on the image layer.
        UCanvas.ImgLayer.transform.localPosition = Vector3.zero;
        for (int i = 0; i < GamePictrue.Length; i++)
        {
            if (GamePictrue[i] == null)
            {
                continue;
            }
            GamePictrue[i].Visible = false;
            GgamePicParent[i].Visible = false;
            GgamePicParent[i].SetRImgPic(null);
            GgamePicParent[i].StopAnimation();
        }

        if (OVal.scene is SFile)
        {
            (OVal.scene as SFile).Clear();

        }
        if (OVal.scene is SCUI)
        {
            OVal.scene.dispose();
        }

        //震动
        ShakeInit();
        //闪屏
        FlashInit();
        //天气
        weather.Stop();
        //选择开关
        TextChoice.Dispose();
        ButtonChoice.Dispose();
        // Choices are disposed and rebuilt so no buttons from the previous screen survive.
        TextChoice = new CTextChoice();
        ButtonChoice = new CButtonChoice();
        flicker.Opacity = 0;
        flicker.Visible = false;
        message.AllVisible(false);
        message.MegboxClear();
        menu.SetDisplay(false);
        if (!OVal.isNormalGame)
        {
            orgMenu.SetDisplay(false);
            // The language button is hidden only when the preferred language is neither CN nor EN.
            if (LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
            {
                langButton.SetDisplay(false);
            }
        }
        else
        {
            // In a normal game the language button is never created, so it may be null here.
            if (langButton != null && LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
            {
                langButton.SetDisplay(false);
            }
        }
        if (OVal.DataVersion >= 104)
        {
            OVal.canvas.sFloatButton.isVisible = false;
            OVal.canvas.sFloatButton.SetDisplay(false);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 淡出序列记录
    /// </summary>
    public void FadeOut()
    {
        for (int i = 0; i < GamePictrue.Length; i++)
        {
            if (GgamePicParent[i] == null || !GgamePicParent[i].Visible || !(GgamePicParent[i].Opacity > 0))
            {
                continue;
            }
            // At 30 FPS or less the fade length is half the frame rate, so 30 gives 15 and 24
            // gives 12. Above 30 it is fixed at 15.
            if (OVal.GameFPS <= 30)
            {
                GgamePicParent[i].FadeAnimation(0, OVal.GameFPS / 2);
            }
            else
            {
                GgamePicParent[i].FadeAnimation(0, 15);
            }

            // The Contains check keeps a layer from being queued twice when FadeOut is called
            // again.
            if (!OVal.UpdatePicList.Contains(GgamePicParent[i]))
            {
                OVal.UpdatePicList.Add(GgamePicParent[i]);
            }
        }
        TextChoice.CloseChoice();
        ButtonChoice.CloseChoice();
        message.AllMsgFadeOut();

    }

    ////////////////////////////////////////////////////////////////////////
    // 天气效果
    ////////////////////////////////////////////////////////////////////////

    public void WeatherInit()
    {
        this.weather = new CWeather();
    }


    public void StartWeather(int type)
    {
        this.weather.Start(type);
    }

    ////////////////////////////////////////////////////////////////////////
    // 闪屏效果
    ////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 闪屏初始化
    /// </summary>
    public void FlashInit()
    {
        this.FlashDuration = 0;
    }

    /// <summary>
    /// 开始闪屏
    /// </summary>
    public void StatFlash(OColor color, int time)
    {
        this.flicker.SetColor(color);
        // 255 is fully opaque. UpdateFlash fades it out over `time` updates.
        this.flicker.Opacity = 0 + 255;
        this.flicker.Visible = true;
        this.FlashDuration = time;
    }




    /// <summary>
    /// 更新闪屏
    /// </summary>
    private void UpdateFlash()
    {
        if (this.FlashDuration >= 1)
        {
            int d = this.FlashDuration;
            // With a whole-number opacity this fades linearly to zero. From 255 with a duration of
            // 5 it goes 204, 153, 102, 51, 0.
            this.flicker.Opacity = (flicker.Opacity * (d - 1) / d) * 1;
            this.FlashDuration--;
        }
        else
        {
            // Once the countdown is spent, the flicker stays hidden every frame until the next
            // StatFlash.
            flicker.SetDisplay(false);
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // 震动效果
    ////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 震动屏幕初始化
    /// </summary>
    public void ShakeInit()
    {
        this.ShakePower = 0;
        this.ShakeSpeed = 0;
        this.ShakeDuration = 0;
        this.ShakeDirection = 1;
        this.Shake = 0;
    }


    /// <summary>
    /// 开始震动屏幕
    /// </summary>
    /// <param name="power">震动幅度</param>
    /// <param name="speed">震动速度</param>
    /// <param name="duration">震动时间</param>
    public void StartShack(int power, int speed, int duration)
    {
        this.ShakeDirection = 1;
        this.ShakePower = power;
        this.ShakeSpeed = speed;
        this.ShakeDuration = duration;

        // A duration of 2 or less, or the endless value -1, never raises isShackRunning.
        if (duration > 2)
        {
            OVal.isShackRunning = true;
        }
    }

    public void UpdateShack()
    {
        // A long touch or quick run cancels any shake outright rather than letting it run down.
        if (OInput.OnTouchLong || OVal.system.quickRun)
        {
            if (ShakeDuration > 0)
            {
                ShakeDuration--;
            }

            ShakeInit();

            return;
        }

        // ShakeDuration of -1 means shake until stopped. Otherwise the shake runs while frames
        // remain. The second test lets a nonzero offset finish its last step.
        if (this.ShakeDuration >= 1 || (this.Shake != 0 && this.ShakeDuration != 0) || this.ShakeDuration == -1)
        {
            // Each step is power*speed*direction/5, truncated toward zero. For example, power 5
            // and speed 3 give 3 per frame. Power 1 and speed 2 give 0, which the next check turns
            // into 1 so the shake can start.
            int delta = (int)((this.ShakePower * this.ShakeSpeed * this.ShakeDirection) / 5.0f);
            if (delta == 0 && Shake == 0)
            {
                delta = 1;
            }
            // On the final counted frame, a step that would carry the offset across zero snaps it
            // to 0 instead, so the layer comes to rest at its origin.
            if ((this.ShakeDuration != -1 && this.ShakeDuration <= 1 && this.Shake * (this.Shake + delta) < 0))
            {
                this.Shake = 0;
            }
            else
            {
                this.Shake += delta;
            }

            // Past twice the power in either direction, the direction moves one step toward the
            // other side. It passes through 0, where the delta is 0 and the offset holds, before
            // it reverses.
            if (this.Shake > this.ShakePower * 2)
            {
                this.ShakeDirection--;
            }
            if (this.Shake < -this.ShakePower * 2)
            {
                this.ShakeDirection++;
            }
            if (this.ShakeDuration >= 1)
            {
                this.ShakeDuration--;
            }
            int rand1, rand2, offerx, offery;

            rand1 = m_randomCreator.Next(10);
            rand2 = m_randomCreator.Next(10);

            // Each axis gets an independent random sign and the offset is scaled by 50. For
            // example, Shake 3 gives ±150 on x and on y before getWordP converts it.
            offerx = rand1 % 2 == 0 ? this.Shake * 50 : this.Shake * -50;
            offery = rand2 % 2 == 0 ? this.Shake * 50 : this.Shake * -50;

            UCanvas.ImgLayer.transform.localPosition = new Vector3(OVal.getWordP(offerx), OVal.getWordP(offery), 0);
        }
        else
        {
            UCanvas.ImgLayer.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// 游戏数据保存
    /// </summary>
    public void SaveData(List<byte> list)
    {
        // The byte layout is float button (only from DataVersion 104), weather, layers, music,
        // text. LoadData must read the fields in exactly this order.
        if (OVal.DataVersion >= 104)
        {
            this.SaveFloatButton(list);
        }
        this.SaveWeather(list);

        this.SavePic(list);

        this.SaveMusic(list);

        this.SaveMsg(list);

    }

    public void SaveData(DCanvas dCanvas, DMusic dMusic)
    {
        this.SavePic(dCanvas);
        this.SaveMusic(dMusic);
        this.SaveMsg(dCanvas);
    }

    private void SaveFloatButton(List<byte> list){
        OWriteData.writeInt(list, OVal.canvas.sFloatButton.isVisible ? 1 : 0, -1);
    }

    private void SaveWeather(List<byte> list)
    {
        OWriteData.writeInt(list, this.weather.currentType, -1);
    }

    // 保存文本
    public void SaveMsg(List<byte> list)
    {
        if (!message.isShowMessageBox)
        {
            OWriteData.writeInt(list, 0, -1); //是否显示textbox
        }
        else
        {
            OWriteData.writeInt(list, 1, -1);

            int textLength = message.Args.Length;
            OWriteData.writeInt(list, textLength, -1);
            for (int i = 0; i < textLength; i++)
            {
                OWriteData.writeString(list, message.Args[i], -1);
            }
            OWriteData.writeBool(list, OVal.bTextVisible, -1);
        }
    }

    public void SaveMsg(DCanvas dCanvas)
    {
    }

    // 音频保存
    public void SaveMusic(List<byte> list)
    {

        OWriteData.writeString(list, OVal.system.BgmP, -1);
        OWriteData.writeInt(list, OVal.system.BgmV, -1);
        OWriteData.writeString(list, OVal.system.BgsP, -1);
        OWriteData.writeInt(list, OVal.system.BgsV, -1);
    }

    public void SaveMusic(DMusic dMusic)
    {
        OAudio.SaveMusic(dMusic);
    }

    // 立绘保存
    public void SavePic(List<byte> list)
    {
        for (int i = 0; i < GamePictrue.Length; i++)
        {
            URawImage pic = GamePictrue[i];
            ULayerImage parentTmp = GgamePicParent[i];
            // A null path is written as an empty string. On load, the empty string selects the
            // GameStart0.png placeholder.
            string path = pic.path == null ? string.Empty : pic.path;
            OWriteData.writeString(list, path, -1); //图片名
            OWriteData.writeInt(list, (int)parentTmp.X, -1); //x
            // Y is stored negated. LoadPic passes the stored value straight to SetRImgLocation.
            OWriteData.writeInt(list, 0 - (int)parentTmp.Y, -1); //y
            OWriteData.writeInt(list, (int)parentTmp.Opacity, -1); //透明度
            OWriteData.writeInt(list, parentTmp.Visible == true ? 1 : 0, -1); //是否显示
            // Zoom is stored as a truncated whole percentage. For example, 1.5 becomes 150, and
            // 1.234 becomes 123, which reloads as 1.23.
            OWriteData.writeInt(list, (int)(parentTmp.ZoomX * 100), -1); //x放大百分比
            OWriteData.writeInt(list, (int)(parentTmp.ZoomY * 100), -1); //y放大百分比
            // The mirror flag is the last field per layer. LoadPic reads it only when not in
            // old-Android compatibility mode.
            OWriteData.writeInt(list, parentTmp.Mirror ? 1 : 0, -1); //是否左右反转
        }
    }

    public void SavePic(DCanvas dCanvas)
    {
        List<String> list = new List<string>();
        for (int i = 0; i < GamePictrue.Length; i++)
        {
            URawImage pic = GamePictrue[i];
            ULayerImage parentTmp = GgamePicParent[i];
            string path = pic.path == null ? string.Empty : pic.path;
            int visible = parentTmp.Visible == true ? 1 : 0; //是否显示
            // Each layer becomes one pipe-separated string with a lowercased path and no mirror
            // flag, for example "bg.png|100|-50|255|1|100|100".
            string layer = path.ToLower() + "|" + (int)parentTmp.X + "|" + (0 - (int)parentTmp.Y) + "|" + (int)parentTmp.Opacity + "|" + visible + "|" + (int)(parentTmp.ZoomX * 100) + "|" + (int)(parentTmp.ZoomY * 100);
            list.Add(layer);
        }
        dCanvas.Layers = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            dCanvas.Layers[i] = list[i];
        }
    }

    /// <summary>
    /// 游戏数据读取
    /// </summary>
    public void LoadData(OReadData read, bool isOld)
    {
        // Clear runs first so layers, choices, weather and the text box are reset before the saved
        // state is applied.
        this.Clear();
        if (!isOld)
        {
            // 旧Android存档数据没有 自建人物上
            if (OVal.DataVersion >= 104 && !OVal.isCompatibleOldAndroid){
                this.LoadFloatButton(read);
            }
            if (!OVal.isCompatibleOldAndroid)
            {
                this.LoadWeather(read);
            }
        }

        this.LoadPic(read);

        this.LoadMusic(read);

        this.LoadMsg(read);

    }

    public void LoadData(DCanvas dCanvas, DMusic dMusic)
    {
        this.Clear();
        this.LoadPic(dCanvas.Layers);
        this.LoadWeather(dCanvas.WeatherType);
        this.LoadMusic(dMusic);
        this.LoadMsg();
    }

    public void LoadFloatButton(OReadData read)
    {
        int val = read.ReadInt();
        bool isVisible = val == 1;
        // Values above 1 are ignored. The int has still been consumed, so the stream stays
        // aligned. 0 or a negative value hides the button.
        if (val > 1)
        {
            return;
        }
        OVal.canvas.sFloatButton.isVisible = isVisible;
        OVal.canvas.sFloatButton.SetDisplay(isVisible);
    }

    private bool LoadWeather(OReadData read)
    {
        int t = read.ReadInt();
        // Only types 1 to 3 and -1 start weather. Any other value leaves it stopped, as Clear has
        // already stopped it.
        if ((t > 0 && t < 4) || t == -1)
        {
            this.weather.Start(t);
            return true;
        }
        return false;
    }

    private void LoadWeather(int weatherType)
    {
        if ((weatherType > 0 && weatherType < 4) || weatherType == -1)
        {
            this.weather.Start(weatherType);
        }
    }

    public void LoadMsg(OReadData read)
    {
        bool _save_show = read.ReadInt() != 0; //是否显示textbox
        if (_save_show)
        {
            int textLength = read.ReadInt();
            string[] texts = new string[textLength];
            for (int i = 0; i < textLength; i++)
            {
                texts[i] = read.ReadString();
            }
            // The text is always read to keep the stream aligned, but it is shown only if it was
            // visible when saved.
            bool TextVisible = read.ReadBool();
            if (TextVisible)
            {
                OVal.print(">>> CMain : Text Visible");
                message.ShowTalk(texts, false);
            }
        }

    }

    public void LoadMsg()
    {

    }

    public void LoadMusic(OReadData read)
    {

        OVal.system.BgmP = read.ReadString();
        OVal.system.BgmV = read.ReadInt();
        // Volume is initialised before the BGM starts so playback uses the restored settings.
        OAudio.InitVolume();
        OAudio.StartBGM(OVal.system.BgmP, OVal.system.BgmV);
        OVal.system.BgsP = read.ReadString();
        OVal.system.BgsV = read.ReadInt();
        OAudio.StartBGS(OVal.system.BgsP, OVal.system.BgsV);
    }

    public void LoadMusic(DMusic dMusic)
    {
        OAudio.ReadMusic(dMusic);
    }

    public void LoadPic(OReadData read)
    {
        try
        {
            for (int i = 0; i < GamePictrue.Length; i++)
            {
                try
                {
                    URawImage pic = GamePictrue[i];
                    ULayerImage parentTmp = GgamePicParent[i];
                    string path = read.ReadString();
                    pic.Dispose();
                    if (path == string.Empty)
                    {
                        pic.SetRImgPic(OBitmap.LoadBitmapFromResource("GameStart0.png"));
                    }
                    else
                    {
                        pic.SetRImgPic(OBitmap.LoadBitmap("Game/" + path));
                    }
                    pic.path = path;
                    int x = read.ReadInt();
                    int y = read.ReadInt();
                    pic.Opacity = read.ReadInt();
                    pic.Visible = read.ReadInt() == 0 ? false : true;
                    parentTmp.Visible = pic.Visible;

                    // In old-Android compatibility mode, any layer with an image is shown
                    // regardless of the saved visible flag.
                    if (OVal.isCompatibleOldAndroid && path != string.Empty)
                    {
                        pic.Visible = true;
                        parentTmp.Visible = pic.Visible;
                    }

                    //x放大百分
                    parentTmp.ZoomX = read.ReadInt() * 1.0f / 100;
                    //y放大百分
                    parentTmp.ZoomY = read.ReadInt() * 1.0f / 100;
                    if (!OVal.isCompatibleOldAndroid)
                    {
                        //是否左右反转
                        parentTmp.Mirror = read.ReadInt() == 1;
                    }
                    parentTmp.SetRImgLocation(x, y);
                }
                catch (Exception)
                {
                    // A failed layer stops reading the remaining layers. The flag records that the
                    // load was incomplete.
                    isException = true;
                    break;
                }
            }
        }
        catch (Exception e)
        {
            OVal.print(e.Message);
        }
    }

    public void LoadPic(string[] Layers)
    {

        for (int i = 0; i < GamePictrue.Length; i++)
        {
            URawImage pic = GamePictrue[i];
            ULayerImage parentTmp = GgamePicParent[i];

            // Layers is read as a flat array of seven entries per layer: path, x, y, opacity,
            // visible, zoom x, zoom y.
            string path = Layers[i * 7];
            Texture2D texture;
            if (path == string.Empty)
            {
                texture = OBitmap.LoadBitmapFromResource("GameStart0.png");
            }
            else
            {
                texture = OBitmap.LoadBitmap("Game/" + path);
            }
            // When the texture cannot be loaded, the layer is hidden and its other saved fields
            // are not applied.
            if(texture == null){
                pic.Visible = false;
                parentTmp.Visible = false;
            }else{
                pic.Dispose();
                pic.SetRImgPic(texture);
                pic.path = path;
                // Coordinates may be stored with a fraction and are truncated, so "12.7" becomes
                // 12.
                int x = (int)Convert.ToDouble(Layers[i * 7 + 1]);
                int y = (int)Convert.ToDouble(Layers[i * 7 + 2]);
                parentTmp.Opacity = float.Parse(Layers[i * 7 + 3]) * 1.0f;
                pic.Visible = Convert.ToInt32(Layers[i * 7 + 4]) == 0 ? false : true;
                parentTmp.Visible = pic.Visible;
                parentTmp.ZoomX = 1;
                parentTmp.ZoomY = 1;
                parentTmp.ZoomX = float.Parse(Layers[i * 7 + 5]) * 1.0f / 100;
                parentTmp.ZoomY = float.Parse(Layers[i * 7 + 6]) * 1.0f / 100;
                parentTmp.SetRImgLocation(x, y);
            }
        }
    }

    public void MenuClick(UButton ubtn)
    {
        OpenMenu(OVal.data.system.MenuIndex);
    }

    /// <summary>打开菜单：index 为 10001 时菜单画面，否则那个自定义界面（菜单按钮、事件 214）</summary>
    public void OpenMenu(int index)
    {
        OInput.SendValidClickToIOS();
        if (OVal.DataVersion >= 104)
        {
            OVal.canvas.sFloatButton.SetDisplay(false);
        }

        OVal.bIsNeedPicPause = true;
        // Choice buttons are hidden so they cannot be clicked behind the menu.
        for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
        {
            if (OVal.canvas.TextChoice.listUBtn[i] != null)
                OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
        }
        // 10001 opens the standard menu. Any other index opens that custom UI screen.
        if (index != 10001)
        {
            if (OVal.scene is SCUI)
            {
                OVal.scene.dispose();
                OVal.scene.build(index);
                OVal.scene.Init();

            }
            else
            {
                if (!OVal.inSCui)
                {
                    OVal.scene = new SCUI(index);
                }
                else
                {
                    OVal.CUIFromIndex = index;
                    OVal.inSCuiOpenScui = true;

                }
                OVal.logic.isCui = true;
            }
        }
        else
        {
            OVal.canvas.menu.SetDisplay(false);
            if (!OVal.isNormalGame)
            {
                OVal.canvas.orgMenu.SetDisplay(false);
                if (LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
                {
                    OVal.canvas.langButton.SetDisplay(false);
                }
            }
            else
            {
                if (OVal.canvas.langButton != null && LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
                {
                    OVal.canvas.langButton.SetDisplay(false);
                }
            }
            OVal.scene = new SMenu();
        }
    }

    public bool LangButtonClick(UButton ubtn)
    {
        OInput.SendValidClickToIOS();

        // Any language other than TW switches to TW, so the button toggles between TW and CN.
        if (LocalLang.preLang == LangType.TW)
        {
            LocalLang.preLang = LangType.CN;
        }
        else
        {
            LocalLang.preLang = LangType.TW;
        }

        if (TextChoice != null)
        {
            TextChoice.ReFresh();
            // The message is refreshed only when TextChoice exists.
            if (message != null)
            {
                message.ReFresh();
            }
        }
        return true;
    }

    public bool OrgMenuClick(UButton ubtn)
    {
        if (OVal.system.autoRun)
        {
            OVal.isOrgClick = false;
        }
        OInput.SendValidClickToIOS();
        OMain.GetInstance().UnityToAndroidShareTip();
        return true;
    }

    /// <summary>
    /// 按空格建模拟点击
    /// </summary>
    public void SfbtUneffectClick()
    {
        if (OVal.scene is SGame)
        {

            // The first button in range is chosen. ButtonChoice records the list position, while
            // TextChoice records the button's own iIndex. Both lists are checked, so one of each
            // can fire.
            if (ButtonChoice != null && ButtonChoice.listUBtn != null)
            {
                for (int i = 0; i < ButtonChoice.listUBtn.Count; i++)
                {
                    UButtonFont _btn = ButtonChoice.listUBtn[i];
                    if (_btn.isInRange())
                    {
                        _btn.btn.Select();
                        OInput.SendValidClickToIOS();
                        ButtonChoice.iChoiceIndex = i;
                        ButtonChoice.CloseChoice();
                        break;
                    }
                }
            }
            if (TextChoice != null && TextChoice.listUBtn != null)
            {
                for (int i = 0; i < TextChoice.listUBtn.Count; i++)
                {
                    UButtonFont _btn = TextChoice.listUBtn[i];
                    if (_btn.isInRange())
                    {
                        _btn.btn.Select();
                        OInput.SendValidClickToIOS();
                        TextChoice.iChoiceIndex = _btn.iIndex;
                        TextChoice.CloseChoice();
                        break;
                    }
                }
            }
        }
    }
}

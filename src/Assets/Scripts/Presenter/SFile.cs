using System.Collections.Generic;
using UnityEngine;
using Assets.A.Module.Cloud;

/// <summary>
/// 存档/读档界面：游戏菜单的背景，存档位（UButtonPic：缩略图、剧情名、日期）两列排列，关闭按钮。
/// 存档位用菜单的存档（读档）按钮图片，关闭按钮是菜单的返回按钮；缩略图的缩放和位置来自 DSaveData
/// </summary>
public class SFile : SBase
{
    private const int SaveNum = 10;     // 存档位数
    private const int Span = 10;        // 存档位之间的间隔

    private bool isTitle;
    private bool isSave;
    private DSaveData data;
    private UButtonPic[] btns;
    private UButton btnClose;
    private List<GameObject> fadeList;
    private bool isExit;

    /// <summary>关闭按钮</summary>
    public UButton BtnClose
    {
        get { return btnClose; }
    }

    /// <summary>(false,true) 存档，(false,false) 读档，(true,false) 从标题读档</summary>
    public SFile(bool fromTitle, bool isSave)
        : base(new bool[] { fromTitle, isSave })
    {
    }

    /// <summary>o：bool[]{ fromTitle, isSave }</summary>
    public override void build(object o)
    {
        bool[] b = (bool[])o;
        isTitle = b[0];
        isSave = b[1];
    }

    public override void Init()
    {
        data = OVal.data.system.SaveData;
        DGameMenu menu = OVal.data.system.GameMenu;
        if (isTitle)
        {
            UCanvas.SetTempBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + OVal.data.system.Title.titleImage.strName));
        }
        if (menu.backImage.strName.Length > 0)
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/UI/" + menu.backImage.strName));
        }
        if (isSave)
        {
            // 缩略图在本帧画完后截取（OMain）
            OVal.bOpenCapturePic = true;
        }

        // 菜单按钮：Save Load Replay Auto System Back
        Texture2D[] bmps = ButtonPics(menu.buttons[isSave ? 0 : 1]);
        int w = bmps[0].width;
        int h = bmps[0].height;
        // Centres two columns: GameWidth 1280 and w 400 give left = (1280-800-10)/2 = 235.
        int left = (OVal.GameWidth - 2 * w - Span) / 2;
        UCanvas.SetViewport(0, 0, OVal.GameWidth, OVal.GameHeight);
        btns = new UButtonPic[SaveNum];
        for (int i = 0; i < btns.Length; i++)
        {
            int index = i;
            btns[i] = new UButtonPic(UCanvas.viewContent);
            // Slot i is at column i%2, row i/2; slot 3 is column 1, row 1.
            btns[i].SetLocation(left + i % 2 * (w + Span), Span + i / 2 * (h + Span));
            btns[i].SetBG(bmps);
            btns[i].btn.onClick.AddListener(delegate () { SlotClick(index); });
            // ShowSlot reads btns[index], so it must run after the assignment.
            ShowSlot(index);
        }
        // (10+1)/2 = 5 rows; with h 100 the content is 5*110+10 = 560 px.
        int viewH = (SaveNum + 1) / 2 * (h + Span) + Span;
        if (viewH > OVal.GameHeight)
        {
            UCanvas.SetViewContentHeight(viewH);
        }

        DButtonIndex back = menu.buttons[5];
        btnClose = new UButton(UCanvas.UIRoot);
        btnClose.SetBtnLocation(back.x, back.y);
        btnClose.SetBtnBG(ButtonPics(back));
        btnClose.btn.onClick.AddListener(delegate () { CloseBtnClick(); });

        if (!OVal.CloseCloud)
        {
            ShowCloudState();
        }
        FadeScene(0, 255, false);
    }

    private Texture2D[] ButtonPics(DButtonIndex button)
    {
        DButton db = OVal.data.system.Buttons[button.iIndex];
        return new Texture2D[] { OBitmap.LoadBitmap("Game/Graphics/Button/" + db.dfnBtnNormal.strName), OBitmap.LoadBitmap("Game/Graphics/Button/" + db.dfnBtnHover.strName) };
    }

    // 存档位 index 的缩略图、剧情名和日期；没有存档时是空白
    private void ShowSlot(int index)
    {
        string name;
        string date;
        Texture2D pic;
        UButtonPic btn = btns[index];
        // Save files are numbered from 1: slot 0 is file 1. The slot stays blank when the cloud
        // frame is newer or there is no local header. ShowCloudState then fills cloud-only slots.
        if (IsCloudNewer(index) || !DSaveFile.LoadHeader(index + 1, out name, out date, out pic))
        {
            btn.SetBaseButton();
            return;
        }
        // data.zoom 25 means 1:1 before canvas zoom. For example, data.zoom 50 with GameCavasZoom
        // 2 gives 1.
        float zoom = data.zoom / 25f / OVal.GameCavasZoom;
        int textX = data.picX;
        if (pic != null)
        {
            btn.SetPic(pic, data.picX, data.picY, zoom);
            // Pictures narrower than a quarter of the screen offset the text unscaled. Example:
            // width 200 on a 1280 screen (quarter 320) gives textX = picX + 210.
            textX += (int)((pic.width < Screen.width / 4 ? pic.width : pic.width * zoom) + Span);
        }
        btn.SetNameText(name, textX, data.picY);
        btn.SetDateText(date, textX, data.picY + (int)UFont.fontHeight);
    }

    private void SlotClick(int index)
    {
        OInput.SendValidClickToIOS();
        if (isSave)
        {
            // The local file is written and the slot redrawn before the upload is queued.
            DSaveFile.SaveData(index + 1);
            ShowSlot(index);
            if (!OVal.CloseCloud)
            {
                CloudSave(index);
            }
        }
        else
        {
            // Clears the free-limit flag before the frame is read.
            FreeLimitLoad(index);
            // When the cloud is newer, the local file is not read at all. The cloud frame is read
            // only when the cloud is enabled.
            if ((IsCloudNewer(index) || !DSaveFile.LoadData(index + 1)) && !OVal.CloseCloud)
            {
                CloudLoad(index);
            }
        }
    }

    // 云存档：解锁后读本机在限免期间存的存档，改为普通存档，OMain 的下一次自动上传重新上传它
    private void FreeLimitLoad(int index)
    {
        OperationCloud cloud = OperationCloud.GetInstance();
        FrameInfo f = OVal.CloseCloud ? null : cloud.LocalClouds[index] as FrameInfo;
        // Reference comparison: applies only when the game frame is the local frame object itself.
        if (f != null && f == cloud.GameClouds[index] && f.Header.IsFreeLimit && cloud.isOpenLock)
        {
            f.Header.IsFreeLimit = false;
            cloud.FreeLoadSaveIndex = index;
        }
    }

    // 云存档：OperationCloud 留下的是云端较新的帧（别的设备存的），不是本机存档文件的那一帧
    private bool IsCloudNewer(int index)
    {
        OperationCloud cloud = OperationCloud.GetInstance();
        return !OVal.CloseCloud && cloud.GameClouds[index] != null && cloud.GameClouds[index] != cloud.LocalClouds[index];
    }

    // 云存档：各存档位的云端状态（OperationCloud）：限免图标；只在云端的存档显示封面、剧情名和存档时间
    private void ShowCloudState()
    {
        OperationCloud cloud = OperationCloud.GetInstance();
        float zoom = data.zoom / 25f / OVal.GameCavasZoom;
        // Assumes thumbnail width is a quarter of the screen. Screen width 1280 with zoom 1 gives
        // textX = picX + 330.
        int textX = data.picX + (int)((int)(Screen.width / 4f + 0.5f) * zoom) + Span;
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].SetTimeLimitFreeIcon();
            btns[i].ShowTimeLimitIcon(cloud.LocalFreeLimitArray[i] == "1");
            FrameInfo f = (cloud.GameClouds[i] ?? cloud.LocalClouds[i]) as FrameInfo;
            // Skipped: slots with no frame, and slots whose local file exists and the cloud is not
            // newer, since ShowSlot already drew those.
            if (f == null || !IsCloudNewer(i) && System.IO.File.Exists(DSaveFile.SavePath(i + 1)))
                continue;
            if (cloud.GetCloudTexture() != null)
                btns[i].SetPicBack(cloud.GetCloudTexture());
            // SaveTime 是 FunctionTools.DateTimeToUnixTime 的毫秒数
            string date = new System.DateTime(1970, 1, 1, 8, 0, 0).AddMilliseconds(long.Parse(f.Header.SaveTime)).ToString("yyyy/MM/dd HH:mm");
            btns[i].SetNameText(f.Header.StoryName, textX, data.picY);
            btns[i].SetDateText(date, textX, data.picY + (int)UFont.fontHeight);
        }
    }

    // 云存档：上传存档位 index（OMain 取当前的帧，排队后关闭界面）
    private void CloudSave(int index)
    {
        OperationCloud.GetInstance().UpLoadSaveInfo(index);
    }

    // 云存档：读取只在云端的存档位 index
    private void CloudLoad(int index)
    {
        OperationCloud cloud = OperationCloud.GetInstance();
        FrameInfo f = (cloud.GameClouds[index] ?? cloud.LocalClouds[index]) as FrameInfo;
        if (f != null)
        {
            DSaveFile.LoadData(f);
        }
    }

    public override void update()
    {
        // dispose runs only once the fade-out has finished.
        if (isExit && !UCanvas.isFade)
        {
            dispose();
        }
        else if (OInput.BackButton)
        {
            OInput.TouchLDX = 0;
            CloseBtnClick();
        }
    }

    public override void dispose()
    {
        Clear();
        // The next scene is the title, else the custom UI this came from, else the game. Nothing
        // is set when the game is ending.
        if (!OVal.isEnd)
        {
            if (isTitle)
            {
                OVal.scene = new STitle(false);
            }
            else if (OVal.CUIFromIndex != -1)
            {
                OVal.scene = new SCUI(OVal.CUIFromIndex);
            }
            else
            {
                OVal.scene = new SGame();
            }
        }
    }

    /// <summary>关闭界面</summary>
    public void CloseBtnClick()
    {
        OInput.SendValidClickToIOS();
        FadeScene(255, 0, true);
    }

    /// <summary>云存档排队后关闭（notify 回调）</summary>
    public void SaveBackClose(object notify)
    {
        FadeScene(255, 0, true);
    }

    /// <summary>删除界面（读档时 CMain.Clear 调用）</summary>
    public void Clear()
    {
        foreach (UButtonPic btn in btns)
        {
            btn.DestroyBtn();
        }
        btnClose.DestroyBtn();
        UCanvas.UIInit();
    }

    /// <summary>
    /// Fades the background, all slots and the close button. isExit makes update dispose once the
    /// fade ends.
    /// </summary>
    private void FadeScene(int start, int end, bool isExit)
    {
        fadeList = new List<GameObject>();
        fadeList.Add(UCanvas.senceBG.gameObject);
        foreach (UButtonPic btn in btns)
        {
            fadeList.Add(btn.btn_obj);
        }
        fadeList.Add(btnClose.btn.gameObject);
        UCanvas.FadeInit(fadeList, start, end, 5);
        this.isExit = isExit;
    }
}

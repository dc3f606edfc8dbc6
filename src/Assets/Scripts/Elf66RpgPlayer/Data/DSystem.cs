/*
 * Deserializes the game's global system settings from an OReadData stream in one fixed field
 * order, logging the first font values as it goes. Scalar fields are read directly. Each nested
 * settings object (sound effects, title, menus, CG, BGM, save data, message box, replay, setting,
 * buttons, custom UI) consumes its own part of the stream through its constructor, so the order of
 * these calls must match the data exactly. Custom UI data and the menu index are present only from
 * data version 103.
 */
using Assets.A;
using System;

public class DSystem
{
    public string FontName;
    public int FontSize;
    public OColor FontTalkColor;
    public OColor FontUiColor;
    public int FontStyle;
    public bool SkipTitle;
    public int StartStoryId;
    public DFileName IconName;
    public bool ShowAD;
    public string AuthorWords;
    public int AuthorWordsTiming;
    public bool AutoRun;
    public bool ShowSystemMenu;
    public DMusicItem SEClick;
    public DMusicItem SEMove;
    public DMusicItem SECancel;
    public DMusicItem SEEror;
    public DTitle Title;
    public DGameMenu GameMenu;
    public DCG CG;
    public DBGM BGM;
    public DSaveData SaveData;
    public DMessageBox MessageBox;
    public DReplay Replay;
    public DSetting Setting;
    public DButton[] Buttons;
    public bool UIInitSave;
    public DCustomUIData[] Cuis;
    public int MenuIndex;
    /// <summary>
    /// Any exception while reading is caught and logged, which leaves every field not yet reached
    /// at its default (null, false or zero) instead of failing the caller.
    /// </summary>
    public DSystem(OReadData read)
    {
        try
        {
            OVal.print(">>> DSystem : 游戏基本信息如下");
            LogUtils.GetInstance().WriteLog(">>> DSystem : 游戏基本信息如下");
            string text = string.Empty;
            // The leading int is only written to the log, not stored.
            int num = read.ReadInt();
            text = text + "游戏ID？（int） = " + num;
            this.FontName = read.ReadString();
            text = text + "，字体名称（string） = " + this.FontName;
            this.FontSize = read.ReadInt();
            // The font size is also written to the shared OVal.orgFontSize.
            OVal.orgFontSize = FontSize;
            text = text + "，字体大小（int） = " + this.FontSize;
            this.FontTalkColor = new OColor(read.ReadString());
            this.FontUiColor = new OColor(read.ReadString());
            this.FontStyle = read.ReadInt();
            text = text + ", 文字特效 = " + this.FontStyle;
            OVal.print(text);
            LogUtils.GetInstance().WriteLog(text);
            OVal.print(">>> DSystem : 资源初始化配置");
            LogUtils.GetInstance().WriteLog(">>> DSystem : 资源初始化配置");
            this.SkipTitle = read.ReadBool();
            this.StartStoryId = read.ReadInt();
            // This bool is read only to advance the stream past it; its value is discarded.
            read.ReadBool();
            this.IconName = new DFileName(read);
            this.ShowAD = read.ReadBool();
            this.AuthorWords = read.ReadString();
            this.AuthorWordsTiming = read.ReadInt();
            this.AutoRun = read.ReadBool();
            this.ShowSystemMenu = read.ReadBool();
            this.SEClick = new DMusicItem(read);
            this.SEMove = new DMusicItem(read);
            this.SECancel = new DMusicItem(read);
            this.SEEror = new DMusicItem(read);
            this.Title = new DTitle(read);
            this.GameMenu = new DGameMenu(read);
            this.CG = new DCG(read);
            this.BGM = new DBGM(read);
            this.SaveData = new DSaveData(read);
            this.MessageBox = new DMessageBox(read);
            this.Replay = new DReplay(read);
            this.Setting = new DSetting(read);
            // Buttons are count-prefixed: an int N followed by N button records, and an N of zero
            // gives an empty array.
            int buttonCount = read.ReadInt();
            this.Buttons = new DButton[buttonCount];
            for (int i = 0; i < buttonCount; i++)
            {
                this.Buttons[i] = new DButton(read);
            }
            this.UIInitSave = read.ReadBool();
            // Data below version 103 has no custom UI section, so Cuis stays null and MenuIndex
            // stays 0.
            if (OVal.DataVersion >= 103)
            {
                OVal.print(">>> DSystem : 数据版本 = " + OVal.DataVersion + ", 大于或等于103了！(用途未知，不影响运行)");
                this.Cuis = new DCustomUIData[read.ReadInt()];
                for (int j = 0; j < this.Cuis.Length; j++)
                {
                    this.Cuis[j] = new DCustomUIData(read);
                }
                this.MenuIndex = read.ReadInt();
            }
        }
        catch (Exception e)
        {
            LogUtils.GetInstance().WriteLog("****************DSystem*******************");
            LogUtils.GetInstance().WriteLog(e.Message);
        }

    }
    /// <summary>
    /// Maps FontStyle to a color written into FontUiColor: styles 1 and 4 give black, 2 and 5 give
    /// gray (125,125,125), and 3 and 6 give white. Any other value leaves FontUiColor as read from
    /// the data.
    /// </summary>
    void GetShadowColor()
    {
        if (FontStyle == 1)
        {
            FontUiColor = new OColor(0, 0, 0);
        }
        else if (FontStyle == 2)
        {
            FontUiColor = new OColor(125, 125, 125);
        }
        else if (FontStyle == 3)
        {
            FontUiColor = new OColor(255, 255, 255);
        }
        else if (FontStyle == 4)
        {
            FontUiColor = new OColor(0, 0, 0);
        }
        else if (FontStyle == 5)
        {
            FontUiColor = new OColor(125, 125, 125);
        }
        else if (FontStyle == 6)
        {
            FontUiColor = new OColor(255, 255, 255);
        }

    }
}

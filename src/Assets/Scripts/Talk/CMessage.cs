/*
 * Shows dialogue lines in one of four UDoubleMessageBox instances, drawing the text a few
 * characters per call. ShowTalk takes the argument array for one line, picks a box through
 * currentMessage, and lays out its background, name, face and menu buttons. It then stores the raw
 * message in MessageText and calls UpdateMessage. update() calls UpdateMessage again on every
 * later call. The first pass calls Refresh, which uses TextAnalysis to turn markup such as
 * \c[r,g,b] or \w[n] into single control characters in ShowingText, and each pass then consumes
 * ShowingText and acts on each control character it reaches. DrawWait, pause, WaitPress and
 * AutoWaitCount carry timing from one call to the next, and TerminateMessage clears them when a
 * click or auto mode moves on. MadeString and the static TextToTemp expand the same markup into
 * plain strings for names and the replay log, and AdanceTextData parses the extra options that
 * choose a box.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
public class CMessage{
    public bool isShowMessageBox;
    /// <summary>
    /// Indexed by currentMessage; SetDoubleMess fills every slot in the constructor, and ShowTalk
    /// only configures the slot whose index equals currentMessage.
    /// </summary>
    public UDoubleMessageBox[] Dmessageboxlis = new UDoubleMessageBox[4];
    /// <summary>
    /// Must be a valid index into Dmessageboxlis before any method that reads
    /// Dmessageboxlis[currentMessage] runs; ShowTalk sets it either to the
    /// DoubleMessageboxtype.Null value or to an AdanceTextData alignmentpos, which is 0 or 2.
    /// </summary>
    public int currentMessage = (int)DoubleMessageboxtype.Null;                         // 当前消息框

    /// <summary>
    /// MessageBox layout settings taken from OVal.data.system by SetDoubleMess; SetMessagePosition
    /// and ShowTalk read background, text, name, face and button coordinates from it.
    /// </summary>
    private DMessageBox data;

    /// <summary>
    /// Passed to SetTextAppend for every drawn character and used for names without their own
    /// colour; a \c marker replaces it, and Refresh resets it to FontTalkColor at the start of each
    /// line.
    /// </summary>
    private OColor color;                                   // 文字颜色
    /// <summary>
    /// Last message added to the replay log; ShowTalk logs a message only when it differs from
    /// this, so ReFresh replaying the cached line adds nothing.
    /// </summary>
    private string msgText = String.Empty;                          // Show 指令的保存值
    /// <summary>
    /// Last name added to the replay log, compared the same way as msgText so a speaker is logged
    /// once per run of lines.
    /// </summary>
    private string nameText = string.Empty;

    /// <summary>
    /// Clone of the last args given to ShowTalk; HighEndBoxSetting reads indices 7 and 16 from it.
    /// </summary>
    public string[] Args;                                   // 文本，名字，面部图等

    // 面部图离文本框距离
    private int FaceOfsX;

    // 按钮
    private UButton[] m_menuButtons;

    /// <summary>
    /// Raw markup text not yet analysed; Refresh converts it into ShowingText and empties it, so a
    /// non-empty value means the line has not started drawing.
    /// </summary>
    private string MessageText;                             // 当前显示文字
    private bool MessageShowing;                            // 文字显示状态

    /// <summary>
    /// True when the line has no characters; the WaitPress block then lets it close without a
    /// click.
    /// </summary>
    private bool istextnull;                                //文本是否为空

    /// <summary>
    /// Analysed text still to be drawn; UpdateMessage removes characters from its front, and the v,
    /// x and t markers push their expansions back onto the front.
    /// </summary>
    private string ShowingText;                             // 正在显示的文字

    private int DrawX;
    private int DrawY;
    private int LineSpace;                                  // 垂直间隔
    /// <summary>
    /// 是否在等待玩家点击继续。
    /// </summary>
    public bool WaitPress;
    /// <summary>
    /// Calls left before auto mode closes a finished line; set to 60 when a line ends in auto mode
    /// and counted down while WaitPress is set.
    /// </summary>
    private int AutoWaitCount;                              // 自动模式下的等待

    /// <summary>
    /// Added to DrawWait after each drawing pass, so a \s[n] value of n puts n idle calls between
    /// passes.
    /// </summary>
    private int DrawSpeed;                                  // 描绘速度
    /// <summary>
    /// Every branch of LoadFontReadSpeedSetting sets this to 0; DrawSpeed is reset to it on a new
    /// line, a click or speed-read.
    /// </summary>
    private int TempSpeed;                                  // 用于瞬间消息
    /// <summary>
    /// Number of UpdateMessage calls to skip before drawing resumes; control markers add to it, and
    /// a click or speed-read sets it back to 0.
    /// </summary>
    public int DrawWait;                                    // 描绘等待
    /// <summary>
    /// 是否暂停。
    /// </summary>
    public bool pause;
    private bool autoLinepause;                             // 自动换行暂停
    /// <summary>
    /// The showUpdate flag of the last ShowTalk; update() passes it as showNow, which lets
    /// UpdateMessage run past a \= pause.
    /// </summary>
    private bool FastShowText;                              // Show 是否立即显示
    /// <summary>
    /// 文字是否开始显示。
    /// </summary>
    public bool aniBegain;
    /// <summary>
    /// Values 1 to 10 cap characters per call through LoopTime, 0 and 11 to 100 draw one character
    /// per call, 101 draws up to the next line break, and 102 draws without a per-character limit.
    /// </summary>
    private int SHOWTEXTTYPE;                               // 0:通常 <number:一次描绘足够字数 >number:跳过字数描绘量
    /// <summary>
    /// Characters still allowed in the current call; reset from SHOWTEXTTYPE, or to 2 when more
    /// than 500 characters remain.
    /// </summary>
    private int LoopTime;                                   // 多带描绘时，用来存放剩余描绘量

    // 记忆显示状态
    private bool TempBackV;
    private bool TempDrawV;

    private bool TempNamewV;
    private bool TempNamedV;

    private bool TempFaceV;
    private bool TempFacebV;

    private bool m_bTempButtonV;
    // 标识当前文本框是否是高级文本框
    private bool b_BoxIsHighEnd;
    // 判断颜色是否改变
    private bool bcolorchange;
    // 判断对话框是否要销毁
    private bool isDmessagedes;
    //当前显示的人名
    public string currentName;
    //用于储存上一句文本
    private string[] cachMessage;
    

    public CMessage(){
        // Truncated to int, so with a fontHeight of 21 the \m step is 31 while the \n step in
        // UpdateMessage is the unrounded 31.5.
        LineSpace = (int)(UFont.fontHeight * 1.5f);         // \m 的行距，与换行相同
        // Runs before SetDoubleMess, which reads the static UMessageBox.MessageBoxHeight while
        // placing each box.
        UMessageBox.Awake();
        SetDoubleMess();
    }

    // 设定文本框名字框是不是要显示
    public void AllVisible(bool bVisible)
    {
        // 文本框
        UMessageBox.MessageBoxDisplay = bVisible;
        OVal.canvas.message.isShowMessageBox = bVisible;
        // Sets indices 0 to 2 only, whereas AllMsgFadeOut loops over the whole array.
        for(int i =0;i<3;i++)
        {
            Dmessageboxlis[i].MessageBoxDisplay = bVisible;
        }
    }

    /// <summary>
    /// 展示当前对话框。
    /// </summary>
    public void MsgboxFadeIn()
    {
        // Acts on whichever box the last ShowTalk selected through currentMessage.
        Dmessageboxlis[currentMessage].MessageBoxDisplay = true;
    }
    /// <summary>
    /// 关闭当前对话框。
    /// </summary>
    public void MsgboxFadeOut()
    {
        
        Dmessageboxlis[currentMessage].MessageBoxDisplay = false;
    }
    /// <summary>
    /// 关闭全部对话框
    /// </summary>
    public void AllMsgFadeOut()
    {

        for(int i=0;i<Dmessageboxlis.Length;i++)
        {
            Dmessageboxlis[i].MessageBoxDisplay = false;
        }
    }

    /// <summary>
    /// 关闭当前所有文本。
    /// </summary>
    public void MegboxClear()
    {
        // Clears text through the static UMessageBox and drops WaitPress, so UpdateMessage stops
        // waiting for a click.
        UMessageBox.ClearAllText();
        WaitPress = false;
    }

    /// <summary>
    /// 文本在显示中。
    /// </summary>
    public bool IsShowing()
    {
        // Stays true from ShowTalk until TerminateMessage, because MessageShowing remains set
        // after drawing ends; this covers the wait for a click too.
        return  MessageShowing || ShowingText.Length > 0;
    }

    /// <summary>
    /// 文本显示完毕。
    /// </summary>
    public bool IsShowinged()
    {
        // True only while characters remain to be drawn and MessageShowing is still set.
        return MessageShowing && ShowingText.Length > 0;
    }

    /// <summary>
    /// 文本可见。
    /// </summary>
    public bool IsShow()
    {
        // Also true between ShowTalk and the first Refresh, while MessageText still holds the raw
        // line.
        return UMessageBox.MessageBoxBGDisplay || MessageText.Length > 0;
    }

    /// <summary>
    /// 判断文本框是否存在
    /// </summary>
    public bool MessageTextIsNull()
    {
        // ShowTalk hides the text viewport for an empty message and the name text for an empty
        // name, so this is true when both were empty.
        if (  !Dmessageboxlis[currentMessage].TextViewportDisplay && !Dmessageboxlis[currentMessage].NameTextDisplay)
            return true;
        else
            return false;
    }
    public int GetHeight()
    {
        return UMessageBox.MessageBoxHeight;
    }
    /// <summary>
    /// 调整文本位置。
    /// </summary>
    /// <param name="pos">0上,1中,2下</param>
    public void SetMessagePosition(int pos)
    {
        // 背景
        switch (pos)
        {
            // With GHeight 720, MessageBoxHeight 200 and backY 10, case 0 places the box at y 10,
            // case 1 at (720-200)*0.5 = 260 and case 2 at 720-(10+200) = 510; other values keep
            // the previous background position.
            case 0:
                Dmessageboxlis[currentMessage].SetMessageBoxLocation(data.Talk.backX, data.Talk.backY);
                break;
            case 1:
                Dmessageboxlis[currentMessage].SetMessageBoxLocation(data.Talk.backX, (Int32)((OVal.data.GHeight - UMessageBox.MessageBoxHeight) * 0.5));
                break;
            case 2:
                Dmessageboxlis[currentMessage].SetMessageBoxLocation(data.Talk.backX, OVal.data.GHeight - (data.Talk.backY + UMessageBox.MessageBoxHeight));
                break;
            default:
                break;
        }

        // 文本
        Dmessageboxlis[currentMessage].SetTextViewportLocation(data.Talk.textX, data.Talk.textY);
        // Runs after the default placement so that a position override in Args[16] takes effect;
        // it reads Args, which ShowTalk assigns before calling this method.
        HighEndBoxSetting(pos);
        // 名字
        Dmessageboxlis[currentMessage].SetNameBoxLocation(data.Name.backX, data.Name.backY);

        // 菜单按钮
        for (int i = 0; i < m_menuButtons.Length; i++)
        {
            // m_menuButtons has one slot per data.Talk.buttons entry, and slots whose button
            // images were missing stay null.
            UButton b = m_menuButtons[i];
            if (b == null)
                continue;
            b.SetBtnLocation(data.Talk.buttons[i].x, data.Talk.buttons[i].y);
        }

        if (data.Name.isCenter)
            Dmessageboxlis[currentMessage].SetNameCenter();
        else
            Dmessageboxlis[currentMessage].SetNameLocation(data.Name.textX, data.Name.textY);

        // Only when the face sits inside the message box is the face box placed at the top of the
        // box, at FaceBorderY.
        if (data.FaceInMessageBox())
            Dmessageboxlis[currentMessage].SetFaceBoxLocation(0, data.Talk.FaceBorderY);
    }
    /// <summary>
    ///  设置文本框是高级文本框时的值
    /// </summary>
    public void HighEndBoxSetting(int pos)
    {
        // 判断文本框是高级文本框时
        if (b_BoxIsHighEnd)
        {
            // Args[16] holds '|'-separated segments: segment 0 is 'flag,image' for the background,
            // segment 1 is 'flag,x,y' for the position, and ShowTalk reads segment 3 as
            // AdanceTextData.
            string[] highEnd = Args[16].Split('|');
            // 是否改变文本框和位置
            if (highEnd.Length >= 1 && Args[7].Equals("1"))
            {
                // 是否改变文本框
                string[] highEndChangBox = highEnd[0].Split(',');
                // A flag of '1' loads the named image from Game/Graphics/UI as the background, and
                // any other flag restores the default backImage; neither happens unless Args[7] is
                // '1'.
                if (highEndChangBox[0].Equals("1"))
                {
                    Dmessageboxlis[currentMessage].SetMessageBoxBG(OBitmap.LoadBitmap("Game/Graphics/UI/" + highEndChangBox[1]));
                }
                else
                {
                    Dmessageboxlis[currentMessage].SetMessageBoxBG(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.Talk.backImage.strName));
                }
            }

            if (highEnd.Length >= 2)
            {
                // 是否改变文本框的位置
                string[] highEndChangPos = highEnd[1].Split(',');
                bool changePosition = false;
                // Example segment '1,40,500' moves the box to (40, 500); a first field other than
                // '1' keeps the position SetMessagePosition chose. int.Parse throws if x or y is
                // not numeric.
                if (highEndChangPos[0].Equals("1"))
                {
                    changePosition = true;
                }
                else
                {
                    changePosition = false;
                }

                if (changePosition)
                {
                    // 文本框位置

                    Vector2 textspos = new Vector2(int.Parse(highEndChangPos[1]), int.Parse(highEndChangPos[2]));
                    Dmessageboxlis[currentMessage].SetMessageBoxLocation((int)textspos.x, (int)textspos.y);
                }
            }
        }
        // 否则不变
        else
        {
            // Without high-end options, Args[7] equal to '1' reloads the default background,
            // replacing an image a previous high-end line set.
            if (Args[7].Equals("1"))
                Dmessageboxlis[currentMessage].SetMessageBoxBG(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.Talk.backImage.strName));
        }
    }
    /// <summary>
    /// 显示一个文本。
    /// </summary>
    /// <param name="args">Name, NameColor, Msg, Image, Left, Top, Border, TextBorder, WritedMsgColorArray, WritedMsgArray, HintRegion, ExtendPosition, Button, PartLeft, PartTop</param>
    /// <param name="showUpdate">立刻显示还是逐字显示</param>
    public void ShowTalk(string[] args, bool showUpdate)
    {
        //  Name, NameColor, Msg, Image, Left, Top, Border, TextBorder, WritedMsgColorArray, WritedMsgArray, HintRegion, ExtendPosition, Button, PartLeft, PartTop
        // 判断文本框是否要为高级文本框
        CachCurList(args);
        OInput.SendValidClickToIOS();
        bool isDMessageboxdes = false;
        aniBegain = true;
        
        // Seventeen or more arguments mark a high-end line, whose index 16 carries the extra
        // options.
        if (args.Length >= 17)
            b_BoxIsHighEnd = true;
        else
            b_BoxIsHighEnd = false;

        if (b_BoxIsHighEnd)
        {
            string[] hightEndtext = args[16].Split('|');
            // A box choice needs segment 3 of args[16]; with fewer than four segments the line
            // uses the DoubleMessageboxtype.Null box.
            if (hightEndtext.Length >= 4)
            {
                AdanceTextData highEndData = new AdanceTextData(hightEndtext[3]);
                if (highEndData != null)
                {
                    // Type 0 keeps the Null box and normal positioning; any other type uses
                    // alignmentpos as both box index and SetMessagePosition argument. Example
                    // '1,1,1' selects box 2, places it at the bottom, and sets isDmessagedes so
                    // TerminateMessage deactivates that box.
                    if (highEndData.type == 0)
                    {
                        currentMessage = (int)DoubleMessageboxtype.Null;
                        isDMessageboxdes = false;
                    }
                    else
                    {
                        currentMessage = highEndData.alignmentpos;
                        isDMessageboxdes = true;
                        if (highEndData.clickdispose == 1)
                        {
                            isDmessagedes = true;
                        }
                    }
                }
            }
            else
            {
                currentMessage = (int)DoubleMessageboxtype.Null;
                isDMessageboxdes = false;
            }
        }
        else
        {
            currentMessage = (int)DoubleMessageboxtype.Null;
            isDMessageboxdes = false;
        }

        // Only the box whose index matches currentMessage is configured; the other boxes keep
        // their state.
        for (int o=0;o<Dmessageboxlis.Length;o++)
        {
            if (o == currentMessage)
            {
                Dmessageboxlis[o].MessageBoxDisplay = true;
                // Args must be set before SetMessagePosition, because HighEndBoxSetting reads
                // Args[7] and Args[16].
                Args = (string[])args.Clone();
                FastShowText = showUpdate;
                if (!isDMessageboxdes)
                {
                    SetMessagePosition(Convert.ToInt32(args[(int)DMessageText.pos]));
                }
                else
                {
                    SetMessagePosition(currentMessage);
                }
                DrawSpeed = TempSpeed;

                // The background and name box follow the bDraw flag, and the name box also needs a
                // non-empty name.
                Dmessageboxlis[o].MessageBoxBGDisplay = args[(int)DMessageText.bDraw].Equals("1");
                Dmessageboxlis[o].NameBoxDisplay = args[(int)DMessageText.bDraw].Equals("1") && args[(int)DMessageText.name].Length > 0;


                // 菜单按钮
                for (int i = 0; i < m_menuButtons.Length; i++)
                {
                    // Menu buttons are hidden for every new line.
                    if (m_menuButtons[i] != null)
                        m_menuButtons[i].SetDisplay(false);
                }

                Dmessageboxlis[o].TextViewportDisplay = args[(int)DMessageText.msg].Length > 0;
                Dmessageboxlis[o].NameTextDisplay = args[(int)DMessageText.name].Length > 0;
                if (Dmessageboxlis[o].NameTextDisplay)
                {
                    Dmessageboxlis[o].ClearNameText();
                    // Code 210 keeps the numbers of any \c marker in the name and turns
                    // backslashes into '/'; see MadeString.
                    string name = MadeString(args[(int)DMessageText.name], 0, 210);
                    currentName = name;
                    // During OVal.bLoadPre replay names are never logged; otherwise a name is
                    // logged only when it changes.
                    if(nameText != args[(int)DMessageText.name] && !OVal.bLoadPre)
                    {
                        OVal.system.replay.Add(name, true);
                        nameText = args[(int)DMessageText.name];
                    }

                    if (args[(int)DMessageText.nameColor].Length > 0)
                        Dmessageboxlis[o].SetNameText(name, new OColor(args[(int)DMessageText.nameColor]));
                    else
                        Dmessageboxlis[o].SetNameText(name, color);

                    if (data.Name.isCenter)
                        Dmessageboxlis[o].SetNameCenter();
                    else
                        Dmessageboxlis[o].SetNameLocation(data.Name.textX, data.Name.textY);

                }
                else
                {
                    currentName = string.Empty;
                }

                FaceOfsX = 0;
                // The face needs both a visible text viewport and a face image name.
                Dmessageboxlis[o].FaceBoxDisplay = Dmessageboxlis[o].TextViewportDisplay && args[(int)DMessageText.faceImg].Length > 0;
                if (Dmessageboxlis[o].FaceBoxDisplay)
                {
                    Dmessageboxlis[o].SetFace(OBitmap.LoadBitmap("Game/Graphics/Face/" + args[(int)DMessageText.faceImg]));

                    if (args[(int)DMessageText.faceSide].Equals("0"))
                    {
                        switch (data.FaceStyle)
                        {
                            // FaceStyle 0 puts the face at the box's bottom-left and shifts the
                            // text viewport right by UMessageBox.FaceWidth; 1 puts it in a frame
                            // at FaceBorderX/FaceBorderY with the face aligned to the frame's
                            // bottom; 2 lifts it above the box by its own height.
                            case 0:
                                FaceOfsX = UMessageBox.FaceWidth;
                                Dmessageboxlis[o].SetFaceBoxLocation(0, Dmessageboxlis[o].MessageBoxHeight - UMessageBox.FaceHeight);
                                Dmessageboxlis[o].SetTextViewportLocation((Int32)(Dmessageboxlis[o].getTextViewportLocation().x + UMessageBox.FaceWidth), (Int32)(-UMessageBox.getTextViewportLocation().y));
                                break;

                            case 1:
                                Dmessageboxlis[o].SetFaceBoxLocation(data.Talk.FaceBorderX, data.Talk.FaceBorderY);
                                Dmessageboxlis[o].SetFaceLocation(0, Dmessageboxlis[o].FaceBoxHeight - UMessageBox.FaceHeight);
                                FaceOfsX = 0;
                                break;

                            case 2:
                                FaceOfsX = 0;
                                Dmessageboxlis[o].SetFaceBoxLocation(0, -Dmessageboxlis[o].FaceHeight);
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Other faceSide values mirror the styles against the right edge, e.g.
                        // MessageBoxWidth 800 and FaceWidth 160 give x 640 for style 0, and
                        // FaceOfsX stays 0.
                        FaceOfsX = 0;
                        switch (data.FaceStyle)
                        {
                            case 0:
                                Dmessageboxlis[o].SetFaceBoxLocation(Dmessageboxlis[o].MessageBoxWidth - Dmessageboxlis[o].FaceWidth, Dmessageboxlis[o].MessageBoxHeight - Dmessageboxlis[o].FaceHeight);
                                break;

                            case 1:
                                Dmessageboxlis[o].SetFaceBoxLocation(Dmessageboxlis[o].MessageBoxWidth - (Dmessageboxlis[o].FaceBoxWidth + data.Talk.FaceBorderX), data.Talk.FaceBorderY);
                                Dmessageboxlis[o].SetFaceLocation(0, Dmessageboxlis[o].FaceBoxHeight - Dmessageboxlis[o].FaceHeight);
                                break;

                            case 2:
                                Dmessageboxlis[o].SetFaceBoxLocation(Dmessageboxlis[o].MessageBoxWidth - Dmessageboxlis[o].FaceWidth, -Dmessageboxlis[o].FaceHeight);
                                break;
                        }
                    }
                }

                //文本设置
                MessageText = args[(int)DMessageText.msg];
                if (msgText != MessageText && !OVal.bLoadPre)     // 读档重放的前一句已在回顾里
                {
                    // Code 0 drops \c colour values, so the log gets the text without colour
                    // markers.
                    OVal.system.replay.Add(MadeString(args[(int)DMessageText.msg], 0, 0), false);
                    msgText = MessageText;
                }
                MessageShowing = true;
                istextnull = MessageText.Length == 0 ? true : false;
                // ShowingText gets the raw text here; UpdateMessage calls Refresh while
                // MessageText is non-empty, and Refresh replaces ShowingText with the analysed
                // form.
                ShowingText = MessageText.Clone().ToString();

                // init true lets the speed-read path call Refresh on its first character.
                UpdateMessage(FastShowText, true);
            }
        }
    }
    /// <summary>
    /// 储存当前人名和文本，用于刷新
    /// </summary>
    /// <param name="list"></param>
    public void CachCurList(string[] list)
    {
        // A null or empty list keeps the previous cache; otherwise each element is copied, so
        // later changes to the caller's array do not alter what ReFresh replays.
        if (list == null || list.Length <= 0)
            return;
        cachMessage = new string[list.Length];
        for(int i=0;i<list.Length;i++)
        {
            cachMessage[i] = list[i];
        }
    }
    /// <summary>
    /// 读档：存档时显示的文本已在回顾里，读档重放到它时不再追加
    /// </summary>
    public void SetShownText(string[] args)
    {
        // After this, a ShowTalk with the same name and text adds nothing to the replay log.
        nameText = args[(int)DMessageText.name];
        msgText = args[(int)DMessageText.msg];
    }
    public void ReFresh()
    {
        // Does nothing before the first ShowTalk or while the static message box is hidden.
        if (cachMessage == null || !UMessageBox.MessageBoxDisplay)
            return;
        ShowTalk(cachMessage, false);
    }
    public void Dispose()
    {
        for(int i=0;i<Dmessageboxlis.Length;i++)
        {
            // Clears every box and then destroys the menu buttons that were created.
            Dmessageboxlis[i].InitAndClearAll();
        }
        for (int i = 0; i < m_menuButtons.Length; i++)
        {
            if (m_menuButtons[i] != null)
                m_menuButtons[i].DestroyBtn();
        }
    }

    /// <summary>
    /// Each call advances drawing and waits by one step, with FastShowText as showNow.
    /// </summary>
    public void update(){UpdateMessage(FastShowText);}
    /// <summary>
    /// 强制关闭消息框
    /// </summary>
    public void TerminateMessage()
    {
        // Clearing MessageShowing and ShowingText makes IsShowing return false.
        MessageText = string.Empty;
        MessageShowing = false;
        ShowingText = string.Empty;
        DrawWait = 0;
        WaitPress = false;
        istextnull = false;
        // Only a box chosen with clickdispose 1 is cleared and deactivated, and the flag is reset
        // so the next line starts fresh.
        if(isDmessagedes)
        {
            Dmessageboxlis[currentMessage].ClearAllText();
            Dmessageboxlis[currentMessage].messageBox.SetActive(false);
            isDmessagedes = false;
        }
    }

#region IsFunction
    public bool IsSpeedread()
    {
        // A long touch or quick-run mode counts as speed-read, which draws instantly and skips
        // waits.
        return OInput.OnTouchLong || OVal.system.quickRun;
    }

    public bool IsNextMessage()
    {
        // While OVal.bLoadPre is set every check counts as a click, so pauses and waits for a
        // press pass at once.
        if(OVal.bLoadPre)
        {
            return true;
        }
        return OInput.OnTouchClick();
    }

    public bool IsAutoNext()
    {
        return OVal.system.autoRun;
    }
#endregion
    
    
    public void MenubuttonClick(string type)
    {
        OInput.SendValidClickToIOS();
        // Auto only toggles the auto flag; every other type first hides the menu, choice buttons
        // and, under its conditions, the float and language buttons.
        if (type == "Auto")
        {
            OVal.system.autoRun = !OVal.system.autoRun;
        }
        else
        {
            OVal.canvas.menu.SetDisplay(false);
            
            if( OVal.DataVersion >= 104){
                OVal.canvas.sFloatButton.SetDisplay(false);
            }
            
            isShowMessageBox = true;
            if (!OVal.isNormalGame && LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
            {
                OVal.canvas.langButton.SetDisplay(false);
            }
            for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
            {
                OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
            }
            switch (type)
            {
                // 存档
                case "Save":
                    OVal.canvas.message.AllMsgFadeOut();
                    OVal.scene = new SFile(false, true);
                    break;

                // 读档
                case "Load":
                    OVal.canvas.message.AllMsgFadeOut();
                    OVal.scene = new SFile(false, false);
                    break;

                // 菜单
                case "Menu":
                    // Any MenuIndex other than 10001 shows an SCUI built from that index,
                    // rebuilding the current scene in place when it already is an SCUI; 10001
                    // opens SMenu instead.
                    if( OVal.data.system.MenuIndex!=10001){
                        if( OVal.scene is SCUI){
                            OVal.scene.dispose();
                            OVal.scene.build(OVal.data.system.MenuIndex);
                            OVal.scene.Init();
                        }else{
                            OVal.scene = new SCUI(OVal.data.system.MenuIndex);
                        }
                    }else{
                        OVal.canvas.message.AllMsgFadeOut();
                        OVal.scene = new SMenu();
                    }
                    break;

                // Replay
                case "Replay":
                    OVal.canvas.message.AllMsgFadeOut();
                    OVal.scene = new SReplay();
                    break;
            };
        }
    }


    /// <summary>
    /// Update 文本消息框状态。
    /// </summary>
    /// <param name="showNow">true: 立即更新文本</param>
    public void UpdateMessage(bool showNow, bool init = false)
    {
        #region Pause

        // 暂停
        if (pause && !showNow && !IsSpeedread())
        {
            // While paused, each call only checks for a click; the click clears pause, but drawing
            // resumes on the next call. showNow or speed-read skips the pause entirely.
            if(IsNextMessage() )
                pause = false;

            return;
        }

        #endregion
        
        #region WaitPress

        // Entered after the whole line is drawn, while the line waits for a click or for auto
        // mode.
        if (WaitPress)
        {
            if (AutoWaitCount > 0)
                AutoWaitCount--;

            // 自动模式下等待时间
            if (IsAutoNext() && AutoWaitCount == 0 && ShowingText.Length <= 0)
            {
                // Auto mode closes the line when the countdown reaches 0; with AutoWaitCount 1 on
                // entry, this call decrements it to 0 and terminates.
                TerminateMessage();
                DrawX = 0;
                DrawY = 0;
                WaitPress = false;
            }

            // A click, speed-read or empty line ends the wait; TerminateMessage runs only when no
            // text is left, and the call returns without drawing.
            if (IsSpeedread() || IsNextMessage() || istextnull)
            {
                if (ShowingText.Length <= 0)
                    TerminateMessage();

                DrawX = 0;
                DrawY = 0;
                WaitPress = false;

                return;
            }
        }

        #endregion

        // 快进
        bool fastForward = false;

        // 读取速度为瞬间时
        if (IsSpeedread())
        {
            // Speed-read removes any pending wait and marks this pass as fast-forward, so \=
            // markers do not pause.
            fastForward = true;
            DrawSpeed = TempSpeed;
            DrawWait = 0;
        }

        // 消息正在显示
        if (ShowingText.Length >= 0)
        {
            // 点击继续
            if (IsNextMessage())
            {
                // A click while text is drawing removes pending waits and fast-forwards the rest
                // of the line in this call.
                fastForward = true;
                DrawSpeed = TempSpeed;
                DrawWait = 0;
                
            }
            // 等待描绘
            if (DrawWait > 0 && !IsSpeedread())
            {
                // Each call during a wait only counts DrawWait down.
                DrawWait--;
                return;
            }
            if (IsSpeedread())
            {
                // Speed-read forces mode 102; otherwise the mode is reloaded from the read-speed
                // setting on every drawing call.
                SHOWTEXTTYPE = 102;
            }
            else
            {
                LoadFontReadSpeedSetting();
            }
            if (SHOWTEXTTYPE > 0)
            {
                // With SHOWTEXTTYPE 2 and 30 characters left, LoopTime is 2; with 600 characters
                // left it is also 2, whatever the mode.
                LoopTime = SHOWTEXTTYPE;
                if (ShowingText.Length > 500)
                    LoopTime = 2;
            }
            // Each pass removes one character from ShowingText; a control character from
            // TextAnalysis is acted on, anything else is appended, and break ends drawing for this
            // call.
            while (true)
            {

                if (ShowingText.Length <= 0)
                    break;


                string temp = ShowingText.Substring(0, 1);
                ShowingText = ShowingText.Substring(1);
                char x = temp.ToCharArray()[0];

                #region 换行
                // 换行
                if (x == (Int32)DMessageCtrlKeyCode.n)
                {
                    // Moves the write point down by 1.5 font heights and back to the left edge; in
                    // mode 101 it also adds a 4-call wait and ends this call, which draws one line
                    // at a time.
                    Dmessageboxlis[currentMessage].writePoint.y -= UFont.fontHeight*1.5f;
                    Dmessageboxlis[currentMessage].writePoint.x = 0;
                    if (SHOWTEXTTYPE == 101)
                    {
                        DrawWait = 4;
                        break;
                    }
                }
                #endregion
                #region 描绘等待
                // 描绘等待
                else if (x == (Int32)DMessageCtrlKeyCode.w)
                {
                    // 等待下一次描绘
                    DrawWait += Convert.ToInt32(TextToTemp("[", "]", @"\[([0-9| ]+)]"));
                    // TextToTemp consumes the bracketed count after the marker; \w[30] adds 30 to
                    // DrawWait, so about 30 later calls pass idle.
                    break;
                }
                #endregion
                #region 颜色
                // 颜色
                else if (x == (Int32)DMessageCtrlKeyCode.c)
                {
                    // 改变文字颜色
                    color = new OColor(TextToTemp("[", "]", @"\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]"));
                    // The bracket after the marker, e.g. [255,0,0], sets the colour of every
                    // following character.
                    bcolorchange = true;
                }
                #endregion
                #region 描绘速度
                // 描绘速度
                else if (x == (Int32)DMessageCtrlKeyCode.s)
                {
                    // 设定描绘速度
                    if (TempSpeed != 5)
                    {
                        // The bracketed value becomes the per-pass delay unless TempSpeed is 5.
                        DrawSpeed = Convert.ToInt32(TextToTemp("[", "]", @"\[([0-9| ]+)]"));
                    }
                    else
                    {
                        DrawSpeed = TempSpeed;
                    }
                }
                #endregion
                #region 合并等待
                else if (x == (Int32)DMessageCtrlKeyCode.mergeWait)
                {
                    // 描绘等待
                    DrawWait += 10;
                    // A \| marker waits 10 calls.
                    break;
                }
                #endregion
                #region 极短等待
                else if (x == (Int32)DMessageCtrlKeyCode.dotMini)
                {
                    // 极短描绘等待
                    DrawWait += 5;
                    // A \. marker waits 5 calls.
                    break;
                }
                #endregion
                #region 合并显示
                else if (x == (Int32)DMessageCtrlKeyCode.dotAll)
                {
                    // 合并显示
                    TerminateMessage();
                    // A \> marker ends the line at once through TerminateMessage and discards the
                    // remaining text.
                    break;
                }
                #endregion
                #region 直到点击等待
                else if (x == (Int32)DMessageCtrlKeyCode.WaitPress)
                {
                    //直到点击等待
                    if (!fastForward)
                    {
                        // A \= marker pauses until a click, unless this pass is fast-forwarding.
                        pause = true;
                        break;
                    }
                }
                #endregion
                #region 变量显示
                else if (x == (Int32)DMessageCtrlKeyCode.v)
                {
                    // 插入一个int变量
                    int i = Convert.ToInt32(TextToTemp("[", "]", @"\[([0-9| ]+)]")) - 1;
                    // \v[3] inserts GetVar(2), because markers count from 1 and storage from 0;
                    // the value is then drawn as ordinary characters.
                    ShowingText = OVal.system.vars.GetVar(i) + ShowingText;
                }
                #endregion
                #region 额外变量显示
                else if (x == (Int32)DMessageCtrlKeyCode.x)
                {
                    // 插入一个string变量
                    int i = Convert.ToInt32(TextToTemp("[", "]", @"\[([0-9| ]+)]")) - 1;
                    // Same as \v, but reads the string variables from varsEx.
                    ShowingText = OVal.system.varsEx.GetExVar(i) + ShowingText;
                }
                #endregion
                #region 字符串显示
                else if (x == (Int32)DMessageCtrlKeyCode.t)
                {
                    // 插入常量字符串
                    int i = Convert.ToInt32(TextToTemp("[", "]", @"\[([0-9| ]+)]")) - 1;
                    // The string goes through MadeString first, so its own \v, \x and \t markers
                    // are resolved before drawing.
                    ShowingText = MadeString(OVal.system.strGame.GetString(i), 0, 210) + ShowingText;
                }
                #endregion
                #region 等待后隐藏下一换行符
                else if (x == (Int32)DMessageCtrlKeyCode.l)
                {
                    //l
                    //等待后隐藏下一换行符
                    DrawWait = 1;
                    // A \l marker sets a one-call wait and ends this pass.
                    break;
                }
                #endregion
                #region
                else if (x == (Int32)DMessageCtrlKeyCode.m)
                {
                    //m
                    Dmessageboxlis[currentMessage].writePoint.y -= LineSpace;
                    // \m steps down by LineSpace, the truncated form of the \n step.
                    Dmessageboxlis[currentMessage].writePoint.x= 0;
                }
                #endregion
                #region 普通文本
                // 设置文字
                else
                {
                    Dmessageboxlis[currentMessage].SetTextAppend(temp, color);
                    bcolorchange = false;
                    // 多带描绘时
                    if (!fastForward)
                    {
                        // In modes 1 to 10 LoopTime caps characters per call; modes 0 and 11 to
                        // 100 stop after one character; 101 and 102 keep going until a control
                        // character stops them.
                        if (SHOWTEXTTYPE > 0 && SHOWTEXTTYPE <= 10)
                        {
                            LoopTime--;
                            if (LoopTime <= 0)
                                break;
                        }
                        else if (SHOWTEXTTYPE <= 100)
                            break;
                    }
                    else
                    {
                        // While fast-forwarding, only mode 102 limits drawing: the first character
                        // triggers one Refresh when init is set, and after that LoopTime caps the
                        // call only while more than 500 characters remain.
                        if (SHOWTEXTTYPE == 102)
                        {
                            if (init)
                            {//初始化刷新，保证存读档正常
                                Refresh();
                                init = false;//只能刷新一次……后面可能存档，存档会出问题
                            }
                            else
                            {
                                if (ShowingText.Length > 500)
                                {
                                    LoopTime--;
                                    if (LoopTime <= 0)
                                    break;
                                }
                            }
                        }
                    }
                }
                #endregion
            }


            // DrawSpeed sets the gap before the next drawing pass, on top of any wait a marker
            // added.
            DrawWait += DrawSpeed;

            // 消息结束了
            if (ShowingText.Length <= 0)
            {
                // When the text runs out, WaitPress makes later calls wait for a click or auto
                // mode, and auto mode starts a 60-call countdown.
                ShowingText = string.Empty;
                WaitPress = true;
                currentName = string.Empty;
                aniBegain = false;
                if (IsAutoNext() && AutoWaitCount <= 0)
                    AutoWaitCount = 60;
            }
        }

        #region 消息开始显示
        // 消息开始显示
        if (MessageText.Length > 0)
        {
            // Runs only while MessageText still holds the raw line, which is the first call after
            // ShowTalk; Refresh empties it, so later calls skip this block.
            MessageShowing = true;
            Refresh();
        }
        #endregion
    }

    /// <summary>
    /// 被动换行，暂时只解决英文
    /// </summary>
    private bool IsNewLineAuto(string smin, int TDrawX)
    {
        
        return false;
    }

    private void Refresh()
    {
        // Resets the draw state and clears the drawn text only when the box reports IsActiveText;
        // it then restores the default colour and analyses MessageText into ShowingText.
        DrawX = 0;
        DrawY = 0;
        DrawWait = 0;
        WaitPress = false;
        ShowingText = string.Empty;
        if(Dmessageboxlis[currentMessage].IsActiveText){
            Dmessageboxlis[currentMessage].ClearTalkText();
        }
        color = OVal.data.system.FontTalkColor;
        ShowingText = MessageText;
        ShowingText = TextAnalysis(ShowingText);
        istextnull = ShowingText.Length == 0 ? true : false;
        MessageText = string.Empty;
    }

    private string ReMakerNn(string str)
    {
        if(!UMessageBox.MessageBoxBGDisplay)
            return str;
        
        str = str.Replace(@"\\[Nn]\\[Nn]", @"\\m");
        
        Regex r = new Regex(str);
        string[] strs = r.Split(@"\\[Nn]");
        if (strs.Length <= 0 )
            return str;

        string result = string.Empty;
        for (int i =0;i<strs.Length-1;i++)
        {
            result += strs[i];
        }
        result += strs[strs.Length - 1];
        return result;
    }

    /// <summary>
    /// 文本分析。
    /// </summary>
    /// <param name="str">要分析的文本</param>
    /// <returns>返回包含原始标记的文本</returns>
    public static string TextAnalysis(string str)
    {
        // Each markup becomes one DMessageCtrlKeyCode character, and the bracketed argument stays
        // after it: \c[255,0,0]Hi becomes the c control character followed by [255,0,0]Hi, which
        // TextToTemp reads back. Marker letters match in either case.
        string text = str;
        //|n or \n or \|n
        text = text.Replace(@"|n", CharToAScII((int)DMessageCtrlKeyCode.n));
        text = Regex.Replace(text, @"\\[Nn]", CharToAScII((int)DMessageCtrlKeyCode.n));
        text = Regex.Replace(text, @"\\\|[Nn]", CharToAScII((int)DMessageCtrlKeyCode.n));
        //\c[n,n,n]
        text = Regex.Replace(text, @"\\[Cc]([[0-9]+,[0-9]+,[0-9]+])", CharToAScII((int)DMessageCtrlKeyCode.c) + "$1");
        //\|
        text = Regex.Replace(text, @"\\\|", CharToAScII((int)DMessageCtrlKeyCode.mergeWait));
        //\.
        text = Regex.Replace(text, @"\\\.", CharToAScII((int)DMessageCtrlKeyCode.dotMini));
        //\w
        text = Regex.Replace(text, @"\\[Ww]([[0-9]+])", CharToAScII((int)DMessageCtrlKeyCode.w) + "$1");
        //\>
        text = Regex.Replace(text, @"\\>", CharToAScII((int)DMessageCtrlKeyCode.dotAll));
        // \= becomes the WaitPress control character, which UpdateMessage turns into a pause until
        // a click.
        text = Regex.Replace(text, @"\\=", CharToAScII((int)DMessageCtrlKeyCode.WaitPress));
        //\v
        text = Regex.Replace(text, @"\\[Vv]([[0-9]+])", CharToAScII((int)DMessageCtrlKeyCode.v) + "$1");
        //\x;
        text = Regex.Replace(text, @"\\[Xx]([[0-9]+])", CharToAScII((int)DMessageCtrlKeyCode.x) + "$1");
        //\t;
        text = Regex.Replace(text, @"\\[Tt]([[0-9]+])", CharToAScII((int)DMessageCtrlKeyCode.t) + "$1");
        //\s[n]
        text = Regex.Replace(text, @"\\[Ss]([[0-9]+])", CharToAScII((int)DMessageCtrlKeyCode.s) + "$1");
        //\m
        text = Regex.Replace(text, @"\\[Mm]", CharToAScII((int)DMessageCtrlKeyCode.m));
        //\l
        text = Regex.Replace(text, @"\\[Ll]", CharToAScII((int)DMessageCtrlKeyCode.l));
        return text;

    }
    public static string TextAnalysisNull(string str)
    {
        // Produces plain text: \n becomes a real newline, and the other markers are removed with
        // their arguments rather than converted.
        string text =  str;
        
        Regex r = new Regex(@"\\[Nn]");
        text = r.Replace(text, "\n");

        r = new Regex(@"\\[Ww]\[([0-9| ]+)]");
        text = r.Replace(text , string.Empty);

        r = new Regex(@"\\[Cc]\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
        text = r.Replace(text , string.Empty);

        r = new Regex(@"\\[Ss]\[([0-9| ]+)]");
        text = r.Replace(text, string.Empty);

        r = new Regex(@"\\\|");
        text = r.Replace(text , string.Empty);

        r = new Regex(@"\\\.");
        text = r.Replace(text, string.Empty);

        r = new Regex(@"\\\>");
        text = r.Replace(text, string.Empty);

        r = new Regex(@"\\\=");
        text = r.Replace(text, string.Empty);

        r = new Regex(@"\\[Vv]\[([0-9| ]+)]");
        text = r.Replace(text, string.Empty);

        r = new Regex(@"\\[Xx]\[([0-9| ]+)]");
        text = r.Replace(text, string.Empty);

        r = new Regex(@"\\[Tt]\[([0-9| ]+)]");
        text = r.Replace(text, string.Empty);
        return text;
    }

    /// <summary>
    /// 处理字符串。
    /// </summary>
    /// <param name="str">要处理的文本</param>
    /// <param name="index">迭代次数</param>
    /// <param name="code">0 时去除颜色标记; 215 时保留反斜杠</param>
    public static string MadeString(string str, int index, int code)
    {
        // index counts nesting through \t strings; each call adds 1, and the twentieth level
        // returns an empty string, which ends strings that refer to each other.
        index ++;
        if (index >= 20)
        {
            return string.Empty;
        }

        // 处理文本标记。
        str = TextAnalysis(str);

        // 显示文本
        string sWrite = string.Empty;
        while (true)
        {
            if (str.Length <= 0)
                break;

            string temp = str.Substring(0, 1);
            str = str.Substring(1);
            char x = temp.ToCharArray()[0];

            // 改变文字颜色
            if (x == (Int32)DMessageCtrlKeyCode.c)
            {
                // Code 0 drops the colour values; any other code keeps the bare numbers, e.g.
                // 255,0,0, in the output.
                string[] pairs = TextToTemp(str, "[", "]", @"\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
                str = pairs[1];
                if (code != 0)
                    sWrite += pairs[0];
            }
            //int变量
            else if (x == (Int32)DMessageCtrlKeyCode.v)
            {
                string[] pairs = TextToTemp(str, "[", "]", @"\[([0-9| ]+)]");
                str = pairs[1];
                // Markup indices start at 1, hence i-1.
                Int32 i = Convert.ToInt32(pairs[0]);
                sWrite +=  OVal.system.vars.GetVar(i-1) ;
            }
            //string变量
            else if (x == (Int32)DMessageCtrlKeyCode.x)
            {
                string[] pairs = TextToTemp(str, "[", "]", @"\[([0-9| ]+)]");
                str = pairs[1];
                Int32 i = Convert.ToInt32(pairs[0]);
                sWrite += OVal.system.varsEx.GetExVar( i-1);
            }
            //获得字符串
            else if (x == (Int32)DMessageCtrlKeyCode.t)
            {
                string[] pairs = TextToTemp(str, "[", "]", @"\[([0-9| ]+)]");
                str = pairs[1];
                Int32 i = Convert.ToInt32(pairs[0]);
                // The same index and code are passed down, so nested strings share the depth
                // limit.
                sWrite += MadeString(OVal.system.strGame.GetString(i-1), index,code);
            }
            else
            {
                // Other control characters, such as the newline code, pass through unchanged.
                sWrite += temp;
            }
        }

        if (code == 215)
        {
        }
        else
        {
            // Except with code 215, every backslash left over is turned into '/'.
            sWrite = sWrite.Replace('\\', '/');
        }
        return sWrite;
    }

    /// <summary>
    /// 从正在显示的文本中提取控制标记中的值
    /// </summary>
    /// <param name="s">开始标记</param>
    /// <param name="e">结束标记</param>
    /// <param name="rex">正则表达式</param>
    /// <returns>控制标记中的值</returns>
    public string TextToTemp(string s, string e, string rex)
    {
        //str s = "\\c[123,123,123]111" e = "]"

        Int32 indexs = ShowingText.IndexOf(s);
        // ShowingText must start with s: length characters are cut from the front, which matches
        // the marker only when indexs is 0. Example '[255,0,0]Hi' gives indexs 0, indexe 8 and
        // length 9, leaves 'Hi', and the regex returns 255,0,0.
        Int32 indexe = ShowingText.IndexOf(e);
        Int32 length = indexe - indexs + 1;

        string temp = ShowingText.Substring(indexs, length);

        ShowingText = ShowingText.Substring(length);

        // $1 => 123,123,123
        return Regex.Replace(temp, rex, "$1");
    }

    /// <summary>
    /// 从参数文本中提取控制标记和文本
    /// </summary>
    /// <param name="str">文本</param>
    /// <param name="s">开始标记</param>
    /// <param name="e">结束标记</param>
    /// <param name="rex">正则表达式</param>
    public static string[] TextToTemp(string str, string s, string e, string rex)
    {
        //str s = "\\c[123,123,123]111" e = "]"

        string temp = str.Substring(str.IndexOf(s) + 1, str.IndexOf(e) - (str.IndexOf(s) + 1));  //temp = 123,123,123
        // The same rule applies here: str must begin with s. For '[3]abc' temp is '3', and
        // Substring(1+1+1) leaves 'abc'.
        str = str.Substring(temp.Length + s.Length + e.Length);                                    // str = 111

        return new string[] { temp.Replace(rex, "$1"), str };
    }

    /// <summary>
    /// 控制符转换
    /// </summary>
    /// <param name="num">要保留的控制符</param>
    /// <returns></returns>
    public static string CharToAScII(int num)
    {
        // Casts the code to a one-character string, e.g. 65 gives "A".
        return Convert.ToString((char)num);
    }

    /// <summary>
    /// 读取速度设定
    /// </summary>
    private void LoadFontReadSpeedSetting()
    {
        // ReadSpeed 0 selects mode 102, 1 selects 101, 2 selects two characters per call, and any
        // other value selects one character per call.
        if (OVal.ReadSpeed == 0)
        {
            SHOWTEXTTYPE = 102;
            TempSpeed = 0;
        }
        else if (OVal.ReadSpeed == 1)
        {
            SHOWTEXTTYPE = 101;
            TempSpeed = 0;
        }
        else if (OVal.ReadSpeed == 2)
        {
            SHOWTEXTTYPE = 2;
            TempSpeed = 0;
        }
        else
        {
            SHOWTEXTTYPE = 0;
            TempSpeed = 0;
        }
    }
    //根据上一版本加载
    private void SetDoubleMess()
    {
        // Builds each box with the DoubleMessageboxtype of its index and gives it the default
        // background, hidden, at the bottom position, plus the name box and face border. The
        // shared fields set inside the loop receive the same values on each pass.
        for(int o=0;o<Dmessageboxlis.Length;o++)
        {
            Dmessageboxlis[o] = new UDoubleMessageBox((DoubleMessageboxtype)o);
            #region 文本框位置设定
            LoadFontReadSpeedSetting();
            DrawSpeed = TempSpeed;
            data = OVal.data.system.MessageBox;
            ShowingText = string.Empty;
            MessageText = string.Empty;
            istextnull = false;

            color = OVal.data.system.FontTalkColor;     // 文字颜色

            // ボックス（MessageBox.cs）
            Dmessageboxlis[o].SetMessageBoxBG(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.Talk.backImage.strName));
            Dmessageboxlis[o].SetMessageBoxLocation(data.Talk.backX, OVal.data.GHeight - (data.Talk.backY + UMessageBox.MessageBoxHeight));
            Dmessageboxlis[o].MessageBoxBGDisplay = false;
            bool bHeight = Dmessageboxlis[o].MessageBoxHeight > OVal.data.GHeight - 150;

            Dmessageboxlis[o].SetTextViewportLocation(data.Talk.textX, data.Talk.textY);

            Dmessageboxlis[o].SetNameBoxLocation(data.Name.backX, data.Name.backY);
            Dmessageboxlis[o].SetNameBoxBG(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.Name.backImage.strName));
            Dmessageboxlis[o].NameBoxDisplay = false;

            if (data.FaceInMessageBox())
                Dmessageboxlis[o].SetFaceBoxBorder(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.Talk.FaceBorderImage.strName));   // 表情边框
            Dmessageboxlis[o].FaceBoxDisplay = false;

            #endregion
            #region 菜单按钮

            // create the buttons
            m_menuButtons = new UButton[data.Talk.buttons.Length];
            // Button i runs act[i], so the order of data.Talk.buttons maps to Save, Load, Menu,
            // Replay, Auto.
            string[] act = new string[]{
            "Save",
            "Load", 
            "Menu", 
            "Replay", 
            "Auto"};

            for (int i = 0; i < m_menuButtons.Length; i++)
            {
                DButton buttonInfo = OVal.data.system.Buttons[data.Talk.buttons[i].iIndex];

                // A button missing either its normal or its hover image is left null.
                if (buttonInfo.dfnBtnNormal.IsNull() || buttonInfo.dfnBtnHover.IsNull())
                    continue;

                Texture2D[] tex = new Texture2D[] { 
                OBitmap.LoadBitmap("Game/Graphics/Button/" + buttonInfo.dfnBtnNormal.strName), 
                OBitmap.LoadBitmap("Game/Graphics/Button/" + buttonInfo.dfnBtnHover.strName) };

                // The button is parented to this box's messageBox object.
                UButton button = new UButton(Dmessageboxlis[o].messageBox);
                button.SetBtnBG(tex);
                button.SetBtnLocation(data.Talk.buttons[i].x, data.Talk.buttons[i].y);
                // Copying act[i] into a loop-local variable gives each listener its own value.
                string type = act[i];
                button.btn.onClick.AddListener(delegate() { MenubuttonClick(type); });

                button.SetDisplay(false);

                m_menuButtons[i] = button;
            }
            #endregion
        }
    }
}
/// <summary>
/// 高级文本框类
/// </summary>
public class AdanceTextData
{
    public int type;
    public int alignmentpos;
    public int clickdispose;
    public AdanceTextData(string arc)
    {
        // Needs at least three comma-separated integers; with fewer, every field stays 0, which
        // ShowTalk treats as type 0. int.Parse throws on non-numeric fields.
        string[] arcs = arc.Split(',');
        if (arcs.Length >= 3)
        {
            type = int.Parse(arcs[0]);
            // A second field of 0 maps to box 0 and 1 maps to box 2; other values leave
            // alignmentpos at 0.
            if (int.Parse(arcs[1]) == 0)
                alignmentpos = 0;
            else if (int.Parse(arcs[1]) == 1)
                alignmentpos = 2;
            clickdispose = int.Parse(arcs[2]);
        }
    }
}

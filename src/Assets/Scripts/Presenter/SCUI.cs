using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 自定义UI界面（OVal.data.system.Cuis[序号]）：执行读入前事件，画出项目，再执行读入后事件；
/// 点击按钮（OInput 调用 cmdButton）用 ButtonInter 执行按钮的事件。
/// 项目（DCustomUiItem.type），图片路径和图片事件一样相对于 "Game/"（如 Graphics/UI/a.png）：
///   0 图片       image1（isUserString：字符串变量 stringIndex 的内容）
///   1 按钮       image1 普通、image2 按下；点击执行 events
///   2 字符串     image1 的文字（isUserString：字符串变量 stringIndex），颜色 color
///   3 变量       变量 index 的值，颜色 color
///   4 序号图片   image1 的扩展名前加序号 n（isUserIndex：n = 变量 index 的值，否则 n = index；0 ≤ n ≤ maxIndex）
/// 退出：bIsMouseExit 鼠标右键，bIsKeyExit 返回键（OInput.BackButton），或事件 151，回到游戏画面。
/// </summary>
public class SCUI : SBase
{
    /// <summary>界面事件的解释器</summary>
    public IMain ButtonInter;

    private int m_index;
    private DCustomUIData m_data;
    private UEmpty m_root;
    private List<UButton> m_btns;
    private bool m_bDrawn;          // 项目已画出（读入前事件已结束）
    private bool m_bButtonEvent;    // 正在执行的是按钮的事件
    private bool m_bDisposed;
    private bool m_bBackToGame;     // dispose 后回到游戏画面

    public SCUI(int cuiIndex)
        : base(cuiIndex)
    {
    }

    /// <summary>o：自定义UI的序号</summary>
    public override void build(object o)
    {
        m_index = (int)o;
    }

    public override void Init()
    {
        m_data = OVal.data.system.Cuis[m_index];
        OVal.inSCui = true;
        OVal.inSCuiOpenScui = false;
        OVal.CUIFromIndex = m_index;
        m_bDrawn = false;
        m_bButtonEvent = false;
        m_bDisposed = false;
        m_bBackToGame = false;
        m_btns = new List<UButton>();
        m_root = new UEmpty(UCanvas.UIRoot);
        m_root.SetName("SCUI" + m_index);

        ButtonInter = new IMain();
        ButtonInter.isCui = true;
        // Pre-load events run before anything is drawn. Items appear only once they finish, in
        // RunEvents.
        ButtonInter.JumpStory(m_data.eventPreLoad);
        RunEvents();
    }

    public override void update()
    {
        if ((m_data.bIsMouseExit && Input.GetMouseButtonUp(1)) || (m_data.bIsKeyExit && OInput.BackButton))
        {
            BackGame();
            return;
        }
        // 界面的事件要求打开另一个自定义UI（CMain.MenuClick）
        if (OVal.inSCuiOpenScui)
        {
            dispose();
            build(OVal.CUIFromIndex);
            Init();
            return;
        }
        RunEvents();
    }

    // 推进界面的事件；读入前事件结束后画出项目，开始读入后事件
    private void RunEvents()
    {
        ButtonInter.UpdateSCUI(m_bButtonEvent);
        // m_bDisposed stops drawing into a destroyed root when an event closed the screen during
        // this update.
        if (!m_bDrawn && !m_bDisposed && ButtonInter.IsFinish())
        {
            m_bDrawn = true;
            DrawItems();
            ButtonInter.JumpStory(m_data.eventAfterLoad);
            // After-load events start in the same frame as the drawing and are updated as
            // non-button events.
            ButtonInter.UpdateSCUI(false);
        }
    }

    private void DrawItems()
    {
        for (int i = 0; i < m_data.itemCustomUI.Length; i++)
        {
            DCustomUiItem item = m_data.itemCustomUI[i];
            // The string-variable substitution is used by types 0 and 2 only. Buttons and indexed
            // images always use item.image1.
            string image1 = item.isUserString ? OVal.system.strGame.GetString(item.stringIndex) : item.image1;
            switch (item.type)
            {
                case 0://图片
                    DrawImage(item, image1);
                    break;
                case 1://按钮
                    UButton btn = new UButton(m_root.empty);
                    // Button images are not run through the isUserString substitution.
                    btn.SetBtnBG(new Texture2D[] { OBitmap.LoadBitmap("Game/" + item.image1), OBitmap.LoadBitmap("Game/" + item.image2) });
                    btn.SetBtnLocation(item.x, item.y);
                    btn.item = item;
                    btn.iIndex = i;
                    m_btns.Add(btn);
                    break;
                case 2://字符串
                    DrawText(item, CMessage.TextAnalysis(image1));
                    break;
                case 3://变量
                    DrawText(item, OVal.system.vars.GetVar(item.index).ToString());
                    break;
                case 4://序号图片
                    int n = item.isUserIndex ? OVal.system.vars.GetVar(item.index) : item.index;
                    // Clamped to 0..maxIndex: with maxIndex 5, a value of 7 gives 5 and -2 gives
                    // 0. With n 3, "Graphics/UI/num.png" becomes "Graphics/UI/num3.png". A name
                    // without an extension gets n appended at the end.
                    n = System.Math.Max(0, System.Math.Min(n, item.maxIndex));
                    string ext = Path.GetExtension(item.image1);
                    DrawImage(item, item.image1.Substring(0, item.image1.Length - ext.Length) + n + ext);
                    break;
            }
        }
    }

    private void DrawImage(DCustomUiItem item, string path)
    {
        URawImage img = new URawImage(m_root.empty);
        img.SetRImgPic(OBitmap.LoadBitmap("Game/" + path));
        img.SetRImgLocation(item.x, item.y);
    }

    private void DrawText(DCustomUiItem item, string text)
    {
        UEmpty holder = new UEmpty(m_root.empty);
        holder.SetName("Text");
        holder.SetLocation(item.x, item.y);
        float writeX = 0;
        float writeY = 0;
        UFont.SetButtonFont(holder.empty, text, item.color, 12, ref writeX, ref writeY);
    }

    /// <summary>150：按现在的变量重画项目</summary>
    public void UpdateUI()
    {
        if (!m_bDrawn)
        {
            return;
        }
        // All children of the root, buttons included, are rebuilt. The list is cleared so
        // GetScuiButtons returns only the new buttons.
        foreach (Transform child in m_root.empty.transform)
        {
            Object.Destroy(child.gameObject);
        }
        m_btns.Clear();
        DrawItems();
    }

    /// <summary>151 或退出：关闭界面，回到游戏画面</summary>
    public void BackGame()
    {
        m_bBackToGame = true;
        dispose();
    }

    public override void dispose()
    {
        // Set first so that a RunEvents still in progress does not draw afterwards.
        m_bDisposed = true;
        OVal.inSCui = false;
        m_root.DestroyEmpty();
        m_btns.Clear();
        // Only BackGame sets the next scene. The open-another-UI path disposes and re-inits this
        // same object.
        if (m_bBackToGame)
        {
            OVal.logic.isCui = false;
            OVal.scene = new SGame();
        }
    }

    /// <summary>打开中的界面的项目</summary>
    public DCustomUiItem[] GetScuiItems()
    {
        return m_data.itemCustomUI;
    }

    /// <summary>界面的按钮</summary>
    public List<UButton> GetScuiButtons()
    {
        return m_btns;
    }

    /// <summary>执行点击的按钮的事件</summary>
    public void cmdButton(UButton btn)
    {
        OInput.SendValidClickToIOS();
        // OInput 在场景更新前调用这里：这次点击归按钮，不再给游戏画面（文本）
        OInput.OnTouchClick();
        // The interpreter is updated as a button event from this click on.
        m_bButtonEvent = true;
        ButtonInter.JumpStory(btn.item.events);
        RunEvents();
    }
}

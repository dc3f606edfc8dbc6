using System.Collections.Generic;

/// <summary>
/// 选项列表的公共部分：按钮、按键对应的按钮、等待标志、选中的序号
/// </summary>
public abstract class CChoiceBase
{
    /// <summary>打开中的选项按钮</summary>
    public List<UButtonFont> listUBtn = new List<UButtonFont>();
    /// <summary>选项键 → 按钮</summary>
    protected Dictionary<int, UButtonFont> btnDic = new Dictionary<int, UButtonFont>();
    /// <summary>选项显示中</summary>
    protected bool m_bWaiting;
    /// <summary>选中的键/序号</summary>
    public int iChoiceIndex;

    /// <summary>创建选项按钮（每种选项自己创建）</summary>
    public abstract void InitChoiceButton(string[] list);

    /// <summary>销毁选项按钮</summary>
    public virtual void Dispose()
    {
        foreach (UButtonFont btn in listUBtn)
        {
            if (btn != null)
            {
                btn.DestroyBtn();
            }
        }
        listUBtn.Clear();
        btnDic.Clear();
    }

    /// <summary>每帧（每种选项自己处理）</summary>
    public abstract void Update();

    /// <summary>选好后关闭选项：销毁按钮，不再等待</summary>
    public virtual void CloseChoice()
    {
        m_bWaiting = false;
        foreach (UButtonFont btn in listUBtn)
        {
            if (btn != null)
            {
                btn.DestroyBtn();
            }
        }
        listUBtn.Clear();
        btnDic.Clear();
    }
}

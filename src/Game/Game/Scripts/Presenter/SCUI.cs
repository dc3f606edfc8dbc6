using System.Collections.Generic;

/// <summary>
/// 自定义UI界面（OVal.data.system.Cuis[序号]）：按钮和它们的事件
/// </summary>
public class SCUI : SBase
{
    /// <summary>界面事件的解释器</summary>
    public IMain ButtonInter;

    public SCUI(int cuiIndex)
        : base(cuiIndex)
    {
    }

    /// <summary>o：自定义UI的序号</summary>
    public override void build(object o)
    {
        throw new System.NotImplementedException();
    }

    public override void Init()
    {
        throw new System.NotImplementedException();
    }

    public override void update()
    {
        throw new System.NotImplementedException();
    }

    public override void dispose()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>打开中的界面的项目</summary>
    public DCustomUiItem[] GetScuiItems()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>界面的按钮</summary>
    public List<UButtonFont> GetScuiButtons()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>执行点击的按钮</summary>
    public void cmdButton(UButtonFont btn)
    {
        throw new System.NotImplementedException();
    }
}

/// <summary>
/// 存档/读档界面
/// </summary>
public class SFile : SBase
{
    /// <summary>关闭按钮</summary>
    public UButton BtnClose { get; private set; }

    /// <summary>(false,true) 存档，(false,false) 读档，(true,false) 从标题读档</summary>
    public SFile(bool fromTitle, bool isSave)
        : base(new bool[] { fromTitle, isSave })
    {
    }

    /// <summary>o：bool[]{ fromTitle, isSave }</summary>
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

    /// <summary>关闭界面</summary>
    public void CloseBtnClick()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>云存档排队后关闭（notify 回调）</summary>
    public void SaveBackClose(object notify)
    {
        throw new System.NotImplementedException();
    }

    public void Clear()
    {
        throw new System.NotImplementedException();
    }
}

/// <summary>
/// 按钮图片类选项
/// </summary>
public class CButtonChoice : CChoiceBase
{
    /// <summary>创建按钮图片选项（事件 204/212）</summary>
    public override void InitChoiceButton(string[] list)
    {
        // issue 4：显示按钮图片选项
        throw new System.NotImplementedException();
    }

    public override void Update()
    {
        // 没有打开的选项
        if (!m_bWaiting)
        {
            return;
        }
        // issue 4：等待按钮图片选项
        throw new System.NotImplementedException();
    }
}

using UnityEngine;

/// <summary>
/// 文字对象（CG 说明）
/// </summary>
public class UText
{
    public UText(GameObject parent)
    {
        throw new System.NotImplementedException();
    }

    public void SetLocation(int x, int y)
    {
        throw new System.NotImplementedException();
    }

    public void SetDisplay(bool show)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>销毁</summary>
    public void DestroyText()
    {
        throw new System.NotImplementedException();
    }
}

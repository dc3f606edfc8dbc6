using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 两张图片组成的滑动条（音量条、选项时间条）
/// </summary>
public class USlider
{
    public Slider slider;

    public USlider(GameObject parent)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>背景图片和填充图片</summary>
    public void SetSliderPic(Texture2D background, Texture2D fill)
    {
        throw new System.NotImplementedException();
    }

    public void SetLocation(int x, int y)
    {
        throw new System.NotImplementedException();
    }

    public void SetValue(float value, float max, float min)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>可否操作</summary>
    public void SetEnable(bool enabled)
    {
        throw new System.NotImplementedException();
    }

    public void SetDisplay(bool show)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>销毁</summary>
    public void DestroySlider()
    {
        throw new System.NotImplementedException();
    }
}

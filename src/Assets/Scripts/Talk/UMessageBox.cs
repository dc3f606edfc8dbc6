using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 文本框的公共状态和尺寸（和四个 UDoubleMessageBox 一起使用）
/// </summary>
public static class UMessageBox
{
    /// <summary>文本框高度（当前文本框图片）</summary>
    public static int MessageBoxHeight;
    /// <summary>脸图宽度（当前脸图）</summary>
    public static int FaceWidth;
    /// <summary>脸图高度（当前脸图）</summary>
    public static int FaceHeight;

    // 当前的文本框（UDoubleMessageBox 创建时加入）
    internal static List<UDoubleMessageBox> boxes = new List<UDoubleMessageBox>();
    // 最后设置的文本区域位置
    internal static Vector2 textViewportLocation;

    /// <summary>初始化</summary>
    public static void Awake()
    {
        boxes = new List<UDoubleMessageBox>();
        MessageBoxHeight = 0;
        FaceWidth = 0;
        FaceHeight = 0;
        textViewportLocation = Vector2.zero;
    }

    /// <summary>文本框显示（有一个显示即为 true，设置时设置全部）</summary>
    public static bool MessageBoxDisplay
    {
        get
        {
            foreach (UDoubleMessageBox box in boxes)
            {
                if (box.MessageBoxDisplay)
                {
                    return true;
                }
            }
            return false;
        }
        set
        {
            foreach (UDoubleMessageBox box in boxes)
            {
                box.MessageBoxDisplay = value;
            }
        }
    }

    /// <summary>文本框背景显示（显示中的文本框有背景）</summary>
    public static bool MessageBoxBGDisplay
    {
        get
        {
            foreach (UDoubleMessageBox box in boxes)
            {
                if (box.MessageBoxDisplay && box.MessageBoxBGDisplay)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>文本区域的位置（最后设置的，y 向下为负）</summary>
    public static Vector2 getTextViewportLocation()
    {
        return textViewportLocation;
    }

    /// <summary>清除全部文字</summary>
    public static void ClearAllText()
    {
        foreach (UDoubleMessageBox box in boxes)
        {
            box.ClearAllText();
        }
    }
}

/// <summary>
/// 文本事件参数的下标（Name, NameColor, Msg, Image, ...）
/// </summary>
public enum DMessageText
{
    /// <summary>
    /// Values are positions in the event parameter array, so they must not be renumbered.
    /// </summary>
    name = 0,       // 名字
    nameColor = 1,  // 名字颜色 "r,g,b"
    msg = 2,        // 文本
    faceImg = 3,    // 表情图片
    pos = 4,        // 0 上 1 中 2 下
    bDraw = 5,      // "1" 显示文本框背景与名字框
    faceSide = 6    // "0" 表情在左，否则在右
}

/// <summary>
/// 文本控制符（TextAnalysis 把转义写成这些字符，UpdateMessage 读回）
/// </summary>
public enum DMessageCtrlKeyCode
{
    /// <summary>
    /// These codes are written into the text as characters; textAnalysis writes 200 for a literal
    /// \n.
    /// </summary>
    n = 200,        // 换行
    w = 201,        // 等待 \w[n]
    c = 202,        // 颜色 \c[r,g,b]
    s = 203,        // 速度 \s[n]
    mergeWait = 204,// 合并等待 \|
    dotMini = 205,  // 极短等待 \.
    dotAll = 206,   // 合并显示 \>
    WaitPress = 207,// 直到点击等待 \=
    v = 208,        // 变量 \v[n]
    x = 209,        // 二周目变量 \x[n]
    t = 210,        // 字符串 \t[n]
    l = 211,        // \l
    m = 212         // \m
}

/// <summary>
/// 四个文本框：0 上，1 默认，2 下，3 中
/// </summary>
public enum DoubleMessageboxtype
{
    Top = 0,
    Null = 1,
    Bottom = 2,
    Middle = 3
}

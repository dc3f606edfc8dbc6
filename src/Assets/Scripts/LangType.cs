/// <summary>
/// 界面语言：CN 简体（默认，普通包不设语言），TW 繁体，EN 英文，NONE 不显示语言按钮
/// </summary>
public enum LangType
{
    CN,
    TW,
    EN,
    /// <summary>
    /// SetLangButton hides the button for NONE; EN leaves it as it was.
    /// </summary>
    NONE
}

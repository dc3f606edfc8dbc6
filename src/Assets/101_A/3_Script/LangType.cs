/// <summary>
/// 界面语言：NONE 不显示语言按钮，CN 简体，TW 繁体，EN 英文
/// </summary>
public enum LangType
{
    NONE,
    CN,
    TW,
    EN
}

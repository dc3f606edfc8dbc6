using UnityEngine;

/// <summary>
/// 奖励面板（Canvas 下，注释事件 "call_award" 打开：[0] 中文/繁体，[1] 英文）
/// </summary>
public class Award : MonoBehaviour
{
}

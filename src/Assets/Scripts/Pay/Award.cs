using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 奖励面板（Canvas 下，注释事件 "call_award" 打开：[0] 中文/繁体，[1] 英文）；关闭按钮回到自定义UI
/// </summary>
public class Award : MonoBehaviour
{
    private Button close;

    void Start()
    {
        close = transform.Find("close").GetComponent<Button>();
        close.onClick.AddListener(delegate ()
        {
            Hide();
        });
    }

    public void Hide()
    {
        transform.gameObject.SetActive(false);
        // Closing always opens the custom UI recorded in OVal.CUIFromIndex.
        OVal.scene = new SCUI(OVal.CUIFromIndex);
    }
}

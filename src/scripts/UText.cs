using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字对象（CG 说明）
/// </summary>
public class UText
{
    private GameObject text_obj;
    private RectTransform text_rt;

    public UText(GameObject parent)
    {
        text_obj = new GameObject();
        text_obj.name = "Text";
        text_obj.AddComponent<Text>();
        text_rt = text_obj.GetComponent<RectTransform>();
        text_obj.transform.SetParent(parent.transform, false);
        text_rt.localPosition = Vector3.zero;
        text_rt.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>位置（游戏像素）</summary>
    public void SetLocation(int x, int y)
    {
        text_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetDisplay(bool show)
    {
        text_obj.SetActive(show);
    }

    /// <summary>销毁</summary>
    public void DestroyText()
    {
        Object.Destroy(text_obj);
    }
}

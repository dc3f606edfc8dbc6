using UnityEngine;

/// <summary>
/// 空的容器对象（每个悬浮按钮控制器一个）
/// </summary>
public class UEmpty
{
    /// <summary>容器</summary>
    public GameObject empty;

    public UEmpty(GameObject parent)
    {
        empty = new GameObject();
        empty.name = "Empty";
        empty.transform.SetParent(parent.transform, false);
        empty.transform.localPosition = Vector3.zero;
        empty.transform.localScale = new Vector3(1, 1, 1);
    }

    public void SetName(string name)
    {
        empty.name = name;
    }

    public void SetLocation(int x, int y)
    {
        empty.transform.localPosition = new Vector3(x, -y, 0);
    }

    public void SetDisplay(bool show)
    {
        empty.SetActive(show);
    }

    /// <summary>销毁</summary>
    public void DestroyEmpty()
    {
        Object.Destroy(empty);
    }
}

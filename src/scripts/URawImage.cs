using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RawImage 对象：图片、位置、大小、透明度、显示
/// </summary>
public class URawImage
{
    public RawImage rImg;

    private GameObject rImg_obj;
    private RectTransform rImg_rt;

    /// <summary>图片路径（相对于 "Game/"）</summary>
    public string path { get; set; }

    public URawImage(GameObject parent)
    {
        rImg_obj = new GameObject();
        rImg_obj.name = "RawImage";
        rImg = rImg_obj.AddComponent<RawImage>();
        rImg_rt = rImg_obj.GetComponent<RectTransform>();
        rImg_obj.transform.SetParent(parent.transform, false);
        rImg_rt.localPosition = Vector3.zero;
        rImg_rt.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>GameObject 的名字</summary>
    public string Name
    {
        set { rImg_obj.name = value; }
    }

    public float Width
    {
        get { return rImg_rt.sizeDelta.x; }
    }

    public float Height
    {
        get { return rImg_rt.sizeDelta.y; }
    }

    /// <summary>透明度 0–255</summary>
    public int Opacity
    {
        get { return (int)System.Math.Round(rImg.color.a * 255f); }
        set
        {
            Color c = rImg.color;
            rImg.color = new Color(c.r, c.g, c.b, value / 255f);
        }
    }

    /// <summary>显示（GameObject 的 active，和 SetDisplay 相同）</summary>
    public bool Visible
    {
        get { return rImg_obj.activeSelf; }
        set { rImg_obj.SetActive(value); }
    }

    /// <summary>设置图片（可为 null），大小 = 图片大小</summary>
    public void SetRImgPic(Texture2D tex)
    {
        rImg.texture = tex;
        if (tex != null)
        {
            rImg_rt.sizeDelta = new Vector2(tex.width, tex.height);
        }
    }

    /// <summary>位置（游戏像素）</summary>
    public void SetRImgLocation(int x, int y)
    {
        rImg_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetSize(float w, float h)
    {
        rImg_rt.sizeDelta = new Vector2(w, h);
    }

    public void SetDisplay(bool show)
    {
        rImg_obj.SetActive(show);
    }

    /// <summary>着色（闪屏），透明度不变</summary>
    public void SetColor(OColor c)
    {
        Color color = c.GetUnityColor();
        rImg.color = new Color(color.r, color.g, color.b, rImg.color.a);
    }

    /// <summary>释放图片</summary>
    public void Dispose()
    {
        rImg.texture = null;
    }

    /// <summary>销毁 GameObject</summary>
    public void DestroyRImg()
    {
        Object.Destroy(rImg_obj);
    }
}

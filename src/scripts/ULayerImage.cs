using UnityEngine;

/// <summary>
/// 图片图层（URawImage 的父节点）：位置、缩放、反转、透明度，以及每帧的淡入淡出/移动/缩放/旋转/帧动画
/// </summary>
public class ULayerImage
{
    /// <summary>图层的图片</summary>
    public URawImage rImg;

    /// <summary>淡入淡出中</summary>
    public bool isFade;
    /// <summary>移动中</summary>
    public bool isMove;
    /// <summary>缩放中</summary>
    public bool isZoom;
    /// <summary>旋转中</summary>
    public bool isRotation;
    /// <summary>帧动画中</summary>
    public bool isDynamic;

    private GameObject layer_obj;

    public ULayerImage(GameObject parent)
    {
        layer_obj = new GameObject();
        layer_obj.name = "Layer";
        layer_obj.transform.SetParent(parent.transform, false);
        layer_obj.transform.localPosition = Vector3.zero;
        layer_obj.transform.localScale = new Vector3(1, 1, 1);
        rImg = new URawImage(layer_obj);
    }

    /// <summary>GameObject 的名字</summary>
    public string Name
    {
        set { layer_obj.name = value; }
    }

    /// <summary>左边</summary>
    public float X
    {
        get { return layer_obj.transform.localPosition.x; }
    }

    /// <summary>上边（Unity 坐标，向下为负）</summary>
    public float Y
    {
        get { return layer_obj.transform.localPosition.y; }
    }

    /// <summary>X 缩放，1 = 100%</summary>
    public float ZoomX
    {
        get { return layer_obj.transform.localScale.x; }
        set { layer_obj.transform.localScale = new Vector3(value, ZoomY, 1); }
    }

    /// <summary>Y 缩放，1 = 100%</summary>
    public float ZoomY
    {
        get { return layer_obj.transform.localScale.y; }
        set { layer_obj.transform.localScale = new Vector3(ZoomX, value, 1); }
    }

    /// <summary>左右反转（图片在图层里翻转，图层的 X 仍是左边）</summary>
    public bool Mirror
    {
        get { return rImg.rImg.transform.localScale.x < 0; }
        set
        {
            Transform t = rImg.rImg.transform;
            t.localScale = new Vector3(value ? -1 : 1, 1, 1);
            t.localPosition = new Vector3(value ? rImg.Width : 0, t.localPosition.y, 0);
        }
    }

    /// <summary>透明度 0–255（图片的透明度）</summary>
    public float Opacity
    {
        get { return rImg.rImg.color.a * 255f; }
        set
        {
            Color c = rImg.rImg.color;
            rImg.rImg.color = new Color(c.r, c.g, c.b, value / 255f);
        }
    }

    public bool Visible
    {
        get { return layer_obj.activeSelf; }
        set { layer_obj.SetActive(value); }
    }

    /// <summary>设置图片（null 清除）</summary>
    public void SetRImgPic(Texture2D tex)
    {
        rImg.SetRImgPic(tex);
        // 反转时图片宽度变了，重新放到左边
        if (Mirror)
        {
            Transform t = rImg.rImg.transform;
            t.localPosition = new Vector3(rImg.Width, t.localPosition.y, 0);
        }
    }

    public void SetRImgLocation(int x, int y)
    {
        layer_obj.transform.localPosition = new Vector3(x, -y, 0);
    }

    /// <summary>开始淡入淡出</summary>
    public void FadeAnimation(int targetOpacity, int frames)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>停止所有动画</summary>
    public void StopAnimation()
    {
        isFade = false;
        isMove = false;
        isZoom = false;
        isRotation = false;
        isDynamic = false;
    }

    public void UpdateFade()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateMove()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateZoom()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateRotate()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>推进帧动画</summary>
    public void UpdateAnimalis()
    {
        throw new System.NotImplementedException();
    }
}

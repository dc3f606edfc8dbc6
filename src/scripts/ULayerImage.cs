using System.Collections.Generic;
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
    private float m_angle;

    // 动画目标和剩余帧数
    private float m_fadeTarget;
    private int m_fadeFrames;
    private bool m_dispose;
    private float m_moveX;
    private float m_moveY;
    private int m_moveFrames;
    private float m_zoomX;
    private float m_zoomY;
    private int m_zoomFrames;
    private float m_rotateAngle;
    private int m_rotateFrames;

    // 动态图片和它的部件
    private AllPartSInfo m_dynamic;
    private List<URawImage> m_parts = new List<URawImage>();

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
            foreach (URawImage img in m_parts)
            {
                img.rImg.color = rImg.rImg.color;
            }
        }
    }

    /// <summary>旋转角度（度，逆时针）</summary>
    public float Angle
    {
        get { return m_angle; }
        set
        {
            m_angle = value;
            layer_obj.transform.localEulerAngles = new Vector3(0, 0, value);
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
        // 换掉动态图片
        if (m_dynamic != null)
        {
            foreach (URawImage img in m_parts)
            {
                img.DestroyRImg();
            }
            m_parts.Clear();
            m_dynamic.Dispose();
            m_dynamic = null;
            isDynamic = false;
        }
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

    /// <summary>开始淡入淡出（0 帧立即完成）</summary>
    public void FadeAnimation(int targetOpacity, int frames)
    {
        m_fadeTarget = targetOpacity;
        m_fadeFrames = System.Math.Max(frames, 1);
        m_dispose = false;
        isFade = true;
        if (frames <= 0)
        {
            UpdateFade();
        }
    }

    /// <summary>淡出后清除图片</summary>
    public void FadeDispose(int frames)
    {
        FadeAnimation(0, System.Math.Max(frames, 1));
        m_dispose = true;
        if (frames <= 0)
        {
            UpdateFade();
        }
    }

    /// <summary>开始移动到 (x, y)</summary>
    public void MoveAnimation(int x, int y, int frames)
    {
        m_moveX = x;
        m_moveY = -y;
        m_moveFrames = System.Math.Max(frames, 1);
        isMove = true;
        if (frames <= 0)
        {
            UpdateMove();
        }
    }

    /// <summary>开始缩放，1 = 100%</summary>
    public void ZoomAnimation(float zoomX, float zoomY, int frames)
    {
        m_zoomX = zoomX;
        m_zoomY = zoomY;
        m_zoomFrames = System.Math.Max(frames, 1);
        isZoom = true;
        if (frames <= 0)
        {
            UpdateZoom();
        }
    }

    /// <summary>开始旋转到 angle 度</summary>
    public void RotateAnimation(float angle, int frames)
    {
        m_rotateAngle = angle;
        m_rotateFrames = System.Math.Max(frames, 1);
        isRotation = true;
        if (frames <= 0)
        {
            UpdateRotate();
        }
    }

    /// <summary>停止所有动画</summary>
    public void StopAnimation()
    {
        isFade = false;
        isMove = false;
        isZoom = false;
        isRotation = false;
        isDynamic = false;
        m_dispose = false;
    }

    // 线性变化：剩下 left 帧时走一帧
    private static float Step(float value, float target, int left)
    {
        return value + (target - value) / left;
    }

    public void UpdateFade()
    {
        Opacity = Step(Opacity, m_fadeTarget, m_fadeFrames);
        if (--m_fadeFrames > 0)
        {
            return;
        }
        isFade = false;
        if (m_dispose)
        {
            // 淡出结束：隐藏并清除图片
            StopAnimation();
            Visible = false;
            rImg.Visible = false;
            rImg.path = null;
            SetRImgPic(null);
        }
    }

    public void UpdateMove()
    {
        Vector3 p = layer_obj.transform.localPosition;
        layer_obj.transform.localPosition = new Vector3(Step(p.x, m_moveX, m_moveFrames), Step(p.y, m_moveY, m_moveFrames), 0);
        isMove = --m_moveFrames > 0;
    }

    public void UpdateZoom()
    {
        layer_obj.transform.localScale = new Vector3(Step(ZoomX, m_zoomX, m_zoomFrames), Step(ZoomY, m_zoomY, m_zoomFrames), 1);
        isZoom = --m_zoomFrames > 0;
    }

    public void UpdateRotate()
    {
        Angle = Step(Angle, m_rotateAngle, m_rotateFrames);
        isRotation = --m_rotateFrames > 0;
    }

    /// <summary>显示动态图片：底图加上各部件的当前帧</summary>
    public void SetRImgDynamic(Texture2D bg, AllPartSInfo info)
    {
        SetRImgPic(bg);
        if (bg == null)
        {
            rImg.SetSize(info.Texs[0].width, info.Texs[0].height);
            Mirror = Mirror;    // 反转时按新的宽度重新放到左边
        }
        m_dynamic = info;
        foreach (DAnimationPart part in info.Parts)
        {
            // 部件是图片的子节点（画在图片上面），和图片一起反转
            URawImage img = new URawImage(rImg.rImg.gameObject);
            img.Name = part.Name;
            img.rImg.color = rImg.rImg.color;
            img.SetRImgPic(part.Count > 0 ? info.Texs[part.Frames[0].Index] : null);
            m_parts.Add(img);
        }
        isDynamic = true;
    }

    /// <summary>推进帧动画</summary>
    public void UpdateDynamic()
    {
        for (int i = 0; i < m_dynamic.Parts.Count; i++)
        {
            DAnimationPart part = m_dynamic.Parts[i];
            if (part.Count == 0)
            {
                continue;
            }
            DFrameInfo frame = part.Frames[part.CurrentIndex];
            if (++frame.CurentTime < frame.Time)
            {
                continue;
            }
            frame.CurentTime = 0;
            part.CurrentIndex = (part.CurrentIndex + 1) % part.Count;
            m_parts[i].SetRImgPic(m_dynamic.Texs[part.Frames[part.CurrentIndex].Index]);
        }
    }
}

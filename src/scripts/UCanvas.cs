using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 固定的UI图层（根、背景、滚动视图、图片/闪屏/选项/滑动条图层）和 GameObject 列表的淡入淡出
/// </summary>
public static class UCanvas
{
    /// <summary>按钮和图片的默认父节点</summary>
    public static GameObject UIRoot;
    /// <summary>背景图片</summary>
    public static RawImage senceBG;
    /// <summary>滚动视图的内容</summary>
    public static GameObject viewContent;
    /// <summary>图片图层的父节点</summary>
    public static GameObject ImgLayer;
    /// <summary>闪屏图层的父节点</summary>
    public static GameObject Flickers;
    /// <summary>选项按钮的父节点</summary>
    public static GameObject ChoiceManage;
    /// <summary>滑动条的父节点</summary>
    public static GameObject Sliders;
    /// <summary>淡入淡出中</summary>
    public static bool isFade;

    // 标题下面的临时背景（在背景下面）
    private static RawImage tempBG;
    // 滚动视图
    private static GameObject viewport;

    // 淡入淡出
    private static List<Graphic> fadeGraphics = new List<Graphic>();
    private static int fadeFrom;
    private static int fadeTo;
    private static int fadeFrames;
    private static int fadeCount;

    /// <summary>创建/查找UI图层</summary>
    public static void UIAwake()
    {
        UIRoot = GameObject.Find("Canvas/UIRoot");
        UIRoot.transform.position = new Vector3(0, Screen.height, 0);
        UIRoot.transform.localScale = new Vector3(1, 1, 1);

        // 按描绘顺序
        tempBG = GetLayer(UIRoot, "tempBG", true).GetComponent<RawImage>();
        ImgLayer = GetLayer(UIRoot, "ImgLayer", false);
        Flickers = GetLayer(UIRoot, "Flickers", false);
        ChoiceManage = GetLayer(UIRoot, "ChoiceManage", false);
        Sliders = GetLayer(UIRoot, "Sliders", false);
        // 界面的背景和滚动视图盖住游戏画面（文本框插在 senceBG 前面）
        senceBG = GetLayer(UIRoot, "senceBG", true).GetComponent<RawImage>();
        viewport = GetLayer(UIRoot, "viewport", false);
        viewContent = GetLayer(viewport, "viewContent", false);

        UIInit();
    }

    // 找到 parent 下的图层，没有就创建
    private static GameObject GetLayer(GameObject parent, string name, bool rawImage)
    {
        Transform t = parent.transform.Find(name);
        if (t != null)
        {
            return t.gameObject;
        }
        GameObject layer = new GameObject();
        layer.name = name;
        if (rawImage)
        {
            layer.AddComponent<RawImage>();
        }
        layer.transform.SetParent(parent.transform, false);
        layer.transform.localPosition = Vector3.zero;
        layer.transform.localScale = new Vector3(1, 1, 1);
        return layer;
    }

    /// <summary>显示背景（null 隐藏）</summary>
    public static void SetBackground(Texture2D tex)
    {
        SetBGPic(senceBG, tex);
    }

    /// <summary>从标题打开的界面下面显示的背景（背景下面的一层，不参与淡入淡出）</summary>
    public static void SetTempBackground(Texture2D tex)
    {
        SetBGPic(tempBG, tex);
    }

    private static void SetBGPic(RawImage bg, Texture2D tex)
    {
        bg.texture = tex;
        if (tex == null)
        {
            bg.gameObject.SetActive(false);
            return;
        }
        RectTransform rt = bg.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(tex.width, tex.height);
        rt.localPosition = Vector3.zero;
        bg.gameObject.SetActive(true);
    }

    /// <summary>设置滚动视图的位置和大小</summary>
    public static void SetViewport(int x, int y, int width, int height)
    {
        RectTransform rt = viewport.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(x, -y, 0);
        rt.sizeDelta = new Vector2(width, height);
        RectTransform content = viewContent.GetComponent<RectTransform>();
        content.localPosition = Vector3.zero;
        content.sizeDelta = new Vector2(width, height);
        viewport.SetActive(true);
    }

    public static void SetViewContentHeight(float h)
    {
        RectTransform content = viewContent.GetComponent<RectTransform>();
        content.sizeDelta = new Vector2(content.sizeDelta.x, h);
    }

    /// <summary>滚动位置：从内容的 y 处开始显示</summary>
    public static void SetViewStart(float y)
    {
        viewContent.transform.localPosition = new Vector3(0, y, 0);
    }

    /// <summary>开始淡入淡出（透明度 fromAlpha → toAlpha，frames 帧）</summary>
    public static void FadeInit(List<GameObject> objs, int fromAlpha, int toAlpha, int frames)
    {
        fadeGraphics = new List<Graphic>();
        foreach (GameObject obj in objs)
        {
            if (obj != null)
            {
                fadeGraphics.AddRange(obj.GetComponentsInChildren<Graphic>(true));
            }
        }
        fadeFrom = fromAlpha;
        fadeTo = toAlpha;
        fadeFrames = frames;
        fadeCount = 0;
        isFade = frames > 0;
        SetFadeAlpha(isFade ? fromAlpha : toAlpha);
    }

    /// <summary>推进淡入淡出（每帧）</summary>
    public static void FadeUpdate()
    {
        if (!isFade)
        {
            return;
        }
        fadeCount++;
        SetFadeAlpha(fadeFrom + (fadeTo - fadeFrom) * fadeCount / (float)fadeFrames);
        if (fadeCount >= fadeFrames)
        {
            isFade = false;
        }
    }

    private static void SetFadeAlpha(float alpha)
    {
        foreach (Graphic g in fadeGraphics)
        {
            if (g == null)
            {
                continue;
            }
            Color c = g.color;
            g.color = new Color(c.r, c.g, c.b, alpha / 255f);
        }
    }

    /// <summary>界面关闭后重置UI</summary>
    public static void UIInit()
    {
        isFade = false;
        fadeGraphics.Clear();

        SetBGPic(tempBG, null);
        SetBGPic(senceBG, null);
        senceBG.color = new Color(1, 1, 1, 1);
        senceBG.transform.localScale = new Vector3(1, 1, 1);

        foreach (Transform child in viewContent.transform)
        {
            Object.Destroy(child.gameObject);
        }
        viewContent.transform.localPosition = Vector3.zero;
        viewport.SetActive(false);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 两张图片组成的滑动条（音量条、选项时间条）：背景图片上面是按数值截短的填充图片
/// </summary>
public class USlider
{
    public Slider slider;

    private GameObject slider_obj;
    private RectTransform slider_rt;
    private RawImage background;
    private RawImage fill;

    public USlider(GameObject parent)
    {
        slider_obj = new GameObject();
        slider_obj.name = "Slider";
        slider_rt = slider_obj.AddComponent<RectTransform>();
        slider_obj.transform.SetParent(parent.transform, false);
        slider_rt.localPosition = Vector3.zero;
        slider_rt.localScale = new Vector3(1, 1, 1);
        background = NewPart("Background");
        fill = NewPart("Fill");
        slider = slider_obj.AddComponent<Slider>();
        // 点击或拖动改变数值后，填充图片跟着变
        slider.onValueChanged.AddListener((float v) => UpdateFill());
    }

    // 滑动条下面左上对齐的一张图片
    private RawImage NewPart(string name)
    {
        GameObject obj = new GameObject();
        obj.name = name;
        RawImage img = obj.AddComponent<RawImage>();
        obj.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        obj.transform.SetParent(slider_obj.transform, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1, 1, 1);
        return img;
    }

    /// <summary>背景图片和填充图片；滑动条的大小 = 背景图片的大小</summary>
    public void SetSliderPic(Texture2D background, Texture2D fill)
    {
        this.background.texture = background;
        this.fill.texture = fill;
        if (background != null)
        {
            slider_rt.sizeDelta = new Vector2(background.width, background.height);
            this.background.GetComponent<RectTransform>().sizeDelta = slider_rt.sizeDelta;
        }
        UpdateFill();
    }

    /// <summary>位置（游戏像素）</summary>
    public void SetLocation(int x, int y)
    {
        slider_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetValue(float value, float max, float min)
    {
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        UpdateFill();
    }

    // 填充图片的宽度 = 图片宽度 × 数值所占的比例
    private void UpdateFill()
    {
        Texture tex = fill.texture;
        if (tex == null)
        {
            return;
        }
        float range = slider.maxValue - slider.minValue;
        float rate = range == 0 ? 0 : (slider.value - slider.minValue) / range;
        fill.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width * rate, tex.height);
        fill.uvRect = new Rect(0, 0, rate, 1);
    }

    /// <summary>可否操作</summary>
    public void SetEnable(bool enabled)
    {
        slider.interactable = enabled;
    }

    public void SetDisplay(bool show)
    {
        slider_obj.SetActive(show);
    }

    /// <summary>销毁</summary>
    public void DestroySlider()
    {
        Object.Destroy(slider_obj);
    }
}

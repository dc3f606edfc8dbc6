using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一个文本框（背景、名字框、脸图、文本区域、菜单按钮的父节点），文字用 UFont 画
/// </summary>
public class UDoubleMessageBox
{
    /// <summary>根对象（菜单按钮的父节点）</summary>
    public GameObject messageBox;
    /// <summary>文字光标（相对文本区域，y 向下为负）</summary>
    public Vector2 writePoint;

    public int MessageBoxWidth;
    public int MessageBoxHeight;
    public int FaceWidth;
    public int FaceHeight;
    public int FaceBoxWidth;
    public int FaceBoxHeight;

    private RawImage boxBG;         // 文本框背景
    private GameObject faceBox;     // 脸图框
    private RawImage faceBorder;    // 脸图边框
    private RawImage face;          // 脸图
    private GameObject nameBox;     // 名字框
    private RawImage nameBoxBG;     // 名字框背景
    private GameObject nameText;    // 名字的字
    private float nameWidth;        // 名字的宽度
    private GameObject textViewport;// 文本区域（文本的字）

    public UDoubleMessageBox(DoubleMessageboxtype type)
    {
        messageBox = NewChild(UCanvas.UIRoot, "MessageBox_" + type);
        messageBox.transform.SetSiblingIndex(UCanvas.senceBG.transform.GetSiblingIndex()); // 在界面的背景下面
        boxBG = NewChild(messageBox, "MessageBoxBG").AddComponent<RawImage>();
        faceBox = NewChild(messageBox, "FaceBox");
        faceBorder = NewChild(faceBox, "FaceBorder").AddComponent<RawImage>();
        face = NewChild(faceBox, "Face").AddComponent<RawImage>();
        nameBox = NewChild(messageBox, "NameBox");
        nameBoxBG = NewChild(nameBox, "NameBoxBG").AddComponent<RawImage>();
        nameText = NewChild(nameBox, "NameText");
        textViewport = NewChild(messageBox, "TextViewport");
        faceBorder.gameObject.SetActive(false);
        face.gameObject.SetActive(false);

        UMessageBox.boxes.Add(this);
        InitAndClearAll();
    }

    private static GameObject NewChild(GameObject parent, string name)
    {
        GameObject obj = new GameObject();
        obj.name = name;
        obj.transform.SetParent(parent.transform, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1, 1, 1);
        return obj;
    }

    public bool MessageBoxDisplay
    {
        get { return messageBox.activeSelf; }
        set { messageBox.SetActive(value); }
    }

    public bool MessageBoxBGDisplay
    {
        get { return boxBG.gameObject.activeSelf; }
        set { boxBG.gameObject.SetActive(value); }
    }

    public bool NameBoxDisplay
    {
        get { return nameBoxBG.gameObject.activeSelf; }
        set { nameBoxBG.gameObject.SetActive(value); }
    }

    public bool NameTextDisplay
    {
        get { return nameText.activeSelf; }
        set { nameText.SetActive(value); }
    }

    public bool TextViewportDisplay
    {
        get { return textViewport.activeSelf; }
        set { textViewport.SetActive(value); }
    }

    public bool FaceBoxDisplay
    {
        get { return faceBox.activeSelf; }
        set { faceBox.SetActive(value); }
    }

    /// <summary>有文字</summary>
    public bool IsActiveText
    {
        get { return textViewport.transform.childCount > 0; }
    }

    public void SetMessageBoxBG(Texture2D tex)
    {
        boxBG.texture = tex;
        boxBG.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        MessageBoxWidth = tex.width;
        MessageBoxHeight = tex.height;
        UMessageBox.MessageBoxHeight = tex.height;
    }

    public void SetMessageBoxLocation(int x, int y)
    {
        messageBox.transform.localPosition = new Vector3(x, -y, 0);
    }

    public void SetTextViewportLocation(int x, int y)
    {
        textViewport.transform.localPosition = new Vector3(x, -y, 0);
        UMessageBox.textViewportLocation = new Vector2(x, -y);
    }

    /// <summary>文本区域的位置（y 向下为负）</summary>
    public Vector2 getTextViewportLocation()
    {
        Vector3 p = textViewport.transform.localPosition;
        return new Vector2(p.x, p.y);
    }

    public void SetNameBoxBG(Texture2D tex)
    {
        nameBoxBG.texture = tex;
        nameBoxBG.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
    }

    public void SetNameBoxLocation(int x, int y)
    {
        nameBox.transform.localPosition = new Vector3(x, -y, 0);
    }

    public void SetNameText(string name, OColor color)
    {
        float nameY = 0;
        UFont.SetButtonFont(nameText, name, color, name.Length, ref nameWidth, ref nameY);
    }

    /// <summary>名字在名字框里居中</summary>
    public void SetNameCenter()
    {
        Vector2 size = nameBoxBG.GetComponent<RectTransform>().sizeDelta;
        nameText.transform.localPosition = new Vector3((size.x - nameWidth) / 2, -(size.y - UFont.fontHeight) / 2, 0);
    }

    public void SetNameLocation(int x, int y)
    {
        nameText.transform.localPosition = new Vector3(x, -y, 0);
    }

    public void ClearNameText()
    {
        foreach (Transform child in nameText.transform)
        {
            Object.Destroy(child.gameObject);
        }
        nameWidth = 0;
    }

    public void SetFace(Texture2D tex)
    {
        face.texture = tex;
        face.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        face.gameObject.SetActive(true);
        FaceWidth = tex.width;
        FaceHeight = tex.height;
        UMessageBox.FaceWidth = tex.width;
        UMessageBox.FaceHeight = tex.height;
    }

    /// <summary>脸图边框</summary>
    public void SetFaceBoxBorder(Texture2D tex)
    {
        faceBorder.texture = tex;
        faceBorder.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        faceBorder.gameObject.SetActive(true);
        FaceBoxWidth = tex.width;
        FaceBoxHeight = tex.height;
    }

    public void SetFaceBoxLocation(int x, int y)
    {
        faceBox.transform.localPosition = new Vector3(x, -y, 0);
    }

    public void SetFaceLocation(int x, int y)
    {
        face.transform.localPosition = new Vector3(x, -y, 0);
    }

    /// <summary>在 writePoint 画一个字并前进</summary>
    public void SetTextAppend(string ch, OColor color)
    {
        UFont.SetCharFont(textViewport, ch, color, ref writePoint);
    }

    /// <summary>清除文本的字，光标回到开头</summary>
    public void ClearTalkText()
    {
        foreach (Transform child in textViewport.transform)
        {
            Object.Destroy(child.gameObject);
        }
        writePoint = Vector2.zero;
    }

    public void ClearAllText()
    {
        ClearTalkText();
        ClearNameText();
    }

    /// <summary>重置：清除全部文字，隐藏文本框</summary>
    public void InitAndClearAll()
    {
        ClearAllText();
        MessageBoxDisplay = false;
        MessageBoxBGDisplay = false;
        NameBoxDisplay = false;
        FaceBoxDisplay = false;
        NameTextDisplay = true;
        TextViewportDisplay = true;
    }
}

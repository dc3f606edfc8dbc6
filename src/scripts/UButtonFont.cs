/*
 * Wraps one instance of the ButtonFont prefab as a text button that uses textures for its look and
 * UFont to draw its text. The constructor builds and parents the object and adds the click sound.
 * SetBG then sizes the button to its first texture and fills the normal and pressed sprites that
 * ClosePressState, IsClickEffective and DestroyBtnTexture later read. SetText passes writeX and
 * writeY by reference to UFont, and SetTextCenter and SetSzieFitText use writeX as the text width,
 * so text must be set before either of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UButtonFont {

    public Button btn;

    private const int preFontNum = 12;   //これは、進捗のメッセージと同じ

    private GameObject btn_obj;
    private GameObject btnTxt;

    private Image btn_bg;

    private RectTransform btn_rt;
    private RectTransform txt_rt;

    /// <summary>
    /// These start at 0 and are passed by reference to UFont in SetText.
    /// </summary>
    private float writeX;
    private float writeY;

    private Texture2D bg;
    public bool clickEffective = false;
    /// <summary>
    /// Index 0 is the normal sprite and index 1 the pressed one. Both stay null until SetBG runs.
    /// </summary>
    public Sprite[] sps = new Sprite[2];

    public DCustomUiItem item;
    public int iIndex;
    public Dictionary<string,object> tag;

    public UButtonFont(GameObject parent=null) {

        btn_obj     =  Object.Instantiate(Resources.Load("Prefab/ButtonFont")) as GameObject;

        //UberScript等からCanvas=nullで作成者GameObject指定なしの場合はCavasの直下に作成する
        if (parent != null) {
            btn_obj.transform.SetParent(parent.transform);
        } else {
            btn_obj.transform.SetParent(UCanvas.UIRoot.transform);
        }

        btn         = btn_obj.GetComponent<Button>();

        btn_bg      = btn_obj.GetComponent<Image>();
        // The background stays fully transparent until SetBG gets a usable texture, so a button
        // without a background shows only text.
        btn_bg.color = new Color(0f, 0f, 0f, 0f);

        btn_rt      = btn_obj.GetComponent<RectTransform>();
        btn_rt.localScale = new Vector3(1,1,1);

        // The text object is taken from the prefab's first child.
        btnTxt = btn_obj.transform.GetChild(0).gameObject;
        txt_rt = btnTxt.GetComponent<RectTransform>();

        // The hit test's result is dropped here. It only refreshes clickEffective for later
        // readers, and the click sound plays either way.
        btn.onClick.AddListener(() => { IsClickEffective();  OVal.data.system.SEClick.Play(); });
    }


    public void SetLocation(int left, int top) {
        float x = (float)left;
        float y = (float)top;

        // Y is negated so callers pass top as a downward offset, while Unity UI local Y points up.
        // For example, top 30 gives local y -30.
        btn_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetBG(Texture2D[] txs) {
        // A 0x0 first texture leaves the button transparent and its sprites unchanged.
        if (txs[0].width == 0 && txs[0].height == 0) {
            return;
        }
        btn_bg.color = new Color(1f, 1f, 1f, 1f);

        bg = txs[0];

        sps[0]          = Sprite.Create(txs[0], new Rect(0, 0, txs[0].width, txs[0].height), new Vector2(0.5f, 0.5f));
        if (txs.Length > 1) {
            // A 1x1 second texture means there is no separate pressed image, so pressing shows the
            // normal sprite.
            if (txs[1].width == 1 && txs[1].height == 1) {
                sps[1]      = sps[0];
            } else {
                sps[1]      = Sprite.Create(txs[1], new Rect(0, 0, txs[1].width, txs[1].height), new Vector2(0.5f, 0.5f));
            }
        } else {
            sps[1]      = sps[0];
        }

        btn_rt.sizeDelta = new Vector2(txs[0].width, txs[0].height);
        btn_bg.sprite = sps[0];

        SpriteState st = new SpriteState();
        st.pressedSprite = sps[1];
        btn.spriteState = st;
    }

    public void ClosePressState(bool is_ShowEffect) {
        SpriteState st = new SpriteState();

        // False makes a press look like the normal sprite. Both branches show the normal sprite
        // when the button is disabled.
        if (is_ShowEffect == false) {
            st.pressedSprite    = sps[0];
            st.disabledSprite   = sps[0];

        } else {
            st.pressedSprite    = sps[1];
            st.disabledSprite   = sps[0];
        }

        btn.spriteState = st;
    
    }

    public void SetText(string btn_text, int txt_offsetX, int txt_offsetY, OColor color= null) {
        // The offset's Y is negated the same way as in SetLocation.
        txt_rt.localPosition = new Vector3(txt_offsetX, -txt_offsetY, 0);
        if (color == null) {

        UFont.SetButtonFont(btnTxt, btn_text, OVal.data.system.FontUiColor, preFontNum, ref writeX, ref writeY);
        } else {

        UFont.SetButtonFont(btnTxt, btn_text, color, preFontNum, ref writeX, ref writeY);
        }
    }

    public void SetText(string btn_text,OColor color = null) {
        if (color == null) {
            UFont.SetButtonFont(btnTxt, btn_text, OVal.data.system.FontUiColor, preFontNum, ref writeX, ref writeY);
        } else {

        UFont.SetButtonFont(btnTxt, btn_text, color, preFontNum, ref writeX, ref writeY);
        }
    }

    public void SetTextCenter() {
        // For example, a 200x60 button with writeX 80 and fontHeight 20 gives x 40 and y 10, which
        // puts the text at (60, -20).
        float x = writeX * 0.5f;
        float y = UFont.fontHeight * 0.5f;

        Vector2 rect = btn_rt.sizeDelta;
        txt_rt.localPosition = new Vector3(rect.x / 2 - x, -rect.y / 2 + y, 0f);
    }

    public void SetSzieFitText() {
        // Sizes the button to the width of the last drawn text and the height of one font line.
        btn_rt.sizeDelta = new Vector2(writeX, UFont.fontHeight);
    }

    public void SetDisplay(bool isShow) {
        btn_obj.SetActive(isShow);

    }

    public void SetEnable(bool enable) {

        btn.interactable = enable;
    }
    public bool IsClickEffective() {

        if (sps[0] != null) {
            int picSize_w = sps[0].texture.width;
            int picSize_h = sps[0].texture.height;
            // Textures of at most 2x2 count as having no shape and return false without changing
            // clickEffective.
            if (picSize_w <= 2 && picSize_h <= 2) return false;

            // The mouse offset from the button's screen position, divided by the canvas zoom,
            // gives a texture pixel. picSize_h is added to Y because the position is the button's
            // top edge and texture rows count up from the bottom. For example, height 60 and a
            // mouse 15 units below the top give row 45.
            float scrPos_x  = (Input.mousePosition.x - Camera.main.WorldToScreenPoint(btn_rt.position).x) / OVal.GameCavasZoom;
            float scrPos_y  = picSize_h + (Input.mousePosition.y - Camera.main.WorldToScreenPoint(btn_rt.position).y) / OVal.GameCavasZoom;

            float alpha = sps[0].texture.GetPixel((int)scrPos_x, (int)scrPos_y).a;

            // Only a pixel with nonzero alpha counts as a hit, so clicks on transparent areas are
            // not effective.
            if (alpha > 0) {
                clickEffective = true;
            } else {
                clickEffective = false;

            }
        } else {
            clickEffective = false;
        }
        return clickEffective;
    }

    public void DestroyBtn() {

        Object.Destroy(btn_obj);

    }
    public void DestroyBtnTexture() {
        // Only the textures are destroyed. The sprites and the button object remain, and
        // DestroyBtn removes the object.
        foreach (Sprite sa in sps) {
            if (sa != null) Object.Destroy(sa.texture);
        }
    }
    //鼠标范围判断
    public bool isInRange() {
        float x     = Input.mousePosition.x / OVal.GameCavasZoom;
        float y     = Input.mousePosition.y / OVal.GameCavasZoom;

        Vector3 pos = Camera.main.WorldToScreenPoint(btn_rt.position);
        // The button's screen position is scaled into canvas units by the same zoom as the mouse.
        Vector3 newPos = new Vector3(pos.x / OVal.GameCavasZoom,pos.y / OVal.GameCavasZoom,pos.z / OVal.GameCavasZoom);

        // The position is treated as the top-left corner. With position (100,400), zoom 1 and size
        // 50x20, x must lie in 100–150 and y in 380–400.
        if (x < newPos.x || (x > newPos.x + btn_rt.sizeDelta.x) || (y > newPos.y) || (y < newPos.y - btn_rt.sizeDelta.y)) {
            return false;
        }
        return true;
    }
   
}

/*
 * Builds a picture button from the ButtonPic prefab: a background Image, a RawImage child for a
 * picture, two child containers for name and date glyphs, and a TimeLimitIcon overlay. Parts are
 * found by child order (0 picture, 1 name, 2 date) and by the TimeLimitIcon name, so the prefab
 * must keep that layout. Positions take offsets measured downward and negate y. Text is drawn by
 * UFont.SetButtonFont, which also updates the write-position fields passed by ref. SetBaseButton
 * and ClearChild hide the picture, the icon and all glyphs to show an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UButtonPic {

    /// <summary>
    /// These values are passed to UFont.SetButtonFont for the name and date lines respectively.
    /// </summary>
    private const int preNameFontNum = 10;
    private const int preDateFontNum = 16;
    public  Button      btn;

    public  GameObject  btn_obj;
    public  GameObject  pic_obj;
    public  GameObject  nameText;
    public  GameObject  dateText;

    private Image       btn_bg;

    private RawImage pic;

    private RectTransform btn_rt;
    private RectTransform pic_rt;

    private RectTransform nameText_rt;
    private RectTransform dateText_rt;
    private RectTransform timeLimitFreeIcon_rt;
    /// <summary>
    /// Per-line write positions are kept between calls because SetButtonFont takes them by ref.
    /// </summary>
    private float nameWriteX;
    private float dateWriteX;
    private float nameWriteY;
    private float dateWriteY;
    private Image timeLimitFreeIcon;
    private Sprite[] sps = new Sprite[2];

    public bool isCheckClick = true;    //ボタンの当たり判定をチェックするかどうか

    public UButtonPic(GameObject parent = null) {
        btn_obj =  Object.Instantiate(Resources.Load("Prefab/ButtonPic")) as GameObject;

        //UberScript等からCanvas=nullで作成者GameObject指定なしの場合はCavasの直下に作成する
        if (parent != null) {
            // Unlike UButton, this uses the default SetParent, which keeps world position rather
            // than local layout.
            btn_obj.transform.SetParent(parent.transform);
        } else {
            btn_obj.transform.SetParent(UCanvas.UIRoot.transform);
        }

        btn         = btn_obj.GetComponent<Button>();

        btn_bg      = btn_obj.GetComponent<Image>();

        btn_rt      = btn_obj.GetComponent<RectTransform>();
        btn_rt.localScale = new Vector3(1,1,1);

        pic_obj     = btn_obj.transform.GetChild(0).gameObject;
        pic_rt      = pic_obj.GetComponent<RectTransform>();
        pic         = pic_obj.GetComponent<RawImage>();

        nameText    = btn_obj.transform.GetChild(1).gameObject;
        nameText_rt = nameText.GetComponent<RectTransform>();

        dateText    = btn_obj.transform.GetChild(2).gameObject;
        dateText_rt = dateText.GetComponent<RectTransform>();

        btn.onClick.AddListener(() => { OVal.data.system.SEClick.Play(); });

        // Find returns null when no child has that name, so without TimeLimitIcon in the prefab
        // this line throws.
        timeLimitFreeIcon = btn_obj.transform.Find("TimeLimitIcon").GetComponent<Image>();
        timeLimitFreeIcon_rt = timeLimitFreeIcon.gameObject.GetComponent<RectTransform>();
    }
    //使用按钮重新绑定组件关系
    public void AgainBinding(UButtonPic pUButtonPic, Transform pTransform) {
        pUButtonPic.btn_obj     = pTransform.gameObject;
        pUButtonPic.btn         = pUButtonPic.btn_obj.GetComponent<Button>();
        pUButtonPic.btn_bg      = pUButtonPic.btn_obj.GetComponent<Image>();
        pUButtonPic.btn_rt      = pUButtonPic.btn_obj.GetComponent<RectTransform>();
        pUButtonPic.pic_obj     = pUButtonPic.btn_obj.transform.GetChild(0).gameObject;
        pUButtonPic.pic_rt      = pUButtonPic.pic_obj.GetComponent<RectTransform>();
        pUButtonPic.pic         = pUButtonPic.pic_obj.GetComponent<RawImage>();
        pUButtonPic.nameText    = pUButtonPic.btn_obj.transform.GetChild(1).gameObject;
        pUButtonPic.nameText_rt = pUButtonPic.nameText.GetComponent<RectTransform>();
        pUButtonPic.dateText    = pUButtonPic.btn_obj.transform.GetChild(2).gameObject;
        pUButtonPic.dateText_rt = pUButtonPic.dateText.GetComponent<RectTransform>();

        pUButtonPic.btn.onClick.AddListener(() => { OVal.data.system.SEClick.Play(); });

        pUButtonPic.timeLimitFreeIcon = pUButtonPic.btn_obj.transform.Find("TimeLimitIcon").GetComponent<Image>();
        pUButtonPic.timeLimitFreeIcon_rt = pUButtonPic.timeLimitFreeIcon.gameObject.GetComponent<RectTransform>();

    }
    public void SetLocation(int left,int top) {
        float x =(float) left;
        float y =(float) top;

        btn_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetBG(Texture2D[] txs) {
        sps[0] = Sprite.Create(txs[0], new Rect(0, 0, txs[0].width, txs[0].height), new Vector2(0.5f, 0.5f));

        if (txs.Length > 1) {
            if (txs[1].width == 1 && txs[1].height == 1) {
                sps[1] = sps[0];
            } else {
                sps[1] = Sprite.Create(txs[1], new Rect(0, 0, txs[1].width, txs[1].height), new Vector2(0.5f, 0.5f));
            }
        } else {
            sps[1] = sps[0];
        }

        btn_rt.sizeDelta = new Vector2(txs[0].width, txs[0].height);
        btn_bg.sprite = sps[0];

        SpriteState st = new SpriteState();
        st.pressedSprite = sps[1];
        // Unlike UButton, the second sprite also serves as the highlight, so hovering shows the
        // pressed look.
        st.highlightedSprite = sps[1];
        btn.spriteState = st;
    }

    public void SetPic(Texture2D tx,int pic_offsetX,int pic_offsetY, float zoom) {
        pic_rt.localPosition    = new Vector3(pic_offsetX, -pic_offsetY, 0);

        // Textures narrower than a quarter of the screen keep their native size, and wider ones
        // are scaled by zoom. On a 1920-wide screen a 400-wide texture stays 400, while a 480-wide
        // one with zoom 0.5 becomes 240.
        if (tx.width < Screen.width / 4) {
            pic_rt.sizeDelta    = new Vector2(tx.width, tx.height);
        } else {
            pic_rt.sizeDelta    = new Vector2(tx.width * zoom,tx.height*zoom);
        }

        pic.texture     = tx;

        pic_obj.SetActive(true);
    }

    public void SetPicBack(object notify) {
        // The as-cast turns any non-Texture argument into null, which leaves the picture empty.
        Texture tx = notify as Texture;
        if (pic_rt != null) {
            DSaveData tSaveData = OVal.data.system.SaveData;
            // The size is a quarter of the screen scaled by SaveData.zoom/25/GameCavasZoom. With
            // zoom 25 and canvas zoom 1, a 1920x1080 screen gives a 480x270 picture.
            float zoom      = tSaveData.zoom / 25f / OVal.GameCavasZoom;
            pic_rt.localPosition    = new Vector3(tSaveData.picX, -tSaveData.picY, 0);
            pic_rt.sizeDelta        = new Vector2((int)(Screen.width / 4f + 0.5f) * zoom, (int)(Screen.height / 4f + 0.5f) * zoom);
            pic.texture     = tx;
            pic_obj.SetActive(true);
            //增加云存档图画背面为free图标
            if (timeLimitFreeIcon.gameObject.activeSelf) {
                timeLimitFreeIcon.transform.localPosition = pic_obj.transform.localPosition;
            }
        }
    }

    //当图片为空时是展示空白
    public void SetBaseButton() {
        pic_obj.SetActive(false);
        timeLimitFreeIcon.gameObject.SetActive(false);
        ClearChild(nameText);
        ClearChild(dateText);
    }

    //初始化或不繁衍出按钮文字
    public void ClearChild(GameObject Parent) {
        foreach (Transform child in Parent.transform) {
            // Every child must carry an Image, or GetComponent returns null and this throws.
            // Children are hidden and reset, not destroyed.
            child.GetComponent<Image>().sprite = null;
            child.localPosition = new Vector3(0,0,0);
            child.gameObject.SetActive(false);
        }
    }

    public void SetTimeLimitFreeIcon() {
        timeLimitFreeIcon.gameObject.SetActive(false);
        Texture2D tx = OBitmap.LoadBitmap("cloud_Limit_free.png");
        // The icon is loaded and sized but left hidden; ShowTimeLimitIcon turns it on.
        timeLimitFreeIcon.sprite = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.0f, 1f));
        timeLimitFreeIcon_rt.sizeDelta = new Vector2(tx.width, tx.height);
        timeLimitFreeIcon.transform.localPosition = pic_obj.transform.localPosition;
    }
    //是否现实免费图标
    public void ShowTimeLimitIcon(bool b_IsShow) {
        timeLimitFreeIcon.gameObject.SetActive(b_IsShow);
        if (b_IsShow) {
            timeLimitFreeIcon.transform.localPosition = pic_obj.transform.localPosition;
        }
    }

    public void SetNameText(string name,int txt_offsetX, int txt_offsetY,OColor color=null) {
        nameText_rt.localPosition = new Vector3(txt_offsetX, -txt_offsetY, 0);
        // Without a colour argument, the system UI font colour is used.
        if (color != null) {

        UFont.SetButtonFont(nameText,name, color, preNameFontNum, ref nameWriteX,ref nameWriteY);
        } else {

        UFont.SetButtonFont(nameText,name, OVal.data.system.FontUiColor, preNameFontNum, ref nameWriteX,ref nameWriteY);
        }
    }

    public void SetDateText(string date, int txt_offsetX, int txt_offsetY, OColor color = null) {
        dateText_rt.localPosition = new Vector3(txt_offsetX, -txt_offsetY, 0);
        if (color != null) {

        UFont.SetButtonFont(dateText,date, color, preDateFontNum, ref dateWriteX,ref dateWriteY);

        } else {

        UFont.SetButtonFont(dateText,date, OVal.data.system.FontUiColor, preDateFontNum, ref dateWriteX,ref dateWriteY);
        }
    }

    public void SetDisplay(bool isShow) {
        btn_obj.SetActive(isShow);
    }

    public void DestroyBtn() {
        Object.Destroy(btn_obj);
    }
}

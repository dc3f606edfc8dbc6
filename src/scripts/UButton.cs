/*
 * Wraps an instance of the Button prefab loaded from Resources, with helpers to place, scale,
 * skin, show and enable it. It also has a click test based on the alpha of the background texture
 * under the pointer. The constructor instantiates and parents the object and caches its Button,
 * Image and RectTransform, which every other method uses. Each click first runs IsClickEffective,
 * which stores its verdict in clickEffective, and the click sound plays only when that verdict is
 * true. SetBtnBG has to fill sps before the hit test can ever pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class UButton {

    public Button btn;
    private GameObject btn_obj;
    private Image btn_bg;
    private RectTransform btn_rt;

    /// <summary>
    /// Slot 0 holds the normal sprite and slot 1 the pressed or checked sprite. SetBtnBG fills
    /// both, reusing slot 0 when there is no distinct second texture.
    /// </summary>
    public Sprite[] sps = new Sprite[2];
    private Texture2D bg;

    public DCustomUiItem item;
    public int iIndex;
    /// <summary>
    /// Holds the latest verdict of IsClickEffective and is rewritten on every click.
    /// </summary>
    public bool clickEffective = true;

    public bool isCheckClick      = true;    //ボタンの当たり判定をチェックするかどうか

    public UButton(GameObject parent = null) {
        btn_obj     =  Object.Instantiate(Resources.Load("Prefab/Button")) as GameObject;

        //UberScript等からCanvas=nullで作成者GameObject指定なしの場合はCavasの直下に作成する
        if (parent != null) {
            // worldPositionStays=false keeps the prefab's local layout under the given parent. The
            // UIRoot branch uses the default, which keeps the world position instead.
            btn_obj.transform.SetParent(parent.transform, false);
        } else {
            btn_obj.transform.SetParent(UCanvas.UIRoot.transform);
        }

        btn         = btn_obj.GetComponent<Button>();
        btn_bg      = btn_obj.GetComponent<Image>();
        btn_rt      = btn_obj.GetComponent<RectTransform>();
        btn_rt.localScale = new Vector3(1,1,1);

        // The hit test runs before the flag is read, so the sound follows this click's verdict
        // rather than the previous one's.
        btn.onClick.AddListener(() => { IsClickEffective(); if (clickEffective) OVal.data.system.SEClick.Play(); });
    }

    public void SetBtnScale(float scaleX, float scaleY) {
        btn_rt.localScale = new Vector3(scaleX,scaleY,1);
    }

    public void SetBtnLocation(int left,int top) {
        float x =(float) left;
        float y =(float) top;

        // top is negated because UI y grows upward, while callers give offsets measured downward.
        btn_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetBtnBG(Texture2D[] txs) {
        bg = txs[0];

        sps[0] = Sprite.Create(txs[0], new Rect(0, 0, txs[0].width, txs[0].height), new Vector2(0.5f, 0.5f));

        if (txs.Length > 1) {
            // A 1x1 second texture counts as "no pressed image", so the normal sprite is reused.
            if (txs[1].width == 1 && txs[1].height == 1) {
                sps[1] = sps[0];
            } else {
                sps[1] = Sprite.Create(txs[1], new Rect(0, 0, txs[1].width, txs[1].height), new Vector2(0.5f, 0.5f));
            }
        } else {
            sps[1] = sps[0];
        }

        btn_rt.sizeDelta    = new Vector2(txs[0].width, txs[0].height);
        btn_bg.sprite       = sps[0];

        SpriteState st = new SpriteState();
        st.pressedSprite = sps[1];
        btn.spriteState = st;
    }

    public void SetDisplay(bool isShow) {
        btn_obj.SetActive(isShow);

    }

    public void SetEnable(bool enable) {

        btn.interactable = enable;
    }

    public bool IsClickEffective() {

        if (isCheckClick == false) return true;//ボタンの当たり判定をチェックしない場合は 常にtrueを返す

        if (sps[0] != null) {
            int picSize_w = sps[0].texture.width;
            int picSize_h = sps[0].texture.height;
            // Backgrounds of 2x2 or smaller never accept a click.
            if (picSize_w <= 2 && picSize_h <= 2) return clickEffective = false;

            float scrPos_x  = Input.mousePosition.x;
            float scrPos_y  = Input.mousePosition.y;

            // ワールド座標に変換
            Vector3 world_pos = Camera.main.ScreenToWorldPoint(new Vector3(scrPos_x, scrPos_y, Input.mousePosition.z));
            Vector3 local_pos = btn_bg.transform.InverseTransformPoint(world_pos);

            // The texel is found by adding the texture height to the local y and using local x
            // unchanged, which lines up when the Image's pivot is its top-left corner.
            // Out-of-range coordinates follow the texture's wrap mode.
            float alpha = sps[0].texture.GetPixel((int)local_pos.x, picSize_h + (int)local_pos.y).a;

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
    //鼠标范围判断
    public bool isInRange() {
        // The pointer and the button's screen position are both divided by GameCavasZoom so they
        // compare in the same units as sizeDelta. The rect is taken to extend right and down from
        // the button's position.
        float x     = Input.mousePosition.x / OVal.GameCavasZoom;
        float y     = Input.mousePosition.y / OVal.GameCavasZoom;

        Vector3 pos = Camera.main.WorldToScreenPoint(btn_rt.position);
        Vector3 newPos = new Vector3(pos.x / OVal.GameCavasZoom,pos.y / OVal.GameCavasZoom,pos.z / OVal.GameCavasZoom);

        if (x < newPos.x || (x > newPos.x + btn_rt.sizeDelta.x) || (y > newPos.y) || (y < newPos.y - btn_rt.sizeDelta.y)) {
            return false;
        }
        return true;
    }

    public void DestroyBtn() {
        Object.Destroy(btn_obj);
    }
    /// <summary>
    /// Swaps the displayed sprite directly, so the button can look pressed without being held.
    /// </summary>
    public void SetChecked(bool isChecked) {
        if (isChecked == true) {
            btn_bg.sprite = sps[1];
        } else {
            btn_bg.sprite = sps[0];
        }
    }
}

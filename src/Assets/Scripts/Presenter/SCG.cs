/*
 * CG gallery scene. Init builds a scrollable grid with one picture button per CG entry, showing a
 * thumbnail for unlocked entries (indexes in OVal.system.other.cg_index) and a placeholder image
 * otherwise. It also creates a hidden full-size image used as a viewer. Clicking an unlocked entry
 * loads its full image and shows it; update closes the viewer on a later touch, and the back key
 * closes the viewer or else the scene. Closing works as in the music room: either an immediate
 * dispose and return to the title, or a fade-out followed by a dispose that picks SCUI or SGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;

public class SCG : SBase
{
    private bool IsTittle;
    private bool IsShow;
    /// <summary>
    /// Clicks to absorb before a touch closes the viewer; CGClick adds one each time it opens an
    /// image.
    /// </summary>
    private int wait;
    private bool isExit;
    private DCG data;

    private DButton[] button;         // system.dat -> button[]
    private Texture2D[] bmps;
    private Texture2D[] bmpsClose;
    private UButtonPic[] btns;        // 各个按钮
    private UButton btnClose;

    //---- 効果
    private List<GameObject> fadeList;

    //--- 表示用データ
    private URawImage showCG;
    private UText messageCG;
    /// <summary>
    /// Index of the last clicked button, recorded even when CGClick then rejects it.
    /// </summary>
    private int currentIndex = -1;
    public SCG(bool isTittle)
        : base(isTittle)
    {
    }

    public override void build(object o )
    {
        this.IsTittle		= (bool)o;
    }

    public override void Init()
    {
        data	= OVal.data.system.CG;

        if (this.IsTittle)
        {
			UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + OVal.data.system.Title.titleImage.strName));
        }

        if (data.backimage.strName.Length > 0)
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.backimage.strName));
        }
        UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);

		for (int i = 0; i < OVal.system.other.cg_index.Count; i++) {
			OVal.print("CGindex"+OVal.system.other.cg_index[i]);
		}

        button 	= OVal.data.system.Buttons;
        bmps 	= new Texture2D[]{
            OBitmap.LoadBitmap("Game/Graphics/Button/" + button[data.backButton.iIndex].dfnBtnNormal.strName),
            OBitmap.LoadBitmap("Game/Graphics/Button/" + button[data.backButton.iIndex].dfnBtnHover.strName),
        };

        btns	= new UButtonPic[data.cgList.Length];
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i]	= setBtn(i, UCanvas.viewContent);
        }

        // Rows round up, so 10 entries in 4 columns give 3 rows and a height of 3*spanRow+20. The
        // content height is changed only when this exceeds the viewport.
        int rowCount 	= (btns.Length + data.column - 1) / data.column;
        int viewH		= rowCount * data.spanRow + 20;
        if (viewH > data.viewport.height)      // 描画エリアのキャンバスサイズが、ビューポートより大きい場合は設定する
        {
            UCanvas.SetViewContentHeight(viewH);
        }
        bmpsClose = new Texture2D[]{
            OBitmap.LoadBitmap("Game/Graphics/Button/" + button[data.closeButton.iIndex].dfnBtnNormal.strName),
            OBitmap.LoadBitmap("Game/Graphics/Button/" + button[data.closeButton.iIndex].dfnBtnHover.strName),
        };

        btnClose = new UButton(UCanvas.UIRoot);
        btnClose.SetBtnLocation(data.closeButton.x, data.closeButton.y);
        btnClose.SetBtnBG(bmpsClose);
        btnClose.btn.onClick.AddListener(delegate ()
        {
            CloseBtnClick();
        });

        //---------下面显示图片以及信息
        //消息框
        messageCG = new UText(UCanvas.UIRoot);
        messageCG.SetLocation(data.megX, data.megY);
        messageCG.SetDisplay(false);
        //显示图片
        showCG = new URawImage(UCanvas.UIRoot);
        showCG.SetRImgLocation(0, 0);
        // Created hidden; CGClick fills and shows it, and update or the back key hides it.
        showCG.SetDisplay(false);

        FadeScene(0, 255, false);
    }

    //---------------------------------------------------
    //	名　称：setBtn
    //	，役：CGボタンを作る
    //	引　数：１．index ボタンの管理番号
    //			２．parent 親情報
    //	戻り値：作成したボタン
    //	メモ　：
    //	
    //---------------------------------------------------
    public UButtonPic setBtn(int index, GameObject parent)
    {
        // ボタン作成
        UButtonPic btn = new UButtonPic(parent);
        int x = index % data.column * data.spanCol;
        int y = index / data.column * data.spanRow;
        btn.SetLocation(x, y);
		btn.SetBG(bmps);
        btn.btn.onClick.AddListener(delegate ()
        {
            CGClick(index);
        });

        Texture2D texture = null;
        // Unlocked entries load the _S thumbnail of their CG from the System folder, and locked
        // ones fall back to data.noPic. With neither, the button keeps only its background.
        if (index >= 0 && OVal.system.other.cg_index.IndexOf(index) != -1)
        {
            texture = OBitmap.LoadBitmap("Game/Graphics/System/" + this.MakerBrowseImagePath(data.cgList[index].cgPath.strName + string.Empty));
        }
        else if (data.noPic.strName.Length > 0)
        {
            texture = OBitmap.LoadBitmap("Game/Graphics/System/" + data.noPic.strName);
        }

        if (texture != null)
        {
            btn.SetPic(texture, data.cgX, data.cgY, 1f);
        }
        return btn;
    }

    public string MakerBrowseImagePath(string path)
    {
        // Inserts "_S" before the last extension, so "cg/ev01.png" becomes "cg/ev01_S.png"; an
        // empty path returns empty.
        if (path.Length <= 0)
            return string.Empty;

        string ext = path.Substring(path.LastIndexOf("."));
        string stem = path.Substring(0, path.LastIndexOf("."));
        return stem + "_S" + ext;
    }

    //---------------------------------------------------
    //	名　称：update
    //	，役：メインルーチン
    //	引　数：なし
    //	戻り値：なし
    //	メモ　：
    //	
    //---------------------------------------------------
    public override void update()
    {
        // Once the fade-out finishes, the scene is disposed and nothing else runs this frame.
        if (isExit)
        {
            if (!UCanvas.isFade)
            {
                dispose();
                return;
            }
        }

        updateKey();
        if (IsShow)
        {
            // Touch clicks count down wait first, so with wait at 1 after opening, the first click
            // is absorbed and the second hides the image.
            if (OInput.OnTouchClick())
            {
                if (wait > 0)
                {
                    wait--;
                }
                else
                {
                    showCG.SetDisplay(false);
                    IsShow = false;
                }
            }
        }
    }

    //--------------------------
    //  キーの更新
    //--------------------------
    public void updateKey()
    {
        // Back closes the open image first; only when no image is shown does it close the whole
        // scene.
        if (OInput.BackButton)
        {
            OInput.TouchLDX = 0;

            if (IsShow)
            {
                showCG.SetDisplay(false);
                IsShow = false;
            }
            else
            {
                CloseBtnClick();
            }
        }
    }

    // CGボタンが押された時の処理
    public void CGClick( int index )
    {
        OInput.SendValidClickToIOS();

        currentIndex = index;
        // Out-of-range entries, locked entries and entries without a path are ignored.
        if (index < 0 || index >= data.cgList.Length) {	// 不正な値
			return;
		}
        if (OVal.system.other.cg_index.IndexOf(index) == -1) {	// 未解禁
			return;
		}
		if (data.cgList [index].cgPath.strName == string.Empty) {
			return;
		}

        // 画像表示
        Texture2D texture = OBitmap.LoadBitmap("Game/Graphics/Background/" + data.cgList[index].cgPath.strName);
        showCG.SetRImgPic(texture);
        showCG.SetDisplay(true);
        IsShow	= true;
        wait++;
    }
    // 閉じるボタンが押された時の処理
    public void CloseBtnClick()
    {
        OInput.SendValidClickToIOS();
        
        if (this.IsTittle)		// 「グラフィック確認」から
        {
            // Dispose runs before STitle is created, because the new scene's constructor runs Init
            // and the UIInit in dispose would clear what it built.
            dispose();
            OVal.scene = new STitle(false);
        }
        else
        {
            FadeScene(255, 0, true);
        }
    }

    // フェード
    public void FadeScene(int start, int end, bool isExit)
    {
        // 設定画面
        fadeList = new List<GameObject>();
        fadeList.Add(UCanvas.senceBG.gameObject);
        // The viewer and message text are not in the fade list, so only the background, the grid
        // and the close button fade.
        foreach (UButtonPic btn in btns)
        {
            fadeList.Add(btn.btn.gameObject);
        }
        fadeList.Add(btnClose.btn.gameObject);
        UCanvas.FadeInit(fadeList, start, end, 5);

        this.isExit = isExit;
    }

    //---------------------------------------------------
    //	名　称：dispose
    //	，役：破棄処理
    //	引　数：なし
    //	戻り値：なし
    //	メモ　：なし
    //---------------------------------------------------
    public override void dispose()
    {
        int i;

        //--- ボタン消去処理
        btnClose.DestroyBtn();
        for (i = 0; i < btns.Length; i++)
        {
            btns[i].DestroyBtn();
        }
        
        // Besides the buttons, the viewer image and message text created in Init are destroyed
        // here.
        messageCG.DestroyText();
        showCG.DestroyRImg();

        //--- 破棄処理
        UCanvas.UIInit();


        // A gallery opened from the title leaves the scene choice to CloseBtnClick; otherwise it
        // returns to SCUI when OVal.CUIFromIndex is set, else to SGame.
        if( !OVal.isEnd && !IsTittle )
        {
            if( OVal.CUIFromIndex != -1 )
                OVal.scene = new SCUI(OVal.CUIFromIndex);
            else
                OVal.scene = new SGame();
        }
    }
}

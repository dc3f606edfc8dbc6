/*
 * Music-room scene. Init lays out one button per entry of the BGM list in a scrollable grid and
 * labels unlocked tracks, whose indexes are in OVal.system.other.bgm_index, with their names.
 * Locked tracks get a placeholder, and the view then fades in. Clicking an unlocked button plays
 * its track. Closing either disposes at once and returns to the title, or fades out and lets
 * update call dispose when the fade ends, after which dispose picks the next scene. The SBase
 * constructor runs build before Init, so IsTittle is set before Init reads it.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;

public class SBGM : SBase
{
    private bool IsTittle;
    private DBGM data;

    private DButton[] button;         // system.dat -> button[]
    private UButtonFont[] btns;       // 各个按钮
    private UButton btnClose;
    private Texture2D[] bmps;
    private Texture2D[] bmpsClose;

    //---- 效果
    private List<GameObject> fadeList;
    private bool isExit;


    public SBGM(bool isTittle)
        : base(isTittle)
    {
    }

    public override void build(object o)
    {
        this.IsTittle = (bool)o;
    }

    public override void Init()
    {
        data = OVal.data.system.BGM;

        if (this.IsTittle)
        {
            UCanvas.SetTempBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + OVal.data.system.Title.titleImage.strName));
        }
        if (data.backImage.strName.Length > 0)
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.backImage.strName));
        }
        UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);

        button = OVal.data.system.Buttons;
        bmps = new Texture2D[]{
            OBitmap.LoadBitmap("Game/Graphics/Button/" + button[data.selectButton.iIndex].dfnBtnNormal.strName),
            OBitmap.LoadBitmap("Game/Graphics/Button/" + button[data.selectButton.iIndex].dfnBtnHover.strName),
        };

        btns = new UButtonFont[data.bgmList.Length];
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i] = SetBtnFont(i, UCanvas.viewContent);
        }

        // Rows round up: 7 tracks in 3 columns give (7+2)/3 = 3 rows, and with spanRow 40 a
        // content height of 140, including the extra 20.
        int rowCount = (btns.Length + data.column - 1) / data.column;
        int viewH = rowCount * data.spanRow + 20;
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

        // Fade in last, since FadeScene collects btns and btnClose, which must already exist.
        FadeScene(0, 255, false);
    }

    //---------------------------------------------------
    //	名　称：SetBtnFont
    //	，役：フォントを表示するボタンを作る
    //	引　数：１．index ボタンの管理番号
    //			２．parent 親情報（UI構成のキャンパス領域を指定する)
    //	戻り値：作成したボタン
    //	メモ　：
    //	
    //---------------------------------------------------
    public UButtonFont SetBtnFont(int index, GameObject parent)
    {
        // ボタン作成
        UButtonFont btn = new UButtonFont(parent);
        // Row-major grid: with 3 columns, index 4 goes to column 1, row 1, that is (spanCol,
        // spanRow).
        int x = index % data.column * data.spanCol;
        int y = index / data.column * data.spanRow;
        btn.SetLocation(x, y);
        btn.SetBG(bmps);
        btn.btn.onClick.AddListener(delegate ()
        {
            BGMClick(btn, index);
        });
		// Locked tracks show data.noName as text when no placeholder image is configured;
		// otherwise that image replaces the button background.
		if (OVal.system.other.bgm_index.IndexOf(index) >= 0) {
			btn.SetText (data.bgmList [index].name, data.nx, data.ny,OVal.data.system.FontUiColor);
		} else {
			if(string.IsNullOrEmpty(data.noPic.strName)){
				btn.SetText (data.noName, data.nx, data.ny,OVal.data.system.FontUiColor);
			}else{
				btn.SetBG (new Texture2D[]{ OBitmap.LoadBitmap ("Game/Graphics/System/" + data.noPic.strName) });
			}
		}
        return btn;
    }

    //---------------------------------------------------
    //	名　称：update
    //	，役：メインルーチン
    //	引　数：なし
    //	戻り値：なし
    //	メモ　：フレーム毎の更新処理
    //			フェード処理が終了したらdisposeする
    //---------------------------------------------------
    public override void update()
    {
        // Set by a fade-out from CloseBtnClick; disposal waits until UCanvas reports the fade
        // finished.
        if (isExit)
        {
            if (!UCanvas.isFade)
            {
                dispose();
            }
        }
    }

    // bgmボタンが押された時の処理
    public void BGMClick(UButtonFont btn, int index)
    {
        OInput.SendValidClickToIOS();

        // Locked tracks are ignored, so placeholder buttons stay clickable without effect.
        if (OVal.system.other.bgm_index.IndexOf(index) < 0) {
			return;	// 未解禁
		}
		OAudio.StartBGM(data.bgmList[index].bgmPath.strName,80);
    }
    // 閉じるボタンが押された時の処理
    public void CloseBtnClick()
    {
        OInput.SendValidClickToIOS();

        if (this.IsTittle)		// 「グラフィック確認」から
        {
            // Dispose runs before STitle is created, because the new scene's constructor runs Init
            // at once and the UIInit in dispose would clear what it built.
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
        fadeList = new List<GameObject>();
        fadeList.Add(UCanvas.senceBG.gameObject);
        foreach (UButtonFont btn in btns)
        {
            fadeList.Add(btn.btn.gameObject);
        }
        fadeList.Add(btnClose.btn.gameObject);
        // The background, every track button and the close button fade together from start to end,
        // with 5 passed on to FadeInit.
        UCanvas.FadeInit(fadeList, start, end, 5);

        this.isExit = isExit;
    }
    public override void dispose()
    {
        int i;

        // ボタン消去処理
        btnClose.DestroyBtn();
        for (i = 0; i < btns.Length; i++)
        {
            btns[i].DestroyBtn();
        }

        // 画面設定のクリア
        UCanvas.UIInit();

        // Only a non-title exit picks the next scene: SCUI when OVal.CUIFromIndex is set,
        // otherwise SGame. The title path sets STitle itself.
        if( !OVal.isEnd && !IsTittle )
        {
            if( OVal.CUIFromIndex != -1 )
                OVal.scene = new SCUI(OVal.CUIFromIndex);
            else
                OVal.scene = new SGame();
        }
    }
}

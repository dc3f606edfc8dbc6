  /*
   * Shows the in-game menu: a background and up to six buttons from the game menu data, in the
   * fixed order Save, Load, Replay, Auto, System, Back. Save, Load, Replay, Auto and System
   * dispose the menu at once and switch scene. Back and the device back button fade out over 5
   * frames; update then calls dispose, which returns to SGame.
   */
  using System;
  using System.Collections.Generic;

  using UnityEngine;


  public class SMenu : SBase
  {
    private bool isExit = false;
    private DGameMenu data;
    private Texture2D[] bmps;
    private UButton[] btns;
    private List<GameObject> fadeList;
    private bool isBackToGame;
    private static Dictionary<string, int> cj;

    public SMenu()
    {
    }

    public override void Init()
    {
      data = OVal.data.system.GameMenu;
      UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.backImage.strName));
        string[] buttonType = new string[] { "Save", "Load", "Replay", "Auto", "System", "Back" };
        this.btns = new UButton[buttonType.Length];
        for (int i = 0; i < this.btns.Length; i++)
        {
            // data.buttons must hold at least six entries. A button with no normal or hover image
            // is skipped and its slot left null; FadeScene and dispose skip null slots.
            DButton db = OVal.data.system.Buttons[data.buttons[i].iIndex];
            if (db.dfnBtnNormal.IsNull() || db.dfnBtnHover.IsNull())
            {
                continue;
            }
            this.bmps = new Texture2D[2] { OBitmap.LoadBitmap("Game/Graphics/Button/" + db.dfnBtnNormal.strName), OBitmap.LoadBitmap("Game/Graphics/Button/" + db.dfnBtnHover.strName) };
            this.btns[i] = new UButton(UCanvas.UIRoot);
            this.btns[i].SetBtnLocation(data.buttons[i].x, data.buttons[i].y);
            this.btns[i].SetBtnBG(bmps);
            // Copying to a local gives each listener its own type string.
            var type = buttonType[i];
            this.btns[i].btn.onClick.AddListener(delegate () { this.buttonClick(type); });
        }
      FadeScene(0, 255, false);
      isBackToGame = false;
    }

    private void updateKey()
    {
      if (OInput.BackButton)
      {
        OInput.TouchLDX = 0;
        FadeScene(255, 0, true);
        isBackToGame = true;
      }
    }

    private void buttonClick(String type)
    {
        OInput.SendValidClickToIOS();
        switch (type)
      {
        case "Save":
          dispose();
          OVal.scene = new SFile(false, true);
          break;
        case "Load":
          dispose();
          OVal.scene = new SFile(false, false);
          break;
        case "Replay":
                dispose();    
                OVal.scene = new SReplay();
          break;
        case "Auto":
          dispose();
          // Toggles automatic play and goes straight back to the game.
          OVal.system.autoRun = !OVal.system.autoRun;
          OVal.scene = new SGame();
          break;
        case "System":
          dispose();
          OVal.scene = new SSystem(false);
          break;
        case "Back":
            FadeScene(255, 0, true);
            isBackToGame = true;
          break;
      }
    }

    public override void update()
    {
      // isExit is set by FadeScene, so dispose waits until the fade has finished.
      if ((this.isExit) && (!UCanvas.isFade))
      {
        dispose();
      }
      else
      {
        updateKey();
      }
    }

    public void FadeScene(int start, int end, bool isExit)
    {
      fadeList = new List<GameObject>();
      fadeList.Add(UCanvas.senceBG.gameObject);
      foreach (UButton btn in btns)
      {
        if (btn != null)
        {
          fadeList.Add(btn.btn.gameObject);
        }
      }

      UCanvas.FadeInit(fadeList, start, end, 5);
      this.isExit = isExit;
    }

    public override void dispose()
    {
      for (int i = 0; i < this.btns.Length; i++)
      {
        if (btns[i] == null)
        {
          continue;
        }
        btns[i].DestroyBtn();
      }
      UCanvas.UIInit();
      // Only Back and the back key set this; the other buttons set the next scene themselves after
      // dispose.
      if (isBackToGame)
      {
        OVal.scene = new SGame();
      }
    }
  }

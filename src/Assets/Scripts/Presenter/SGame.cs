  /*
   * Runs the main play scene. Init restores the menu, choice buttons, message box and float
   * buttons. Every frame, update steps the float buttons, the story interpreter and the canvas, in
   * that order.
   */
  using System;

  using UnityEngine;


  public class SGame : SBase
  {
    private const int m_texMaxNum = 20;

    public SGame()
      : base(null)
    {
    }

    public override void Init()
    {
      OVal.isMall = false;
      OVal.scene = this;
      OVal.CUIFromIndex = -1;
      OVal.bIsNeedPicPause = false;

      for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
      {
          if(OVal.canvas.TextChoice.listUBtn[i] != null)
          {
              OVal.canvas.TextChoice.listUBtn[i].SetDisplay(true);
          }
      }

      // A pending message box is faded in once, and the flag is cleared so it is not faded again.
      if(OVal.canvas.message.isShowMessageBox)
      {
          OVal.canvas.message.MsgboxFadeIn();
      }
      OVal.canvas.message.isShowMessageBox = false;

      OVal.canvas.menu.SetDisplay(true);
      if (!OVal.isNormalGame)
      {
          // 分享按钮与语言按钮（语言按钮只在简繁体时显示）
          OVal.canvas.orgMenu.SetDisplay(true);
          LocalLang.SetLangButton();
      }

      // Float buttons need data version 104 or later, and their visibility comes from
      // SFloatButton.isVisible.
      if(OVal.DataVersion >= 104)
      {
          OVal.canvas.sFloatButton.SetDisplay(OVal.canvas.sFloatButton.isVisible);
      }
    }

    public override void update()
    {
      if (OVal.DataVersion >= 104)
      {
          OVal.canvas.sFloatButton.update();
      }
      if (OVal.logic != null)
      {
        OVal.logic.Update();

        if (OVal.canvas != null)
        {
          OVal.canvas.Update();
        }
      }

      // Once 20 or more textures are counted as unused, they are all released in one pass.
      if (OVal.unusedTexNum >= m_texMaxNum)
      {
        OVal.ReleaseUnusedResource();
      }
    }

    public override void dispose()
    {
    }

    public void updateKey()
    {
    }

    public static void PostURL(int op)
    {
      try
      {

      }
      catch (Exception)
      {
      }
    }
  
  }

  /*
   * Shows a start-up guide image, chosen by language and screen width. The image fades in over 40
   * frames, waits for a tap and fades out. The screen then leaves for the title, or for the game
   * at the start story when the title is skipped. m_iWait counts frames down and blocks input
   * while a fade runs; m_iIndex counts pages against m_iIndexMax.
   */
  using System;
  using System.Collections.Generic;

  using UnityEngine;


  public class SGM : SBase
  {
    /// <summary>
    /// Starts at 1 with a maximum of 2, so the first tap raises it to 2 and the fade-out that
    /// follows ends the screen.
    /// </summary>
    private int m_iIndex = 1;
    private static int m_iIndexMax = 2;//显示列表需要叠加的图片数量
    private int m_iWait;
    private bool bFadeIn = true;
    private List<GameObject> fadeList;

    public SGM()
    {
    }

    public override void Init()
    {
        OVal.print(">>> SGM : 指导界面初始化");
        if(LocalLang.curLang == LangType.EN)
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart3_en.jpg"));
        }
        else
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart" + Convert.ToString(3) + ".jpg"));
        }

        // Any width over 960 scales the background by 4/3 on both axes; widths of exactly 800 or
        // 540 replace it with other images.
        if (OVal.GameWidth > 960f)
        {
            UCanvas.senceBG.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1.3333334f, 1.3333334f, 1f);    
        }else if(OVal.GameWidth == 800)
        {
            OVal.print("800*600分辨率测试");
            UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart8.jpg"));
        }
        else if(OVal.GameWidth == 540)
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart4.png"));
        }

        m_iWait = 40;
        FadeScene(0, 255, m_iWait);
        bFadeIn = true;
    }

    public override void update()
    {
      if (m_iWait > 0)
      {
        m_iWait--;
      }
      else
      {
        m_iWait = 0;
        if (bFadeIn)
        {
          // A tap only counts once the wait has reached 0 and while a background texture is
          // loaded.
          if (OInput.OnTouchClick())
          {
            if (UCanvas.senceBG.texture != null)
            {
              bFadeIn = false;
              m_iWait = 40;
              FadeScene(255, 0, m_iWait);
              if (m_iIndex < m_iIndexMax)
              {
                m_iIndex++;
              }
            }
          }
        }
        else
        {
          // Reached 40 frames after the fade-out started; dispose resets the UI before the next
          // scene is set.
          if (m_iIndex >= m_iIndexMax)
          {
            dispose();
            if (OVal.data.system.SkipTitle)
            {
              OVal.logic.JumpStory(OVal.data.system.StartStoryId);
              OVal.scene = new SGame();
            }
            else
            {
              OVal.scene = new STitle(true);
            }
          }
          else
          {
            bFadeIn = true;
            if (OVal.GameWidth == 540)
            {
                UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart4.png"));
            }
            else if (LocalLang.curLang == LangType.EN)
            {
              UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart3_en.jpg"));
            }
            else
            {
              UCanvas.SetBackground(OBitmap.LoadBitmap("GameStart" + Convert.ToString(3) + ".jpg"));
            }
            m_iWait = 40;
            FadeScene(0, 255, m_iWait);
          }
        }
      }
    }

    /// <summary>
    /// Only the background takes part in the fade, over the given number of frames.
    /// </summary>
    public void FadeScene(int start, int end, int frames)
    {
      fadeList = new List<GameObject>();
      fadeList.Add(UCanvas.senceBG.gameObject);
      UCanvas.FadeInit(fadeList, start, end, frames);
    }

    public override void dispose()
    {
      UCanvas.UIInit();
    }
  
  }

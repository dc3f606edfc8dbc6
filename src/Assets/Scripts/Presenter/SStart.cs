  /*
   * Boots the game. Init creates the shared canvas and interpreter when they are missing, calls
   * OVal.writeGamedTime and loads extra data. The first update picks the next scene: the guide
   * screen SGM while checkGamedTime() is at most 1, otherwise the start story when the title is
   * skipped, otherwise the title.
   */
  using UnityEngine;


  public class SStart : SBase
  {

    public SStart()
    {
    }

    public override void Init()
    {
      if (OVal.canvas == null)
      {
        OVal.print(">>> SStart : 初始化1. 创建CMain");
        OVal.canvas = new CMain();
      }

      if (OVal.logic == null)
      {
        OVal.print(">>> SStart : 初始化2. 创建IMain");
        OVal.logic = new IMain();
      }

      if (OVal.isFirst)
      {
        CreateMarginSprite();
      }

      OVal.writeGamedTime();
      OVal.system.other.LoadData();
    }

    public void CreateMarginSprite()
    {
        // Adding 0.5 before the int cast rounds to the nearest whole number. For 1920×1080,
        // 1920*9/1080 = 16 and 1080*16/1920 = 9, so that screen returns at the first test.
        var a = (int)(OVal.ScreenWidth * 9f / OVal.ScreenHeight + .5f);
        if(a == 16)
        {
            return;//9:16屏幕无边框
        }

        a = (int)(OVal.ScreenHeight * 16f / OVal.ScreenWidth + .5f);
        if(a == 9)
        {
            return;//9:16屏幕无边框
        }

        var left = OVal.ScreenWidth;
        var bottom = OVal.marginTB * OVal.ratioRoom;
        left *= 2;
        bottom *= 2;
    }

    public override void update()
    {
      if (OVal.checkGamedTime() <= 1)
      {
        OVal.scene = new SGM();
      }
      else if (OVal.data.system.SkipTitle)
      {
        OVal.logic.JumpStory(OVal.data.system.StartStoryId);
        OVal.scene = new SGame();
      }
      else
      {
        OVal.print(">>> SStart : 在update函数中尝试创建STitle标题界面");
        OVal.scene = new STitle(true);
      }
    }

    public override void dispose()
    {
    }
  
  }

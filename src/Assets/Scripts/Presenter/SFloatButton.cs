  /*
   * Builds and runs groups of floating buttons described by OVal.data.flaotButtonDatas. Init
   * creates one ControlFather per group, which is an empty node under UCanvas.UIRoot placed at the
   * group's x,y. It fills each group with image, text or variable buttons. Each button's tag
   * dictionary keeps the element data under "tag" and the last shown value under "text". Each
   * frame, update steps the interpreter started by the latest accepted click, then updateControl
   * refreshes only the buttons whose source value changed. Init must run before SetDisplay, update
   * or dispose, since it allocates the arrays and lists they walk.
   */
  using UnityEngine;
  using UnityEngine.UI;
  using System.Collections.Generic;
  using System;
  public class SFloatButton : SBase
  {
    /// <summary>
    /// Init resets this to false and SetDisplay never changes it; SGame passes it to SetDisplay
    /// when the game scene starts.
    /// </summary>
    public bool isVisible;
    /// <summary>
    /// Interpreter for the event list of the group whose button was last accepted; it is null until
    /// the first accepted click and is replaced on each later one.
    /// </summary>
    private IMain buttonInter;
    public ControlFather[] controlFathers;
    /// <summary>
    /// Holds only image buttons (element type 0) from all groups, in creation order; cmdButton
    /// searches it backwards and dispose destroys each entry.
    /// </summary>
    private List<UButtonFont> imageBtns;
	/// <summary>
	/// One group: its empty parent node and the buttons created inside it, so showing or hiding the
	/// node shows or hides the whole group.
	/// </summary>
	public class ControlFather
	{
        public List<UButtonFont> btns;
		public int x, y;
		public IMain buttonInter;
        public UEmpty father;
        public ControlFather(DFloatButtonData c, int index)
		{
            this.x = c.x;
            this.y = c.y;
            this.father = new UEmpty(UCanvas.UIRoot);
            this.father.SetName("FloatController" + index.ToString());
            this.father.SetLocation(x, y);
            btns = new List<UButtonFont>();
        }
        public void SetDisplay(bool b)
        {
            this.father.SetDisplay(b);
        }

        /// <summary>
        /// Clears the list and destroys the parent node; btns is null afterwards, so the group must
        /// not be refreshed again.
        /// </summary>
        public void Dispose()
        {
            this.btns.Clear();
            this.btns = null;
            this.father.DestroyEmpty();
        }
    }

    public override void build(object o)
    {
        base.build(o);
    }

    public override void Init()
    {
        imageBtns = new List<UButtonFont>();
        isVisible = false;
        // Array slot i matches data index i. Each button's click handler captures that same index
        // to pick its event list.
        controlFathers = new ControlFather[OVal.data.flaotButtonDatas.Length];
        for (int i = 0; i < OVal.data.flaotButtonDatas.Length; i++)
        {
            loadControlsFather(OVal.data.flaotButtonDatas[i],i);
        }
    }

    private void loadControlsFather(DFloatButtonData c, int index)
    {
        controlFathers[index] = new ControlFather(c, index);
        for (int i = 0; i < c.elementList.Count; i++)
        {
            loadControls(controlFathers[index], c.elementList[i],index);
        }
        // Every group starts hidden; only SetDisplay(true) shows it.
        controlFathers[index].SetDisplay(false);
    }

    /// <summary>
    /// Element types 0, 1 and 2 make image, text and variable buttons; any other type creates
    /// nothing.
    /// </summary>
    private void loadControls(ControlFather cFather, DFloatButtonElementData c, int index)
    {
        switch(c.type)
        {
            case 0://图片
                UButtonFont btn0 = new UButtonFont(cFather.father.empty);
                // The image name comes either from a game string slot or from the fixed name on
                // the element.
                string imageName = c.isUserString ? OVal.system.strGame.GetString(c.indexOfStr) : c.image;
                string imagePath = "Game/Graphics/Other/" + imageName;
                // With an empty name no texture is loaded and the stored path is the bare folder
                // prefix; updateControl rebuilds that prefix identically, so no load happens later
                // either.
                if (!string.IsNullOrEmpty(imageName))
                {
                    // Collapses doubled separators: a name starting with '/' gives 'Other//x.png',
                    // which becomes 'Other/x.png'. The second call turns a pair of backslashes
                    // into one slash.
                    imagePath = imagePath.Replace("//", "/");
                    imagePath = imagePath.Replace("\\\\", "/");
                    btn0.SetBG(new Texture2D[] { OBitmap.LoadBitmap(imagePath) });
                }
                btn0.SetDisplay(true);
                int[] tcp0 = this.GetContrlPoint(c);
                btn0.SetLocation(tcp0[0], tcp0[1]);
                btn0.tag = new Dictionary<string,object>();
                btn0.tag.Add("tag", c);
                // updateControl compares against this stored path to decide whether to reload the
                // texture.
                btn0.tag.Add("text", imagePath);
                btn0.btn.onClick.AddListener(delegate () { cmdButton(btn0,index); });
                cFather.btns.Add(btn0);
                // Only image buttons go into imageBtns, so text and variable buttons never take
                // part in the click fallback in cmdButton.
                imageBtns.Add(btn0);
                break;
            case 1://文字
                UButtonFont btn1 = new UButtonFont(cFather.father.empty);
                string shownText = CMessage.TextAnalysis(OVal.system.strGame.GetString(c.stringIndex));
                btn1.SetText(shownText, c.fontColor);
                btn1.SetSzieFitText();
                btn1.SetDisplay(true);
                int[] tcp1 = this.GetContrlPoint(c);
                btn1.SetLocation(tcp1[0], tcp1[1]);
                btn1.tag = new Dictionary<string, object>();
                btn1.tag.Add("tag", c);
                // The raw string is stored rather than the analysed one, because updateControl
                // compares against the raw game string.
                btn1.tag.Add("text", OVal.system.strGame.GetString(c.stringIndex));
                btn1.btn.onClick.AddListener(delegate () { cmdButton(btn1,index); });
                cFather.btns.Add(btn1);
                break;
            case 2://变量
                UButtonFont btn2 = new UButtonFont(cFather.father.empty);
                btn2.SetText(OVal.system.vars.GetVar(c.varIndex).ToString(), c.fontColor);
                btn2.SetSzieFitText();
                btn2.SetDisplay(true);
                int[] tcp2 = this.GetContrlPoint(c);
                btn2.SetLocation(tcp2[0], tcp2[1]);
                btn2.tag = new Dictionary<string, object>();
                btn2.tag.Add("tag", c);
                // Stored as an int, and updateControl casts it back with (int), so this entry must
                // stay an integer.
                btn2.tag.Add("text", OVal.system.vars.GetVar(c.varIndex));
                btn2.btn.onClick.AddListener(delegate () { cmdButton(btn2,index); });
                cFather.btns.Add(btn2);
                break;
        }
    }

    /// <summary>
    /// Runs every frame from update. The cached "text" value keeps unchanged buttons from reloading
    /// textures or resizing text.
    /// </summary>
    public void updateControl()
    {

        for (int index = 0; index < controlFathers.Length; index++)
        {
            foreach(UButtonFont btn in controlFathers[index].btns)
            {
                var c = (DFloatButtonElementData)btn.tag["tag"];
                if(c.type == 0)
                {
                    string imagePath = "Game/Graphics/Other/" + (c.isUserString ? OVal.system.strGame.GetString(c.indexOfStr) : c.image);
                    imagePath = imagePath.Replace("//", "/");
                    imagePath = imagePath.Replace("\\\\", "/");
                    string text = (string)btn.tag["text"];
                    // If a game string switches from 'a.png' to 'b.png', the path changes, so the
                    // texture is loaded once and the tag updated; afterwards the paths match and
                    // nothing reloads.
                    if (imagePath != text)
                    {
                        btn.SetBG(new Texture2D[] { OBitmap.LoadBitmap(imagePath) });
                        btn.tag["text"] = imagePath;
                    }
                }
                else if(c.type == 1)
                {
                    string rawText = OVal.system.strGame.GetString(c.stringIndex);
                    string text = (string)btn.tag["text"];
                    if (rawText != text)
                    {
                        string shownText = CMessage.TextAnalysis(rawText);
                        btn.SetText(shownText, c.fontColor);
                        btn.SetSzieFitText();
                        btn.tag["text"] = rawText;
                    }
                }
                else if (c.type == 2)
                {
                    int value = OVal.system.vars.GetVar(c.varIndex);
                    int shownValue = (int)btn.tag["text"];
                    if (value != shownValue)
                    {
                        btn.SetText(value.ToString(), c.fontColor);
                        btn.SetSzieFitText();
                        btn.tag["text"] = value;
                    }
                }
                // Position is reapplied on every pass whatever the type, so changed element
                // coordinates take effect on the next frame.
                int[] tcp = this.GetContrlPoint(c);
                btn.SetLocation(tcp[0], tcp[1]);
            }
        }
    }

    /// <summary>
    /// Shows or hides all groups together without touching isVisible.
    /// </summary>
    public void SetDisplay(bool b)
    {
        for(int i = 0;i< controlFathers.Length; i++)
        {
            controlFathers[i].SetDisplay(b);
        }
    }

    /// <summary>
    /// Returns a fresh two-element array [x, y] taken straight from the element.
    /// </summary>
    public int[] GetContrlPoint(DFloatButtonElementData c)
    {
        int[] tcp = new int[2];
        tcp[0] = c.x;
        tcp[1] = c.y;
        return tcp;
    }

    /// <summary>
    /// Groups are disposed first, which destroys their parent nodes. Image buttons then get
    /// DestroyBtn one by one and imageBtns becomes null, so Init must run again before any further
    /// use.
    /// </summary>
    public override void dispose()
    {
        for (int i = 0; i < controlFathers.Length; i++)
        {
            controlFathers[i].Dispose();
        }
        foreach (UButtonFont btn in imageBtns)
        {
            btn.DestroyBtn();
        }
        this.imageBtns.Clear();
        this.imageBtns = null;
    }

    /// <summary>
    /// While the click interpreter is still running, code 214 at its current position ends it and
    /// returns before updateControl, so controls are not refreshed on that frame. Otherwise the
    /// interpreter advances one step and the controls refresh.
    /// </summary>
    public override void update()
    {
        if(buttonInter != null && !buttonInter.IsFinish())
        {
            if (buttonInter.Story[buttonInter.Pos].Code == 214)
            {
                buttonInter.IsEnd = true;
                return;
            }
            else
            {
                buttonInter.Update();
            }
        }
        updateControl();
    }

    /// <summary>
    /// groupIndex is the group of the button whose listener fired. An effective click starts a new
    /// interpreter on that group's event list and runs its first Update at once rather than on the
    /// next frame.
    /// </summary>
    public void cmdButton(UButtonFont fBtn,int groupIndex)
    {
        if(fBtn.IsClickEffective())
        {
            OInput.SendValidClickToIOS();
            buttonInter = new IMain();
            buttonInter.JumpStory(OVal.data.flaotButtonDatas[groupIndex].eventList);
            buttonInter.Update();
        }
        else
        {
            // When the click is not effective, earlier image buttons are checked from the nearest
            // down to index 0. The first one that is in range and effective starts its own group's
            // events; for imageBtns [A, B, C], a rejected click on C tries B, then A. Text and
            // variable buttons give -1 here, so the loop does not run.
            var clickedIndex = imageBtns.FindIndex(j => { return j == fBtn; });
            for (int p = clickedIndex - 1; p >= 0; p--)
            {
                if (imageBtns[p].isInRange() && imageBtns[p].IsClickEffective())
                {
                    OInput.SendValidClickToIOS();
                    buttonInter = new IMain();
                    // imageBtns 只有图片按钮，事件取按钮所在的组
                    int group = Array.FindIndex(controlFathers, f => f.btns.Contains(imageBtns[p]));
                    buttonInter.JumpStory(OVal.data.flaotButtonDatas[group].eventList);
                    buttonInter.Update();
                    break;
                }
            }
            // Called after any rejected click, whether or not an earlier button took it.
            OVal.canvas.SfbtUneffectClick();
        }
    }
  }

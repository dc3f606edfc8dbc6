    /*
     * Shows the story backlog. Init loads the background and close button, sets the scroll
     * viewport and writes each stored replay line into the view content through
     * UFont.SetReplayFont. It sizes the content from how far the write point moved down and
     * scrolls to the bottom when the text is taller than the viewport. The close button or device
     * back button fades everything out over 5 frames; update then calls dispose. dispose clears
     * the written text and returns to SCUI or SGame unless the game has ended. textAnalysis strips
     * message control codes from a string.
     */
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using UnityEngine;

    public class SReplay : SBase
    {
        private DReplay data;
        private List<String> lines;
        private UButton btnClose;
        private Texture2D[] bmpsClose;
        private bool isExit = false;
        private List<GameObject> fadeList;

        /// <summary>
        /// Both stay 1, so in makeText the line length equals the viewport width.
        /// </summary>
        private float fontWidth = 1f;
        private float fontHeight = 1f;
        /// <summary>
        /// The write position and index are passed by reference to UFont and reset in dispose, so a
        /// new visit starts at the origin.
        /// </summary>
        private Vector2 writePoint = Vector2.zero;
        private int index = 0;

        public SReplay()
        {
        }
        
        public override void Init()
        {
            OVal.print(">>> SReplay : 回顾剧情界面初始化");
            data = OVal.data.system.Replay;

            UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/UI/" + data.backImage.strName));

            DButton db = OVal.data.system.Buttons[data.closeButton.iIndex];
            bmpsClose = new Texture2D[2] { OBitmap.LoadBitmap("Game/Graphics/Button/" + db.dfnBtnNormal.strName), OBitmap.LoadBitmap("Game/Graphics/Button/" + db.dfnBtnHover.strName) };
            btnClose = new UButton(UCanvas.UIRoot);
            btnClose.SetBtnLocation(data.closeButton.x, data.closeButton.y);
            btnClose.SetBtnBG(bmpsClose);
            btnClose.btn.onClick.AddListener(delegate () { CloseBtnClick(); });

            UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);

            lines = OVal.system.replay.replay;
            for(int i = 0;i < lines.Count;i ++)
            {
                UFont.SetReplayFont(lines[i], OVal.data.system.FontUiColor, ref index, ref writePoint);
                // After each line, the write point moves down by one font height and back to the
                // left edge.
                writePoint.y -= UFont.fontHeight;
                writePoint.x = 0;
            }
            
            // Content grows downward from 0, so the negated y is its height. For example, y at
            // -900 with a 600 high viewport sets the view start to 300, showing the last lines
            // written.
            float contentHeight = -writePoint.y;
            UCanvas.SetViewContentHeight(contentHeight);
            if (contentHeight > data.viewport.height)
            {
                UCanvas.SetViewStart(contentHeight - data.viewport.height);
            }

            FadeScene(0, 255, false);
        }
        public UButton BtnClose 
        {
            get { return btnClose; }
            set { btnClose = value; }
        }

        /// <summary>
        /// Returns an empty list when there is no replay text. Otherwise, while scanning each line,
        /// it inserts the two characters backslash and n at every index divisible by writeLength.
        /// It then splits on that sequence and drops an empty piece when the piece before it was
        /// empty too.
        /// </summary>
        private List<String> makeText()
        {
            List<String> textStack = OVal.system.replay.replay;
            if (textStack.Count <= 0)
            {
                return new List<String>();
            }

            List<String> text = new List<String>();
            for (int i = 0; i < textStack.Count; i++)
            {
                StringBuilder sb = new StringBuilder(textStack[i]);
                int writeLength = (int)(data.viewport.width / fontWidth);
                for (int j = 0; j < sb.Length; j++)
                {
                    if (j % writeLength == 0)
                    {
                        sb.Insert(j, "\\n");
                    }
                }
                string temp = sb.ToString();
                sb = null;
                String[] spt =
                        Regex.Split(temp, "\\\\n", RegexOptions.IgnoreCase);
                for (int j = 0; j < spt.Length; j++)
                {
                    if ((spt[j].Length == 0) && (j > 0)
                            && (spt[j - 1].Length == 0))
                    {
                        continue;
                    }
                    text.Add(spt[j]);
                }
            }
            return text;
        }

        /// <summary>
        /// The literal \n sequence is turned into CMessage.CharToAScII(200) first. Codes such as
        /// \V[3], \C[255,0,0] or \S[2] are then removed in either letter case, as are \|, \. and
        /// \&gt;, so "a\V[3]b" becomes "ab". \= becomes the two characters backslash and n last, so
        /// that sequence is not converted again.
        /// </summary>
        public static void textAnalysis(ref string text)
        {
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\n", CMessage.CharToAScII(200));
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\[Vv]\[[0-9]+]", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\[Xx]\[[0-9]+]", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\[Tt]\[[0-9]+]", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\[Ww]\[(?<1>([0-9]+))]", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\[Cc]\[(?<1>([0-9]+,[0-9]+,[0-9]+))]", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\[Ss]\[(?<1>([0-9]+))]", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\\|", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\\.", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\\>", string.Empty);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\\\=", @"\n");
        }

        public override void update()
        {
            if ((this.isExit) && (!UCanvas.isFade))
            {
                dispose();
            }
            else
            {
                updateKey();
            }
        }

        private bool updateKey()
        {
            if (OInput.BackButton)
            {
                OInput.TouchLDX = 0;
                CloseBtnClick();
                return true;
            }
            return false;
        }

        public void CloseBtnClick()
        {
            FadeScene(255, 0, true);
        }

        /// <summary>
        /// Every child of the view content fades with the background and close button, so the
        /// written text fades too.
        /// </summary>
        public void FadeScene(int start, int end, bool isExit)
        {
            fadeList = new List<GameObject>();
            fadeList.Add(UCanvas.senceBG.gameObject);
            for (int i = 0; i < UCanvas.viewContent.transform.childCount; i++)
            {
                fadeList.Add(UCanvas.viewContent.transform.GetChild(i).gameObject);
            }
            fadeList.Add(btnClose.btn.gameObject);
            UCanvas.FadeInit(fadeList, start, end, 5);
            this.isExit = isExit;
        }

        /// <summary>
        /// Runs once the closing fade has finished. A CUIFromIndex other than -1 returns to that
        /// SCUI screen. Resources are released only when leaving for another scene.
        /// </summary>
        public override void dispose()
        {
            btnClose.DestroyBtn();
            UFont.ClearReplayFont(false);
            writePoint = Vector2.zero;
            index = 0;

            UCanvas.UIInit();
            if (!OVal.isEnd)
            {
                if (OVal.CUIFromIndex != -1)
                {
                    OVal.scene = new SCUI(OVal.CUIFromIndex);
                }
                else
                {
                    OVal.scene = new SGame();
                }
                OVal.ReleaseUnusedResource();
            }
        }
    }

/*
 * Turns stored DEvent records into runnable IEventBase objects. MakeEvent binds the event and its
 * IMain into one shared maker, then picks an IEventMaker nested class by the event's numeric code.
 * It returns null for a null event or an unknown code. Comment events (code 107) go through
 * GenerateCommentArgs, which runs a few command comments against the current scene and otherwise
 * parses an "@i~" encoded comment into a new DEvent that MakeEvent then builds.
 */
using System;
using UnityEngine;

public class IEventList
{
    /// <summary>
    /// One maker instance is kept for this list's lifetime and passed to every event it builds;
    /// SetEM rebinds it on each call.
    /// </summary>
    private IEventMaker im = new IEventMaker();
    public IEventList()
    {
    }
    public IEventBase MakeEvent(DEvent e, IMain m)
    {
        if (e == null)
        {
            return null;
        }
        // SetEM runs before the switch so the new event is constructed with the maker bound to
        // this event and main.
        this.im.SetEM(e, m);
        switch (e.Code)
        {
            case 100:
                return new IEventMaker.IText(this.im);
            case 101:
                return new IEventMaker.ITextDif(this.im);
            case 1010:
                return new IEventMaker.ITextDifEX(this.im);
            case 1011:
                return new IEventMaker.ITextDifEX2(this.im);
            case 102:
                return new IEventMaker.ITextEnd(this.im);
            case 103:
                return new IEventMaker.IAutoPlay(this.im);
            case 104:
                return new IEventMaker.IQuickPlay(this.im);
            case 107:
                // The comment expands into a fresh DEvent that is dispatched again, and a null
                // result hits the null check above and gives null. GenerateCommentArgs never
                // returns code 107, so the recursion is at most one level deep.
                return this.MakeEvent(this.GenerateCommentArgs(e, m), m);
            case 108:
                return new IEventMaker.ITextChoice(this.im);
            case 109:
                return new IEventMaker.IDieposeText(this.im);
            case 150:
                return new IEventMaker.IUpdateUI(this.im);
            case 151:
                return new IEventMaker.IBackGame(this.im);
            case 200:
                return new IEventMaker.IIF(this.im);
            case 201:
                return new IEventMaker.IIfEnd(this.im);
            case 202:
                return new IEventMaker.ILoop(this.im);
            case 203:
                return new IEventMaker.ILoopAboveStart(this.im);
            case 204:
                return new IEventMaker.IButtonDif(this.im);
            case 205:
                return new IEventMaker.IButtonDifEnd(this.im);
            case 206:
                return new IEventMaker.IJumStory(this.im);
            case 207:
                return new IEventMaker.IVar(this.im);
            case 208:
                return new IEventMaker.IBackTitle(this.im);
            case 209:
                return new IEventMaker.ILoopBreaK(this.im);
            case 210:
                return new IEventMaker.IWait(this.im);
            case 211:
                return new IEventMaker.IIfChoice(this.im);
            case 212:
                return new IEventMaker.IButtonDifChoose(this.im);
            case 213:
                return new IEventMaker.IVarsEx(this.im);
            case 214:
                return new IEventMaker.ICallMenu(this.im);
            case 215:
                return new IEventMaker.IString(this.im);
            case 218:
                return new IEventMaker.IAutoSaveLoad(this.im);
            case 219:
                return new IEventMaker.LifeLineMode(this.im);
            case 251:
                return new IEventMaker.ICallSubStory(this.im);
            case 3001:
                return new IEventMaker.IStringEX(this.im);
            case 301:
                return new IEventMaker.IWeather(this.im);
            case 302:
                return new IEventMaker.IShake(this.im);
            case 303:
                return new IEventMaker.IFlash(this.im);
            case 307:
                return new IEventMaker.IBGMAdd(this.im);
            case 308:
                return new IEventMaker.ICGAdd(this.im);
            case 400:
                return new IEventMaker.IShowPic(this.im);
            case 401:
                return new IEventMaker.IDisposePic(this.im);
            case 402:
                return new IEventMaker.IMovePic(this.im);
            case 404:
                return new IEventMaker.IRotatePic(this.im);
            case 501:
                return new IEventMaker.IStartBGM(this.im);
            case 502:
                return new IEventMaker.IStartSE(this.im);
            case 503:
                return new IEventMaker.IStartVoice(this.im);
            case 504:
                return new IEventMaker.IStartBGS(this.im);
            case 505:
                return new IEventMaker.IFadeBGM(this.im);
            case 506:
                return new IEventMaker.IStopSE(this.im);
            case 507:
                return new IEventMaker.IStopVoice(this.im);
            case 508:
                return new IEventMaker.IFadeBGS(this.im);
            case 112:
                return new IEventMaker.IFloatControl(this.im);
            case 216:
                return new IEventMaker.ISuperVar(this.im);
            case 217:
                return new IEventMaker.IIFAdvanced(this.im);
            case 406:
                return new IEventMaker.IShowDynamicPic(this.im);
            case 600:
                return new IEventMaker.IStartVideo(this.im);
            case 601:
                return new IEventMaker.IOperateVideo(this.im);
            // Codes not listed here produce no event.
            default:
                return null;
        }
    }
    /// <summary>
    /// Returns the event a comment encodes, or null when the comment is a built-in command, has no
    /// encoding or is malformed. The comment text is taken from the first argument, so e.Argv needs
    /// at least one entry.
    /// </summary>
    public DEvent GenerateCommentArgs(DEvent e, IMain m)
    {
        string comment = e.Argv[0];
        // Pay command: in a normal game on a UI scene the main is ended. Otherwise, on a UI scene,
        // the buttons jump to the story's end, the scene is disposed and cleared, and the recharge
        // panel is toggled. This text lacks the encoding prefix, so later steps still end in null.
        if (comment.Equals("call_pay"))
        {
            if (OVal.isNormalGame)
            {
                if (OVal.scene is SCUI)
                {
                    m.IsEnd = true;
                    return null;
                }
            }
            else if (OVal.scene is SCUI)
            {
                (OVal.scene as SCUI).ButtonInter.JumpToIndex(m.Story.Length);
                OVal.scene.dispose();
                OVal.scene = null;
                // Inactive children are included so a hidden panel can be found and shown. Index 0
                // is toggled for non-English languages and index 1 for English, so the English
                // case needs at least two instances.
                Recharge[] rechargeIns = GameObject.Find("Canvas").GetComponentsInChildren<Recharge>(true);
                if (rechargeIns != null)
                {
                   
                    if (LocalLang.curLang != LangType.EN)
                    {
                        rechargeIns[0].gameObject.SetActive(!rechargeIns[0].gameObject.activeInHierarchy);
                    }
                    else
                    {
                        rechargeIns[1].gameObject.SetActive(!rechargeIns[1].gameObject.activeInHierarchy);
                    }                    

                }
            }
        }
        // Award command: it runs only outside a normal game on a UI scene, and follows the pay
        // branch but toggles the award panel.
        if (comment.Equals("call_award") && !OVal.isNormalGame && OVal.scene is SCUI)
        {
            (OVal.scene as SCUI).ButtonInter.JumpToIndex(m.Story.Length);
            OVal.scene.dispose();
            OVal.scene = null;
            Award[] awardIns = GameObject.Find("Canvas").GetComponentsInChildren<Award>(true);
            if (awardIns != null)
            {
                
                if (LocalLang.curLang != LangType.EN)
                {
                    awardIns[0].gameObject.SetActive(!awardIns[0].gameObject.activeInHierarchy);
                }
                else
                {
                    awardIns[1].gameObject.SetActive(!awardIns[1].gameObject.activeInHierarchy);
                }               

            }
        }
        // This exact comment quits the application, and the method still goes on to return null
        // below.
        if (comment.Equals("//退出游戏"))
        {
            Application.Quit();
        }
        // Only comments that begin with "@i~" encode an event; a prefix found later in the text,
        // or none at all, gives null.
        if (comment.IndexOf("@i~") != 0)
        {
            return null;
        }
        try
        {
            // After the prefix the format is code|argc|arg1|...|argN. For example, "@i~210|1|30"
            // splits into ["210","1","30"], argc 1 equals 3 minus 2, and a DEvent with code 210
            // and argv ["30"] is built, which MakeEvent turns into an IWait.
            string[] args = comment.Substring(3).Split(new char[]
            {
                '|'
            });
            if (args.Length < 2)
            {
                return null;
            }
            int argc = Convert.ToInt32(args[1]);
            // The declared count must match the number of trailing fields, so "@i~210|2|30" is
            // rejected.
            if (argc != args.Length - 2)
            {
                return null;
            }
            int code = Convert.ToInt32(args[0]);
            // A nested comment code is refused, which stops MakeEvent from recursing again.
            if (code == 107)
            {
                return null;
            }
            string[] argv = new string[args.Length - 2];
            Array.ConstrainedCopy(args, 2, argv, 0, argv.Length);
            // The new event inherits the comment's Indent.
            return new DEvent(code, e.Indent, argc, argv);
        }
        catch (Exception ex)
        {
            OVal.print(">>> IEventList : GenerateCommentArgs 146-Exception = " + ex);
            return null;
        }
    }
}

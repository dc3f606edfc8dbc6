/*
 * Serializes a FrameInfo save frame into a JSON-like string for cloud saving. Each section builder
 * (header, logic, canvas, music, thumbnail, system defines, replay) writes its own key into a
 * shared string dictionary, and FunctionTools.JsonDateCombination then joins them. Every builder
 * except LogicCount catches all exceptions, so a section whose data is null or fails to build has
 * no key in the result. The logic section follows the chain of SubStory links and serializes it
 * from the deepest level up, so each level can embed its child's string. The two public entry
 * points run the same builders in the same order and differ only in whether an index goes to the
 * final combination.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.A.Module.Cloud;

public class CloudSaveFile
{
    /// <summary>
    /// Builds every section into jsFrame, then combines them with i_Index converted to text as the
    /// first argument; for example, an i_Index of 3 passes "3", and the default passes "1".
    /// </summary>
    public string GetFrameInfo(FrameInfo c, int i_Index = 1)
    {
        Dictionary<string, string> jsFrame = new Dictionary<string, string>();
        SetHeader(c, jsFrame);
        LogicCount(c, jsFrame);
        SetCanvas(c, jsFrame);
        SetMusic(c, jsFrame);
        SetThumbnail(c, jsFrame);
        SetSystemDefine(c, jsFrame);
        SetRePlay(c, jsFrame);

        string s_Param = FunctionTools.JsonDateCombination(i_Index.ToString(), jsFrame);
        try
        {
            return s_Param;
        }
        catch
        {
            return null;
        }

    }

    /// <summary>
    /// Uses the same section order as GetFrameInfo, but combines jsFrame through the overload that
    /// takes no index.
    /// </summary>
    public string GetNormalFrameInfo(FrameInfo c)
    {
        Dictionary<string, string> jsFrame = new Dictionary<string, string>();
        SetHeader(c, jsFrame);
        LogicCount(c, jsFrame);
        SetCanvas(c, jsFrame);
        SetMusic(c, jsFrame);
        SetThumbnail(c, jsFrame);
        SetSystemDefine(c, jsFrame);
        SetRePlay(c, jsFrame);
        string s_Param = FunctionTools.JsonDateCombination(jsFrame);
        try
        {
            return s_Param;
        }
        catch
        {
            return null;
        }

    }

    /// <summary>
    /// Copies the header strings unchanged and encodes IsFreeLimit as "1" or "0". If c.Header is
    /// null or any step throws, the exception is swallowed and no Header key is added.
    /// </summary>
    private void SetHeader(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        Dictionary<string, string> Header = new Dictionary<string, string>();
        try
        {
            Header.Add("Platform", c.Header.Platform);
            Header.Add("Version", c.Header.Version);
            Header.Add("Name", c.Header.Name);
            Header.Add("StoryName", c.Header.StoryName);
            Header.Add("SaveTime", c.Header.SaveTime);
            Header.Add("IsFreeLimit", c.Header.IsFreeLimit ? "1" : "0");
            jsFrame.Add("Header", FunctionTools.JsonDateCombination(null, Header));
        }
        catch
        {
        }


    }

    /// <summary>
    /// Requires c.Logic to be non-null, because the loop reads SubStory from the last list item and
    /// this method has no catch. The loop collects the root and then each SubStory in turn until
    /// one is null.
    /// </summary>
    private void LogicCount(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        List<System.Object> dLogicList = new List<object>();
        dLogicList.Add(c.Logic);
        bool i_IsCycle = true;
        while (i_IsCycle)
        {
            if ((dLogicList[dLogicList.Count - 1] as DLogic).SubStory != null)
            {
                dLogicList.Add((dLogicList[dLogicList.Count - 1] as DLogic).SubStory);
                i_IsCycle = true;
            }
            else
            {
                i_IsCycle = false;
            }
        }

        string s_ResultSub = string.Empty;
        Dictionary<string, string> dic_SubStory;
        // Walks from the deepest level back to the root so each call receives its child's string
        // as s_Sub. With root → A → B, B is serialized first, A embeds B, and the root at index 0
        // embeds A and is written to jsFrame as Logic.
        for (int i = dLogicList.Count - 1; i >= 0; i--)
        {
            dic_SubStory = new Dictionary<string, string>();
            s_ResultSub = SetLogic(dLogicList[i] as DLogic, i, s_ResultSub, jsFrame, dic_SubStory);
        }
    }

    /// <summary>
    /// Serializes one DLogic level and returns its string. i_Depth is the list index, not
    /// model.Depth, and only index 0 stores its result in jsFrame. On any exception it logs and
    /// returns an empty string, which the parent level then embeds as its SubStory.
    /// </summary>
    private string SetLogic(DLogic model, int i_Depth, string s_Sub, Dictionary<string, string> jsFrame, Dictionary<string, string> dic_SubStory)
    {
        try
        {
            Dictionary<string, string> json = new Dictionary<string, string>();
            json.Add("Depth", model.Depth.ToString());
            json.Add("StoryId", model.StoryId.ToString());
            json.Add("Pos", model.Pos.ToString());
            json.Add("IsHaveSub", model.IsHaveSub.ToString());

            // The child string is embedded only when IsHaveSub is 1. Otherwise SubStory holds the
            // two-character text of a JSON empty string, so a child serialized deeper in the chain
            // is dropped when the flag is 0.
            if (model.IsHaveSub == 1)
            {
                json.Add("SubStory", s_Sub);
            }
            else
            {
                json.Add("SubStory", "\"\"");
            }

            // Indent entries are keyed by position, plus a length entry; for example, {"a","b"}
            // gives 0=a, 1=b, length=2.
            Dictionary<string, string> IndentStackDic = new Dictionary<string, string>();

            for (int i = 0; i < model.IndentStacks.Length; i++)
            {
                IndentStackDic.Add(i + string.Empty, model.IndentStacks[i]);
            }

            IndentStackDic.Add("length", model.IndentStacks.Length.ToString());

            json.Add("IndentStack", FunctionTools.SpecialJsonCombination(IndentStackDic, "length"));
            string result;
            if (i_Depth == 0)
            {
                // IndentStack and SubStory are passed as extra arguments, and both keys hold
                // strings that were already combined.
                result = FunctionTools.JsonDateCombination(null, json, "IndentStack", "SubStory");
                if (jsFrame == null)
                {
                    Debug.Log("dasdadad");
                }
                // Add throws if jsFrame already has a Logic key; the catch then logs and returns
                // an empty string.
                jsFrame.Add("Logic", result);
            }
            else
            {
                result = FunctionTools.JsonDateCombination(null, json, "IndentStack", "SubStory");
            }
            return result;
        }
        catch
        {
            Debug.Log("Write err");
            return string.Empty;
        }
    }

    #region 返回递归JSON字符串
    private void SetLogic(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        SetLogic(c.Logic, null, 0, jsFrame);
    }

    /// <summary>
    /// In this recursive form the json argument is replaced at once, so callers pass null. SubStory
    /// holds the combined dictionary returned for model.SubStory, or an empty string when IsHaveSub
    /// is not 1.
    /// </summary>
    private Dictionary<string, string> SetLogic(DLogic model, Dictionary<string, string> json, int allDepth, Dictionary<string, string> jsFrame)
    {
        json = new Dictionary<string, string>();
        try
        {
            json.Add("Depth", model.Depth.ToString());
            json.Add("StoryId", model.StoryId.ToString());
            json.Add("Pos", model.Pos.ToString());
            json.Add("IsHaveSub", model.IsHaveSub.ToString());

            if (model.IsHaveSub == 1)
            {
                json.Add("SubStory", FunctionTools.JsonDateCombination(null, SetLogic(model.SubStory, null, allDepth++, null)));
            }
            else
            {
                json.Add("SubStory", string.Empty);
            }

            Dictionary<string, string> IndentStackDic = new Dictionary<string, string>();
            string[] s_Result2;
            for (int i = 0; i < model.IndentStacks.Length; i++)
            {
                // Each entry is split on ':' into a key and a value; for example, "3:abc" gives
                // key 3 and value abc. An entry with no colon throws, and the catch returns the
                // partly filled dictionary.
                s_Result2 = model.IndentStacks[i].Split(':');
                IndentStackDic.Add(s_Result2[0], s_Result2[1]);
            }
            IndentStackDic.Add("length", model.IndentStacks.Length.ToString());

            json.Add("IndentStack", FunctionTools.SpecialJsonCombination(IndentStackDic, "length"));

            // Only a call that sees allDepth 0 writes Logic into jsFrame, so jsFrame must be
            // non-null for that call.
            if (allDepth == 0)
            {
                string result = FunctionTools.JsonDateCombination(null, json, "IndentStack");
                jsFrame.Add("Logic", result);
            }

            return json;
        }
        catch
        {
            return json;
        }
    }
    #endregion

    /// <summary>
    /// Layers are joined with a trailing bar; for example, {"bg","ch"} gives "bg|ch|", and an empty
    /// array gives an empty string. If Canvas or Layers is null, the section is skipped.
    /// </summary>
    private void SetCanvas(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        try
        {
            Dictionary<string, string> Canvas = new Dictionary<string, string>();
            Canvas.Add("FloatStatus", c.Canvas.FloatStatus.ToString());
            Canvas.Add("WeatherType", c.Canvas.WeatherType.ToString());
            string s_Result = string.Empty;
            for (int i = 0; i < c.Canvas.Layers.Length; i++)
            {
                s_Result = s_Result + c.Canvas.Layers[i] + "|";
            }
            Canvas.Add("Layers", s_Result);

            Canvas.Add("CuiIndex", c.Canvas.CuiIndex.ToString());
            jsFrame.Add("Canvas", FunctionTools.JsonDateCombination(null, Canvas));
        }
        catch
        {
        }


    }

    /// <summary>
    /// Volumes and fade times are stored through ToString, and the two fade flags as "1" or "0". A
    /// null Music skips the section.
    /// </summary>
    private void SetMusic(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        try
        {
            Dictionary<string, string> Music = new Dictionary<string, string>();
            Music.Add("BGM", c.Music.BGM);
            Music.Add("BGS", c.Music.BGS);
            Music.Add("SE", c.Music.SE);
            Music.Add("Voice", c.Music.Voice);
            Music.Add("BGMV", c.Music.BGMV.ToString());
            Music.Add("BGSV", c.Music.BGSV.ToString());
            Music.Add("SEV", c.Music.SEV.ToString());
            Music.Add("VoiceV", c.Music.VoiceV.ToString());
            Music.Add("BGMFade", c.Music.BGMFade ? "1" : "0");
            Music.Add("BGMFadeTime", c.Music.BGMFadeTime.ToString());
            Music.Add("BGMFadeTimeMax", c.Music.BGMFadeTimeMax.ToString());
            Music.Add("BGSFade", c.Music.BGSFade ? "1" : "0");
            Music.Add("BGSFadeTime", c.Music.BGSFadeTime.ToString());
            Music.Add("BGSFadeTimeMax", c.Music.BGSFadeTimeMax.ToString());
            Music.Add("SystemBGMV", c.Music.SystemBGMV.ToString());
            Music.Add("SystemBGSV", c.Music.SystemBGSV.ToString());
            Music.Add("VoiceFadeTime", c.Music.VoiceFadeTime.ToString());
            Music.Add("VoiceFadeTimeMax", c.Music.VoiceFadeTimeMax.ToString());
            jsFrame.Add("Music", FunctionTools.JsonDateCombination(null, Music));
        }
        catch
        {
        }



    }

    /// <summary>
    /// Vars and String are each joined with a trailing bar. s_Result is reset between them so the
    /// String value does not repeat the Vars text.
    /// </summary>
    private void SetSystemDefine(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        try
        {
            Dictionary<string, string> SystemDefine = new Dictionary<string, string>();
            string s_Result = string.Empty;
            for (int i = 0; i < c.SystemDefine.Vars.Length; i++)
            {
                s_Result = s_Result + c.SystemDefine.Vars[i] + "|";
            }
            SystemDefine.Add("Vars", s_Result);
            s_Result = string.Empty;
            for (int i = 0; i < c.SystemDefine.String.Length; i++)
            {
                s_Result = s_Result + c.SystemDefine.String[i] + "|";
            }
            SystemDefine.Add("String", s_Result);
            jsFrame.Add("SystemDefine", FunctionTools.JsonDateCombination(null, SystemDefine));
        }
        catch
        {
        }



    }

    /// <summary>
    /// Stores each replay message under its index, plus a length count; for example, two messages
    /// give 0, 1 and length=2. "length" is also passed to the combiner as an extra argument.
    /// </summary>
    private void SetRePlay(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        try
        {
            int i_Length = c.RePlay.ReplayMessage.Length;
            Dictionary<string, string> replay = new Dictionary<string, string>();
            for (int i = 0; i < i_Length; i++)
            {
                replay.Add(i + string.Empty, c.RePlay.ReplayMessage[i]);
            }
            replay.Add("length", i_Length.ToString());
            jsFrame.Add("RePlay", FunctionTools.JsonDateCombination(null, replay, "length"));
        }
        catch
        {
        }
    }

    /// <summary>
    /// CDN封面服务器 
    /// </summary>
    /// <param name="c"></param>
    /// <param name="jsFrame"></param>
    private void SetThumbnail(FrameInfo c, Dictionary<string, string> jsFrame)
    {
        Dictionary<string, string> Thumbnail = new Dictionary<string, string>();
        try
        {
            // The value is a cover image address built from OVal.guid and the cloud instance's
            // GameVersion, joined by an underscore and followed by a size suffix; it is not
            // encoded image data.
            Thumbnail.Add("base64", "https://pic.covers.example/title/" + OVal.guid + "_" + OperationCloud.GetInstance().GameVersion + ".jpg!470x270");
            // Concatenating string.Empty turns a null screenshot into an empty string, so null is
            // never stored for this key.
            Thumbnail.Add("screenShot", DSaveFile.screenShotBase64 + string.Empty);

            jsFrame.Add("Thumbnail", FunctionTools.JsonDateCombination(null, Thumbnail));
        }
        catch
        {
        }





    }


}

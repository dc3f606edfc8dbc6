/*
 * Turns one saved frame into the typed sections of the Cloud module: header, logic chain, canvas,
 * music, system definitions, replay text and thumbnail. The frame arrives either as a file path or
 * as an already parsed Hashtable. Construction stores the parsed JSON in jsonObject. Each getter
 * then reads its own top-level key independently, so callers may request any subset in any order.
 * Every getter starts from a fresh default object and fills it inside a try. A missing key, a
 * wrong type or a null jsonObject ends the fill early and returns what was set so far instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using Assets.A.Module.Cloud;
using UnityEngine;
using XUPorterJSON;
public class CloudLoadFile{
	/// <summary>
	/// Parsed save root. It stays null when reading or parsing fails, and every getter copes with
	/// that through its catch.
	/// </summary>
	private Hashtable jsonObject;

	/// <summary>
	/// Recursion counter for the logic walk. It is reset to -1 around each public getLogic call and
	/// raised once per level visited.
	/// </summary>
	private int allDepth;

	public CloudLoadFile(string path){
		Init(path);
	}

	public CloudLoadFile(Hashtable json, bool isjson)
	{
		Init(json, isjson);
	}

	private void Init(string path)
	{
		// Any failure while reading or parsing is swallowed, leaving jsonObject null rather than
		// failing construction.
		try
		{
			OReadData oReadData = new OReadData(path);
			string json = oReadData.ReadString();
			jsonObject = MiniJsonExtensions.hashtableFromJson(json);
		}
		catch
		{
		}
	}

	private void Init(Hashtable json, bool isjson)
	{
		try
		{
			jsonObject = json;
		}
		catch
		{
		}
	}

	public DHeader getHeader()
	{
		DHeader dHeader = new DHeader();
		try
		{
			Hashtable hashtable = (Hashtable)jsonObject["Header"];
			dHeader.Platform = hashtable["Platform"].ToString();
			dHeader.Version = hashtable["Version"].ToString();
			dHeader.Name = hashtable["Name"].ToString();
			dHeader.StoryName = hashtable["StoryName"].ToString();
			dHeader.SaveTime = hashtable["SaveTime"].ToString();
			// True only when the text parses to 1. Non-numeric text throws here, so IsFreeLimit
			// stays false while the earlier header fields remain filled.
			dHeader.IsFreeLimit = ((Convert.ToInt32(hashtable["IsFreeLimit"].ToString()) == 1) ? true : false);
			return dHeader;
		}
		catch
		{
			return dHeader;
		}
	}

	public DLogic getLogic()
	{
		// 存档文本解析失败时 jsonObject 为 null：同其它部分一样返回默认值
		Hashtable json = jsonObject == null ? null : jsonObject["Logic"] as Hashtable;
		// Starting at -1 makes the top level count as 0. For example, a save with one SubStory
		// leaves allDepth at 1 after the walk.
		allDepth = -1;
		DLogic logic = getLogic(json);
		DLogic dLogic = new DLogic();
		// The returned copy carries allDepth, the count of nested levels below the top, which the
		// recursive helper never sets.
		dLogic.allDepth = allDepth;
		dLogic.Depth = logic.Depth;
		dLogic.StoryId = logic.StoryId;
		dLogic.Pos = logic.Pos;
		dLogic.IsHaveSub = logic.IsHaveSub;
		dLogic.IndentStacks = logic.IndentStacks;
		dLogic.SubStory = logic.SubStory;
		// Reset again so the next call starts from the same baseline.
		allDepth = -1;
		return dLogic;
	}

	private DLogic getLogic(Hashtable json)
	{
		// Incremented on entry and never decremented, so allDepth ends as the number of calls made
		// minus one.
		allDepth++;
		DLogic dLogic = new DLogic();
		try
		{
			// Convert.ToInt32 turns a missing key (null) into 0. A null json throws instead, and
			// the default DLogic is returned.
			int depth = Convert.ToInt32(json["Depth"]);
			int storyId = Convert.ToInt32(json["StoryId"]);
			int pos = Convert.ToInt32(json["Pos"]);
			int haveSub = Convert.ToInt32(json["IsHaveSub"]);
			string[] indentStacks = new string[0];
			// An empty IndentStack string means no stack. Otherwise the value is an object with a
			// length and entries keyed "0", "1" and so on. A missing IndentStack throws here and
			// returns the default DLogic.
			if (json["IndentStack"].ToString() != string.Empty)
			{
				Hashtable hashtable = (Hashtable)json["IndentStack"];
				int length = Convert.ToInt32(hashtable["length"]);
				indentStacks = new string[length];
				for (int i = 0; i < length; i++)
				{
					// i + string.Empty builds the string key, so index 2 reads key "2".
					indentStacks[i] = hashtable[i + string.Empty].ToString();
				}
			}
			dLogic = new DLogic(depth, storyId, pos, haveSub, indentStacks, null);
			// The helper recurses only when SubStory is not an empty string and IsHaveSub is 1. A
			// failure from here on returns the level built above without its sub story.
			if (json["SubStory"].ToString() != string.Empty)
			{
				Hashtable subJson = (Hashtable)json["SubStory"];
				if (haveSub == 1)
				{
					dLogic.SubStory = getLogic(subJson);
				}
			}
			return dLogic;
		}
		catch
		{
			return dLogic;
		}
	}

	public DCanvas getCanvas()
	{
		DCanvas dCanvas = new DCanvas();
		try
		{
			Hashtable hashtable = (Hashtable)jsonObject["Canvas"];
			dCanvas.FloatStatus = Convert.ToInt32(hashtable["FloatStatus"]);
			dCanvas.WeatherType = Convert.ToInt32(hashtable["WeatherType"]);
			// Pipe-separated: "bg|chara" gives two layers, and an empty string gives one empty
			// entry.
			dCanvas.Layers = hashtable["Layers"].ToString().Split('|');
			dCanvas.CuiIndex = Convert.ToInt32(hashtable["CuiIndex"]);
			return dCanvas;
		}
		catch
		{
			return dCanvas;
		}
	}

	public DMusic getMusic()
	{
		DMusic dMusic = new DMusic();
		try
		{
			Hashtable hashtable = (Hashtable)jsonObject["Music"];
			dMusic.BGM = hashtable["BGM"].ToString();
			dMusic.BGS = hashtable["BGS"].ToString();
			dMusic.SE = hashtable["SE"].ToString();
			dMusic.Voice = hashtable["Voice"].ToString();
			// A missing numeric key becomes 0, whereas a missing string key above throws from
			// ToString and stops the fill.
			dMusic.BGMV = Convert.ToInt32(hashtable["BGMV"]);
			dMusic.BGSV = Convert.ToInt32(hashtable["BGSV"]);
			dMusic.SEV = Convert.ToInt32(hashtable["SEV"]);
			dMusic.VoiceV = Convert.ToInt32(hashtable["VoiceV"]);
			
			// Fade flags are true only for the exact text "1".
			dMusic.BGMFade = ((hashtable["BGMFade"].ToString() == "1") ? true : false);
			
			dMusic.BGMFadeTime = Convert.ToInt32(hashtable["BGMFadeTime"]);
			
			dMusic.BGMFadeTimeMax = Convert.ToInt32(hashtable["BGMFadeTimeMax"]);
			
			dMusic.BGSFade = ((hashtable["BGSFade"].ToString() == "1") ? true : false);
			dMusic.BGSFadeTime = Convert.ToInt32(hashtable["BGSFadeTime"]);
			dMusic.BGSFadeTimeMax = Convert.ToInt32(hashtable["BGSFadeTimeMax"]);
			dMusic.SystemBGMV = Convert.ToInt32(hashtable["SystemBGMV"]);
			dMusic.SystemBGSV = Convert.ToInt32(hashtable["SystemBGSV"]);
			dMusic.VoiceFadeTime = Convert.ToInt32(hashtable["VoiceFadeTime"]);
			dMusic.VoiceFadeTimeMax = Convert.ToInt32(hashtable["VoiceFadeTimeMax"]);
			return dMusic;
		}
		catch
		{
			return dMusic;
		}
	}

	public DSystemDefine getSystemDefine()
	{
		DSystemDefine dSystemDefine = new DSystemDefine();
		try
		{
			Hashtable hashtable = (Hashtable)jsonObject["SystemDefine"];
			dSystemDefine.Vars = hashtable["Vars"].ToString().Split('|');
			dSystemDefine.String = hashtable["String"].ToString().Split('|');
			return dSystemDefine;
		}
		catch
		{
			return dSystemDefine;
		}
	}

	public DGameReplay getRePlay()
	{
		DGameReplay dGameReplay = new DGameReplay();
		try
		{
			Hashtable hashtable = (Hashtable)jsonObject["RePlay"];
			// A missing length converts to 0 and gives an empty array. If RePlay itself is absent,
			// ReplayMessage stays null.
			int length = Convert.ToInt32(hashtable["length"]);
			string[] replayMessages = new string[length];
			for (int i = 0; i < length; i++)
			{
				// Null entries become empty strings, so the array keeps the declared length. Other
				// entries pass through CMessage.TextAnalysisNull.
				if (hashtable[i + string.Empty] != null)
				{
					replayMessages[i] = CMessage.TextAnalysisNull(hashtable[i + string.Empty].ToString());
				}
				else
				{
					replayMessages[i] = string.Empty;
				}
			}
			dGameReplay.ReplayMessage = replayMessages;
			return dGameReplay;
		}
		catch
		{
			return dGameReplay;
		}
	}

	public DThumbnail getThumbnail()
	{
		DThumbnail dThumbnail = new DThumbnail();
		try
		{
			Hashtable hashtable = (Hashtable)jsonObject["Thumbnail"];
			dThumbnail.base64 = hashtable["base64"].ToString();
			return dThumbnail;
		}
		catch
		{
			return dThumbnail;
		}
	}
}

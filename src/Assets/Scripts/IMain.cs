/*
 * Runs a story, an array of DEvent, one event at a time. PosAdd advances Pos and builds the next
 * event through IEventList.MakeEvent, and Update drives the current event until it is unfinished.
 * While a nested SubStory is set and unfinished, updates go to it instead. IndentStack holds open
 * if, loop and branch records, which the AuxFetch methods pop. State is saved either as an int
 * stream (SaveLogic(List<byte>) with LoadLogic(OReadData)) or as a DLogic tree, and the saved
 * position is adjusted around text and a few other event codes.
 */
using System;
using System.Collections.Generic;
using Assets.A.Module.Cloud;
using UnityEngine;

public class IMain
{
	/// <summary>
	/// The last entry is the innermost open block; the AuxFetch methods pop from the end.
	/// </summary>
	private List<LogicInfo> indentStack;

	/// <summary>
	/// Null before the first PosAdd, after JumpToIndex and after the story runs out.
	/// </summary>
	public IEventBase Event;

	public DEvent[] Story;

	/// <summary>
	/// Index of the running event; -1 means none has started, so the next PosAdd runs event 0.
	/// </summary>
	public int Pos;

	/// <summary>
	/// True from construction until JumpStory; set again when PosAdd passes the last event.
	/// </summary>
	public bool IsEnd;

	/// <summary>
	/// The record most recently popped by an AuxFetch method, or null if none matched.
	/// </summary>
	public LogicInfo endLogic;

	public IMain SubStory;

	/// <summary>
	/// When true, reaching the end does not call EndInterpreter.
	/// </summary>
	public bool isCui;

	public string StoryName;

	public int StoryId;

	public List<LogicInfo> IndentStack
	{
		get
		{
			return indentStack;
		}
		set
		{
			indentStack = value;
		}
	}

	/// <summary>
	/// Starts ended with no story, so Update on a fresh instance calls EndInterpreter unless isCui
	/// is set.
	/// </summary>
	public IMain()
	{
		StoryName = string.Empty;
		IndentStack = new List<LogicInfo>();
		SubStory = null;
		Event = null;
		Story = null;
		IsEnd = true;
		isCui = false;
		Pos = -1;
	}

	/// <summary>
	/// Clears every event's Argv entries and the array slots, then recurses into SubStory; each
	/// event's Argv must be non-null.
	/// </summary>
	public void Dispose()
	{
		if (Story != null)
		{
			for (int i = 0; i < Story.Length; i++)
			{
				for (int j = 0; j < Story[i].Argv.Length; j++)
				{
					Story[i].Argv[j] = null;
				}
				Story[i] = null;
			}
			Story = null;
		}
		if (SubStory != null)
		{
			SubStory.Dispose();
		}
	}

	/// <summary>
	/// Writes StoryId, the adjusted position, a 1 followed by the SubStory's record or a 0, then
	/// the indent count and each record. LoadLogic(OReadData) reads the same layout. Story must be
	/// set, and a negative Pos is changed to 0 in place.
	/// </summary>
	public void SaveLogic(List<byte> list)
	{
		OWRFile.writeInt(StoryId, list);
		List<LogicInfo> indents = new List<LogicInfo>();
		for (int i = 0; i < IndentStack.Count; i++)
		{
			indents.Add(IndentStack[i]);
		}
		if (Pos < 0)
		{
			Pos = 0;
		}
		// Text events and 204 save the previous index so the load replays from one event earlier.
		// Example: Pos 5 is text and Story[4] has code 300, so 4 is written. If Story[4] has code
		// 211, 5 is written.
		if (Pos < Story.Length && (Story[Pos].Code == 100 || Story[Pos].Code == 101 || Story[Pos].Code == 1010 || Story[Pos].Code == 1011 || Story[Pos].Code == 204))
		{
			if (Pos - 1 >= 0)
			{
				if (Story[Pos - 1].Code != 211)
				{
					OWRFile.writeInt((Pos != 0) ? (Pos - 1) : 0, list);
				}
				else
				{
					OWRFile.writeInt(Pos, list);
				}
			}
			else
			{
				// Pos is 0 here, so 0 is written.
				OWRFile.writeInt((Pos != 0) ? (Pos - 1) : 0, list);
			}
		}
		else if (Pos + 1 < Story.Length && Story[Pos].Code == 218)
		{
			// Events 218 and 251 save the next index. Example: Pos 7 with code 218 writes 8, but
			// Pos 0 writes 0.
			OWRFile.writeInt((Pos != 0) ? (Pos + 1) : 0, list);
		}
		else if (Pos + 1 < Story.Length && Story[Pos].Code == 251)
		{
			OWRFile.writeInt((Pos != 0) ? (Pos + 1) : 0, list);
		}
		else
		{
			OWRFile.writeInt(Pos, list);
		}
		if (SubStory != null)
		{
			OWRFile.writeInt(1, list);
			SubStory.SaveLogic(list);
		}
		else
		{
			OWRFile.writeInt(0, list);
		}
		OWRFile.writeInt(indents.Count, list);
		for (int j = 0; j < indents.Count; j++)
		{
			indents[j].SaveData(list);
		}
	}

	/// <summary>
	/// Depth starts at -1, so the top record gets Depth 0 after the increment.
	/// </summary>
	public void SaveLogic(DLogic dLogic)
	{
		SaveLogic(dLogic, -1);
	}

	/// <summary>
	/// Collects this instance and each nested SubStory, outermost first. It builds one DLogic per
	/// level from the innermost level out, links each record to the next one out as its SubStory,
	/// and returns the outermost record. The incoming dLogic value is not read.
	/// </summary>
	public DLogic SubStoryCount(DLogic dLogic)
	{
		List<object> chain = new List<object>();
		bool searching = true;
		chain.Add(this);
		while (searching)
		{
			if (((IMain)chain[chain.Count - 1]).SubStory != null)
			{
				chain.Add(((IMain)chain[chain.Count - 1]).SubStory);
				searching = true;
				continue;
			}
			searching = false;
			break;
		}
		List<object> logics = new List<object>();
		for (int level = chain.Count - 1; level >= 0; level--)
		{
			int i_Depth = 0;
			// With one level Depth is 0; otherwise it is level+1. Example: with three levels,
			// logics[0] is the innermost at Depth 3 and logics[2] is the top at Depth 1.
			if (chain.Count != 1)
			{
				i_Depth = level + 1;
			}
			logics.Add(SaveLogic((IMain)chain[level], i_Depth));
		}
		for (int i = 0; i < logics.Count; i++)
		{
			// Linking happens only when the outermost record has IsHaveSub set, that is, when this
			// instance has a SubStory.
			if (i < logics.Count - 1 && ((DLogic)logics[logics.Count - 1]).IsHaveSub == 1)
			{
				((DLogic)logics[i + 1]).SubStory = (DLogic)logics[i];
			}
		}
		dLogic = (DLogic)logics[logics.Count - 1];
		return dLogic;
	}

	/// <summary>
	/// Builds a record for one level without its nested record. IndentStacks hold plain SaveData
	/// strings with no index prefix. Unlike the other overloads, a text or 204 event keeps its own
	/// index whatever precedes it. A negative Pos saves 0 without changing logic_Main.
	/// </summary>
	public DLogic SaveLogic(IMain logic_Main, int i_Depth)
	{
		DLogic dLogic = new DLogic();
		dLogic.Depth = i_Depth;
		dLogic.StoryId = logic_Main.StoryId;
		List<LogicInfo> list = new List<LogicInfo>();
		for (int i = 0; i < logic_Main.IndentStack.Count; i++)
		{
			list.Add(logic_Main.IndentStack[i]);
		}
		if (logic_Main.Pos < 0)
		{
			dLogic.Pos = 0;
		}
		else if (logic_Main.Pos < logic_Main.Story.Length && (logic_Main.Story[logic_Main.Pos].Code == 100 || logic_Main.Story[logic_Main.Pos].Code == 101 || logic_Main.Story[logic_Main.Pos].Code == 1010 || logic_Main.Story[logic_Main.Pos].Code == 1011 || logic_Main.Story[logic_Main.Pos].Code == 204))
		{
			if (logic_Main.Pos - 1 >= 0)
			{
				if (logic_Main.Story[logic_Main.Pos - 1].Code != 211)
				{
					dLogic.Pos = ((logic_Main.Pos != 0) ? logic_Main.Pos : 0);
				}
				else
				{
					dLogic.Pos = logic_Main.Pos;
				}
			}
			else
			{
				dLogic.Pos = ((logic_Main.Pos != 0) ? (logic_Main.Pos - 1) : 0);
			}
		}
		else if (logic_Main.Pos + 1 < logic_Main.Story.Length && logic_Main.Story[logic_Main.Pos].Code == 218)
		{
			dLogic.Pos = ((logic_Main.Pos != 0) ? (logic_Main.Pos + 1) : 0);
		}
		else if (logic_Main.Pos + 1 < logic_Main.Story.Length && logic_Main.Story[logic_Main.Pos].Code == 251)
		{
			dLogic.Pos = ((logic_Main.Pos != 0) ? (logic_Main.Pos + 1) : 0);
		}
		else
		{
			dLogic.Pos = logic_Main.Pos;
		}
		if (logic_Main.SubStory != null)
		{
			dLogic.IsHaveSub = 1;
		}
		dLogic.IndentStacks = new string[list.Count];
		for (int j = 0; j < list.Count; j++)
		{
			dLogic.IndentStacks[j] = list[j].SaveData();
		}
		return dLogic;
	}

	/// <summary>
	/// Fills logicModel in place and recurses into a fresh DLogic for SubStory. Depth is
	/// incremented first, so nested records count up from the top. IsHaveSub is not set here.
	/// </summary>
	public void SaveLogic(DLogic logicModel, int depth)
	{
		depth++;
		logicModel.Depth = depth;
		logicModel.StoryId = StoryId;
		List<LogicInfo> list = new List<LogicInfo>();
		for (int i = 0; i < IndentStack.Count; i++)
		{
			list.Add(IndentStack[i]);
		}
		if (Pos < 0)
		{
			Pos = 0;
		}
		if (Pos < Story.Length && (Story[Pos].Code == 100 || Story[Pos].Code == 101 || Story[Pos].Code == 1010 || Story[Pos].Code == 1011 || Story[Pos].Code == 204))
		{
			if (Pos - 1 >= 0)
			{
				if (Story[Pos - 1].Code != 211)
				{
					logicModel.Pos = ((Pos != 0) ? (Pos - 1) : 0);
				}
				else
				{
					logicModel.Pos = Pos;
				}
			}
			else
			{
				logicModel.Pos = ((Pos != 0) ? (Pos - 1) : 0);
			}
		}
		else if (Pos + 1 < Story.Length && Story[Pos].Code == 218)
		{
			logicModel.Pos = ((Pos != 0) ? (Pos + 1) : 0);
		}
		else if (Pos + 1 < Story.Length && Story[Pos].Code == 251)
		{
			logicModel.Pos = ((Pos != 0) ? (Pos + 1) : 0);
		}
		else
		{
			logicModel.Pos = Pos;
		}
		if (SubStory != null)
		{
			logicModel.SubStory = new DLogic();
			SubStory.SaveLogic(logicModel.SubStory, depth);
		}
		logicModel.IndentStacks = new string[list.Count];
		for (int j = 0; j < list.Count; j++)
		{
			// Each entry gets its index and a colon, such as "0:1|3|9|"; LoadLogic(DLogic) strips
			// this prefix.
			logicModel.IndentStacks[j] = j + ":" + list[j].SaveData();
		}
	}

	public void LoadLogic(OReadData read)
	{
		// JumpStory must run first because it resets Pos and IndentStack before the saved values
		// are applied.
		JumpStory(read.ReadInt());
		int pos = read.ReadInt();
		// A saved 251 resumes at the event after it.
		if (Story[pos].Code == 251)
		{
			pos++;
		}
		// 文本处存的是前一个事件（Pos-1），读档从它重放到存档的那一句：那一句已在回顾里，不再追加；前一个也是文本时
		// 重放它不等点击（OVal.bLoadPre，IText 结束时清除）。剧情开头、否则（211）和自动存档（218）之后存的是事件自己
		bool pre = pos > 0 && pos + 1 < Story.Length && (IsText(Story[pos + 1].Code) || Story[pos + 1].Code == 204)
			&& Story[pos].Code != 211 && Story[pos - 1].Code != 211 && Story[pos - 1].Code != 218;
		if (pre && IsText(Story[pos + 1].Code))
		{
			OVal.canvas.message.SetShownText(Story[pos + 1].Argv);
		}
		OVal.bLoadPre = pre && IsText(Story[pos].Code);
		// Sets Pos to pos-1, so the next PosAdd runs the event at pos.
		JumpToIndex(pos);
		if (read.ReadInt() != 0)
		{
			SubStory = new IMain();
			SubStory.LoadLogic(read);
		}
		IndentStack.Clear();
		int indentCount = read.ReadInt();
		for (int i = 0; i < indentCount; i++)
		{
			// The kind int is written by each record's SaveData(List<byte>) and read here, before
			// LoadData. Any other kind adds nothing and reads no further fields.
			int kind = read.ReadInt();
			if (kind == 0)
			{
				IFInfo iFInfo = new IFInfo(0);
				iFInfo.LoadData(read);
				IndentStack.Add(iFInfo);
			}
			else if (kind == 1)
			{
				LoopInfo loopInfo = new LoopInfo(0, 0);
				loopInfo.LoadData(read);
				IndentStack.Add(loopInfo);
			}
			else if (kind == 2)
			{
				BranchInfo branchInfo = new BranchInfo(new int[0], 0);
				branchInfo.LoadData(read);
				IndentStack.Add(branchInfo);
			}
		}
	}

	public void LoadLogic(DLogic logic)
	{
		JumpStory(logic.StoryId);
		if (Story != null && Story.Length > logic.Pos && Story[logic.Pos] != null)
		{
			if (Story[logic.Pos].Code == 251)
			{
				logic.Pos++;
			}
			// Example: Pos 6 has code 251 and becomes 7; if Story[7] has code 101 it steps back to
			// 6.
			if (Story[logic.Pos].Code == 101 && logic.Pos >= 1)
			{
				logic.Pos--;
			}
		}
		JumpToIndex(logic.Pos);
		if (logic.IsHaveSub != 0)
		{
			SubStory = new IMain();
			SubStory.LoadLogic(logic.SubStory);
		}
		IndentStack.Clear();
		int indentCount = 0;
		if (logic.IndentStacks != null)
		{
			indentCount = logic.IndentStacks.Length;
		}
		for (int i = 0; i < indentCount; i++)
		{
			// Splitting on backslash and colon drops the index prefix when present: "0:1|3|" gives
			// "1|3|". Without a prefix the whole string is used.
			string[] fields = logic.IndentStacks[i].Split("\\:".ToCharArray());
			if (fields != null)
			{
				// Example: "1|3|9|" becomes ["1","3","9",""], so a loop gets LoopIndex 3 and
				// BreakIndex 9.
				fields = ((fields.Length <= 1) ? fields[0].Split("\\|".ToCharArray()) : fields[1].Split("\\|".ToCharArray()));
				int kind = Convert.ToInt32(fields[0]);
				if (kind == 0)
				{
					IFInfo iFInfo = new IFInfo(0);
					iFInfo.FinishJumpIndex = Convert.ToInt32(fields[1]);
					IndentStack.Add(iFInfo);
				}
				else if (kind == 1)
				{
					LoopInfo loopInfo = new LoopInfo(0, 0);
					loopInfo.LoopIndex = Convert.ToInt32(fields[1]);
					loopInfo.BreakIndex = Convert.ToInt32(fields[2]);
					IndentStack.Add(loopInfo);
				}
				else if (kind == 2)
				{
					BranchInfo branchInfo = new BranchInfo(new int[0], 0);
					// Field 1 holds the choice count, then the choices follow, then the finish
					// index. Example: "2|2|10|14|20|" gives choices [10,14] and finish 20.
					branchInfo.ChoiceJumpIndex = new int[Convert.ToInt32(fields[1])];
					int field = 1;
					for (int j = 0; j < branchInfo.ChoiceJumpIndex.Length; j++)
					{
						field++;
						branchInfo.ChoiceJumpIndex[j] = Convert.ToInt32(fields[field]);
					}
					field++;
					branchInfo.FinishJumpIndex = Convert.ToInt32(fields[field]);
					IndentStack.Add(branchInfo);
				}
			}
		}
	}

	// 显示文本的事件
	private static bool IsText(int code)
	{
		return code == 100 || code == 101 || code == 1010 || code == 1011;
	}

	/// <summary>
	/// Story is cleared first, so an unknown id leaves Story null while Pos, IsEnd and the other
	/// fields keep their values.
	/// </summary>
	public void JumpStory(int id)
	{
		Story = null;
		DStory story = OVal.data.GetStory(id);
		if (story == null)
		{
			return;
		}
		SubStory = null;
		StoryName = story.Name;
		StoryId = story.Id;
		Story = story.Events;
		Pos = -1;
		IndentStack.Clear();
		Event = null;
		IsEnd = false;
	}

	/// <summary>
	/// Runs a given event array from the start without changing StoryName, StoryId or SubStory.
	/// </summary>
	public void JumpStory(DEvent[] enent)
	{
		Pos = -1;
		IndentStack.Clear();
		Event = null;
		IsEnd = false;
		Story = enent;
	}

	public bool IsFinish()
	{
		return IsEnd;
	}

	/// <summary>
	/// Resets the image layer, clears the canvas, switches the scene to SStart and drops the story.
	/// </summary>
	public void EndInterpreter()
	{
		UCanvas.ImgLayer.transform.localPosition = Vector3.zero;
		OVal.canvas.Clear();
		OVal.scene = new SStart();
		SubStory = null;
		Event = null;
		Story = null;
		IsEnd = true;
		Pos = -1;
	}

	public void Update()
	{
		if (IsEnd)
		{
			if (!isCui)
			{
				EndInterpreter();
			}
			return;
		}
		// A finished SubStory is dropped, and an unfinished one takes the whole update.
		if (SubStory != null && SubStory.IsFinish())
		{
			SubStory = null;
		}
		if (SubStory != null && !SubStory.IsFinish())
		{
			SubStory.Update();
			return;
		}
		bool flag = false;
		while (true)
		{
			// In these scenes the loop does not advance. It replaces each 214 event that directly
			// follows another 214 with a 107 event at the same indent, then returns.
			if (OVal.scene is SReplay || OVal.scene is SFile || OVal.scene is SSystem || OVal.scene is SCG || OVal.scene is SBGM || OVal.scene is SCUI)
			{
				if (flag)
				{
					break;
				}
				List<int> repeatedMenuCalls = new List<int>();
				for (int i = 0; i < Story.Length; i++)
				{
					if (Story[i].Code == 214 && i >= 1 && Story[i - 1].Code == 214)
					{
						repeatedMenuCalls.Add(i);
					}
				}
				for (int j = 0; j < repeatedMenuCalls.Count; j++)
				{
					Story[repeatedMenuCalls[j]] = new DEvent(107, Story[repeatedMenuCalls[j]].Indent, 2, new string[] { string.Empty });
				}
				flag = true;
				return;
			}
			if (Event == null && IsEnd)
			{
				break;
			}
			// A true from PosAdd means the new event's Init returned true and ends this call. An
			// event whose Init returned false is updated once if unfinished, or skipped at once if
			// already finished, so several such events can run in one call.
			if ((Event == null || Event.IsFinish()) && PosAdd())
			{
				break;
			}
			if (Event != null && !Event.IsFinish())
			{
				Event.Update();
				break;
			}
		}
	}

	/// <summary>
	/// Steps events the same way as Update. The scene check applies only when isButtonEvent is set;
	/// it does not include SCUI, and it stops without rewriting any events.
	/// </summary>
	public void UpdateSCUI(bool isButtonEvent)
	{
		if (IsEnd)
		{
			if (!isCui)
			{
				EndInterpreter();
			}
			return;
		}
		if (SubStory != null && SubStory.IsFinish())
		{
			SubStory = null;
		}
		if (SubStory != null && !SubStory.IsFinish())
		{
			SubStory.UpdateSCUI(isButtonEvent);
			return;
		}
		while (true)
		{
			if (isButtonEvent)
			{
				if (OVal.scene is SReplay || OVal.scene is SFile || OVal.scene is SReplay || OVal.scene is SSystem || OVal.scene is SCG || OVal.scene is SBGM || IsEnd)
				{
					break;
				}
				if (Event == null && IsEnd)
				{
					break;
				}
				if ((Event == null || Event.IsFinish()) && PosAdd())
				{
					break;
				}
				if (Event != null && !Event.IsFinish())
				{
					Event.Update();
					break;
				}
			}
			else
			{
				if (Event == null && IsEnd)
				{
					break;
				}
				if ((Event == null || Event.IsFinish()) && PosAdd())
				{
					break;
				}
				if (Event != null && !Event.IsFinish())
				{
					Event.Update();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Pos is advanced before the checks, so after the end it equals Story.Length and IsEnd is set.
	/// </summary>
	public bool PosAdd()
	{
		Pos++;
		if (Story == null)
		{
			IsEnd = true;
			Event = null;
			return false;
		}
		if (Pos >= Story.Length)
		{
			IsEnd = true;
			Event = null;
			return false;
		}
		return MakerEvent(Story[Pos]);
	}

	/// <summary>
	/// Event keeps the made event even when Init returns false; true comes only from a non-null
	/// event whose Init succeeds.
	/// </summary>
	public bool MakerEvent(DEvent e)
	{
		Event = new IEventList().MakeEvent(e, this);
		return Event != null && Event.Init();
	}

	/// <summary>
	/// Example: with 10 events, index 10 sets Pos 9 and the next PosAdd ends the story; index 11
	/// ends it at once.
	/// </summary>
	public void JumpToIndex(int index)
	{
		Event = null;
		Pos = index - 1;
		if (Story != null && Pos >= Story.Length)
		{
			IsEnd = true;
			Event = null;
		}
	}

	/// <summary>
	/// Pops records until a BranchInfo is found, discarding records of other kinds on the way. An
	/// empty stack gives null.
	/// </summary>
	public BranchInfo AuxFetchBranchinfo()
	{
		object info = null;
		while (true)
		{
			if (IndentStack.Count <= 0)
			{
				info = null;
				break;
			}
			info = IndentStack[IndentStack.Count - 1];
			IndentStack.RemoveAt(IndentStack.Count - 1);
			if (info == null || info is BranchInfo)
			{
				break;
			}
		}
		endLogic = (BranchInfo)info;
		return (BranchInfo)info;
	}

	/// <summary>
	/// Pops past non-loop records the same way; an empty stack gives null.
	/// </summary>
	public LoopInfo AuxFetchLoopinfo()
	{
		object info = null;
		while (true)
		{
			if (IndentStack.Count <= 0)
			{
				info = null;
				break;
			}
			info = IndentStack[IndentStack.Count - 1];
			IndentStack.RemoveAt(IndentStack.Count - 1);
			if (info == null || info is LoopInfo)
			{
				break;
			}
		}
		endLogic = (LoopInfo)info;
		return (LoopInfo)info;
	}

	/// <summary>
	/// Pops past non-if records the same way; an empty stack gives null.
	/// </summary>
	public IFInfo AuxFetchIfinfo()
	{
		object info = null;
		while (true)
		{
			if (IndentStack.Count <= 0)
			{
				info = null;
				break;
			}
			info = IndentStack[IndentStack.Count - 1];
			IndentStack.RemoveAt(IndentStack.Count - 1);
			if (info == null || info is IFInfo)
			{
				break;
			}
		}
		endLogic = (IFInfo)info;
		return (IFInfo)info;
	}

	/// <summary>
	/// Each record saves in two forms: an int stream led by its kind, and a string "kind|fields|".
	/// LoadData reads only the fields, after the caller has read the kind.
	/// </summary>
	public abstract class LogicInfo
	{
		public abstract void SaveData(List<byte> list);

		public abstract string SaveData();

		public abstract void LoadData(OReadData read);
	}

	public class IFInfo : LogicInfo
	{
		public int FinishJumpIndex;

		public IFInfo(int finishJumpIndex)
		{
			FinishJumpIndex = finishJumpIndex;
		}

		public override void SaveData(List<byte> list)
		{
			OWriteData.writeInt(list, 0, -1);
			OWriteData.writeInt(list, FinishJumpIndex, -1);
		}

		public override void LoadData(OReadData read)
		{
			FinishJumpIndex = read.ReadInt();
		}

		public override string SaveData()
		{
			// Example: FinishJumpIndex 12 gives "0|12|".
			return 0 + "|" + FinishJumpIndex + "|";
		}
	}

	public class LoopInfo : LogicInfo
	{
		public int LoopIndex;

		public int BreakIndex;

		public LoopInfo(int loopIndex, int breakIndex)
		{
			LoopIndex = loopIndex;
			BreakIndex = breakIndex;
		}

		public override void SaveData(List<byte> list)
		{
			OWriteData.writeInt(list, 1, -1);
			OWriteData.writeInt(list, LoopIndex, -1);
			OWriteData.writeInt(list, BreakIndex, -1);
		}

		public override void LoadData(OReadData read)
		{
			LoopIndex = read.ReadInt();
			BreakIndex = read.ReadInt();
		}

		public override string SaveData()
		{
			return 1 + "|" + LoopIndex + "|" + BreakIndex + "|";
		}
	}

	public class BranchInfo : LogicInfo
	{
		public int FinishJumpIndex;

		public int[] ChoiceJumpIndex;

		public BranchInfo(int[] choiceJumpIndex, int finishJumpIndex)
		{
			ChoiceJumpIndex = choiceJumpIndex;
			FinishJumpIndex = finishJumpIndex;
		}

		/// <summary>
		/// Out-of-range selections are clamped. Example: with 3 choices, 5 gives the last choice
		/// and -1 gives the first. The array must not be empty.
		/// </summary>
		public int GetJumpIndex(int selectIndex)
		{
			if (selectIndex < 0)
			{
				return ChoiceJumpIndex[0];
			}
			if (selectIndex >= ChoiceJumpIndex.Length)
			{
				return ChoiceJumpIndex[ChoiceJumpIndex.Length - 1];
			}
			return ChoiceJumpIndex[selectIndex];
		}

		public override void SaveData(List<byte> list)
		{
			OWriteData.writeInt(list, 2, -1);
			OWriteData.writeInt(list, ChoiceJumpIndex.Length, -1);
			for (int i = 0; i < ChoiceJumpIndex.Length; i++)
			{
				OWriteData.writeInt(list, ChoiceJumpIndex[i], -1);
			}
			OWriteData.writeInt(list, FinishJumpIndex, -1);
		}

		public override string SaveData()
		{
			// Example: choices [10,14] with finish 20 give "2|2|10|14|20|".
			string text = 2 + "|" + ChoiceJumpIndex.Length;
			for (int i = 0; i < ChoiceJumpIndex.Length; i++)
			{
				text = text + "|" + ChoiceJumpIndex[i];
			}
			text = text + "|" + FinishJumpIndex + "|";
			return text;
		}

		public override void LoadData(OReadData read)
		{
			ChoiceJumpIndex = new int[read.ReadInt()];
			for (int i = 0; i < ChoiceJumpIndex.Length; i++)
			{
				ChoiceJumpIndex[i] = read.ReadInt();
			}
			FinishJumpIndex = read.ReadInt();
		}
	}
}

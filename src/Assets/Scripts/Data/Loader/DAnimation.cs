/*
 * Serializable data records for animations, menus, gallery screens, buttons, events, the game
 * header, and the game's integer and string tables. Most records read themselves field by field
 * from an OReadData, passing the same reader down to nested records, so the order of reads must
 * match the byte layout exactly. Many constructors discard a leading int before their real fields
 * and log rather than rethrow failures, which leaves later fields at their defaults.
 * DGameVariables and DGameString hold 9999-slot tables that save to binary lists or to a
 * pipe-delimited string array for cloud storage, and load back from either. DHeadr and DFlower
 * also write into shared OVal state.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// Holds a named frame list plus playback state that starts at frame 0, not stopped, with a loop
/// counter of 0; Count is a separate property and nothing here keeps it in step with Frames.
/// </summary>
public class DAnimationPart
{
    public DAnimationPart()
    {
        CurrentIndex = 0;
        isStop = false;
        loopTime = 0;
    }

    public int CurrentIndex;

    public bool isStop;

    public int loopTime;

    public string Name { get; set; }

    public int Count { get; set; }

    public List<DFrameInfo> Frames { get; set; }
}

/// <summary>
/// One frame entry: Index and Time are assigned by the caller, while CurentTime starts at 0.
/// </summary>
public class DFrameInfo
{
    public DFrameInfo()
    {
        CurentTime = 0;
    }

    public int CurentTime;

    public int Index { get; set; }

    public int Time { get; set; }
}

/// <summary>
/// Groups the parts of one animation with the textures they use; Dispose destroys each texture in
/// Texs through Unity and returns at once when Texs is null.
/// </summary>
public class AllPartSInfo : IDisposable
{
    public int defaultPartActionId;

    public DEvent eventId;

    public bool isDone;

    public string Name;

    public List<DAnimationPart> Parts;

    public int partType;

    public Dictionary<int, int> oafPlayType;

    public List<Texture2D> Texs;

    public void Dispose()
    {
        if (Texs == null)
        {
            return;
        }
        for (int i = 0; i < Texs.Count; ++i)
        {
            UnityEngine.Object.Destroy(Texs[i]);
        }
    }
}

public class DBGM
{
    public DFileName backImage;

    public DBGMItem[] bgmList;

    public int column;

    public DButtonIndex closeButton;

    public DFileName noPic;

    public string noName;

    public int px;

    public int py;

    public int mx;

    public int my;

    public int nx;

    public int ny;

    public bool showMsg;

    public bool showPic;

    public int spanCol;

    public int spanRow;

    public DButtonIndex selectButton;

    public DViewport viewport;

    /// <summary>
    /// The read order below mirrors the stored layout: an ignored int, the background, grid and
    /// display settings, the placeholder name and picture, a counted item list, then the viewport
    /// and two buttons; if any read throws, the message is logged and the fields not yet read keep
    /// their defaults.
    /// </summary>
    public DBGM(OReadData read)
    {
        try
        {
            read.ReadInt();
            backImage = new DFileName(read);
            column = read.ReadInt();
            spanRow = read.ReadInt();
            spanCol = read.ReadInt();
            showPic = read.ReadBool();
            showMsg = read.ReadBool();
            px = read.ReadInt();
            py = read.ReadInt();
            mx = read.ReadInt();
            my = read.ReadInt();
            nx = read.ReadInt();
            ny = read.ReadInt();
            noName = read.ReadString();
            noPic = new DFileName(read);
            // The count comes first, then that many items are read back to back, each consuming
            // its own bytes from the shared reader before the viewport is read.
            bgmList = new DBGMItem[read.ReadInt()];
            for (int i = 0; i < bgmList.Length; ++i)
            {
                bgmList[i] = new DBGMItem(read);
            }
            viewport = new DViewport(read);
            selectButton = new DButtonIndex(read);
            closeButton = new DButtonIndex(read);
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DBGM*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    public class DBGMItem
    {
        public DFileName bgmPath;

        public string message;

        public DFileName picPath;

        public string name;

        /// <summary>
        /// Has its own try/catch, so a failing item is logged and the outer loop goes on reading
        /// from wherever the reader stopped.
        /// </summary>
        public DBGMItem(OReadData read)
        {
            try
            {
                read.ReadInt();
                name = read.ReadString();
                bgmPath = new DFileName(read);
                picPath = new DFileName(read);
                message = read.ReadString();
            }
            catch (Exception exception)
            {

				Assets.A.LogUtils.GetInstance().WriteLog("****************DBGM2*******************");
				Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
            }
        }
    }
}

public class DButton
{
    /// <summary>
    /// Reads an ignored int, the caption, the normal and hover images, then the position; on
    /// failure it logs and leaves the remaining fields unset.
    /// </summary>
    public DButton(OReadData read)
    {
        try
        {
            read.ReadInt();
            strName = read.ReadString();
            dfnBtnNormal = new DFileName(read);
            dfnBtnHover = new DFileName(read);
            x = read.ReadInt();
            y = read.ReadInt();
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DBUTTON*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    public string strName;

    public DFileName dfnBtnNormal;

    public DFileName dfnBtnHover;

    public int x;

    public int y;
}

public class DButtonIndex
{
    /// <summary>
    /// Stream form: an ignored int, then the index and position.
    /// </summary>
    public DButtonIndex(OReadData read)
    {
        try
        {
            read.ReadInt();
            iIndex = read.ReadInt();
            x = read.ReadInt();
            y = read.ReadInt();
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DButtonIndex*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    /// <summary>
    /// Direct form that builds the same record from values already in hand, with no reader
    /// involved.
    /// </summary>
    public DButtonIndex(int iIndex, int x, int y)
    {
        this.iIndex = iIndex;
        this.x = x;
        this.y = y;
    }

    public int iIndex;

    public int x;

    public int y;
}

public class DCG
{
    public DFileName backimage;

    public DCGItem[] cgList;

    public int cgX;

    public int cgY;

    public int column;

    public DButtonIndex closeButton;

    public int megX;

    public int megY;

    public DFileName noPic;

    public bool showMessage;

    public int spanCol;

    public int spanRow;

    public DButtonIndex backButton;

    public DViewport viewport;

    public int zoom;

    /// <summary>
    /// Unlike the other loaders here, this constructor and DCGItem have no try/catch, so a read
    /// failure propagates to the caller instead of being logged.
    /// </summary>
    public DCG(OReadData read)
    {
        read.ReadInt();
        backimage = new DFileName(read);
        column = read.ReadInt();
        spanRow = read.ReadInt();
        spanCol = read.ReadInt();
        showMessage = read.ReadBool();
        megX = read.ReadInt();
        megY = read.ReadInt();
        zoom = read.ReadInt();
        cgX = read.ReadInt();
        cgY = read.ReadInt();
        noPic = new DFileName(read);
        cgList = new DCGItem[read.ReadInt()];
        for (int i = 0; i < cgList.Length; ++i)
        {
            cgList[i] = new DCGItem(read);
        }
        viewport = new DViewport(read);
        backButton = new DButtonIndex(read);
        closeButton = new DButtonIndex(read);
    }

    public class DCGItem
    {
        public DFileName cgPath;

        public string message;

        public string name;

        public DCGItem(OReadData read)
        {
            read.ReadInt();
            name = read.ReadString();
            cgPath = new DFileName(read);
            message = read.ReadString();
        }
    }
}

public class DCustomUIData
{
    public bool bIsKeyExit;

    public bool bIsMouseExit;

    public DEvent[] eventAfterLoad;

    public DEvent[] eventPreLoad;

    public DCustomUiItem[] itemCustomUI;

    public int iShowEffect;

    public DCustomUIData(OReadData read)
    {
        try
        {
            // Each event in both event lists is preceded by an extra int that is read and
            // discarded before DEvent reads its code.
            read.ReadInt();
            eventPreLoad = new DEvent[read.ReadInt()];
            for (int i = 0; i < eventPreLoad.Length; ++i)
            {
                read.ReadInt();
                eventPreLoad[i] = new DEvent(read);
            }
            eventAfterLoad = new DEvent[read.ReadInt()];
            for (int i = 0; i < eventAfterLoad.Length; ++i)
            {
                read.ReadInt();
                eventAfterLoad[i] = new DEvent(read);
            }
            itemCustomUI = new DCustomUiItem[read.ReadInt()];
            for (int i = 0; i < itemCustomUI.Length; ++i)
            {
                itemCustomUI[i] = new DCustomUiItem(read);
            }
            iShowEffect = read.ReadInt();
            bIsMouseExit = read.ReadBool();
            bIsKeyExit = read.ReadBool();
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DCustomUIData*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }
}

public class DCustomUiItem
{
    public OColor color;

    public bool isUserIndex;

    public bool isUserString;

    public bool isUserVar;

    public DEvent[] events;

    public string image1;

    public string image2;

    public int index;

    public int maxIndex;

    public int stringIndex;

    public int type;

    public int x;

    public int y;

    /// <summary>
    /// Events come first, each with its own discarded leading int, followed by the item's type,
    /// text and image settings, position, index range, and finally a colour parsed from a string.
    /// </summary>
    public DCustomUiItem(OReadData read)
    {
        try
        {
            read.ReadInt();
            events = new DEvent[read.ReadInt()];
            for (int i = 0; i < events.Length; ++i)
            {
                read.ReadInt();
                events[i] = new DEvent(read);
            }
            type = read.ReadInt();
            isUserString = read.ReadBool();
            image1 = read.ReadString();
            image2 = read.ReadString();
            stringIndex = read.ReadInt();
            isUserVar = read.ReadBool();
            x = read.ReadInt();
            y = read.ReadInt();
            isUserIndex = read.ReadBool();
            index = read.ReadInt();
            maxIndex = read.ReadInt();
            color = new OColor(read.ReadString());
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DCustomUiiTEM*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }
}

public class DEvent
{
    public int Argc;

    public string[] Argv;

    public int Code;

    public int Indent;

    /// <summary>
    /// Reads the code, indent and argument count, then that many strings; for codes other than 100,
    /// 215 and 107, backslashes in each argument become forward slashes, so "img\\a.png" is stored
    /// as "img/a.png", while those three codes keep their text unchanged.
    /// </summary>
    public DEvent(OReadData read)
    {
        try
        {
            Code = read.ReadInt();
            Indent = read.ReadInt();
            Argc = read.ReadInt();
            Argv = new string[Argc];
            for (var i = 0; i < Argc; ++i)
            {
                Argv[i] = read.ReadString();
                if (Code != 100 && Code != 215 && Code != 107)
                {
                    Argv[i] = Argv[i].Replace('\\', '/');
                }
            }
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DEvent*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    /// <summary>
    /// Builds an event from values in memory; argc and argv are stored as given, without checking
    /// that they agree.
    /// </summary>
    public DEvent(int code, int indent, int argc, string[] argv)
    {
        this.Code = code;
        this.Indent = indent;
        this.Argc = argc;
        this.Argv = argv;
    }
}

public class DFileData
{
    public string name;

    public string md5;

    public int fileSize;

    public int startPos;

    public DFileData()
    {
        name = string.Empty;
        md5 = string.Empty;
        fileSize = 0;
        startPos = 0;
    }


    /// <summary>
    /// Unlike most records here, this has no leading discarded int: it reads the name, the md5
    /// text, the size and the start position in that order.
    /// </summary>
    public void GetData(OReadData read)
    {
        name = read.ReadString();
        md5 = read.ReadString();
        fileSize = read.ReadInt();
        startPos = read.ReadInt();
    }
}

public class DFileName
{
    /// <summary>
    /// Discards one int, then reads the source selector iFrom and the name; IsNull reports true
    /// when the name is empty.
    /// </summary>
    public DFileName(OReadData read)
    {
        read.ReadInt();
        iFrom = read.ReadInt();
        strName = read.ReadString();
    }

    public bool IsNull()
    {
        return strName.Length <= 0;
    }

    public int iFrom;

    public string strName;
}

public class DFloatButtonData
{
    /// <summary>
    /// This parameterless form leaves eventList null and elementList empty.
    /// </summary>
    public DFloatButtonData()
    {
        x = 0;
        y = 0;
        name = string.Empty;
    }

    /// <summary>
    /// Layout: event count, then the events, each after a discarded int, then the position, the
    /// name, an element count and the elements; elementList is created by its field initializer, so
    /// the Add calls here work before any other setup.
    /// </summary>
    public DFloatButtonData(OReadData read)
    {
        try
        {
            int eventCount = read.ReadInt();
            eventList = new DEvent[eventCount];
            for (int i = 0; i < eventCount; i++)
            {
                read.ReadInt();
                eventList[i] = new DEvent(read);
            }
            x = read.ReadInt();
            y = read.ReadInt();
            name = read.ReadString();
            int elementCount = read.ReadInt();
            for (int i = 0; i < elementCount; i++)
            {
                elementList.Add(new DFloatButtonElementData(read));
            }
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DFloatButtonData*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    public List<DFloatButtonElementData> elementList = new List<DFloatButtonElementData>();

    public DEvent[] eventList;

    public string name;

    public int x;

    public int y;
}

public class DFloatButtonElementData
{
    public DFloatButtonElementData()
    {
        type = 0;
        x = 0;
        y = 0;
        image = string.Empty;
        isUserString = false;
        indexOfStr = 0;
        stringIndex = 0;
        varIndex = 0;
        // Defaults to white text when the element is not read from a stream.
        fontColor = new OColor(255, 255, 255);
    }

    public DFloatButtonElementData(OReadData read)
    {
        type = read.ReadInt();
        x = read.ReadInt();
        y = read.ReadInt();
        image = read.ReadString();
        isUserString = read.ReadBool();
        indexOfStr = read.ReadInt();
        stringIndex = read.ReadInt();
        varIndex = read.ReadInt();
        fontColor = new OColor(read.ReadString());
    }

    public OColor fontColor;

    public string image;

    public int indexOfStr;

    public bool isUserString;

    public int stringIndex;

    public int type;

    public int varIndex;

    public int x;

    public int y;
}

/// <summary>
/// On first run it writes a file holding a single int 0 and leaves the shared counters untouched;
/// otherwise it loads the stored count into OVal.curentOwnFlowerNum and copies it to
/// startOwnFlowerNum.
/// </summary>
public class DFlower
{
    public DFlower()
    {
        if (!File.Exists(OVal.flowerPath))
        {
            List<byte> list = new List<byte>();
            OWriteData.writeInt(list, 0, -1);
            OWriteData.writeFile(list.ToArray(), OVal.flowerPath);
        }
        else
        {
            OVal.curentOwnFlowerNum = new OReadData(OVal.flowerPath).ReadInt();
            OVal.startOwnFlowerNum = OVal.curentOwnFlowerNum;
        }
    }

    /// <summary>
    /// Rewrites the file as a single int only when it already exists, so the constructor must have
    /// run first; if the file is missing it just prints a message.
    /// </summary>
    public void SaveData(int flowerNum)
    {
        if (File.Exists(OVal.flowerPath))
        {
            File.Delete(OVal.flowerPath);
            var list = new List<byte>();
            OWriteData.writeInt(list, flowerNum, -1);
            OWriteData.writeFile(list.ToArray(), OVal.flowerPath);
        }
        else
        {
            OVal.print(OVal.flowerPath + "  不存在");
        }
    }
}

public class DGameMenu
{
    public DFileName backImage;

    public DButtonIndex[] buttons;

    /// <summary>
    /// Reads an ignored int, the background image, then a counted list of indexed buttons.
    /// </summary>
    public DGameMenu(OReadData read)
    {
        try
        {
            read.ReadInt();
            backImage = new DFileName(read);
            buttons = new DButtonIndex[read.ReadInt()];
            for (int i = 0; i < buttons.Length; ++i)
            {
                buttons[i] = new DButtonIndex(read);
            }
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DGameMenu*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }
}

public class DGameString
{
    /// <summary>
    /// Every one of the 9999 slots starts as an empty string rather than null.
    /// </summary>
    public DGameString()
    {
        try
        {
            data = new string[9999];
            for (int i = 0; i < data.Length; ++i)
            {
                data[i] = string.Empty;
            }
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DGameString*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    public string GetString(int id)
    {
        string result;
        try
        {
            // An out-of-range id returns a fixed message with the id appended rather than throwing
            // (GetString(10000) ends in "10000"), and a null slot comes back as an empty string.
            result = id < 0 || id >= data.Length
                ? "这样设计的时候是不是没有考虑过. id问题......" + id
                : data[id] != null
                    ? data[id]
                    : string.Empty;
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************GetString*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
            result = null;
        }
        return result;
    }

    public void SetString(int id, string var)
    {
        // Only the upper bound is checked here; a negative id throws in the indexer, and that
        // exception is caught and logged.
        if (id >= data.Length)
        {
            OVal.print("设置字符串超出数组数量");
            return;
        }

        try
        {
            data[id] = var;
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************SetString*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    public void SaveData(List<byte> list)
    {
        // Writes all 9999 slots in order through GetString, so null slots are saved as empty
        // strings.
        for (int i = 0; i < data.Length; ++i)
        {
            OWriteData.writeString(list, GetString(i), -1);
        }
    }

    public void SaveData(Assets.A.Module.Cloud.DSystemDefine dSystemDefine)
    {
        // Builds "count|i|value..." from non-empty slots: slots 3="a" and 7="b" give "2|3|a|7|b|",
        // which splits into ["2","3","a","7","b",""] for LoadData(string[]) to read back.
        string s = string.Empty;
        var count = 0;
        for (var i = 0; i < data.Length; i++)
        {
            var value = GetString(i);
            if (value != null && !value.Equals(string.Empty))
            {
                s = s + "|" + i + "|" + value;
                count++;
            }
        }
        s = count + s + "|";
        dSystemDefine.String = s.Split('|');
    }

    /// <summary>
    /// The old format has exactly 999 strings and no marker.
    /// </summary>
    public void LoadData(OReadData read, bool isold = false)
    {
        if (isold)
        {
            for (int i = 0; i < 999; ++i)
            {
                data[i] = read.ReadString();
            }
        }
        else
        {
            var count = 0;
            // In compatibility mode an int marker is read first: if it equals 2013122016, all 9999
            // strings follow; otherwise Seek(-4) un-reads that int and only 999 strings are read.
            if (OVal.isCompatibleOldAndroid)
            {
                var formatMark = read.ReadInt();
                count = formatMark == 2013122016 ? data.Length : 999;
                if (formatMark != 2013122016)
                {
                    read.Seek(-4);
                }
            }
            else
            {
                count = data.Length;
            }
            for (int i = 0; i < count; ++i)
            {
                data[i] = read.ReadString();
            }
        }
    }

    public void LoadData(string[] str)
    {
        // Replaces the table, so every slot not named in str stays null, which GetString reports
        // as empty; if str is null or empty, or its count is null or empty, the table is left
        // cleared.
        data = new string[9999];
        if (str == null)
        {
            return;
        }
        if (str.Length < 1)
        {
            return;
        }
        if (str[0] == null)
        {
            return;
        }
        if (str[0].Equals(string.Empty))
        {
            return;
        }
        // The loop stops at pairCount or at the end of the array, whichever comes first;
        // out-of-range indices are skipped, and non-numeric counts or indices throw
        // FormatException from Convert.ToInt32.
        var pairCount = Convert.ToInt32(str[0]);
        for (var i = 0; i < pairCount && 2 * i + 2 < str.Length; i++)
        {
            var index = Convert.ToInt32(str[2 * i + 1]);
            if (index >= 0 && index < data.Length)
            {
                data[index] = str[2 * i + 2];
            }
        }
    }

    private string[] data;
}

public class DGameSystem
{
    public bool autoRun;

    public int BgmV;

    public string BgmP;

    public int BgsV;

    public string BgsP;

    public DFlower flower;

    public bool quickRun;

    public int SeV;

    public int VoiceV;

    public DSaveFile.SaveOther other;

    public DSaveFile.SaveReplay replay;

    public DGameString strGame;

    public DUserID userId;

    public DGameVariables varsEx;

    public DGameVariables vars;

    /// <summary>
    /// Volumes default to 100, vars is a plain table and varsEx the extended one, which loads its
    /// persistent data in its constructor; flower is created only when OVal.isNormalGame is false
    /// and stays null otherwise.
    /// </summary>
    public DGameSystem()
    {
        try
        {
            autoRun = quickRun = false;
            BgmV = SeV = VoiceV = BgsV = 100;
            BgmP = BgsP = string.Empty;
            userId = new DUserID();
            vars = new DGameVariables(false);
            varsEx = new DGameVariables(true);
            strGame = new DGameString();
            replay = new DSaveFile.SaveReplay();
            other = new DSaveFile.SaveOther();
            if (!OVal.isNormalGame)
            {
                flower = new DFlower();
            }
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DGameSystem*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }
}

public class DGameVariables
{
    public List<int> exValueToEmpty = new List<int>();

    public int EXVarChangeCount;

    public bool HaveChange;

    public int[] exdata;

    public bool isEx;

    private int[] data;

    /// <summary>
    /// data always has 9999 slots; exdata is prepared only when ex is true, coming from the cloud
    /// string, from a freshly written all-zero file when cloud is closed, or from the existing
    /// file.
    /// </summary>
    public DGameVariables(bool ex = false)
    {
        try
        {
            data = new int[9999];
            isEx = ex;
            if (ex)
            {
                if (!File.Exists(OVal.ExVarPath))
                {
                    if (!OVal.CloseCloud)
                    {
                        exdata = new int[9999];
                        var exString = Assets.A.Module.Cloud.OperationCloud.GetInstance().ExString;
						if(exString != string.Empty)
						{
							LoadExData(Assets.A.Module.Cloud.OperationCloud.GetInstance().EXDataClip(exString));
						}
                    }
                    else
                    {
                        // With cloud closed and no file, 9999 zero ints are written so that later
                        // runs take the file branch.
                        exdata = new int[9999];
                        var list = new List<byte>();
                        for (var i = 0; i < exdata.Length; i++)
                        {
                            OWRFile.writeInt(0, list);
                        }
                        OWriteData.writeFile(OWriteData.listToByte(list), OVal.ExVarPath);
                    }
                }
                else
                {
                    // Old save data stores only 999 ints, so that many are read before the array
                    // is widened.
                    exdata = new int[OVal.IsOldSaveData ? 999 : 9999];
                    var oReadData = new OReadData(OVal.ExVarPath);
                    for (var i = 0; i < exdata.Length; i++)
                    {
                        exdata[i] = oReadData.ReadInt();
                    }
                    if (OVal.IsOldSaveData)
                    {
                        var resized = new int[9999];
                        for (var i = 0; i < resized.Length; i++)
                        {
                            // Old values fill indices 0 to 998, and indices 999 to 9998 become 0.
                            resized[i] = i < 999 ? exdata[i] : 0;
                        }
                        exdata = resized;
                    }
                }
            }
        }
        catch (Exception exception)
        {

			Assets.A.LogUtils.GetInstance().WriteLog("****************DGameVariables*******************");
			Assets.A.LogUtils.GetInstance().WriteLog(exception.Message);
        }
    }

    /// <summary>
    /// Any out-of-range id reads slot 9998, and SetVar sends out-of-range writes to that same slot,
    /// so SetVar(-5, 7) followed by GetVar(12345) returns 7.
    /// </summary>
    public int GetVar(int id)
    {
		if (id < data.Length && id >= 0)
		{
			return data[id];
		}
        return data[9998];
    }

    public void SetVar(int id, int var)
    {
        if (id > 9998 || id < 0)
        {
            id = 9998;
        }
        data[id] = var;
    }

    public void SaveData(List<byte> list)
    {
        for (int i = 0; i < data.Length; ++i)
        {
            OWriteData.writeInt(list, data[i], -1);
        }
    }

    /// <summary>
    /// Writes exdata.Length ints, which requires an instance built with ex true, since exdata is
    /// otherwise null.
    /// </summary>
    public void SaveExData(List<byte> list)
    {
        for (int i = 0; i < exdata.Length; ++i)
        {
            OWriteData.writeInt(list, exdata[i], -1);
        }
    }

    public void SaveData(Assets.A.Module.Cloud.DSystemDefine dSystemDefine)
    {
        // Uses the same "count|index|value|" layout as DGameString and skips zeros, which is
        // lossless because LoadData(string[]) starts from a zeroed array.
        string s = string.Empty;
        int count = 0;
        for (int i = 0; i < data.Length; ++i)
        {
            if (data[i] != 0)
            {
                s = s + "|" + i + "|" + data[i];
                count++;
            }
        }
        s = count + s + "|";
        dSystemDefine.Vars = s.Split('|');
    }

    /// <summary>
    /// Uses the same marker and Seek(-4) scheme as DGameString.LoadData, reading ints instead of
    /// strings.
    /// </summary>
    public void LoadData(OReadData read, bool isold = false)
    {
        if (isold)
        {
            for (int i = 0; i < 999; ++i)
            {
                data[i] = read.ReadInt();
            }
        }
        else
        {
            var count = 0;
            if (OVal.isCompatibleOldAndroid)
            {
                int formatMark = read.ReadInt();
                count = formatMark == 2013122016 ? data.Length : 999;
                if (formatMark != 2013122016)
                {
                    read.Seek(-4);
                }
            }
            else
            {
                count = data.Length;
            }
            for (int i = 0; i < count; ++i)
            {
                data[i] = read.ReadInt();
            }
        }
    }

    public void LoadData(string[] Vars)
    {
        // Resets every slot to 0 first, so any index not present in Vars ends up 0 after loading.
        data = new int[9999];
        if (Vars == null)
        {
            return;
        }
        if (Vars.Length < 1)
        {
            return;
        }
        if (Vars[0] == null)
        {
            return;
        }
        if (Vars[0].Equals(string.Empty))
        {
            return;
        }
        int pairCount = Convert.ToInt32(Vars[0]);
        for (int i = 0; i < pairCount && 2 * i + 2 < Vars.Length; ++i)
        {
            int index = Convert.ToInt32(Vars[2 * i + 1]);
            if (index >= 0 && index < data.Length)
            {
                data[index] = Convert.ToInt32(Vars[2 * i + 2]);
            }
        }
    }

    /// <summary>
    /// Only the first call, gated by OVal.isFirstLoadData, which is cleared before reading, copies
    /// the values; later calls read and discard the same number of ints so the reader still moves
    /// past the block.
    /// </summary>
    public void LoadExData(OReadData read, bool isold = false)
    {
        if (OVal.isFirstLoadData)
        {
            OVal.isFirstLoadData = false;
            if (isold)
            {
                for (int i = 0; i < 999; ++i)
                {
                    exdata[i] = read.ReadInt();
                }
            }
            else
            {
                for (int i = 0; i < exdata.Length; ++i)
                {
                    exdata[i] = read.ReadInt();
                }
            }
        }
        else if (isold)
        {
            for (var i = 0; i < 999; i++)
            {
                read.ReadInt();
            }
        }
        else
        {
            for (var i = 0; i < exdata.Length; i++)
            {
                read.ReadInt();
            }
        }
    }

    public void LoadExData(string[] Vars)
    {
        // Replaces exdata with a zeroed 9999-slot array and fills it from the same pair layout as
        // LoadData(string[]).
        exdata = new int[9999];
        if (Vars == null)
        {
            return;
        }
        if (Vars.Length < 1)
        {
            return;
        }
        if (Vars[0] == null)
        {
            return;
        }
        if (Vars[0].Equals(string.Empty))
        {
            return;
        }
        int pairCount = Convert.ToInt32(Vars[0]);
        for (int i = 0; i < pairCount && 2 * i + 2 < Vars.Length; ++i)
        {
            int index = Convert.ToInt32(Vars[2 * i + 1]);
            if (index >= 0 && index < exdata.Length)
            {
                exdata[index] = Convert.ToInt32(Vars[2 * i + 2]);
            }
        }
    }

    /// <summary>
    /// A non-extended instance answers from data instead; neither branch redirects out-of-range ids
    /// the way GetVar does.
    /// </summary>
    public int GetExVar(int id)
    {
        if (!isEx)
        {
            return data[id];
        }
        return exdata[id];
    }

    public void SetExVar(int id, int var)
    {
        if (!isEx)
        {
            return;
        }
        exdata[id] = var;
        HaveChange = true;
        // With cloud enabled, each change is counted, ids set to 0 are added to exValueToEmpty,
        // and every 30th change uploads the extended data and resets the counter.
        if (!OVal.CloseCloud)
        {
            if (var == 0)
            {
                exValueToEmpty.Add(id);
            }
            EXVarChangeCount++;
            if (EXVarChangeCount >= 30)
            {
                Assets.A.Module.Cloud.OperationCloud.GetInstance().UpLoadSaveExInfo();
                EXVarChangeCount = 0;
            }
        }
        // When the file exists it is deleted and the whole array is serialized again; writing the
        // bytes back is gated on cloud being closed.
        if (File.Exists(OVal.ExVarPath))
        {
            File.Delete(OVal.ExVarPath);
            var list = new List<byte>();
            for (var i = 0; i < exdata.Length; i++)
            {
                OWRFile.writeInt(exdata[i], list);
            }
            if (OVal.CloseCloud)
            {
                OWriteData.writeFile(OWriteData.listToByte(list), OVal.ExVarPath);
            }
            OVal.print(string.Concat(new object[]
            {
                    ">>>",
                    GetType(),
                    ", create huge.oge success,write<",
                    exdata[id],
                    ">,id = <",
                    id,
                    ">"
            }));
        }
        else
        {
            OVal.print(OVal.ExVarPath + "不存在");
        }
    }

    /// <summary>
    /// Reads the global OVal.system.varsEx rather than this instance, and uses a different layout
    /// from SaveData: exdata[5]=3 and exdata[9]=1 give "2|5|3|9|1|".
    /// </summary>
    public string SaveCloudExdata()
    {
        var text = string.Empty;
        var exValues = OVal.system.varsEx.exdata;
        var count = 0;
        for (var i = 0; i < exValues.Length; i++)
        {
            if (exValues[i] != 0)
            {
                text = text + i + "|" + exValues[i] + "|";
                count++;
            }
        }
        return count + "|" + text;
    }
}

public class DHeadr
{
    public int ver;

    public int MaxPicWidth;

    public int MaxPicHeight;

    public string guid;

    public string title;

    public int pver;

    public int GWidth;

    public int GHeight;

    /// <summary>
    /// Reads the version, the game width and height, then the max picture height before its width,
    /// the guid, the title, pver and two ignored ints; it then publishes the version and game size
    /// to OVal, so constructing it changes global state.
    /// </summary>
    public DHeadr(OReadData read)
    {
        ver = read.ReadInt();
        GWidth = read.ReadInt();
        GHeight = read.ReadInt();
        MaxPicHeight = read.ReadInt();
        MaxPicWidth = read.ReadInt();
        guid = read.ReadString();
        title = read.ReadString();
        pver = read.ReadInt();
        read.ReadInt();
        read.ReadInt();
        OVal.DataVersion = ver;
        OVal.GameWidth = GWidth;
        OVal.GameHeight = GHeight;
    }
}

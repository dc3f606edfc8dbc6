// Stand-in for the game editor's export (not the editor): reads the plain text game description.
//
// UTF-8, one item a line; blank and '#' lines are skipped; anything left out has a default.
//   <key> <field> ...        a setting: fields split on spaces, the LAST one takes the rest of the line;
//                            '-' = empty string; of a single-valued key the last line counts.
//   image <path> <source>    pack <source> (relative to the description) into Resources.oge under its
//                            Game/Graphics path: "image Background/title.png title.png".
//   oaf <path> <bg> <part>=<pic>:<frames>,<pic>:<frames>... <part>=...
//                            a dynamic picture (Dofadata format) packed under its Game/Graphics path: background
//                            <bg> ('-' none), then each part's frames (picture file, how many updates it shows)
//   payitem <itemId> <exVarIndex>                      a pay item (iapitem.dll)
//   story <id> <name>                                  a story; the event lines below are its events
//   <code> <indent> <arg>|<arg>|...                    an event of the story/custom UI/item/float above;
//       args split on '|', empty ones allowed, none if nothing follows the indent; {bar} = a literal '|'.
//   cui <effect> <mouseExit> <keyExit>                 a custom UI; its pre-load events follow,
//   cui.after                                          then its after-load events;
//   cui.item <type> <userString> <image1> <image2> <stringIndex> <userVar> <x> <y> <userIndex> <index>
//            <maxIndex> <color>                        one of its items; the item's events follow
//   float <x> <y> <name>                               a float button; its events follow
//   float.element <type> <x> <y> <image> <userString> <indexOfStr> <stringIndex> <varIndex> <color>
// Keys [default]; booleans 1/0; I X Y = index into the button list, x, y; FILE = name inside the folder
// that the scripts add (title.image: Background/, button: Button/, msg/menu/setting: UI/).
//   size W H [960 540]  version [104]  maxpic W H [size]  guid  title [Untitled]  pver [0]  savesize [0]
//   project [title]  gameid [0]  font SIZE NAME [24 SimHei]  fontchars TEXT (extra glyphs, e.g. traditional forms)
//   fontcolor TALK UI [255,255,255 0,0,0]
//   fontstyle [0]  skiptitle [0]  start STORYID [1]  icon FILE  showad [0]  authorwords TIMING TEXT
//   autorun [0]  systemmenu [1]  se.click|se.move|se.cancel|se.error FILE VOLUME [- 100]
//   button NAME NORMAL HOVER X Y (repeated, indexed from 0)  uiinitsave [0]  menuindex [10001: none]
//   title.showlogo [1 if a logo]  title.logo FILE  title.image FILE  title.draw [1]  title.bgm FILE VOLUME
//   title.button I X Y (repeated: NewGame LoadGame CG BGM Setting Exit)
//   menu.back FILE  menu.button I X Y (repeated: Save Load Replay Auto System Back)
//   cg.back FILE  cg.grid COLUMN SPANROW SPANCOL [4 150 220]  cg.message SHOW X Y  cg.pic ZOOM X Y [5 0 0]
//   cg.nopic  cg.item FILE NAME MESSAGE  cg.viewport X Y W H [0 0 size]  cg.backbutton I X Y  cg.closebutton
//   bgm.back  bgm.grid  bgm.show PIC MSG  bgm.pic X Y  bgm.msg X Y  bgm.name X Y  bgm.noname TEXT  bgm.nopic
//   bgm.item MUSIC PIC NAME MESSAGE  bgm.viewport  bgm.selectbutton  bgm.closebutton
//   save.pic ZOOM X Y [5 10 10]
//   msg.back FILE X Y  msg.text X Y [20 20]  msg.faceborder FILE X Y  msg.button I X Y (repeated: Save Load
//   Menu Replay Auto)  msg.name FILE X Y  msg.nametext X Y CENTER [10 8 0]  msg.facestyle  msg.choicebutton
//   replay.back  replay.closebutton  replay.viewport
//   setting.back  setting.title SHOW I X Y [1 0 0 0]  setting.full SHOW I X Y  setting.win  setting.auto [1]
//   setting.autoon  setting.autooff  setting.closebutton  setting.show BGM SE VOICE [1 1 1]
//   setting.bar NONE MOVE  setting.bgm X Y  setting.se X Y  setting.voice X Y
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class EventLine
{
    public int Code;
    public int Indent;
    public string[] Args;
}

/// <summary>A story, custom UI (+ item), float button (+ element): its fields and events</summary>
public class Block
{
    public string[] Fields;
    public List<EventLine> Events = new List<EventLine>();
    public List<EventLine> After = new List<EventLine>();
    public List<Block> Items = new List<Block>();
}

public class GameDescription
{
    public static readonly string[] CuiItemDefaults = { "0", "0", "", "", "0", "0", "0", "0", "0", "0", "0", "255,255,255" };
    public static readonly string[] FloatElementDefaults = { "0", "0", "0", "", "0", "0", "0", "0", "255,255,255" };

    public string BaseDir;
    public List<KeyValuePair<string, string>> Images = new List<KeyValuePair<string, string>>();
    public List<KeyValuePair<string, int>> PayItems = new List<KeyValuePair<string, int>>();
    public List<Block> Stories = new List<Block>();
    public List<Block> Cuis = new List<Block>();
    public List<Block> Floats = new List<Block>();
    private Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
    private HashSet<string> used = new HashSet<string>();

    public static GameDescription Load(string path)
    {
        GameDescription d = new GameDescription();
        d.BaseDir = Path.GetDirectoryName(Path.GetFullPath(path));
        string[] lines = File.ReadAllLines(path, Encoding.UTF8);
        for (int i = 0; i < lines.Length; i++)
        {
            try
            {
                d.ParseLine(lines[i].Trim());
            }
            catch (Exception e)
            {
                throw new FormatException(path + ":" + (i + 1) + ": " + e.Message, e);
            }
        }
        return d;
    }

    private List<EventLine> current;

    private void ParseLine(string line)
    {
        if (line.Length == 0 || line[0] == '#')
            return;
        string rest;
        string key = Head(line, out rest);
        int code;
        if (int.TryParse(key, out code))
        {
            if (current == null)
                throw new FormatException("event line outside a story, custom UI or float button");
            EventLine e = new EventLine { Code = code, Indent = int.Parse(Head(rest, out rest)) };
            e.Args = rest.Length == 0 ? new string[0] : Array.ConvertAll(rest.Split('|'), Unescape);
            current.Add(e);
            return;
        }
        string[] v;
        switch (key)
        {
            case "image":
                v = Fields(rest, "", "");
                Images.Add(new KeyValuePair<string, string>(v[0], v[1]));
                break;
            case "payitem":
                v = Fields(rest, "", "0");
                PayItems.Add(new KeyValuePair<string, int>(v[0], int.Parse(v[1])));
                break;
            case "story":
                current = Add(Stories, rest, "1", "").Events;
                break;
            case "cui":
                current = Add(Cuis, rest, "0", "0", "0").Events;
                break;
            case "cui.after":
                current = Last(Cuis).After;
                break;
            case "cui.item":
                current = Add(Last(Cuis).Items, rest, CuiItemDefaults).Events;
                break;
            case "float":
                current = Add(Floats, rest, "0", "0", "").Events;
                break;
            case "float.element":
                Add(Last(Floats).Items, rest, FloatElementDefaults);
                break;
            default:
                List<string> list;
                if (!values.TryGetValue(key, out list))
                    values[key] = list = new List<string>();
                list.Add(rest);
                break;
        }
    }

    private static Block Add(List<Block> list, string rest, params string[] defaults)
    {
        Block b = new Block { Fields = Fields(rest, defaults) };
        list.Add(b);
        return b;
    }

    private static Block Last(List<Block> list)
    {
        if (list.Count == 0)
            throw new FormatException("a 'cui.' or 'float.' line before its 'cui' or 'float'");
        return list[list.Count - 1];
    }

    /// <summary>The last line of a single-valued key, split into as many fields as there are defaults</summary>
    public string[] Get(string key, params string[] defaults)
    {
        used.Add(key);
        List<string> list;
        return Fields(values.TryGetValue(key, out list) ? list[list.Count - 1] : "", defaults);
    }

    /// <summary>Every line of a repeated key, in order</summary>
    public List<string[]> All(string key, params string[] defaults)
    {
        used.Add(key);
        List<string[]> r = new List<string[]>();
        List<string> list;
        if (values.TryGetValue(key, out list))
            foreach (string s in list)
                r.Add(Fields(s, defaults));
        return r;
    }

    /// <summary>Keys that were given but never asked for (misspelt)</summary>
    public IEnumerable<string> UnusedKeys()
    {
        foreach (string k in values.Keys)
            if (!used.Contains(k))
                yield return k;
    }

    private static string Head(string s, out string rest)
    {
        int sp = s.IndexOfAny(new[] { ' ', '\t' });
        rest = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
        return sp < 0 ? s : s.Substring(0, sp);
    }

    /// <summary>As many fields as defaults (missing ones take the default), the last one taking the rest</summary>
    public static string[] Fields(string s, params string[] defaults)
    {
        string[] f = (string[])defaults.Clone();
        int p = 0;
        for (int i = 0; i < f.Length; i++)
        {
            while (p < s.Length && char.IsWhiteSpace(s[p]))
                p++;
            if (p >= s.Length)
                break;
            int e = i < f.Length - 1 ? p : s.Length;
            while (e < s.Length && !char.IsWhiteSpace(s[e]))
                e++;
            string t = s.Substring(p, e - p);
            f[i] = t == "-" ? "" : Unescape(t);
            p = e;
        }
        return f;
    }

    private static string Unescape(string s) => s.Replace("{bar}", "|");
}

// Stands in for the person at the phone: typed commands (frames, click, rclick, back, press, send, screen, quit) and a
// text view of what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    public sealed partial class Player
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Runs one command line and returns what it printed (log lines included).
        public string Run(string line)
        {
            StringBuilder outer = command, mine = command = new StringBuilder();
            try
            {
                Execute((line ?? "").Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                Print("error: bad arguments: " + line);
            }
            finally
            {
                EndIfAsked();
                command = outer;
                outer?.Append(mine);
            }
            return mine.ToString();
        }

        void Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            int sp = line.IndexOf(' ');
            string verb = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (Ended && verb != "screen")
            {
                Print("error: the run has ended");
                return;
            }
            switch (verb)
            {
                case "frames":
                    int n = int.Parse(a[0], Inv);
                    for (int i = 0; i < n && !quitPending; i++)
                    {
                        Host.RunFrame();
                    }
                    break;
                case "click":
                    Host.Click(float.Parse(a[0], Inv), float.Parse(a[1], Inv));
                    break;
                case "rclick":
                    Host.Click(float.Parse(a[0], Inv), float.Parse(a[1], Inv), 1);
                    break;
                case "back":
                    Host.KeyPress(KeyCode.Escape);
                    break;
                case "press":
                    Press(rest);
                    break;
                case "send":
                    Send(a[0], a.Length < 2 ? null : rest.Substring(a[0].Length).Trim());
                    break;
                case "screen":
                    ScreenLines().ForEach(Print);
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    Print("error: unknown command: " + line);
                    break;
            }
        }

        // Clicks the centre of the n-th (NAME#n) visible interactable Button or Slider named NAME: by its
        // GameObject name, its sprite's texture name or the glyph text under it.
        void Press(string name)
        {
            string asked = name;
            int nth = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, Inv, out int k) && k > 0)
            {
                nth = k;
                name = name.Substring(0, hash);
            }
            foreach (GameObject g in Host.DrawOrder())
            {
                Selectable s = g.GetComponent<Button>() ?? (Selectable)g.GetComponent<Slider>();
                Image img = g.GetComponent<Image>();
                bool named = g.name == name || TextureName(img) == name || FirstText(g.transform) == name;
                if (s == null || !s.interactable || !named || --nth > 0)
                {
                    continue;
                }
                Rect r = Host.ScreenRect(g.transform);
                float x = r.x + r.width / 2, y = r.y + r.height / 2;
                Print("[press] " + asked + " at " + x.ToString(Inv) + " " + y.ToString(Inv));
                Host.Click(x, y);
                return;
            }
            Print("error: nothing to press named " + asked);
        }

        static string TextureName(Image img)
        {
            return img == null || img.sprite == null ? null : img.sprite.texture != null ? img.sprite.texture.name : img.sprite.name;
        }

        static string FirstText(Transform t)
        {
            string s = Glyphs(t, out _, out _);
            for (int i = 0; s == null && i < t.childCount; i++)
            {
                s = t.GetChild(i).gameObject.activeSelf ? FirstText(t.GetChild(i)) : null;
            }
            return s;
        }

        // UnitySendMessage: a public method of that name on a behaviour of the OMain object, with the string.
        void Send(string method, string arg)
        {
            int need = arg == null ? 0 : 1;
            foreach (MonoBehaviour b in MainObject != null ? MainObject.GetComponentsInChildren<MonoBehaviour>(true) : new MonoBehaviour[0])
            {
                foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || ps.Length < need || Array.Exists(ps, p => p.Position >= need && !p.IsOptional))
                    {
                        continue;
                    }
                    object[] args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++)
                    {
                        args[i] = i < need ? Convert.ChangeType(arg, ps[i].ParameterType, Inv) : ps[i].DefaultValue;
                    }
                    Print("[send] " + method + (arg == null ? "" : " " + arg));
                    try
                    {
                        object r = m.Invoke(b, args);
                        if (r is IEnumerator routine)
                        {
                            b.StartCoroutine(routine);
                        }
                        else if (m.ReturnType != typeof(void))
                        {
                            Print("[send] " + method + " -> " + r);
                        }
                    }
                    catch (TargetInvocationException e)
                    {
                        UnityEngine.Debug.LogException(e.InnerException ?? e);
                    }
                    return;
                }
            }
            Print("error: OMain has no method " + method + (arg == null ? "()" : "(string)"));
        }

        // The text view, one line per active, visible UI element in drawing order:
        //   path x y w h texture alpha       texture: its name, or WxH when it has none
        //   path x y w h color=R,G,B alpha   a RawImage without texture: Unity fills it with its colour
        //   path x y w h text="..." alpha    a glyph holder: its active glyphs' names, the box around them;
        //                                     or a Text: its text, its own box
        //   ... rot=N                         appended when the element or a parent is rotated (degrees)
        public List<string> ScreenLines()
        {
            List<string> lines = new List<string>();
            Dictionary<GameObject, GameObject> parent = new Dictionary<GameObject, GameObject>();
            foreach (GameObject g in Host.DrawOrder())
            {
                Transform t = g.transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    parent[t.GetChild(i).gameObject] = g;
                }
                if (parent.TryGetValue(g, out GameObject up) && Glyphs(up.transform, out _, out _) != null)
                {
                    continue;
                }
                string text = Glyphs(t, out Rect box, out float a);
                Image img = g.GetComponent<Image>();
                RawImage raw = g.GetComponent<RawImage>();
                Text label = text == null ? g.GetComponent<Text>() : null;
                text = text ?? label?.text;
                Texture tex = img != null && img.sprite != null ? img.sprite.texture : raw?.texture;
                string name = text != null ? "text=\"" + text + "\"" : img != null && img.sprite != null ? TextureName(img) : raw != null && tex == null ? Colour(raw.color) : tex?.name;
                if (label != null || text == null)
                {
                    a = label != null ? label.color.a : img != null && img.sprite != null ? img.color.a : raw != null ? raw.color.a : 0;
                    box = Host.ScreenRect(t);
                }
                if (name == null || Alpha(a) == 0 || text == "")
                {
                    continue;
                }
                name = name.Length > 0 ? name : tex != null ? tex.width + "x" + tex.height : "?";
                string path = g.name;
                float rot = t.localEulerAngles.z;
                for (GameObject p = g; parent.TryGetValue(p, out p);)
                {
                    path = p.name + "/" + path;
                    rot += p.transform.localEulerAngles.z;
                }
                lines.Add(path + " " + Round(box.x) + " " + Round(box.y) + " " + Round(box.width) + " " + Round(box.height) + " " + name + " " + Alpha(a) + (rot != 0 ? " rot=" + Round(rot) : ""));
            }
            return lines;
        }

        public string Screen()
        {
            return string.Join("\n", ScreenLines());
        }

        // A glyph holder (every child named by one character, with an Image): the text of its active
        // children, their bounding box and highest alpha; null if t is no holder.
        static string Glyphs(Transform t, out Rect box, out float alpha)
        {
            box = default;
            alpha = 0;
            StringBuilder sb = new StringBuilder();
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject c = t.GetChild(i).gameObject;
                Image img = c.GetComponent<Image>();
                if (img == null || new StringInfo(c.name ?? "").LengthInTextElements != 1)
                {
                    return null;
                }
                if (c.activeSelf)
                {
                    Rect r = Host.ScreenRect(c.transform);
                    sb.Append(c.name);
                    alpha = Math.Max(alpha, img.color.a);
                    x0 = Math.Min(x0, r.x);
                    y0 = Math.Min(y0, r.y);
                    x1 = Math.Max(x1, r.x + r.width);
                    y1 = Math.Max(y1, r.y + r.height);
                }
            }
            box = sb.Length > 0 ? new Rect(x0, y0, x1 - x0, y1 - y0) : default;
            return t.childCount > 0 ? sb.ToString() : null;
        }

        static string Colour(Color c)
        {
            return "color=" + Alpha(c.r) + "," + Alpha(c.g) + "," + Alpha(c.b);
        }

        static int Round(float v)
        {
            return (int)Math.Round(v, MidpointRounding.AwayFromZero);
        }

        static int Alpha(float a)
        {
            return Round(Math.Clamp(a, 0, 1) * 255);
        }
    }
}

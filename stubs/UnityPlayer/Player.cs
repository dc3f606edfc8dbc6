// Stands in for the Unity player that hosts the scripts: the scene objects and prefabs that the scripts
// find by name, OMain on its GameObject, the native side's StartGame call, the log and the end of a run.
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public sealed class PlayerOptions
    {
        public string Root;             // folder holding <GIndex>/
        public string GIndex;
        public string Guid;             // default: GIndex
        public string Version = "1.0";
        public string Token = "token";
        public string User = "user";
        public bool Free;               // isFreeUser
        public bool Independent;        // isNormalGame = false
        public int Width = 960;
        public int Height = 540;
        public int Tw;                  // 1 traditional, 0 simplified, other: none
        public bool En;
        public int Flowers;
        public string ResourcesFolder;  // read as well as <repo>/src/Resources (a game's own Resources)
        public bool Echo;               // also write printed lines to the console
        public string Commands;         // --commands FILE (console only)

        public static PlayerOptions Parse(string[] args)
        {
            PlayerOptions o = new PlayerOptions { Echo = true };
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                Func<string> next = () => i + 1 < args.Length ? args[++i] : throw new ArgumentException(a + " needs a value");
                switch (a)
                {
                    case "--root": o.Root = next(); break;
                    case "--gindex": o.GIndex = next(); break;
                    case "--guid": o.Guid = next(); break;
                    case "--version": o.Version = next(); break;
                    case "--token": o.Token = next(); break;
                    case "--user": o.User = next(); break;
                    case "--free": o.Free = true; break;
                    case "--independent": o.Independent = true; break;
                    case "--en": o.En = true; break;
                    case "--tw": o.Tw = int.Parse(next()); break;
                    case "--flowers": o.Flowers = int.Parse(next()); break;
                    case "--commands": o.Commands = next(); break;
                    case "--resources": o.ResourcesFolder = next(); break;
                    case "--screen":
                        string[] wh = next().ToLowerInvariant().Split('x');
                        o.Width = int.Parse(wh[0]);
                        o.Height = int.Parse(wh[1]);
                        break;
                    default: throw new ArgumentException("unknown option " + a);
                }
            }
            if (string.IsNullOrEmpty(o.Root) || string.IsNullOrEmpty(o.GIndex))
            {
                throw new ArgumentException("--root and --gindex are required");
            }
            return o;
        }
    }

    public sealed partial class Player
    {
        public static Player Current { get; private set; }

        public readonly PlayerOptions Options;
        public readonly Activity Activity;
        public readonly StringBuilder Output = new StringBuilder();
        public string GameIndex { get; private set; }
        public GameObject MainObject { get; private set; }
        public OMain Main { get; private set; }
        public bool Ended { get; private set; }
        /// <summary>The native side leaves U3DToiOSMD5String unanswered (a device without it)</summary>
        public bool NoMd5Answer;
        StringBuilder command;
        bool quitPending;

        Player(PlayerOptions options)
        {
            Options = options;
            Activity = new Activity(this);
        }

        public static Player Start(PlayerOptions o)
        {
            Player p = new Player(o);
            Current = p;
            Host.Reset();
            Host.LogSink = p.Log;
            Host.OnQuit = () => p.quitPending = true;
            string resources = Path.Combine(RepoRoot(), "src", "Resources");
            Host.ResourcesFolders = o.ResourcesFolder == null ? new[] { resources } : new[] { resources, o.ResourcesFolder };
            Host.SetScreen(o.Width, o.Height);
            // The platform is fixed to Android whatever the run uses, whereas a real Unity player
            // reports the device's own platform.
            Host.SetPlatform(RuntimePlatform.Android);
            string root = Path.GetFullPath(o.Root).TrimEnd('/');
            string game = root + "/" + o.GIndex;
            Host.SetDataPath(o.Independent ? game : root, o.Independent ? game : root);
            p.GameIndex = string.Join("|", o.Guid ?? o.GIndex, o.Flowers, "False", o.User, o.Version, o.Token, o.GIndex, o.Width, o.Height, o.Free ? "True" : "False",
                o.Independent ? "False" : "True", o.Tw, o.Independent ? game : root + "/", o.En ? 1 : 0, game + "/Resources.oge");
            BuildScene(o.Width, o.Height);
            BuildPrefabs();
            Host.RegisterJava("com.unity3d.player.UnityPlayer", "currentActivity", p.Activity);
            string ios = IosNative.Install();
            if (ios != null)
            {
                p.Print("[ios] not installed: " + ios);
            }
            p.MainObject = new GameObject { name = "OMain" };
            p.Main = p.MainObject.AddComponent<OMain>();
            p.MainObject.AddComponent<Pay>();
            Host.RunFrame();
            p.Print("[player] StartGame " + p.GameIndex);
            try
            {
                p.Main.StartGame(p.GameIndex);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            p.EndIfAsked();
            return p;
        }

        static string RepoRoot()
        {
            foreach (string start in new[] { Path.GetDirectoryName(typeof(Player).Assembly.Location), Directory.GetCurrentDirectory() })
            {
                for (string d = start; !string.IsNullOrEmpty(d); d = Path.GetDirectoryName(d))
                {
                    if (File.Exists(Path.Combine(d, "Game.csproj")) && Directory.Exists(Path.Combine(d, "src", "Resources")))
                    {
                        return d;
                    }
                }
            }
            throw new DirectoryNotFoundException("repository root (Game.csproj + src/Resources) not found");
        }

        static GameObject Make(string name, Transform parent, bool active = true)
        {
            GameObject g = new GameObject { name = name };
            g.transform.SetParent(parent, false);
            g.SetActive(active);
            return g;
        }

        // The scene objects that the scripts look up by name.
        static void BuildScene(int w, int h)
        {
            Make("Main Camera", null).AddComponent<Camera>();
            GameObject canvas = Make("Canvas", null);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(w, h);
            canvas.transform.localPosition = new Vector3(0, h, 0);
            GameObject ui = Make("UIRoot", canvas.transform);
            ((RectTransform)ui.transform).sizeDelta = new Vector2(w, h);
            Make("EventSystem", null).AddComponent<EventSystem>();
            GameObject weather = Make("WeatherController", null);
            foreach (string n in new[] { "wind", "rain", "snow" })
            {
                Make(n, weather.transform, false);
            }
            BuildPanels(canvas.transform, w, h);
        }

        // Under Canvas, hidden, centred: the recharge panels ([0] Chinese, [1] English; Recharge sets their
        // picture) and the award panels (Award); pictures from src/Resources.
        static void BuildPanels(Transform canvas, int w, int h)
        {
            foreach (string n in new[] { "recharge", "recharge_en" })
            {
                GameObject r = Place(Make(n, canvas, false), (w - 600) / 2, (h - 400) / 2, 600, 400);
                r.AddComponent<Image>();
                r.AddComponent<Recharge>();
                GameObject select = Place(Make("select", r.transform), 30, 140, 540, 100);
                string[] money = { "120", "180", "210", "300" };
                for (int i = 0; i < money.Length; i++)
                {
                    Picture(Place(Make("money+" + money[i], select.transform), i * 140, 0, 120, 100), "recharge_select").AddComponent<Button>();
                }
                GameObject submit = Picture(Place(Make("submit", r.transform), 200, 280, 200, 60), "recharge_submit");
                submit.AddComponent<Button>();
                Place(Make("Text", submit.transform), 0, 0, 200, 60).AddComponent<Text>();
                Picture(Place(Make("close", r.transform), 550, 10, 40, 40), "panel_close").AddComponent<Button>();
            }
            foreach (string n in new[] { "award", "award_en" })
            {
                GameObject a = Picture(Place(Make(n, canvas, false), (w - 600) / 2, (h - 400) / 2, 600, 400), n);
                a.AddComponent<Award>();
                Picture(Place(Make("close", a.transform), 550, 10, 40, 40), "panel_close").AddComponent<Button>();
            }
        }

        // x, y: the top-left corner from the parent's top-left, y down
        static GameObject Place(GameObject g, float x, float y, float width, float height)
        {
            g.transform.localPosition = new Vector3(x, -y, 0);
            ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
            return g;
        }

        static GameObject Picture(GameObject g, string texture)
        {
            Texture2D t = (Texture2D)Resources.Load(texture);
            g.AddComponent<Image>().sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            return g;
        }

        // Prefab/Button, Prefab/ButtonFont, Prefab/ButtonPic with the children that UButton* use.
        static void BuildPrefabs()
        {
            Host.RegisterPrefab("Prefab/Button", ButtonRoot("Button"));
            GameObject font = ButtonRoot("ButtonFont");
            Make("Text", font.transform);
            Host.RegisterPrefab("Prefab/ButtonFont", font);
            GameObject pic = ButtonRoot("ButtonPic");
            Make("Pic", pic.transform).AddComponent<RawImage>();
            Make("NameText", pic.transform);
            Make("DateText", pic.transform);
            Make("TimeLimitIcon", pic.transform, false).AddComponent<Image>();
            Host.RegisterPrefab("Prefab/ButtonPic", pic);
        }

        static GameObject ButtonRoot(string name)
        {
            GameObject g = Make(name, null);
            g.AddComponent<Image>();
            g.AddComponent<Button>();
            return g;
        }

        // Everything the player shows goes through here: kept for tests, echoed to the console if asked.
        public void Print(string line)
        {
            Output.Append(line).Append('\n');
            command?.Append(line).Append('\n');
            if (Options.Echo)
            {
                Console.WriteLine(line);
            }
        }

        // The engine's log (Debug.Log, the scripts' OVal.print); a stack trace keeps its first project frames.
        void Log(string text)
        {
            int kept = 0;
            foreach (string l in text.Replace("\r", "").Split('\n'))
            {
                if (!l.StartsWith("   at ") || !(l.StartsWith("   at System.") || l.StartsWith("   at Microsoft.") || l.StartsWith("   at Interop.") || ++kept > 4))
                {
                    Print(l);
                }
            }
        }

        // A call forwarded by libios_native.so.
        internal void Native(string name, string args)
        {
            Print(args.Length > 0 ? "[ios] " + name + " " + args : "[ios] " + name);
            if (name == "U3DToiOSMD5String" && Main != null && !NoMd5Answer)
            {
                Main.md5Success(EncryptFile.MDFiveEncryptNormal(args));
            }
            else if (name == "iOSAlertEndMes")
            {
                quitPending = true;
            }
            else if (name == "UnityToiOSCallPay")
            {
                // the store stand-in: no purchase goes through
                Answer("iOSBuyCallBack", "fail");
            }
        }

        // The native side's answer (UnitySendMessage to the OMain object) arrives on the next frame.
        internal void Answer(string method, string arg)
        {
            Main.StartCoroutine(Later(method, arg));
        }

        IEnumerator Later(string method, string arg)
        {
            yield return null;
            Send(method, arg);
        }

        void EndIfAsked()
        {
            if (quitPending)
            {
                Quit();
            }
        }

        // Application.Quit: OMain's GameObject is destroyed (OnDestroy runs) and the run ends.
        public void Quit()
        {
            if (Ended)
            {
                return;
            }
            Ended = true;
            Print("[player] quit");
            if (MainObject != null)
            {
                UnityEngine.Object.Destroy(MainObject);
            }
        }
    }
}

using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.A.Module.Cloud;
using Assets.A.Module.SaveLoad;
using GamePortal;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>云存档、二周目变量、服务器时间和周边状态：经游戏服务器的替身（进程内，随机端口）</summary>
    public class CloudTests : TestEnv, IDisposable
    {
        Portal portal;

        public CloudTests()
        {
            // AutoSaveExTime is static. The short value lets "frames 240" reach an ex-variable
            // upload, and Dispose puts 30 back so other test classes keep the usual interval.
            OperationCloud.AutoSaveExTime = 2f;
        }

        /// <summary>服务器（secret 不同时签名都不对）；WWW 把 www.gameportal.example 指向它</summary>
        Portal Serve(string secret = Portal.DefaultSecret)
        {
            portal = new Portal(secret) { Print = null }.Start();
            Environment.SetEnvironmentVariable("UNITY_WWW_HOSTMAP", "www.gameportal.example=" + portal.Url);
            return portal;
        }

        /// <summary>登录用户启动样例游戏；root 是空的本地目录时先做出游戏</summary>
        Player StartSigned(string root, string user = "u1", string token = "token")
        {
            // The game is built only when Game.bin is missing. Tests that build their own demo
            // into the folder first keep their version.
            if (!File.Exists(Path.Combine(root, "demo/Game.bin")))
                OrgMaker.Build(Path.Combine(StartTests.Repo, "stubs/samples/demo/demo.txt"), Path.Combine(root, "demo"), false);
            // These statics still hold the previous player's objects. Clearing them makes the
            // asserts on OVal.canvas and OVal.scene see only the new player.
            OVal.canvas = null;
            OVal.logic = null;
            OVal.scene = null;
            Player p = Player.Start(new PlayerOptions { Root = root, GIndex = "demo", User = user, Free = true, Token = token });
            p.Run("frames 180");
            return p;
        }

        /// <summary>二周目变量的字符串（OMain.GetExData 的格式），time 为秒</summary>
        static string Ex(int index, int value, long time)
        {
            // Ex(5, 42, 100) gives "1|5|42|#time=100#limit=0#new=true#platform=IPhone".
            return "1|" + index + "|" + value + "|#time=" + time + "#limit=0#new=true#platform=IPhone";
        }

        // demo.txt（屏幕坐标，左下为原点）：标题按钮 x=400 y=150 起每 60；游戏菜单按钮 y=100 起；存档位两列，从 (315,10) 起
        static string Title(int i) => "click 480 " + (366 - 60 * i);
        /// <summary>
        /// Slot(0) → (395,506), Slot(1) → (565,506), Slot(2) → (395,448): two columns 170 apart,
        /// rows 58 apart.
        /// </summary>
        static string Slot(int i) => "click " + (395 + i % 2 * 170) + " " + (506 - i / 2 * 58);
        const string Menu = "click 900 500";
        const string SaveButton = "click 480 416";
        const string Next = "click 480 200";

        static void Run(Player p, params string[] commands)
        {
            foreach (string c in commands)
            {
                // Each command gets 60 frames afterwards so screen changes and portal replies
                // settle before the next one.
                p.Run(c);
                p.Run("frames 60");
            }
        }

        static string[] Texts(Player p, string path)
        {
            // The greedy group runs to the last quote on the line, so text holding quotes, such as
            // Dock "two", comes back whole.
            return p.ScreenLines().Where(l => l.Contains(path)).Select(l => Regex.Match(l, "text=\"(.*)\"").Groups[1].Value).ToArray();
        }

        /// <summary>点掉指导画面，新游戏，到第二句</summary>
        static void PlayToSecondLine(Player p)
        {
            // "click 480 270" dismisses the guide screen, and the 80 frames let the title appear
            // before Title(0).
            Run(p, "click 480 270", "frames 80", Title(0), Next);
            Assert.Equal("This line is event 101.", Texts(p, "/TextViewport ").Last());
        }

        [Fact]
        public void CloudSaveOnOnePlayerLoadsOnAnotherWithAnEmptyFolder()
        {
            Serve();
            portal.State.Covers["demo"] = File.ReadAllBytes(Path.Combine(StartTests.Repo, "stubs/samples/demo/title.png"));
            Player p = StartSigned(Path.Combine(Dir, "a"));
            PlayToSecondLine(p);
            OVal.canvas.GamePictrue[0].SetRImgPic(OBitmap.LoadBitmap("Game/Graphics/Background/title.png"));
            OVal.canvas.GamePictrue[0].path = "Graphics/Background/title.png";
            OVal.canvas.GgamePicParent[0].SetRImgLocation(100, 20);
            OVal.canvas.GgamePicParent[0].Visible = true;
            OVal.system.vars.SetVar(2, 5);
            OVal.system.BgmV = 40;
            Run(p, Menu, SaveButton, Slot(0));
            Assert.Contains(portal.Log, l => l.StartsWith("POST cloud_save uid=u1") && l.EndsWith("saved 1"));
            Assert.IsType<SGame>(OVal.scene);       // 排队后关闭存档界面
            p.Run("send EndGame");
            // The save is also recorded locally per user in u1.json under the game folder.
            Assert.Contains("\"StoryName\":\"Prologue\"", File.ReadAllText(Path.Combine(Dir, "a/demo/u1.json")));

            Player q = StartSigned(Path.Combine(Dir, "b"));
            Run(q, "click 480 270", "frames 80", Title(1));
            Assert.Equal("Prologue", Texts(q, "ButtonPic(Clone)/NameText ").Single());
            Assert.Contains(q.ScreenLines(), l => l.Contains("ButtonPic(Clone)/Pic 323 493 48 27 960x540 "));  // 封面（cloud_down_tex）
            Run(q, Slot(0), Next);
            Assert.Equal("This line is event 101.", Texts(q, "/TextViewport ").Last());
            // The path set with capitals comes back lower case after the cloud load.
            Assert.Equal("graphics/background/title.png", OVal.canvas.GamePictrue[0].path);
            Assert.Equal(100f, OVal.canvas.GgamePicParent[0].X);
            Assert.Equal(new[] { 5, 40 }, new[] { OVal.system.vars.GetVar(2), OVal.system.BgmV });
        }

        [Fact]
        public void QuotesBackslashesAndFormCharactersSurviveACloudSaveAndLoad()
        {
            Serve();
            string demo = SaveLoadTests.Demo(Dir, "story 90 Dock\n215 0 0|C:\\game\\x\n100 0 Kai||Dock \"two\" & 1+1=2, 50% off||2|1|1|0|||||||\n");
            OrgMaker.Build(demo, Path.Combine(Dir, "a/demo"), false);
            OrgMaker.Build(demo, Path.Combine(Dir, "b/demo"), false);
            Player p = StartSigned(Path.Combine(Dir, "a"));
            Run(p, "click 480 270", "frames 80", Title(0), Menu, SaveButton, Slot(0));
            Assert.Contains(portal.Log, l => l.StartsWith("POST cloud_save uid=u1") && l.EndsWith("saved 1"));
            p.Run("send EndGame");

            Player q = StartSigned(Path.Combine(Dir, "b"));
            Run(q, "click 480 270", "frames 80", Title(1), Slot(0));
            Assert.Equal("Dock \"two\" & 1+1=2, 50% off", Texts(q, "/TextViewport ").Last());
            Assert.Equal(@"C:\game\x", OVal.system.strGame.GetString(0));
        }

        [Fact]
        public void ALaterSaveFromAnotherPlayerInTheSameSlotIsListedAndLoaded()
        {
            Serve();
            portal.State.Covers["demo"] = File.ReadAllBytes(Path.Combine(StartTests.Repo, "stubs/samples/demo/title.png"));
            Player p = StartSigned(Path.Combine(Dir, "a"));
            PlayToSecondLine(p);
            Run(p, Menu, SaveButton, Slot(0));
            p.Run("send EndGame");
            Player q = StartSigned(Path.Combine(Dir, "b"));
            PlayToSecondLine(q);
            OVal.system.vars.SetVar(2, 9);
            Run(q, "frames 600", Menu, SaveButton, Slot(0));     // 比 a 的存档晚
            q.Run("send EndGame");

            // a 列出并读取 b 的存档：封面（cloud_down_tex），不是本机的缩略图
            Player r = StartSigned(Path.Combine(Dir, "a"));
            Run(r, Title(1));
            Assert.Contains(r.ScreenLines(), l => l.Contains("ButtonPic(Clone)/Pic 323 493 48 27 960x540 "));
            Run(r, Slot(0));
            Assert.Equal(9, OVal.system.vars.GetVar(2));
        }

        [Fact]
        public void TwoUsersOnOneGameFolderSeeOnlyTheirOwnSaves()
        {
            OVal.isFreeUser = false;        // 新启动的进程
            Player p = StartSigned(Path.Combine(Dir, "a"));
            PlayToSecondLine(p);
            Run(p, Menu, SaveButton, Slot(0));
            p.Run("send EndGame");
            Assert.True(File.Exists(Path.Combine(Dir, "a/demo/u1/save1.oge")));

            Player q = StartSigned(Path.Combine(Dir, "a"), "u2");
            Run(q, Title(1));
            Assert.Empty(Texts(q, "ButtonPic(Clone)/NameText "));
        }

        [Fact]
        public void ExVariablesComeBackOnAnotherDeviceThroughCloudLoadEx()
        {
            Serve();
            Player p = StartSigned(Path.Combine(Dir, "a"));
            Assert.Equal(1, OperationCloud.GetInstance().canCloud);
            OVal.system.varsEx.SetExVar(5, 42);
            p.Run("frames 240");            // 自动存档（AutoSaveExTime）上传
            // Portal keys for ex variables are user/game/kind: "normal" here, "limitfree" during a
            // limit-free period.
            Assert.StartsWith("1|5|42|#time=", portal.State.ExVars["u1/demo/normal"]);
            p.Run("send EndGame");
            Assert.Contains("1|5|42|", File.ReadAllText(Path.Combine(Dir, "a/demo/u1normalex.json")));

            StartSigned(Path.Combine(Dir, "b"));
            Assert.Equal(42, OVal.system.varsEx.GetExVar(5));
            Assert.Contains("1|5|42|", File.ReadAllText(Path.Combine(Dir, "b/demo/u1normalex.json")));
        }

        [Fact]
        public void LimitFreePeriodKeepsItsOwnExVariablesAndMarksItsSaves()
        {
            Serve();
            portal.State.LimitFreeGames.Add("demo");
            portal.State.ExVars["u1/demo/normal"] = Ex(3, 7, 100);
            Player p = StartSigned(Path.Combine(Dir, "a"));
            // 限免期间：云端没有限免的二周目变量就取普通的；上传的是限免的
            Assert.True(OperationCloud.GetInstance().isTimeLimitFree);
            Assert.Equal(7, OVal.system.varsEx.GetExVar(3));
            OVal.system.varsEx.SetExVar(3, 8);
            OperationCloud.GetInstance().UpLoadSaveExInfo();
            p.Run("frames 60");
            Assert.StartsWith("1|3|8|", portal.State.ExVars["u1/demo/limitfree"]);
            Assert.StartsWith("1|3|7|", portal.State.ExVars["u1/demo/normal"]);

            PlayToSecondLine(p);
            Run(p, Menu, SaveButton, Slot(0), Menu, SaveButton);
            Assert.Contains("\"IsFreeLimit\":\"1\"", portal.State.Saves["u1/demo"][1]);
            Assert.Single(p.ScreenLines(), l => l.Contains("ButtonPic(Clone)/TimeLimitIcon ") && l.Contains(" cloud_limit_free "));
            p.Run("send EndGame");
            Assert.StartsWith("1,0,", File.ReadAllText(Path.Combine(Dir, "a/demo/u1freejson.json")));
        }

        [Fact]
        public void ServerDownKeepsLocalExAndCloudSlotsAndSetsServerNotFound()
        {
            // The host map points at a port that no longer listens, so every cloud request fails.
            Serve().Stop();
            string game = Path.Combine(Dir, "a/demo");
            OrgMaker.Build(Path.Combine(StartTests.Repo, "stubs/samples/demo/demo.txt"), game, false);
            File.WriteAllText(Path.Combine(game, "u1normalex.json"), Ex(5, 42, 100));
            Player p = StartSigned(Path.Combine(Dir, "a"));
            Assert.True(OperationCloud.GetInstance().ServerNotFound);
            Assert.Equal(0, OperationCloud.GetInstance().canCloud);
            Assert.Equal(42, OVal.system.varsEx.GetExVar(5));
            PlayToSecondLine(p);
            Run(p, Menu, SaveButton, Slot(1), "send EndGame");
            // Slot(1) is stored under key "2": local keys and the portal's "saved N" count slots
            // from 1.
            Assert.StartsWith("{\"2\":{\"Header\"", File.ReadAllText(Path.Combine(game, "u1.json")));
        }

        [Fact]
        public void WrongSignIsRefusedAndLocalStateStays()
        {
            // With a different secret neither side accepts the other's signature. The local 42 and
            // the portal's 9 must both survive.
            Serve("another secret");
            string game = Path.Combine(Dir, "a/demo");
            OrgMaker.Build(Path.Combine(StartTests.Repo, "stubs/samples/demo/demo.txt"), game, false);
            File.WriteAllText(Path.Combine(game, "u1normalex.json"), Ex(5, 42, 100));
            portal.State.ExVars["u1/demo/normal"] = Ex(5, 9, 200);
            StartSigned(Path.Combine(Dir, "a"));
            Assert.Contains(portal.Log, l => l.StartsWith("POST cloud_flag uid=u1") && l.EndsWith("403 refused: sign error"));
            Assert.Equal(0, OperationCloud.GetInstance().canCloud);
            Assert.Equal(42, OVal.system.varsEx.GetExVar(5));
            Assert.Equal(Ex(5, 9, 200), portal.State.ExVars["u1/demo/normal"]);
        }

        [Fact]
        public void ACloudSaveWithoutTheNativeMd5AnswerFailsAndTheNextOneGoesThrough()
        {
            Serve();
            Player p = StartSigned(Path.Combine(Dir, "a"));
            PlayToSecondLine(p);
            // Without the native MD5 answer the save's signature is refused. Turning it back on
            // proves the failure left nothing stuck.
            p.NoMd5Answer = true;
            Run(p, Menu, SaveButton, Slot(0));
            Assert.Contains(portal.Log, l => l.StartsWith("POST cloud_save uid=u1") && l.EndsWith("refused: sign error"));
            p.NoMd5Answer = false;
            Run(p, Menu, SaveButton, Slot(1));
            Assert.Contains(portal.Log, l => l.StartsWith("POST cloud_save uid=u1") && l.EndsWith("saved 2"));
        }

        [Fact]
        public void ServerTimeFlowersAndExtensionStateComeFromTheServer()
        {
            Serve();
            portal.State.Flowers["u1"] = 9;
            portal.State.CodeStates["token/demo"] = 3;
            StartSigned(Path.Combine(Dir, "a"));
            Assert.Contains(portal.Log, l => l.StartsWith("GET get_server_time"));
            // Allows 10 seconds between the portal's answer and this check.
            Assert.InRange(TimeService.Instance.GetTimeStamp(), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 10, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Assert.Equal(9, OVal.uflowerNum);
            Assert.Equal(3, GameExtension.Instance.GetCodeState());
        }

        [Fact]
        public void AnExtensionTokenWithFormCharactersReachesTheServerUnchanged()
        {
            Serve();
            // If + or = were form-decoded on the way, the portal would look up another key and the
            // state would not be 3.
            portal.State.CodeStates["t+k=/demo"] = 3;
            StartSigned(Path.Combine(Dir, "a"), token: "t+k=");
            Assert.Equal(3, GameExtension.Instance.GetCodeState());
        }

        /// <summary>
        /// Listing IDisposable again on this class makes xUnit call this method rather than only
        /// TestEnv's. It resets every static the tests touched, then calls base.Dispose.
        /// </summary>
        public new void Dispose()
        {
            Player.Current?.Quit();
            OperationCloud.GetInstance().Dispose();
            OperationCloud.AutoSaveExTime = 30f;
            Environment.SetEnvironmentVariable("UNITY_WWW_HOSTMAP", null);
            portal?.Stop();
            base.Dispose();
        }
    }
}

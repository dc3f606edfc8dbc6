using System.IO;
using System.Linq;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>启动游戏：从 StartGame 到标题画面</summary>
    public class StartTests : TestEnv
    {
        /// <summary>用 OrgMaker 做出样例游戏，启动播放器</summary>
        internal static Player StartSample(string root, string sample = "demo", bool build = true)
        {
            if (build)
                OrgMaker.Build(Path.Combine(Repo, "stubs/samples", sample, sample + ".txt"), Path.Combine(root, sample), false);
            // OVal holds statics, so without this a new player would still see the canvas, logic
            // and scene of a player started earlier in the same test.
            OVal.canvas = null;
            OVal.logic = null;
            OVal.scene = null;
            return Player.Start(new PlayerOptions { Root = root, GIndex = sample });
        }

        /// <summary>点掉指导画面，在标题按 New Game</summary>
        internal static Player NewGame(Player p)
        {
            // 240 frames for the guide, a click to dismiss it, 200 frames for the title, then New
            // Game at 480 366, the same point as Title(0).
            p.Run("frames 240");
            p.Run("click 480 270");
            p.Run("frames 200");
            p.Run("click 480 366");
            p.Run("frames 200");
            return p;
        }

        internal static string Repo
        {
            get
            {
                string d = Directory.GetCurrentDirectory();
                // This climbs parent folders until one holds Game.csproj. With no such folder, the
                // path ends up null and Path.Combine throws.
                while (!File.Exists(Path.Combine(d, "Game.csproj")))
                    d = Path.GetDirectoryName(d);
                return d;
            }
        }

        static string[] TitleButtons(Player p)
        {
            return p.ScreenLines().Where(l => l.StartsWith("Canvas/UIRoot/Button(Clone) ")).ToArray();
        }

        [Fact]
        public void FirstStartShowsGuideThenTitleWithButtonsAndMusic()
        {
            Player p = StartSample(Dir);
            p.Run("frames 240");
            // On the first start the guide screen shows before any title button.
            Assert.Contains(p.ScreenLines(), l => l.Contains("senceBG") && l.Contains("gamestart3"));
            Assert.Empty(TitleButtons(p));
            p.Run("click 480 270");
            p.Run("frames 200");
            // demo.txt：六个按钮在 x=400，y 从 150 起每 60 一个（屏幕坐标为左下角）
            Assert.Equal(new[] { 342, 282, 222, 162, 102, 42 }, TitleButtons(p).Select(l => int.Parse(l.Split(' ')[2])));
            Assert.All(TitleButtons(p), l => Assert.StartsWith("Canvas/UIRoot/Button(Clone) 400 ", l));
            Assert.Equal("title.ogg", p.Activity.Playing["bgm"].Name);
        }

        [Fact]
        public void SecondStartSkipsGuideAndBadTagStopsLoad()
        {
            // The first run gets past the guide, so the second start goes straight to the title
            // within 60 frames.
            StartSample(Dir).Run("frames 60");
            Player p = StartSample(Dir, build: false);
            p.Run("frames 60");
            Assert.Equal(6, TitleButtons(p).Length);

            byte[] bin = File.ReadAllBytes(Path.Combine(Dir, "demo/Game.bin"));
            // Changing byte 4 breaks the file tag. Loading must then stop before the system data
            // and stay on the loading background.
            bin[4] = (byte)'X';
            File.WriteAllBytes(Path.Combine(Dir, "demo/Game.bin"), bin);
            p = StartSample(Dir, build: false);
            p.Run("frames 60");
            Assert.DoesNotContain("DSystem", p.Output.ToString());
            Assert.Contains(p.ScreenLines(), l => l.Contains("back_pro_back"));
        }

        [Fact]
        public void IndependentGameWithoutGameBinStaysLoadingWithItsError()
        {
            OrgMaker.Build(Path.Combine(Repo, "stubs/samples/demo/demo.txt"), Path.Combine(Dir, "demo"), true);
            // Without assets/Game.bin, an independent game must print the error and stay on the
            // loading screen without throwing.
            File.Delete(Path.Combine(Dir, "demo/assets/Game.bin"));
            Player p = Player.Start(new PlayerOptions { Root = Dir, GIndex = "demo", Independent = true });
            p.Run("frames 60");
            Assert.Contains("Error: Load GameBin Errror:", p.Output.ToString());
            Assert.DoesNotContain("Exception", p.Output.ToString());
            Assert.Contains(p.ScreenLines(), l => l.Contains("back_pro_back"));
        }
    }
}

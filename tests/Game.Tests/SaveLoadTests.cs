using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>存档读档、自动存读档、回顾、鉴赏、设置、结束与重新开始</summary>
    public class SaveLoadTests : TestEnv
    {
        // demo.txt 的按钮（屏幕坐标，左下为原点）：标题 NewGame LoadGame CG BGM Setting，x=400 y=150 起每 60；
        // 游戏菜单 Save Load Replay Auto System Back，x=400 y=100 起每 60；存档位两列 160x48，从 (315,10) 起
        static string Title(int i) => "click 480 " + (366 - 60 * i);
        /// <summary>
        /// MenuButton(0) clicks y 416 and each next button is 60 lower, so MenuButton(4), the
        /// settings button, clicks y 176.
        /// </summary>
        static string MenuButton(int i) => "click 480 " + (416 - 60 * i);
        /// <summary>
        /// Even slots sit in the left column at x 395 and odd ones in the right at x 565, with rows
        /// 58 apart: Slot(1) clicks 565 506 and Slot(2) clicks 395 448. Slot(1) is the slot the
        /// test comments call slot 2.
        /// </summary>
        static string Slot(int i) => "click " + (395 + i % 2 * 170) + " " + (506 - i / 2 * 58);
        const string Menu = "click 900 500";
        const string Next = "click 480 200";
        const string Close = "click 480 116";

        static string Text(Player p)
        {
            string line = p.ScreenLines().LastOrDefault(l => l.Contains("/TextViewport "));
            // The text box is the last TextViewport line, and its text is the quoted part before
            // the trailing number. Null means no message box is on screen.
            return line == null ? null : Regex.Match(line, "text=\"(.*)\" \\d+$").Groups[1].Value;
        }

        static string[] Texts(Player p, string path)
        {
            return p.ScreenLines().Where(l => l.Contains(path)).Select(l => Regex.Match(l, "text=\"(.*)\"").Groups[1].Value).ToArray();
        }

        internal static void Run(Player p, params string[] commands)
        {
            foreach (string c in commands)
            {
                p.Run(c);
                // Every command gets 60 frames so that screen changes finish before the next click
                // or assertion.
                p.Run("frames 60");
            }
        }

        /// <summary>dir/src 下的样例描述（可加剧情，从剧情 90 开始）</summary>
        internal static string Demo(string dir, string stories)
        {
            string src = Path.Combine(dir, "src");
            Directory.CreateDirectory(src);
            // File.Copy without overwrite throws if the file is already there, so Demo can run
            // only once per test directory.
            foreach (string f in Directory.GetFiles(Path.Combine(StartTests.Repo, "stubs/samples/demo")))
                File.Copy(f, Path.Combine(src, Path.GetFileName(f)));
            if (stories != null)
                File.AppendAllText(Path.Combine(src, "demo.txt"), "\nstart 90\n" + stories);
            return Path.Combine(src, "demo.txt");
        }

        // 样例（可加剧情），点掉指导画面到标题
        Player Start(string stories = null)
        {
            OrgMaker.Build(Demo(Dir, stories), Path.Combine(Dir, "demo"), false);
            OVal.isFirst = true;    // 声音交给这次启动的 activity
            Player p = StartTests.StartSample(Dir, build: false);
            // 180 frames for the guide screen, a click to dismiss it, then 140 frames for the
            // title to settle.
            Run(p, "frames 180", "click 480 270", "frames 140");
            return p;
        }

        // 图层 0 的图片（事件 400 的结果）
        static void SetPicture(string path, int x)
        {
            OVal.canvas.GamePictrue[0].SetRImgPic(OBitmap.LoadBitmap("Game/" + path));
            // The load assertion checks this path, so it is set along with the image.
            OVal.canvas.GamePictrue[0].path = path;
            OVal.canvas.GgamePicParent[0].SetRImgLocation(x, 20);
            OVal.canvas.GgamePicParent[0].Visible = true;
        }

        [Fact]
        public void SaveInGameThenLoadFromTheTitleBringsBackTheSavedState()
        {
            Player p = Start();
            Run(p, Title(0), Next);
            Assert.Equal("This line is event 101.", Text(p));
            // Taken before the picture, BGM and BGS are set, so after the load the position must
            // match the moment of saving.
            int pos = OVal.logic.Pos;
            SetPicture("Graphics/Picture/pic.png", 100);
            OVal.system.BgmP = "theme.ogg";
            OVal.system.BgsP = "rain.ogg";
            OVal.system.BgsV = 60;
            Run(p, Menu, MenuButton(0), Slot(1));
            Assert.Equal("Prologue", Texts(p, "ButtonPic(Clone)/NameText ").Single());

            // 接着玩：选 Coffee（变量 1 = 2），换图片和 BGS，从设置回到标题，读档界面里 2 号位有缩略图、剧情名和日期
            Run(p, Close, Next, Next, Next, Next, "click 480 315");
            Assert.Equal(2, OVal.system.vars.GetVar(1));
            SetPicture("Graphics/Background/title.png", 300);
            // BGS is cleared so the load has to bring back rain.ogg at volume 60 itself.
            OVal.system.BgsP = string.Empty;
            // Settings, then its title button (180 456, the same as in the settings test), then
            // Load Game.
            Run(p, Menu, MenuButton(4), "click 180 456", Title(1));
            Assert.Equal("Prologue", Texts(p, "ButtonPic(Clone)/NameText ").Single());
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d$", Texts(p, "ButtonPic(Clone)/DateText ").Single());
            // The thumbnail holds a 240x135 image.
            Assert.Contains(p.ScreenLines(), l => l.Contains("ButtonPic(Clone)/Pic 493 493 48 27 240x135"));
            Run(p, Slot(1));

            Assert.IsType<SGame>(OVal.scene);
            // Variable 1 is back to 0 because the save came before the choice.
            Assert.Equal(new[] { 1, 7, 0 }, new[] { OVal.logic.StoryId, OVal.system.vars.GetVar(0), OVal.system.vars.GetVar(1) });
            Assert.Equal("Graphics/Picture/pic.png", OVal.canvas.GamePictrue[0].path);
            Assert.Equal(100f, OVal.canvas.GgamePicParent[0].X);
            Assert.Equal("theme.ogg", p.Activity.Playing["bgm"].Name);
            Assert.Equal(new object[] { "rain.ogg", 60 }, new object[] { OVal.system.BgsP, OVal.system.BgsV });
            Assert.Equal(pos, OVal.logic.Pos);
            Assert.Equal("This line is event 101.", Text(p));
        }

        [Fact]
        public void LoadShowsTheSavedLineAtOnceAndTheReplayHasItOnce()
        {
            // 存档那一句的前一个事件：2 号位是变量操作，3 号位是文本
            Player p = Start("story 90 Evening\n100 0 Kai||Morning comes.||2|1|1|0|||||||\n207 0 0|0|0|30\n"
                + "100 0 Kai||Evening falls, counter \\v[1].||2|1|1|0|||||||\n100 0 Kai||Night comes.||2|1|1|0|||||||\n");
            Run(p, Title(0), Next, Menu, MenuButton(0), Slot(1), Close, Next, Menu, MenuButton(0), Slot(2));
            string[] replay = { "【Kai】", "Morning comes.", "Evening falls, counter 30.", "Night comes." };

            // This is a new player on the same build, so the save files have to outlast the
            // restart.
            p = StartTests.StartSample(Dir, build: false);
            Run(p, "frames 60", Title(1), Slot(2));
            Assert.Equal("Night comes.", Text(p));
            Assert.Equal(replay, OVal.system.replay.replay);
            // Loading the earlier slot from inside the game cuts the replay back to three entries.
            // The saved line appears once, not once more after the load.
            Run(p, Menu, MenuButton(1), Slot(1));
            Assert.Equal("Evening falls, counter 30.", Text(p));
            Assert.Equal(replay.Take(3), OVal.system.replay.replay);
        }

        [Fact]
        public void SavingAUsedSlotOverwritesItAndAnEmptySlotLoadsNothing()
        {
            Player p = Start();
            Run(p, Title(0), Menu, MenuButton(0), Slot(2), Close);
            OVal.system.vars.SetVar(0, 1);
            Run(p, Menu, MenuButton(0), Slot(2), Close);
            // Saving twice to the same slot leaves one file.
            Assert.Single(Directory.GetFiles(OVal.saveFilePath, DSaveFile.SaveFilePattern));
            OVal.system.vars.SetVar(0, 2);

            // An empty slot keeps the file screen open and leaves the variables unchanged.
            Run(p, Menu, MenuButton(1), Slot(3));
            Assert.IsType<SFile>(OVal.scene);
            Assert.Equal(2, OVal.system.vars.GetVar(0));
            Run(p, Slot(2));
            Assert.IsType<SGame>(OVal.scene);
            Assert.Equal(1, OVal.system.vars.GetVar(0));
        }

        [Fact]
        public void BackKeyClosesTheSaveScreenAndTheSettingsOpenedFromTheGameMenu()
        {
            Player p = Start();
            Run(p, Title(0), Menu, MenuButton(0));
            Assert.IsType<SFile>(OVal.scene);
            Run(p, "back");
            Assert.IsType<SGame>(OVal.scene);
            Run(p, Menu, MenuButton(4));
            Assert.IsType<SSystem>(OVal.scene);
            Run(p, "back");
            Assert.IsType<SGame>(OVal.scene);
        }

        [Fact]
        public void AutoSaveResumesAfterItselfAndAutoLoadOfAnEmptySlotGoesOn()
        {
            // 读空位（继续）、存 1 号、二周目变量 0 加 1、变量 0 加 1、文本、读 1 号
            Player p = Start("story 90 Auto\n218 0 1|5\n218 0 0|1\n213 0 0|1|0|1\n207 0 0|1|0|1\n"
                + "100 0 ||v=\\v[1] x=\\x[1]||2|1|1|0|||||||\n218 0 1|1\n");
            Run(p, Title(0));
            // After the empty slot 5 is skipped and slot 1 is saved, each counter has been raised
            // once.
            Assert.Equal("v=1 x=1", Text(p));
            Run(p, Next);
            // The auto load resumes right after the save event. The ex counter keeps its value and
            // is raised again (x=2), while the ordinary variable is restored and raised once
            // (v=1).
            Assert.Equal("v=1 x=2", Text(p));
            Assert.True(File.Exists(DSaveFile.SavePath(1)));
            // Reading the empty slot 5 creates no file.
            Assert.False(File.Exists(DSaveFile.SavePath(5)));
        }

        [Fact]
        public void ReplayListsTheLinesReadWithNamesAndWrapsLongOnes()
        {
            Player p = Start();
            Run(p, Title(0), Next);
            string longLine = new string('a', 100);
            OVal.system.replay.Add(longLine, false);
            Run(p, Menu, MenuButton(2));
            string[] lines = Texts(p, "viewport/viewContent/Replay");
            Assert.Equal(new[] { "【Alice Liddell】", "Hello! Red words, var 0 = 7.", "【Alice】", "This line is event 101." }, lines.Take(4));
            // The 100-character line wraps into two replay rows that join back to the whole line.
            Assert.Equal(longLine, string.Concat(lines.Skip(4)));
            Assert.Equal(2, lines.Length - 4);
        }

        [Fact]
        public void ScreensFromTheMenuButtonCoverTheStoryPictureAndMessageBox()
        {
            Player p = Start("story 90 Cover\n400 0 0|Background/cg.png|0|0|255|100|100|0|0|0\n100 0 ||Over the picture.||2|1|1|0|||||||\n");
            Run(p, Title(0));
            string[] game = p.ScreenLines().ToArray();
            string[] story = game.Where(l => l.Contains("/ImgLayer/") || l.Contains("/MessageBox_")).ToArray();
            // The picture layer is the first story line and covers the whole 960x540 screen.
            Assert.StartsWith("Canvas/UIRoot/ImgLayer/游戏图层[0]/游戏图层[0] 0 0 960 540 ", story[0]);
            Assert.EndsWith("text=\"Over the picture.\" 255", story.Last());
            // 菜单、存档、回顾、设置：界面画在图片和文本框后面；关闭后回到原来的画面
            foreach ((string open, string close) in new[] { ("frames 1", Close), (MenuButton(0), Close), (MenuButton(2), "click 870 36"), (MenuButton(4), "click 870 36") })
            {
                Run(p, Menu, open);
                Assert.Equal(story, p.ScreenLines().Take(story.Length));
                // At least two lines beyond the story show the opened screen was added after it.
                Assert.True(p.ScreenLines().Count > story.Length + 1);
                Run(p, close);
                // After closing, the screen must be exactly as before, line for line.
                Assert.Equal(game, p.ScreenLines());
            }
        }

        [Fact]
        public void GalleriesShowAndOpenOnlyUnlockedItems()
        {
            Player p = Start();
            // Only the first CG and the first BGM are unlocked.
            OVal.system.other.cg_index.Add(0);
            OVal.system.other.bgm_index.Add(0);
            Run(p, Title(2));
            Assert.Contains(p.ScreenLines(), l => l.EndsWith("/Pic 130 378 200 112 200x112 255"));
            Assert.Contains(p.ScreenLines(), l => l.EndsWith("/Pic 370 390 180 100 180x100 255"));
            // The locked CG opens no full-screen image.
            Run(p, "click 470 470");
            Assert.DoesNotContain(p.ScreenLines(), l => l.StartsWith("Canvas/UIRoot/RawImage 0 0 960 540"));
            Run(p, "click 230 470");
            Assert.Contains(p.ScreenLines(), l => l.StartsWith("Canvas/UIRoot/RawImage 0 0 960 540"));

            Run(p, "click 870 36", "frames 30", Title(3));
            Assert.Equal(new[] { "Theme", "???" }, Texts(p, "ButtonFont(Clone)/Text "));
            // A locked track keeps title.ogg playing; only the unlocked one switches to theme.ogg.
            Run(p, "click 590 450");
            Assert.Equal("title.ogg", p.Activity.Playing["bgm"].Name);
            Run(p, "click 350 450");
            Assert.Equal("theme.ogg", p.Activity.Playing["bgm"].Name);
        }

        [Fact]
        public void SettingBarsSetVolumesAutoFlipsAndTitleButtonGoesBack()
        {
            Player p = Start();
            // The fill below is 150 wide at 50%, so the bar runs from x 100 over 300. A click at
            // 250 gives (250-100)/300 = 50 for BGM, and a click at 160 gives 60/300 = 20 for SE.
            Run(p, Title(4), "click 250 290", "click 160 230");
            Assert.Equal(0.5f, p.Activity.Playing["bgm"].Level);
            Assert.Equal(new[] { 50, 20 }, new[] { OVal.system.BgmV, OVal.system.SeV });
            Assert.Contains(p.ScreenLines(), l => l.StartsWith("Canvas/UIRoot/Slider/Fill 100 280 150 20 "));
            // 填充图片只显示左边一半，和背景一样左上对齐
            UnityEngine.GameObject fill = UnityEngine.GameObject.Find("Canvas/UIRoot/Slider/Fill");
            UnityEngine.Rect uv = fill.GetComponent<UnityEngine.UI.RawImage>().uvRect;
            UnityEngine.Vector2 pivot = fill.GetComponent<UnityEngine.RectTransform>().pivot;
            Assert.Equal(new[] { 0, 0, 0.5f, 1, 0, 1 }, new[] { uv.x, uv.y, uv.width, uv.height, pivot.x, pivot.y });
            // The left button at y 376 turns auto on and the right one at 380 376 turns it off.
            Run(p, "click 180 376");
            Assert.True(OVal.system.autoRun);
            Run(p, "click 380 376");
            Assert.False(OVal.system.autoRun);
            Run(p, "click 400 290", "click 400 230");     // 右端 = 100（音量是静态的，别的测试从 100 开始）
            Assert.Equal(new[] { 100, 100 }, new[] { OVal.system.BgmV, OVal.system.SeV });
            Run(p, "click 180 456");
            Assert.IsType<STitle>(OVal.scene);
        }

        [Fact]
        public void EndGameKeepsExVariablesForTheNextStartButAnotherUserClearsThem()
        {
            Player p = Start();
            Run(p, Title(0));
            OVal.system.varsEx.exdata[3] = 42;
            // Ending and starting the same game index must lead back to the title with all six
            // buttons.
            Run(p, "send EndGame", "send StartGame " + p.GameIndex, "frames 200");
            Assert.IsType<STitle>(OVal.scene);
            Assert.Equal(6, p.ScreenLines().Count(l => l.StartsWith("Canvas/UIRoot/Button(Clone) 400 ")));
            Assert.Equal(42, OVal.system.varsEx.GetExVar(3));

            // Starting under another user in the game index must not carry over the ex variables.
            Run(p, "send EndGame", "send StartGame " + p.GameIndex.Replace("|user|", "|other|"), "frames 200");
            Assert.Equal(0, OVal.system.varsEx.GetExVar(3));
        }
    }
}

using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>自定义界面（SCUI）、悬浮按钮和事件 112 150 151 214（样例 stubs/samples/cui）</summary>
    public class CuiTests : TestEnv
    {
        const string Menu = "Canvas/UIRoot/SCUI0";

        // 自定义界面的静态状态不在 TestEnv 里
        public CuiTests()
        {
            OVal.inSCui = false;
            OVal.inSCuiOpenScui = false;
            OVal.CUIFromIndex = -1;
        }

        /// <summary>样例加上 extra 几行（单值的设置后写的为准）做成游戏，启动，点过指导画面和标题的“新游戏”</summary>
        Player StartGame(params string[] extra)
        {
            string dir = Path.Combine(StartTests.Repo, "stubs/samples/cui");
            string desc = Path.Combine(Dir, "cui.txt");
            // The copy is written into Dir, so the last word of each image line, its file, is made
            // absolute under the sample folder. The extra lines go last so their single-value
            // settings win.
            File.WriteAllLines(desc, File.ReadAllLines(Path.Combine(dir, "cui.txt"))
                .Select(l => l.StartsWith("image ") ? l.Substring(0, l.LastIndexOf(' ') + 1) + Path.Combine(dir, l.Substring(l.LastIndexOf(' ') + 1)) : l)
                .Concat(extra));
            OrgMaker.Build(desc, Path.Combine(Dir, "cui"), false);
            // build: false because the game was just built from the edited copy.
            return StartTests.NewGame(StartTests.StartSample(Dir, "cui", build: false));
        }

        static string[] Lines(Player p, string prefix)
        {
            return p.ScreenLines().Where(l => l.StartsWith(prefix)).ToArray();
        }

        // 自定义界面第 i 个项目
        static Transform Item(int i)
        {
            return GameObject.Find(Menu).transform.GetChild(i);
        }

        // 第 i 个项目（图片）的红色分量 0–255
        static int Red(int i)
        {
            // Pixel (0,0) tells which picture a variable picked. For example, 0.3137 × 255 rounds
            // to 80 for cui_star0.png.
            return (int)System.Math.Round(((Texture2D)Item(i).GetComponent<RawImage>().texture).GetPixel(0, 0).r * 255);
        }

        static bool Says(Player p, string text)
        {
            // Matches the whole text field, so "One." does not match a longer line.
            return p.ScreenLines().Any(l => l.Contains("text=\"" + text + "\""));
        }

        [Fact]
        public void MenuButtonOpensTheCustomScreenWhoseButtonRunsItsEventsAndExitReturns()
        {
            Player p = StartGame();
            p.Run("press menu");
            Assert.IsType<SCUI>(OVal.scene);
            // 背景、字符串、变量（黄色）、变量选择的图片、两个按钮，按数据的位置（屏幕坐标为左下角）
            Assert.Equal(new[]
            {
                Menu + "/RawImage 180 160 600 360 600x360 255",
                Menu + "/Text 220 456 60 24 text=\"Score\" 255",
                Menu + "/Text 320 456 12 24 text=\"0\" 255",
                Menu + "/RawImage 400 448 40 40 40x40 255",
                Menu + "/Button(Clone) 220 372 160 48 160x48 255",
                Menu + "/Button(Clone) 580 372 160 48 160x48 255",
            }, Lines(p, Menu));
            Assert.Equal(new Color(1, 1, 0, 1), Item(2).GetChild(0).GetComponent<Image>().color);
            Assert.Equal(80, Red(3));   // cui_star0.png
            // The float button stays hidden while the custom screen is open.
            Assert.DoesNotContain(Lines(p, "Canvas/UIRoot/FloatController0/"), l => true);

            string before = p.Screen();
            // This clicks an empty spot, so the screen must stay exactly the same.
            p.Run("click 480 300");
            p.Run("frames 5");
            Assert.Equal(before, p.Screen());

            // 按钮：变量 1 加 1，重画（150），跳转剧情 2
            p.Run("click 300 396");
            p.Run("frames 5");
            Assert.Equal(1, OVal.system.vars.GetVar(1));
            Assert.Contains(Menu + "/Text 320 456 12 24 text=\"1\" 255", Lines(p, Menu));
            Assert.Equal(200, Red(3));  // cui_star1.png

            // 退出按钮（151）：回到游戏，悬浮按钮重新显示
            p.Run("click 660 396");
            p.Run("frames 5");
            Assert.IsType<SGame>(OVal.scene);
            Assert.Empty(Lines(p, Menu));
            Assert.False(OVal.inSCui);
            Assert.Equal(-1, OVal.CUIFromIndex);
            Assert.Single(Lines(p, "Canvas/UIRoot/FloatController0/"));
            Assert.True(Says(p, "Story two: the button jumped here."));
        }

        [Fact]
        public void Event214OpensTheScreenItNamesAndItsExitsGoOnWithTheStory()
        {
            // 自定义界面 1：读入前设字符串 0，读入后设变量 2；右键退出，不用返回键退出；打开界面 0、返回标题两个按钮
            Player p = StartGame(
                "cui 0 1 0",
                "215 0 0|Pre",
                "cui.after",
                "207 0 2|0|0|5",
                "cui.item 2 1 - - 0 0 220 60 0 0 0 255,255,255",
                "cui.item 3 0 - - 0 0 320 60 0 2 0 255,255,255",
                "cui.item 1 0 Graphics/UI/cui_exit.png - 0 0 580 120 0 0 0 255,255,255",
                "214 0 0",
                "cui.item 1 0 Graphics/UI/cui_exit.png - 0 0 580 220 0 0 0 255,255,255",
                "208 0",
                "story 3 Call",
                "214 0 1",
                "100 0 ||One.||2|1|1|0|||||||",
                "214 0 1",
                "100 0 ||Two.||2|1|1|0|||||||",
                "214 0 1",
                "start 3");
            // 剧情的 214 0 1 打开界面 1：项目在读入前事件之后、读入后事件之前画出
            Assert.Equal(1, OVal.CUIFromIndex);
            // Field 5 of a screen line is text=...; this holds only for texts without spaces.
            Assert.Equal(new[] { "text=\"Pre\"", "text=\"0\"" }, Lines(p, "Canvas/UIRoot/SCUI1/Text").Select(l => l.Split(' ')[5]));
            Assert.Equal(5, OVal.system.vars.GetVar(2));
            // 返回键不关它，右键关掉，剧情接着走
            p.Run("back");
            Assert.IsType<SCUI>(OVal.scene);
            SaveLoadTests.Run(p, "rclick 480 300");
            Assert.True(Says(p, "One."));

            // 再次打开界面 1，它的按钮（214 0 0）打开界面 0，界面 0 用返回键关掉
            SaveLoadTests.Run(p, "click 480 100", "click 660 396");
            Assert.Empty(Lines(p, "Canvas/UIRoot/SCUI1"));
            Assert.Contains(Menu + "/Text 220 456 60 24 text=\"Score\" 255", Lines(p, Menu));
            SaveLoadTests.Run(p, "back");
            Assert.True(Says(p, "Two."));

            // 界面的按钮返回标题（208）：界面也关掉
            SaveLoadTests.Run(p, "click 480 100", "click 660 296");
            Assert.IsType<STitle>(OVal.scene);
            Assert.Empty(Lines(p, "Canvas/UIRoot/SCUI1"));
            Assert.False(OVal.inSCui);
        }

        [Fact]
        public void FloatButtonWithTheGamesPictureShowsAfter112AndRunsItsEventsOnAClick()
        {
            // 悬浮按钮的图片在游戏的 Resources.oge 里；另加一个图片不存在的元素
            Player p = StartGame(
                "float.element 0 100 0 missing.png 0 0 0 0 255,255,255",
                "story 3 Float",
                "112 0 1",
                "100 0 ||One.||2|1|1|0|||||||",
                "112 0 0",
                "100 0 ||Two.||2|1|1|0|||||||",
                "start 3");
            Assert.Single(Lines(p, "Canvas/UIRoot/FloatController0/ButtonFont(Clone) 20 456 64 64 64x64 255"));
            // 悬浮按钮：变量 1 加 10，再打开菜单（214）
            p.Run("click 52 488");
            p.Run("frames 2");
            Assert.Equal(10, OVal.system.vars.GetVar(1));
            Assert.IsType<SCUI>(OVal.scene);
            Assert.Empty(Lines(p, "Canvas/UIRoot/FloatController0/"));
            // Two digits, so the text is 24 wide against 12 for one.
            Assert.Contains(Menu + "/Text 320 456 24 24 text=\"10\" 255", Lines(p, Menu));
            // 回到游戏还是同一句；点一下剧情走到 112 0：隐藏
            p.Run("back");
            p.Run("frames 30");
            Assert.True(Says(p, "One."));
            p.Run("click 480 100");
            p.Run("frames 30");
            Assert.True(Says(p, "Two."));
            Assert.Empty(Lines(p, "Canvas/UIRoot/FloatController0/"));
            Assert.DoesNotContain("Exception", p.Output.ToString());
        }

        [Fact]
        public void ClickOnAFloatPicturesClearPartRunsTheGroupOfTheButtonBelow()
        {
            // 组 0 的第二个按钮上盖着组 1 的图片（只有眼睛不透明）；点在透明处
            Player p = StartGame(
                "float.element 0 0 100 cui_float.png 0 0 0 0 255,255,255",
                "image Other/eye0.png " + Path.Combine(StartTests.Repo, "stubs/samples/demo/eye0.png"),
                "float 20 120 Eye",
                "207 0 2|0|0|5",
                "float.element 0 0 0 eye0.png 0 0 0 0 255,255,255",
                "story 3 Float",
                "112 0 1",
                "100 0 ||One.||2|1|1|0|||||||",
                "start 3");
            // This clicks the transparent part of the eye picture. Variable 2 staying 0 shows
            // group 1's events did not run.
            p.Run("click 30 410");
            p.Run("frames 2");
            Assert.Equal(new[] { 10, 0 }, new[] { OVal.system.vars.GetVar(1), OVal.system.vars.GetVar(2) });
            Assert.IsType<SCUI>(OVal.scene);
        }

        [Fact]
        public void RepeatedCallMenuBecomesACommentThatRunsQuietly()
        {
            Player p = StartGame(
                "story 4 Twice",
                "214 0",
                "214 0",
                "100 0 ||After the menu.||2|1|1|0|||||||",
                "start 4");
            // One "back" must leave the menu, so the second 214 must not open it again.
            Assert.IsType<SCUI>(OVal.scene);
            p.Run("back");
            p.Run("frames 30");
            Assert.IsType<SGame>(OVal.scene);
            Assert.True(Says(p, "After the menu."));
            Assert.DoesNotContain("Exception", p.Output.ToString());
        }
    }
}

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>剧情事件：文本、选项、条件、循环、子剧情、变量</summary>
    public class StoryTests : TestEnv
    {
        // 文本框里显示的文字
        static string Text(Player p)
        {
            string line = p.ScreenLines().LastOrDefault(l => l.Contains("/TextViewport "));
            // Null when no message box is on screen.
            return line == null ? null : Regex.Match(line, "text=\"(.*)\" \\d+$").Groups[1].Value;
        }

        // 点击（默认点在没有按钮的地方），等几帧，返回文本框的文字
        static string Next(Player p, string command = "click 480 270")
        {
            // The default point 480 270 lands on no button, so a click only moves the text on.
            p.Run(command);
            p.Run("frames 10");
            return Text(p);
        }

        static string[] ButtonTexts(Player p)
        {
            return p.ScreenLines().Where(l => l.Contains("ButtonFont(Clone)/Text ")).Select(l => Regex.Match(l, "text=\"(.*)\"").Groups[1].Value).ToArray();
        }

        // 样例游戏加上 stories（从剧情 90 开始，跳过标题），启动后点掉指导画面，剧情开始
        Player Play(string stories, bool build = true)
        {
            if (build)
            {
                string src = Path.Combine(Dir, "src");
                Directory.CreateDirectory(src);
                foreach (string f in Directory.GetFiles(Path.Combine(StartTests.Repo, "stubs/samples/demo")))
                    File.Copy(f, Path.Combine(src, Path.GetFileName(f)));
                // With "skiptitle 1", story 90 starts without the title.
                File.AppendAllText(Path.Combine(src, "demo.txt"), "\nstart 90\nskiptitle 1\n" + stories);
                OrgMaker.Build(Path.Combine(src, "demo.txt"), Path.Combine(Dir, "demo"), false);
            }
            Player p = StartTests.StartSample(Dir, build: false);
            p.Run("frames 240");
            // The guide shows only on the first start of a build, so a rerun with build: false may
            // find the story already running.
            if (p.ScreenLines().Any(l => l.Contains("gamestart3")))
            {
                p.Run("click 480 270");
                p.Run("frames 100");
            }
            return p;
        }

        [Fact]
        public void SampleStoryPlaysEveryEventThenBackToTheTitle()
        {
            Player p = StartTests.StartSample(Dir);
            p.Run("frames 240");
            p.Run("click 480 270");
            p.Run("frames 200");
            OVal.ReadSpeed = 3;                                 // 逐字显示，点击显示整句
            string part = Next(p, "click 480 366");             // New Game
            // At ReadSpeed 3 the first line is still being typed after 10 frames, so only part of
            // it is shown.
            Assert.True(part.Length > 0 && part.Length < 20 && "Hello! Red words, var 0 = 7.".StartsWith(part), part);
            Assert.Equal("Hello! Red words, var 0 = 7.", Next(p));
            // At 0 each line is shown whole, which the rest of the test relies on.
            OVal.ReadSpeed = 0;
            Assert.Contains(p.ScreenLines(), l => l.Contains("/NameText ") && l.Contains("text=\"Alice Liddell\""));
            Assert.Contains(p.ScreenLines(), l => l.Contains("/FaceBox/Face 30 10 96 96 "));
            Transform glyphs = GameObject.Find("Canvas/UIRoot/MessageBox_Null/TextViewport").transform;
            Color Tint(string ch) => Enumerable.Range(0, glyphs.childCount).Select(glyphs.GetChild).First(t => t.name == ch).GetComponent<Image>().color;
            // Red words are tinted 255,80,80 and the other glyphs stay white.
            Assert.Equal(new Color(1f, 80 / 255f, 80 / 255f, 1f), Tint("R"));
            Assert.Equal(new Color(1f, 1f, 1f, 1f), Tint("H"));

            Assert.Equal(new[] { "This line is event 101.", "This line is event 1010.", "This line is event 1011.", "Tea or coffee?" },
                new[] { Next(p), Next(p), Next(p), Next(p) });
            Assert.Equal("Tea or coffee?", Next(p));             // 点在选项外：什么也不选
            Assert.Equal(new[] { "Tea", "Coffee" }, ButtonTexts(p));
            Assert.Equal("You chose tea.", Next(p, "press Tea"));
            Assert.Equal("Left or right?", Next(p));
            // A click outside the buttons does not pick one.
            Assert.Equal("Left or right?", Next(p));
            Assert.Equal(new[] { "Left", "Right" }, ButtonTexts(p));
            Assert.Equal("Left button branch.", Next(p, "press Left"));
            Assert.Empty(ButtonTexts(p));
            Assert.Equal(new[] { "If: var 1 is 1 (tea).", "Advanced if: var 0 is 7 and var 1 >= 1.", "Loop round 1.", "Loop round 2.",
                "Loop round 3.", "The loop broke after 3 rounds." }, new[] { Next(p), Next(p), Next(p), Next(p), Next(p), Next(p) });
            Assert.Matches("^Dice: [1-6] [1-6] [1-6]\\.$", Next(p));
            Assert.Equal(new[] { "This game has been played 1 times.", "Sub story 2; now a jump to story 3.",
                "Story 3, reached by the jump; its end returns to story 1.", "Back in story 1 after the sub story.",
                "Auto play: this line goes on by itself." }, new[] { Next(p), Next(p), Next(p), Next(p), Next(p) });
            // 自动、快进、等待、关闭文本框，回到标题
            for (int i = 0; i < 20 && !(OVal.scene is STitle); i++)
                p.Run("frames 100");
            Assert.Null(Text(p));
            Assert.Equal(6, p.ScreenLines().Count(l => l.StartsWith("Canvas/UIRoot/Button(Clone) 400 ")));
        }

        [Fact]
        public void TextWaitsForAClickUnlessAutoOrQuickAndEndAndHideClearIt()
        {
            string t = "||{0}||2|1|1|0|||||||\n";
            // A waits for a click. B is shown with auto on (103 1) and C with quick on (104 1).
            // 102 clears D, 210 waits 60 frames, and 109 closes the box.
            Player p = Play("story 90 T\n100 0 " + string.Format(t, "A") + "103 0 1\n100 0 " + string.Format(t, "B") + "103 0 0\n104 0 1\n100 0 "
                + string.Format(t, "C") + "104 0 0\n100 0 " + string.Format(t, "D") + "102 0\n210 0 60\n109 0\n210 0 60\n");
            p.Run("frames 200");
            Assert.Equal("A", Text(p));
            Assert.Equal("B", Next(p));
            p.Run("frames 200");                                  // B 自动翻过，C 快进跳过
            Assert.Equal("D", Text(p));
            Assert.Null(Next(p));                                 // 102：文字清除，文本框还在
            Assert.Contains(p.ScreenLines(), l => l.Contains("/MessageBoxBG "));
            p.Run("frames 150");                                  // 109：文本框关闭
            Assert.DoesNotContain(p.ScreenLines(), l => l.Contains("/MessageBoxBG "));
        }

        [Fact]
        public void EachChoiceKindTakesTheBranchOfThePickedButton()
        {
            string t = "||{0}||2|1|1|0|||||||\n";
            // The ex variable is set to 4 before the choice so the first caption shows "Tea 4".
            Player p = Play("story 90 C\n213 0 0|0|0|4\n108 0 Tea \\x[1]|Coffee\n212 0\n100 1 " + string.Format(t, "tea") + "212 0\n100 1 "
                + string.Format(t, "coffee") + "205 0\n204 0 12,200,200,L|13,600,200,R\n212 0\n100 1 " + string.Format(t, "left") + "212 0\n100 1 "
                + string.Format(t, "right") + "205 0\n100 0 " + string.Format(t, "after"));
            Assert.Equal(new[] { "Tea 4", "Coffee" }, ButtonTexts(p));   // \x[n] 显示二周目变量
            Assert.Equal("coffee", Next(p, "press Coffee"));
            Next(p);
            // Next moves on to the image buttons, and a click outside them must keep the choice
            // open.
            Next(p, "click 100 400");                              // 点在按钮外
            Assert.Equal(new[] { "L", "R" }, ButtonTexts(p));
            Assert.Equal(new[] { "right", "after" }, new[] { Next(p, "press R"), Next(p) });
        }

        [Fact]
        public void LineMarkStartsTheNextLineBelowAsALineFeedDoes()
        {
            Player p = Play("story 90 M\n100 0 ||One\\mTwo\\nSix||2|1|1|0|||||||\n");
            Transform glyphs = GameObject.Find("Canvas/UIRoot/MessageBox_Null/TextViewport").transform;
            Vector3 At(string ch) => Enumerable.Range(0, glyphs.childCount).Select(glyphs.GetChild).First(t => t.name == ch).localPosition;
            // "Two" must start at the x of "One", and the gap from One to Two must equal the gap
            // from Two to Six.
            Assert.Equal(new[] { At("O").x, At("T").y - At("S").y }, new[] { At("T").x, At("O").y - At("T").y });
        }

        [Fact]
        public void IfElseAndAdvancedIfTakeTheirBranches()
        {
            Player p = Play("story 90 I\n207 0 0|0|0|5\n215 0 0|abc\n"
                + "200 0 0|0|2|0|3\n207 1 1|0|0|1\n211 0\n207 1 1|0|0|2\n201 0\n"          // 5 > 3：成立
                + "200 0 0|0|4|0|3\n207 1 2|0|0|1\n201 0\n"                                // 5 < 3：不成立，没有否则
                + "200 0 0|0|5|0|4\n207 1 3|0|0|1\n211 0\n200 1 2|0|0|0|abc\n207 2 3|0|0|2\n201 1\n201 0\n"   // 否则里的字符串条件
                + "217 0 1|0,0,0,0,1|1,0,0,0,0|0,0,1,0,5\n207 1 4|0|0|1\n201 0\n"          // 任一成立
                + "217 0 0|0,0,0,0,5|0,1,0,0,2\n207 1 5|0|0|1\n211 0\n207 1 5|0|0|2\n201 0\n"   // 全部成立：不成立
                + "100 0 ||\\v[2] \\v[3] \\v[4] \\v[5] \\v[6]||2|1|1|0|||||||\n");
            // One value per block: the taken branch gives 1, the false if with no else leaves 0,
            // the else branch gives 2, any-true gives 1, and the false all-true goes to else for
            // 2.
            Assert.Equal("1 0 2 1 2", Text(p));
        }

        [Fact]
        public void LoopRepeatsUntilBreakAndBreakLeavesOnlyItsOwnLoop()
        {
            Player p = Play("story 90 L\n202 0\n207 1 0|1|0|1\n202 1\n207 2 1|1|0|1\n209 2\n203 1\n"
                + "200 1 0|0|3|0|3\n209 2\n201 1\n203 0\n100 0 ||\\v[1] \\v[2]||2|1|1|0|||||||\n");
            // Both counters end at 3, so each inner break left only the inner loop, once for each
            // outer pass.
            Assert.Equal("3 3", Text(p));
        }

        [Fact]
        public void VariableOperationsAndExVariablesKeptAcrossTwoRuns()
        {
            string story = "story 90 V\n207 0 0|0|0|10\n207 0 0|1|0|5\n207 0 0|2|0|3\n207 0 0|3|0|2\n207 0 0|4|0|5\n"   // ((10+5-3)*2)/5
                + "207 0 1|0|1|0\n207 0 2|0|2|3|3\n216 0 3|5|0|1|1\n216 0 3|5|1|0|1\n213 0 0|1|0|1\n207 0 6|0|3|0\n"
                + "215 0 0|n\\v[1]\n3001 0 0|-\\v[3]\n100 0 ||\\v[1] \\v[2] \\v[3] \\v[4] \\v[6] \\v[7] \\t[1]||2|1|1|0|||||||\n";
            // (10+5-3)*2 = 24 and 24/5 shows as 4, so the remainder is dropped.
            Assert.Equal("4 4 3 5 5 1 n4-3", Text(Play(story)));
            // On a second run of the same build only the sixth value rises from 1 to 2; every
            // other value starts over.
            Assert.Equal("4 4 3 5 5 2 n4-3", Text(Play(story, build: false)));
        }
    }
}

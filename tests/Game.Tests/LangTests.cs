using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>语言切换与分享按钮（独立包，繁体启动）</summary>
    public class LangTests : TestEnv
    {
        Player StartInGame()
        {
            // The package is built independent, so it has the language and share buttons these
            // tests press.
            OrgMaker.Build(Path.Combine(StartTests.Repo, "stubs/samples/lang/lang.txt"), Path.Combine(Dir, "lang"), true);
            // isFirst is set again so this start runs the first-start setup once more.
            OVal.isFirst = true;
            // Tw = 1 starts the package in Traditional Chinese, which the first assertion expects.
            return StartTests.NewGame(Player.Start(new PlayerOptions { Root = Dir, GIndex = "lang", Independent = true, Tw = 1 }));
        }

        static string Text(Player p, string path)
        {
            // First throws if no line starts with the path. A line with no text="..." gives "",
            // because a failed match has an empty group.
            string line = p.ScreenLines().First(l => l.StartsWith(path + " "));
            return Regex.Match(line, "text=\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void LanguageButtonRedrawsTextAndChoicesConvertedAndBack()
        {
            Player p = StartInGame();
            Assert.Equal("你們好！這是簡體中文的對話。", Text(p, "Canvas/UIRoot/MessageBox_Null/TextViewport"));
            Assert.Contains(p.ScreenLines(), l => l.Contains(" btntw "));
            for (int i = 0; i < 2; i++)  // 下一句，然后是选项
            {
                p.Run("click 480 100");
                p.Run("frames 60");
            }
            Assert.Contains(p.ScreenLines(), l => l.Contains("text=\"繼續\""));

            p.Run("click 890 365");     // 语言按钮：繁 → 简
            p.Run("frames 10");
            Assert.Equal("请选择：", Text(p, "Canvas/UIRoot/MessageBox_Null/TextViewport"));
            Assert.Contains(p.ScreenLines(), l => l.Contains("text=\"继续\""));
            Assert.Contains(p.ScreenLines(), l => l.Contains(" btncn "));

            p.Run("click 890 365");     // 简 → 繁
            p.Run("frames 10");
            Assert.Equal("請選擇：", Text(p, "Canvas/UIRoot/MessageBox_Null/TextViewport"));
        }

        [Fact]
        public void LookupWithABlankLineAndALastNewlineStillConverts()
        {
            string res = Path.Combine(Dir, "res");
            Directory.CreateDirectory(Path.Combine(res, "Font"));
            // Only 们 and 这 are mapped, so the expected text converts those two and leaves the rest
            // simplified. The blank line and the final newline must not stop the later entries.
            File.WriteAllText(Path.Combine(res, "Font", "FanLut.txt"), "们_們\n\n这_這\n");
            OrgMaker.Build(Path.Combine(StartTests.Repo, "stubs/samples/lang/lang.txt"), Path.Combine(Dir, "lang"), true);
            Player p = Player.Start(new PlayerOptions { Root = Dir, GIndex = "lang", Independent = true, Tw = 1 });
            Host.ResourcesFolders = new[] { res, Host.ResourcesFolders[0] };   // 这份对照表代替项目的
            FieldInfo lut = typeof(LocalLang).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            lut.SetValue(null, null);                                            // 对照表在第一次转换时读入
            try
            {
                // The lookup is read here, on the first conversion, after the folder swap.
                Assert.Equal("你們好！這是简体中文的对话。", Text(StartTests.NewGame(p), "Canvas/UIRoot/MessageBox_Null/TextViewport"));
            }
            finally
            {
                // The cleared lookup is cleared again so later tests read the project table rather
                // than this one.
                lut.SetValue(null, null);
            }
        }

        [Fact]
        public void NormalGameAfterATraditionalGameShowsItsTitleAndMenu()
        {
            StartInGame();      // 之前的独立包是繁体；正常包没有语言按钮
            OVal.isFirst = true;
            Player p = StartTests.NewGame(StartTests.StartSample(Dir));
            // Only a normal package without the language button reaches SGame and then opens
            // SMenu.
            Assert.IsType<SGame>(OVal.scene);
            p.Run("press menu");
            Assert.IsType<SMenu>(OVal.scene);
        }

        [Fact]
        public void ShareReachesActivityAndAutoModeWaitsForMenuClose()
        {
            Player p = StartInGame();
            OVal.system.autoRun = true;
            string said = p.Run("click 890 420");   // 分享按钮
            Assert.Contains("[activity] UnityToAndRoidShare", said);
            // In auto mode the click is held back until the share menu reports that it closed.
            Assert.False(OVal.isOrgClick);
            p.Run("send OrgMenuClose");
            Assert.True(OVal.isOrgClick);
        }
    }
}

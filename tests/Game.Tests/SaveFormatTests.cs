using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.A.Module.Cloud;
using XUPorterJSON;
using Xunit;

namespace Game.Tests
{
    public class SaveFormatTests : TestEnv
    {
        // Fields by position, as CMain.LoadPic and DGame*.LoadData(string[]) read them: the writer ends
        // every item with '|' and the reader splits on it, so a trailing empty item carries nothing.
        private static string Fields(string[] items)
        {
            // TrimEnd drops every trailing '|', so any number of trailing empty items compare
            // equal. For example, ["a","b",""] gives "a|b".
            return string.Join("|", items).TrimEnd('|');
        }

        private static DLogic Logic(int depth, int storyId, int pos, DLogic sub, params string[] indents)
        {
            // IsHaveSub is 1 exactly when a sub story is given.
            return new DLogic(depth, storyId, pos, sub == null ? 0 : 1, indents, sub);
        }

        [Fact]
        public void FrameInfoWrittenByCloudSaveFileIsReadBackByCloudLoadFile()
        {
            DGameVariables vars = new DGameVariables();
            vars.SetVar(3, 7);
            vars.SetVar(120, -5);
            DGameString strs = new DGameString();
            strs.SetString(0, "勇者");
            // Spaces, commas and colons in a string must survive the JSON round trip.
            strs.SetString(8, "a b, c: d");
            DSystemDefine define = new DSystemDefine();
            vars.SaveData(define);
            strs.SaveData(define);

            // The three logic levels (depths 0, 1 and 2) carry indent strings of different
            // lengths. The second layer has an empty path. One replay line is empty.
            FrameInfo f = new FrameInfo
            {
                Header = new DHeader { Platform = "android", Version = "1.2", Name = "游戏", StoryName = "第一章", SaveTime = "1700000000000", IsFreeLimit = true },
                Logic = Logic(0, 3, 17,
                    Logic(1, 8, 4, Logic(2, 9, 1, null), "0:1|3|9|"),
                    "0:0|12|", "1:2|3|2|5|7|20|"),
                Canvas = new DCanvas { FloatStatus = 1, WeatherType = 2, CuiIndex = 4, Layers = new[] { "/background/a.png|0|0|255|1|100|100", "|0|0|0|0|100|100" } },
                Music = new DMusic { BGM = "bgm/a.ogg", BGS = "rain.ogg", SE = "se.wav", Voice = "v1.ogg", BGMV = 80, BGSV = 60, SEV = 50, VoiceV = 40, BGMFade = true, BGMFadeTime = 30, BGMFadeTimeMax = 90, BGSFade = true, BGSFadeTime = 3, BGSFadeTimeMax = 60,
                    VoiceFadeTime = 2, VoiceFadeTimeMax = 8, SystemBGMV = 40, SystemBGSV = 70 },
                SystemDefine = define,
                RePlay = new DGameReplay { ReplayMessage = new[] { "旁白", "今天天气很好。", "", "第三行" } },
            };

            // The frame is stored under its index, so it is read back under the key "3".
            string json = new CloudSaveFile().GetFrameInfo(f, 3);
            Hashtable frame = (Hashtable)MiniJsonExtensions.hashtableFromJson(json)["3"];
            CloudLoadFile load = new CloudLoadFile(frame, true);

            DHeader h = load.getHeader();
            Assert.Equal(new object[] { "android", "1.2", "游戏", "第一章", "1700000000000", true },
                new object[] { h.Platform, h.Version, h.Name, h.StoryName, h.SaveTime, h.IsFreeLimit });

            DLogic sent = f.Logic;
            DLogic back = load.getLogic();
            // allDepth is the deepest index, 2, for three levels.
            Assert.Equal(2, back.allDepth);
            for (int depth = 0; depth < 3; depth++)
            {
                Assert.Equal(new[] { sent.Depth, sent.StoryId, sent.Pos, sent.IsHaveSub }, new[] { back.Depth, back.StoryId, back.Pos, back.IsHaveSub });
                Assert.Equal(sent.IndentStacks, back.IndentStacks);
                sent = sent.SubStory;
                back = back.SubStory;
            }
            // After the third level the chain must end.
            Assert.Null(back);

            DCanvas c = load.getCanvas();
            Assert.Equal(new[] { 1, 2, 4 }, new[] { c.FloatStatus, c.WeatherType, c.CuiIndex });
            // Layers are compared as fields because trailing empty items may not come back.
            Assert.Equal(Fields(f.Canvas.Layers), Fields(c.Layers));

            DMusic m = load.getMusic();
            DMusic s = f.Music;
            Assert.Equal(new object[] { s.BGM, s.BGS, s.SE, s.Voice, s.BGMV, s.BGSV, s.SEV, s.VoiceV, s.BGMFade, s.BGMFadeTime, s.BGMFadeTimeMax, s.BGSFade, s.BGSFadeTime, s.BGSFadeTimeMax,
                    s.VoiceFadeTime, s.VoiceFadeTimeMax, s.SystemBGMV, s.SystemBGSV },
                new object[] { m.BGM, m.BGS, m.SE, m.Voice, m.BGMV, m.BGSV, m.SEV, m.VoiceV, m.BGMFade, m.BGMFadeTime, m.BGMFadeTimeMax, m.BGSFade, m.BGSFadeTime, m.BGSFadeTimeMax,
                    m.VoiceFadeTime, m.VoiceFadeTimeMax, m.SystemBGMV, m.SystemBGSV });

            DSystemDefine d = load.getSystemDefine();
            Assert.Equal(Fields(define.Vars), Fields(d.Vars));
            Assert.Equal(Fields(define.String), Fields(d.String));

            Assert.Equal(f.RePlay.ReplayMessage, load.getRePlay().ReplayMessage);
        }

        [Fact]
        public void VariablesAndStringsComeBackFromTheirSystemDefine()
        {
            DGameVariables vars = new DGameVariables();
            vars.SetVar(0, 1);
            vars.SetVar(42, -300);
            // A high index such as 9998 must also be saved.
            vars.SetVar(9998, 123456);
            DGameString strs = new DGameString();
            strs.SetString(0, "第一");
            strs.SetString(500, "with spaces, commas: and 中文");
            DSystemDefine define = new DSystemDefine();
            vars.SaveData(define);
            strs.SaveData(define);

            // load into the same objects after a change: LoadData replaces the whole state
            vars.SetVar(7, 9);
            strs.SetString(7, "gone");
            vars.LoadData(define.Vars);
            strs.LoadData(define.String);

            // Variable 7 was set only after saving and must be 0 again. Variable 1 was never set.
            Assert.Equal(new[] { 1, -300, 123456, 0, 0 }, new[] { vars.GetVar(0), vars.GetVar(42), vars.GetVar(9998), vars.GetVar(7), vars.GetVar(1) });
            Assert.Equal(new[] { "第一", "with spaces, commas: and 中文", "", "" }, new[] { strs.GetString(0), strs.GetString(500), strs.GetString(7), strs.GetString(1) });
        }

        // IMain with a story from OVal.data, positioned and with the three kinds of indent info.
        private static IMain Interpreter(int storyId, int pos, params IMain.LogicInfo[] indents)
        {
            // JumpStory reads the story from OVal.data, so SetStories must run first.
            IMain im = new IMain();
            im.JumpStory(storyId);
            im.Pos = pos;
            im.IndentStack.AddRange(indents);
            return im;
        }

        private static string Describe(IMain im)
        {
            return string.Join(" ", im.IndentStack.Select(i =>
                i is IMain.IFInfo f ? "if " + f.FinishJumpIndex
                : i is IMain.LoopInfo l ? "loop " + l.LoopIndex + "," + l.BreakIndex
                : i is IMain.BranchInfo b ? "branch " + string.Join(",", b.ChoiceJumpIndex) + "->" + b.FinishJumpIndex
                : "?"));
        }

        private void SetStories()
        {
            // Six empty events make positions 0 to 5 valid in both stories.
            DEvent[] events = Enumerable.Range(0, 6).Select(i => new DEvent(0, 0, 0, new string[0])).ToArray();
            OVal.data = new DMain();
            OVal.data.StoriesInfo[5] = Bin.Story("main", 5, events);
            OVal.data.StoriesInfo[6] = Bin.Story("sub", 6, events);
        }

        [Fact]
        public void IndentInfosRoundTripThroughTheBinarySave()
        {
            SetStories();
            // Each kind of indent info appears, and their order must be kept.
            IMain im = Interpreter(5, 3, new IMain.IFInfo(12), new IMain.LoopInfo(2, 9), new IMain.BranchInfo(new[] { 4, 5, 6 }, 11));
            im.SubStory = Interpreter(6, 2, new IMain.BranchInfo(new[] { 1 }, 3), new IMain.IFInfo(4));
            List<byte> list = new List<byte>();
            im.SaveLogic(list);

            IMain back = new IMain();
            back.LoadLogic(new OReadData(list.ToArray()));

            Assert.Equal("if 12 loop 2,9 branch 4,5,6->11", Describe(back));
            Assert.Equal(6, back.SubStory.StoryId);
            Assert.Equal("branch 1->3 if 4", Describe(back.SubStory));
        }

        [Fact]
        public void IndentInfosRoundTripThroughTheCloudLogic()
        {
            SetStories();
            IMain im = Interpreter(5, 3, new IMain.LoopInfo(1, 8), new IMain.BranchInfo(new[] { 2, 3 }, 10), new IMain.IFInfo(7));
            DLogic logic = new DLogic();
            im.SaveLogic(logic);

            IMain back = new IMain();
            back.LoadLogic(logic);

            Assert.Equal("loop 1,8 branch 2,3->10 if 7", Describe(back));
        }

        [Fact]
        public void CloudSnapshotOfASubStoryNotYetStartedSavesItsStartAndLeavesItToRun()
        {
            SetStories();
            IMain im = Interpreter(5, 3);
            im.SubStory = Interpreter(6, -1);       // 刚调用的子剧情，下一帧才执行第一个事件
            // A sub story at -1 is saved at its start, 0.
            DLogic logic = im.SubStoryCount(new DLogic());
            Assert.Equal(new[] { 3, 6, 0 }, new[] { logic.Pos, logic.SubStory.StoryId, logic.SubStory.Pos });
            // Taking the snapshot leaves the live sub story at -1, so it still runs its first
            // event.
            Assert.Equal(-1, im.SubStory.Pos);
        }

        [Fact]
        public void CloudLogicKeepsItsPlaceWithAnEmptyIndentStackAndABrokenSaveTextGivesTheDefault()
        {
            Hashtable frame = MiniJsonExtensions.hashtableFromJson("{\"Logic\":{\"Depth\":0,\"StoryId\":3,\"Pos\":17,\"IsHaveSub\":0,\"SubStory\":\"\",\"IndentStack\":\"\"}}");
            DLogic logic = new CloudLoadFile(frame, true).getLogic();
            // An empty IndentStack string gives zero entries without losing StoryId or Pos.
            Assert.Equal(new[] { 3, 17, 0 }, new[] { logic.StoryId, logic.Pos, logic.IndentStacks.Length });

            List<byte> list = new List<byte>();
            // The JSON is cut off partway, so the file cannot be parsed.
            OWriteData.writeString(list, "{\"Logic\":{\"StoryId\":", -1);
            string path = System.IO.Path.Combine(Dir, "broken.json");
            OWriteData.writeFile(OWriteData.listToByte(list), path);
            CloudLoadFile broken = new CloudLoadFile(path);
            // A file that cannot be parsed gives the defaults: StoryId 0 and no SaveTime.
            Assert.Equal(0, broken.getLogic().StoryId);
            Assert.Null(broken.getHeader().SaveTime);
        }
    }
}

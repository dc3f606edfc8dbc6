using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>Writes Game.bin pieces with OWriteData, in the field order of each D* reader.</summary>
    internal sealed class Bin
    {
        private readonly List<byte> list = new List<byte>();

        public Bin I(params int[] values)
        {
            foreach (int v in values)
            {
                OWriteData.writeInt(list, v, -1);
            }
            return this;
        }

        public Bin B(bool v)
        {
            OWriteData.writeBool(list, v, -1);
            return this;
        }

        public Bin S(string s)
        {
            OWriteData.writeString(list, s, -1);
            return this;
        }

        // DFileName: tag, from, name
        public Bin File(string name)
        {
            return I(0, 0).S(name);
        }

        // DButtonIndex: tag, index, x, y
        public Bin Btn(int index, int x, int y)
        {
            return I(0, index, x, y);
        }

        // DMusicItem: tag, DFileName, volume
        public Bin Music(string name, int volume)
        {
            return I(0).File(name).I(volume);
        }

        // DViewport: tag, x, y, width, height
        public Bin View(int x, int y, int w, int h)
        {
            return I(0, x, y, w, h);
        }

        // An event as stories and custom UIs hold it: an int, then DEvent (code, indent, argc, args)
        public Bin Event(int code, int indent, params string[] args)
        {
            // Stories and custom UIs put one int ahead of each DEvent; it is written as 0 here.
            I(0, code, indent, args.Length);
            foreach (string a in args)
            {
                S(a);
            }
            return this;
        }

        public byte[] Bytes()
        {
            return list.ToArray();
        }

        public OReadData Reader()
        {
            return new OReadData(Bytes());
        }

        // A story blob as DMain.StoriesInfo keeps it: name, id, event count, events
        public static byte[] Story(string name, int id, params DEvent[] events)
        {
            // The event count must equal the number of events that follow, or GetStory reads into
            // the next field.
            Bin b = new Bin().S(name).I(id, events.Length);
            foreach (DEvent e in events)
            {
                b.Event(e.Code, e.Indent, e.Argv);
            }
            return b.Bytes();
        }
    }

    public class DataReaderTests : TestEnv
    {
        /// <summary>
        /// It is read right after DSystem. A reader that takes too few or too many bytes reads
        /// something else here.
        /// </summary>
        private const int Sentinel = 0x5A5A5A5A;

        // DHeadr then DSystem, as Game.bin starts; custom UIs only from data version 103.
        private static Bin WriteHead(int ver)
        {
            Bin w = new Bin().S("ORGDAT");
            // The int after "ORGDAT" is the data version. DHeadr stores it in OVal.DataVersion,
            // and DSystem reads custom UIs from it.
            w.I(ver, 960, 540, 1024, 1024).S("guid-1").S("Title").I(2, 0, 0);
            w.I(7).S("黑体").I(24).S("255,255,255").S("0,0,0").I(1);
            w.B(true).I(3).B(false).File("icon.png");
            w.B(false).S("作者的话").I(90).B(true).B(true);
            w.Music("click.wav", 80).Music("move.wav", 80).Music("cancel.wav", 80).Music("error.wav", 80);
            // DTitle
            w.I(0).B(true).File("logo.png").File("title.png").B(true).Music("title.ogg", 70).I(2).Btn(0, 10, 20).Btn(1, 10, 60);
            // DGameMenu
            w.I(0).File("menu.png").I(1).Btn(2, 5, 5);
            // DCG
            w.I(0).File("cgback.png").I(3, 2, 2).B(true).I(1, 2, 25, 4, 5).File("nopic.png")
                .I(1).I(0).S("cg1").File("cg1.png").S("first")
                .View(0, 0, 640, 480).Btn(3, 1, 1).Btn(4, 2, 2);
            // DBGM
            w.I(0).File("bgmback.png").I(2, 1, 1).B(true).B(false).I(1, 2, 3, 4, 5, 6).S("???").File("nobgm.png")
                .I(1).I(0).S("song").File("song.ogg").File("song.png").S("msg")
                .View(0, 0, 320, 240).Btn(5, 0, 0).Btn(6, 0, 0);
            // DSaveData
            w.I(0, 4, 8, 9);
            // DMessageBox: talk box, name box, face style, choice button
            w.I(0).I(0).File("talk.png").I(0, 300, 20, 10).File("face.png").I(4, 4).I(1).Btn(7, 600, 10);
            w.I(0).File("name.png").I(0, 260, 8, 6).B(true).I(1, 2);
            // DReplay
            w.I(0).File("replay.png").Btn(8, 0, 0).View(10, 10, 600, 400);
            // DSetting
            w.I(0).File("set.png").B(true).Btn(9, 0, 0).B(true).Btn(10, 0, 0).Btn(11, 0, 0)
                .B(true).Btn(12, 0, 0).Btn(13, 0, 0).Btn(14, 0, 0)
                .B(true).B(true).B(false).File("bar0.png").File("bar1.png").I(1, 2, 3, 4, 5, 6);
            // buttons, UI init save
            w.I(1).I(0).S("btn0").File("b0.png").File("b0h.png").I(33, 44).B(true);
            // At version 102 nothing is written here, and DSystem must leave Cuis null and stop
            // right before the sentinel.
            if (ver >= 103)
            {
                // one DCustomUIData: pre events, after events, one item, effect, exits; then the menu index
                w.I(1).I(0).I(1).Event(101, 0, "a").I(0).I(1);
                w.I(0).I(1).Event(121, 1, "7", "7", "1").I(2).B(false).S("i1.png").S("i2.png").I(3)
                    .B(true).I(50, 60).B(false).I(1, 9).S("10,20,30");
                // The final int, 5, is read as MenuIndex.
                w.I(2).B(true).B(false).I(5);
            }
            return w.I(Sentinel);
        }

        [Theory]
        [InlineData(102)]
        [InlineData(103)]
        public void HeaderAndSystemReadTheirFieldsInOrder(int ver)
        {
            OReadData read = WriteHead(ver).Reader();

            Assert.Equal("ORGDAT", read.ReadMs());
            new DHeadr(read);
            DSystem sys = new DSystem(read);

            Assert.Equal(ver, OVal.DataVersion);
            Assert.Equal(6, sys.Setting.VoiceY);
            Assert.Equal(44, sys.Buttons[0].y);
            Assert.True(sys.UIInitSave);
            if (ver >= 103)
            {
                Assert.Equal(30, sys.Cuis[0].itemCustomUI[0].color.B);
                Assert.True(sys.Cuis[0].bIsMouseExit);
                Assert.Equal(5, sys.MenuIndex);
            }
            else
            {
                Assert.Null(sys.Cuis);
            }
            // DSystem swallows read errors: the sentinel proves it took exactly its bytes
            Assert.Equal(Sentinel, read.ReadInt());
        }

        [Fact]
        public void GetStoryParsesTheBlobOfThatId()
        {
            DMain data = new DMain();
            // The last event has no arguments, so it checks that an empty Argv reads back as
            // empty.
            data.StoriesInfo[12] = Bin.Story("序章", 12,
                new DEvent(100, 0, 2, new[] { "旁白", "第一行\\n第二行" }),
                new DEvent(151, 1, 1, new[] { "Background\\sky.png" }),
                new DEvent(0, 0, 0, new string[0]));

            DStory story = data.GetStory(12);

            Assert.Equal("序章", story.Name);
            Assert.Equal(12, story.Id);
            Assert.Equal(3, story.Events.Length);
            Assert.Equal(new[] { "旁白", "第一行\\n第二行" }, story.Events[0].Argv);   // text keeps its escapes
            Assert.Equal("Background/sky.png", story.Events[1].Argv[0]);          // paths get '/'
            Assert.Equal(1, story.Events[1].Indent);
            Assert.Empty(story.Events[2].Argv);
            // An id with no blob gives null.
            Assert.Null(data.GetStory(13));
        }
    }
}

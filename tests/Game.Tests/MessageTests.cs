using System;
using Xunit;

namespace Game.Tests
{
    public class MessageTests : TestEnv
    {
        public MessageTests()
        {
            // A new DGameSystem per test starts variables and strings empty.
            OVal.system = new DGameSystem();
        }

        [Fact]
        public void NotifySystemDeliversToListenersOfThatMessageUntilRemoved()
        {
            string first = null;
            string second = null;
            Action<object> a = v => first = (string)v;
            Action<object> b = v => second = (string)v;
            NotifySystem.Listening(CloudStatic.S2C_SAVE_CLOUD, a);
            // Two listeners on one message both receive it.
            NotifySystem.Listening(CloudStatic.S2C_SAVE_CLOUD, b);

            // A different message reaches neither listener.
            NotifySystem.Send(CloudStatic.S2C_LOAD_CLOUD, "other");
            Assert.Null(first);

            NotifySystem.Send(CloudStatic.S2C_SAVE_CLOUD, "one");
            Assert.Equal(new[] { "one", "one" }, new[] { first, second });

            NotifySystem.RemoveListening(CloudStatic.S2C_SAVE_CLOUD, a);
            NotifySystem.Send(CloudStatic.S2C_SAVE_CLOUD, "two");
            Assert.Equal(new[] { "one", "two" }, new[] { first, second });
        }

        [Fact]
        public void TextAnalysisNullDropsEveryControlCode()
        {
            string text = "\\c[255,0,0]你好\\w[10]\\S[3]\\|\\.\\>\\=\\v[1]\\x[2]\\T[3]\\n再见";

            Assert.Equal("你好\n再见", CMessage.TextAnalysisNull(text));
        }

        [Fact]
        public void MadeStringPutsInVariablesAndStringsOneBased()
        {
            OVal.system.vars.SetVar(0, 42);
            OVal.system.vars.SetVar(4, -7);
            OVal.system.strGame.SetString(1, "勇者");
            // Indices are one-based: \v[1] is variable 0, \V[5] is variable 4, \t[2] is string 1.
            // \T[3] is string 2, whose own \v[1] expands to 42.
            OVal.system.strGame.SetString(2, "Lv\\v[1]");   // strings are expanded in turn

            string s = CMessage.MadeString("金币\\v[1]，\\V[5]；\\t[2]，\\T[3]", 0, 0);

            Assert.Equal("金币42，-7；勇者，Lv42", s);
        }

        [Fact]
        public void MadeStringStopsAStringThatNamesItself()
        {
            // String 0 names itself through \t[1]. The expansion must still end, leaving only a
            // run of x.
            OVal.system.strGame.SetString(0, "x\\t[1]");

            Assert.Matches("^x+$", CMessage.MadeString("\\t[1]", 0, 0));
        }
    }
}

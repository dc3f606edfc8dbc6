using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>鲜花充值、奖励面板和付费项目的条件分歧（独立包样例 stubs/samples/pay）</summary>
    public class PayTests : TestEnv
    {
        public PayTests()
        {
            // These flags are static and outlive a test, so every test resets them.
            OVal.inSCui = false;
            OVal.inSCuiOpenScui = false;
            OVal.CUIFromIndex = -1;
            OVal.isPaying = false;
            OVal.isPayOrAwarding = false;
            OVal.bBuying = false;
            OVal.startOwnFlowerNum = 0;
            OVal.curentOwnFlowerNum = 0;
        }

        /// <summary>样例（ifLine 换掉付费项目的条件）做成独立包，带 20 朵鲜花启动，点过指导画面和“新游戏”到第一句</summary>
        Player StartGame(string ifLine = "200 0 3|vip")
        {
            string dir = Path.Combine(StartTests.Repo, "stubs/samples/pay");
            string desc = Path.Combine(Dir, "pay.txt");
            // The description is copied into Dir, so each image line's last field is rewritten to
            // a full path under the sample folder. The one line that equals the default condition
            // is swapped for ifLine.
            File.WriteAllLines(desc, File.ReadAllLines(Path.Combine(dir, "pay.txt"))
                .Select(l => l.StartsWith("image ") ? l.Substring(0, l.LastIndexOf(' ') + 1) + Path.Combine(dir, l.Substring(l.LastIndexOf(' ') + 1)) : l)
                .Select(l => l == "200 0 3|vip" ? ifLine : l));
            OrgMaker.Build(desc, Path.Combine(Dir, "pay"), true);
            OVal.canvas = null;
            OVal.logic = null;
            OVal.scene = null;
            // Flowers = 20 is the count the pay tests expect as startOwnFlowerNum.
            return StartTests.NewGame(Player.Start(new PlayerOptions { Root = Dir, GIndex = "pay", Independent = true, Flowers = 20 }));
        }

        // 菜单按钮打开自定义界面 0，点它的按钮（Shop 300，Award 480）
        static void Screen0(Player p, int x = 0)
        {
            p.Run("press menu");
            p.Run("frames 10");
            Assert.IsType<SCUI>(OVal.scene);
            if (x > 0)
            {
                // Both buttons on screen 0 sit on the row at y 396.
                p.Run("click " + x + " 396");
                p.Run("frames 5");
            }
        }

        static string[] Lines(Player p, string prefix)
        {
            return p.ScreenLines().Where(l => l.StartsWith(prefix)).ToArray();
        }

        static bool Says(Player p, string text)
        {
            return p.ScreenLines().Any(l => l.Contains("text=\"" + text + "\""));
        }

        // 点两下文字到付费项目的条件分歧
        static void ToTheIf(Player p)
        {
            p.Run("click 480 100");
            p.Run("frames 60");
            p.Run("click 480 100");
        }

        [Fact]
        public void CallPayOpensRechargeWhoseSubmitIsAnsweredUnpaidAndCloseReturns()
        {
            Player p = StartGame();
            Screen0(p, 300);
            // The scene is null while a pay or award panel is open.
            Assert.Null(OVal.scene);
            Assert.Contains("Canvas/recharge 180 70 600 400 鲜花充值 255", p.ScreenLines());
            Assert.Contains("Canvas/recharge/submit/Text 380 130 200 60 text=\"立即支付NT$120\" 255", p.ScreenLines());

            p.Run("press money+180");
            Assert.True(Says(p, "立即支付NT$180"));
            p.Run("press submit");
            Assert.Contains("[activity] userGoToPayBuyUnity 15", p.Output.ToString());
            Assert.True(OVal.isPaying);
            // The stub answers the purchase as unpaid a few frames later.
            p.Run("frames 3");
            Assert.Contains("[send] SendPayStatus 0", p.Output.ToString());
            Assert.False(OVal.isPaying);
            Assert.True(OVal.isPayOrAwarding);
            // An unpaid answer leaves the starting 20 and adds nothing to the current count.
            Assert.Equal(20, OVal.startOwnFlowerNum);
            Assert.Equal(0, OVal.curentOwnFlowerNum);
            Assert.Single(Lines(p, "Canvas/recharge "));

            p.Run("press close");
            p.Run("frames 5");
            Assert.Empty(Lines(p, "Canvas/recharge"));
            Assert.IsType<SCUI>(OVal.scene);
            Assert.True(Says(p, "Shop"));
        }

        [Fact]
        public void PaidAnswerAddsAndSavesFlowersAndHidesThePanel()
        {
            Player p = StartGame();
            Screen0(p, 300);
            p.Run("send SendPayStatus 15");
            // Paying 15 on top of 20 gives 35 owned and 15 bought this time.
            Assert.Equal(35, OVal.startOwnFlowerNum);
            Assert.Equal(15, OVal.curentOwnFlowerNum);
            // The new total is also written to the flower file.
            Assert.Equal(35, new OReadData(OVal.flowerPath).ReadInt());
            Assert.Empty(Lines(p, "Canvas/recharge"));
            Assert.IsType<SCUI>(OVal.scene);
        }

        [Fact]
        public void CallAwardTogglesTheAwardPanelAndCloseReturns()
        {
            Player p = StartGame();
            Screen0(p, 480);
            Assert.Null(OVal.scene);
            Assert.Equal(new[] { "Canvas/award 180 70 600 400 award 255", "Canvas/award/close 730 420 40 40 panel_close 255" }, Lines(p, "Canvas/award"));
            Assert.Empty(Lines(p, "Canvas/UIRoot/SCUI0"));

            p.Run("press close");
            p.Run("frames 5");
            Assert.Empty(Lines(p, "Canvas/award"));
            Assert.IsType<SCUI>(OVal.scene);
            // 再点一次又打开
            p.Run("click 480 396");
            p.Run("frames 5");
            Assert.Equal(2, Lines(p, "Canvas/award").Length);
        }

        [Fact]
        public void IfOnAnUnpaidItemAsksThePurchaseAndTakesTheUnpaidBranch()
        {
            Player p = StartGame();
            ToTheIf(p);
            p.Run("frames 60");
            // The item has no ex variable yet, so the If asks for a purchase. The stub's "fail"
            // then sets ex variable 5 to -1.
            Assert.Contains("[ios] UnityToiOSCallPay", p.Output.ToString());
            Assert.Contains("[send] iOSBuyCallBack fail", p.Output.ToString());
            Assert.False(OVal.bBuying);
            Assert.Equal(-1, OVal.system.varsEx.GetExVar(5));
            Assert.True(Says(p, "The VIP chapter is not bought."));
        }

        [Fact]
        public void SuccessAnswerSetsTheItemsExVarAndTakesThePaidBranch()
        {
            Player p = StartGame();
            ToTheIf(p);
            // 请求发出的那一帧停下，替商店先回答（替身的 "fail" 下一帧才到，那时已没有待买的项目）
            for (int i = 0; i < 60 && !p.Output.ToString().Contains("[ios] UnityToiOSCallPay"); i++)
            {
                p.Run("frames 1");
            }
            // At this frame the purchase is still pending, so the success answer is taken for it.
            Assert.True(OVal.bBuying);
            p.Run("send iOSBuyCallBack success");
            p.Run("frames 60");
            Assert.Equal(1, OVal.system.varsEx.GetExVar(5));
            Assert.False(OVal.bBuying);
            Assert.True(Says(p, "VIP chapter: thank you for buying it."));
        }

        [Theory]
        [InlineData("200 0 3|vip", true, "VIP chapter: thank you for buying it.")]
        [InlineData("200 0 3|gold", false, "The VIP chapter is not bought.")]
        public void PaidOrUnknownItemAsksNoPurchase(string ifLine, bool paid, string line)
        {
            Player p = StartGame(ifLine);
            if (paid)
            {
                // Ex variable 5 at 1 marks "vip" as already paid.
                OVal.system.varsEx.SetExVar(5, 1);
            }
            ToTheIf(p);
            p.Run("frames 60");
            // Neither a paid item nor an unknown one ("gold") may start a purchase. The unknown
            // one takes the unpaid branch.
            Assert.DoesNotContain("UnityToiOSCallPay", p.Output.ToString());
            Assert.True(Says(p, line));
        }
    }
}

using System;
using System.Collections.Generic;

// 本文件事件的参数（DEvent.Argv，按 '|' 分开写；变量、字符串的编号从 0 开始，即 GetVar/SetVar 的下标，
// 文本里的 \v[n] \x[n] \t[n] 显示的是 n-1 号）
// 100 101 1010 1011 文本  name|nameColor "r,g,b" 或空|msg|face（Face/下的文件）|pos 0上1中2下|bDraw "1"显示框和名字框|
//                          face "0"在左，否则在右|"1"重设文本框图片|8..15 不用|16 高级文本框 "换框,图|移动,x,y||类型,对齐,点击关闭"
//                          （16 里的 '|' 在 OrgMaker 描述里写作 {bar}；101/1010/1011 读入时反斜杠已变成 '/'）
// 102 文本结束（清除文字）   109 关闭文本框   103 自动播放 1开0关   104 快进 1开0关
// 108 文字选项  选项1|选项2|...         204 按钮选项  按钮号,x,y[,文字]|...（DSystem.Buttons 的图片）
//     其后同一缩进：212 第1个分支 … 212 第n个分支 … 205 结束；分支内容缩进 +1
// 200 条件  种类|编号|比较|操作数种类|值|值2      种类 0变量 1二周目变量 2字符串；比较 0== 1!= 2> 3>= 4< 5<=
//     其后同一缩进：[211 否则] 201 结束          字符串：操作数 0 为文字，1 为另一字符串编号
//     种类 3 付费项目：3|项目ID   其二周目变量（OVal.hashExVar）为 1 即已付费、成立；未付费时经 Pay 请求购买，
//     等回答（Pay.iOSBuyCallBack 写入该变量）后再判断
// 217 高级条件  0全部成立/1任一成立|条件|条件…   每个条件为 200 的参数用 ',' 连接
// 202 循环 … 同一缩进 203 回到开头；209 跳出循环
// 206 跳转剧情  剧情id       251 调用子剧情  剧情id（结束后回到下一事件）       208 返回标题
// 207 变量操作  编号|操作|操作数种类|值|值2      操作 0= 1+= 2-= 3*= 4/=；操作数种类 0常数 1变量 2随机值..值2 3二周目变量
// 213 二周目变量  同 207（写入 huge.oge）       216 高级变量  起始编号|结束编号|操作|操作数种类|值|值2（范围内逐个做 207）
// 215 字符串  编号|文字（先展开 \v \x \t）        3001 字符串追加  编号|文字（'/' 当作 '\'）
// 210 等待  帧数（解释器的更新次数）

/// <summary>
/// 事件对象的上下文：IEventList 先调用 SetEM(e, m)，再 new IEventMaker.X(im)；
/// 同一个 IEventMaker 用于所有事件，所以每个事件对象在构造时复制 e 和 m
/// </summary>
public partial class IEventMaker
{
    private DEvent e;
    private IMain m;

    private static Random random = new Random();

    /// <summary>保存下一个事件对象用的事件和解释器</summary>
    public void SetEM(DEvent e, IMain m)
    {
        this.e = e;
        this.m = m;
    }

    /// <summary>所有事件的基类：事件、参数与解释器</summary>
    public abstract class IEvent : IEventBase
    {
        protected DEvent e;
        protected string[] args;
        protected IMain m;

        protected IEvent(IEventMaker im)
        {
            // The maker is shared and gets a new e and m before the next event is built, so each
            // event must copy them here.
            e = im.e;
            args = im.e.Argv;
            m = im.m;
        }

        /// <summary>本事件之后同一缩进的第一个 code 事件的位置（没有则为剧情长度）</summary>
        protected int FindIndent(int code)
        {
            // Only events at exactly this indent match. A 201 inside a nested if has a deeper
            // indent and is skipped.
            for (int i = m.Pos + 1; i < m.Story.Length; i++)
            {
                if (m.Story[i].Indent == e.Indent && m.Story[i].Code == code)
                {
                    return i;
                }
            }
            // Callers add one and jump, so with no match the story ends.
            return m.Story.Length;
        }
    }

    // 比较：0 等于，1 不等于，2 大于，3 大于等于，4 小于，5 小于等于
    private static bool Compare(int a, int op, int b)
    {
        switch (op)
        {
            case 0:
                return a == b;
            case 1:
                return a != b;
            case 2:
                return a > b;
            case 3:
                return a >= b;
            case 4:
                return a < b;
            // Any op outside 0 to 4 acts as 5.
            default:
                return a <= b;
        }
    }

    // 操作数：0 常数 a，1 变量 a，2 随机 a..b，3 二周目变量 a
    private static int Operand(string type, string a, string b)
    {
        switch (Convert.ToInt32(type))
        {
            case 1:
                return OVal.system.vars.GetVar(Convert.ToInt32(a));
            case 2:
                // The upper bound of Random.Next is exclusive, hence b+1. "2|3|6" gives 3 to 6.
                // With value2 missing, b is 0, so "2|5" calls Next(5, 1) and throws.
                return random.Next(Convert.ToInt32(a), Convert.ToInt32(b) + 1);
            case 3:
                return OVal.system.varsEx.GetExVar(Convert.ToInt32(a));
            default:
                return Convert.ToInt32(a);
        }
    }

    // 变量运算：0 赋值，1 加，2 减，3 乘，4 除
    private static int Operate(int value, string op, int operand)
    {
        switch (Convert.ToInt32(op))
        {
            case 1:
                return value + operand;
            case 2:
                return value - operand;
            case 3:
                return value * operand;
            case 4:
                // Integer division truncates toward zero (7/2 is 3, -7/2 is -3). A zero operand
                // throws DivideByZeroException. +, - and * wrap on overflow.
                return value / operand;
            default:
                // Any other op code assigns.
                return operand;
        }
    }

    // 条件：种类|编号|比较|操作数种类|值|值2
    private static bool Condition(string[] c)
    {
        int index = Convert.ToInt32(c[1]);
        int op = Convert.ToInt32(c[2]);
        string b = c.Length > 5 ? c[5] : "0";
        switch (Convert.ToInt32(c[0]))
        {
            case 1:
                return Compare(OVal.system.varsEx.GetExVar(index), op, Operand(c[3], c[4], b));
            case 2:
                string s = OVal.system.strGame.GetString(index);
                // Ordinal comparison is by char code. Only the sign is tested against 0, so op 2
                // means s sorts after t.
                string t = c[3] == "1" ? OVal.system.strGame.GetString(Convert.ToInt32(c[4])) : c[4];
                return Compare(string.CompareOrdinal(s, t), op, 0);
            // Kind 3 reaches here only from 217, where it is read as an ordinary variable.
            default:
                return Compare(OVal.system.vars.GetVar(index), op, Operand(c[3], c[4], b));
        }
    }

    /// <summary>100 显示文本：显示完并点击后结束</summary>
    public class IText : IEvent
    {
        public IText(IEventMaker im) : base(im)
        {
        }

        /// <summary>
        /// Returning true keeps the event so Finish is polled until the message closes.
        /// </summary>
        public override bool Init()
        {
            OVal.canvas.message.ShowTalk(args, false);
            return true;
        }

        public override bool Finish()
        {
            if (OVal.canvas.message.IsShowing())
            {
                return false;
            }
            OVal.bLoadPre = false;      // 读档重放的前一句到此为止，存档的那一句等点击
            return true;
        }
    }

    /// <summary>101 文本（变体）</summary>
    public class ITextDif : IText
    {
        public ITextDif(IEventMaker im) : base(im)
        {
        }
    }

    /// <summary>1010 文本（变体）</summary>
    public class ITextDifEX : IText
    {
        public ITextDifEX(IEventMaker im) : base(im)
        {
        }
    }

    /// <summary>1011 文本（变体）</summary>
    public class ITextDifEX2 : IText
    {
        public ITextDifEX2(IEventMaker im) : base(im)
        {
        }
    }

    /// <summary>102 文本结束：停止并清除文字，文本框留着</summary>
    public class ITextEnd : IEvent
    {
        public ITextEnd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OVal.canvas.message.TerminateMessage();
            OVal.canvas.message.MegboxClear();
            return false;
        }
    }

    /// <summary>103 自动播放</summary>
    public class IAutoPlay : IEvent
    {
        public IAutoPlay(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OVal.system.autoRun = args[0] == "1";
            return false;
        }
    }

    /// <summary>104 快进</summary>
    public class IQuickPlay : IEvent
    {
        public IQuickPlay(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OVal.system.quickRun = args[0] == "1";
            return false;
        }
    }

    /// <summary>选项的公共部分：显示选项，选好后跳到所选分支（212 … 205）</summary>
    public abstract class IChoice : IEvent
    {
        private IMain.BranchInfo branch;

        protected IChoice(IEventMaker im) : base(im)
        {
        }

        protected abstract CChoiceBase Choice { get; }

        public override bool Init()
        {
            // Update reads a negative index as "not chosen yet". A stale index left from the last
            // choice would jump at once.
            Choice.iChoiceIndex = -1;
            Choice.InitChoiceButton(args);
            // 同一缩进的 212 是各分支的开头，205 是结束
            List<int> jumps = new List<int>();
            int end = FindIndent(205);
            for (int i = m.Pos + 1; i < end; i++)
            {
                if (m.Story[i].Indent == e.Indent && m.Story[i].Code == 212)
                {
                    // A branch starts after its 212. Running the 212 itself would pop this
                    // BranchInfo and jump to the exit.
                    jumps.Add(i + 1);
                }
            }
            branch = new IMain.BranchInfo(jumps.ToArray(), end + 1);
            return true;
        }

        public override void Update()
        {
            if (Choice.iChoiceIndex < 0)
            {
                return;
            }
            // Pushed before the jump so the next 212, or the 205, can pop it to leave the
            // branches.
            m.IndentStack.Add(branch);
            // The index is clamped to the first or last branch. With no 212 at all the array is
            // empty and indexing throws.
            m.JumpToIndex(branch.GetJumpIndex(Choice.iChoiceIndex));
        }

        // 跳到分支时 JumpToIndex 换掉本事件
        public override bool Finish()
        {
            return false;
        }
    }

    /// <summary>108 文本选项</summary>
    public class ITextChoice : IChoice
    {
        public ITextChoice(IEventMaker im) : base(im)
        {
        }

        protected override CChoiceBase Choice
        {
            get { return OVal.canvas.TextChoice; }
        }
    }

    /// <summary>109 关闭文本</summary>
    public class IDieposeText : IEvent
    {
        public IDieposeText(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OVal.canvas.message.TerminateMessage();
            OVal.canvas.message.AllMsgFadeOut();
            return false;
        }
    }

    /// <summary>200 条件分歧：成立时往下，否则跳到 211 之后（没有 211 时跳到 201）</summary>
    public class IIF : IEvent
    {
        private bool m_bBuying;     // 等付费项目的购买结果

        public IIF(IEventMaker im) : base(im)
        {
        }

        protected virtual bool Check()
        {
            return args[0] == "3" ? Paid() : Condition(args);
        }

        public override bool Init()
        {
            int end = FindIndent(201);
            // Pushed before branching so the matching 211 or 201 finds it on the stack.
            m.IndentStack.Add(new IMain.IFInfo(end + 1));
            // A purchase is started only for a known, unpaid item. An unknown item id makes Paid()
            // false, so the condition fails.
            if (args[0] == "3" && OVal.hashExVar.Contains(args[1]) && !Paid())
            {
                Buy();
                return true;
            }
            Branch();
            return false;
        }

        public override void Update()
        {
            // The purchase answer clears OVal.bBuying after writing the variable, so Branch reads
            // the result.
            if (!OVal.bBuying)
            {
                m_bBuying = false;
                Branch();
            }
        }

        public override bool IsFinish()
        {
            return !m_bBuying;
        }

        private void Branch()
        {
            if (!Check())
            {
                int end = FindIndent(201);
                int els = FindIndent(211);
                // els < end ignores a 211 belonging to a later if at the same indent. With no 211,
                // the jump lands on the 201 itself so it pops the IFInfo. Example: 200 at 10, 211
                // at 14, 201 at 18 means a false condition goes on at 15.
                m.JumpToIndex(els < end ? els + 1 : end);
            }
        }

        // 付费项目（args[1]）的二周目变量为 1：已付费
        private bool Paid()
        {
            if (!OVal.hashExVar.Contains(args[1]))
            {
                OVal.print(">>> IEM, IIF : Item[" + args[1] + "] No Found !");
                return false;
            }
            return OVal.system.varsEx.GetExVar(PayVarID()) == 1;
        }

        private int PayVarID()
        {
            // The stored value is turned to text and parsed as the variable number.
            return Convert.ToInt32(OVal.hashExVar[args[1]].ToString());
        }

        // 请求购买：Pay 记下变量序号，回答由 Pay.iOSBuyCallBack 写入并清除 OVal.bBuying
        private void Buy()
        {
            Pay pay = OMain.GetInstance().GetComponent<Pay>();
            pay.g_iPayVarID = PayVarID();
            OVal.bBuying = true;
            m_bBuying = true;
            OVal.print(">>> IEM, IIF : Buy Item[" + args[1] + "], g_iPayVarID = " + pay.g_iPayVarID);
            try
            {
                OMain.UnityToiOSCallPay();
            }
            catch (Exception ex)
            {
                OVal.print(ex.Message);
                // A throw from the native call is answered as a failed purchase. That clears
                // OVal.bBuying, so Update can branch.
                pay.iOSBuyCallBack("fail");
            }
        }
    }

    /// <summary>201 条件分歧结束</summary>
    public class IIfEnd : IEvent
    {
        public IIfEnd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            m.AuxFetchIfinfo();
            return false;
        }
    }

    /// <summary>202 循环：记下开头和跳出后的位置</summary>
    public class ILoop : IEvent
    {
        public ILoop(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // LoopIndex is the 202 itself, so each round pushes a fresh LoopInfo after 203 pops
            // the old one and the stack depth stays the same.
            m.IndentStack.Add(new IMain.LoopInfo(m.Pos, FindIndent(203) + 1));
            return false;
        }
    }

    /// <summary>203 回到循环开头</summary>
    public class ILoopAboveStart : IEvent
    {
        public ILoopAboveStart(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            m.JumpToIndex(m.AuxFetchLoopinfo().LoopIndex);
            return false;
        }
    }

    /// <summary>204 按钮分歧</summary>
    public class IButtonDif : IChoice
    {
        public IButtonDif(IEventMaker im) : base(im)
        {
        }

        protected override CChoiceBase Choice
        {
            get { return OVal.canvas.ButtonChoice; }
        }
    }

    /// <summary>205 按钮分歧结束（最后一个分支走完）</summary>
    public class IButtonDifEnd : IEvent
    {
        public IButtonDifEnd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            m.AuxFetchBranchinfo();
            return false;
        }
    }

    /// <summary>206 跳转剧情</summary>
    public class IJumStory : IEvent
    {
        public IJumStory(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // 自定义界面的按钮事件跳转的是游戏的剧情
            (m.isCui ? OVal.logic : m).JumpStory(Convert.ToInt32(args[0]));
            return false;
        }
    }

    /// <summary>207 变量操作</summary>
    public class IVar : IEvent
    {
        public IVar(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            int index = Convert.ToInt32(args[0]);
            int value = Operand(args[2], args[3], args.Length > 4 ? args[4] : "0");
            OVal.system.vars.SetVar(index, Operate(OVal.system.vars.GetVar(index), args[1], value));
            return false;
        }
    }

    /// <summary>208 返回标题</summary>
    public class IBackTitle : IEvent
    {
        public IBackTitle(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            m.EndInterpreter();
            return true;
        }
    }

    /// <summary>209 跳出循环</summary>
    public class ILoopBreaK : IEvent
    {
        public ILoopBreaK(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Popping runs up to the nearest LoopInfo, which drops entries of ifs and branches
            // left open inside the loop. An empty stack returns null and this throws.
            m.JumpToIndex(m.AuxFetchLoopinfo().BreakIndex);
            return false;
        }
    }

    /// <summary>210 等待</summary>
    public class IWait : IEvent
    {
        private int count;

        public IWait(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            count = Convert.ToInt32(args[0]);
            return true;
        }

        public override void Update()
        {
            // Each Update takes one off, so "30" holds for 30 Updates. A start of 0 or less is
            // already done.
            count--;
        }

        public override bool Finish()
        {
            return count <= 0;
        }
    }

    /// <summary>211 否则：成立的分支走完，跳到 201 之后</summary>
    public class IIfChoice : IEvent
    {
        public IIfChoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // The jump lands past the 201, so the IFInfo is popped here and not a second time by
            // the 201.
            m.JumpToIndex(m.AuxFetchIfinfo().FinishJumpIndex);
            return false;
        }
    }

    /// <summary>212 分支的开头：前一个分支走完，跳到 205 之后</summary>
    public class IButtonDifChoose : IEvent
    {
        public IButtonDifChoose(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            m.JumpToIndex(m.AuxFetchBranchinfo().FinishJumpIndex);
            return false;
        }
    }

    /// <summary>213 二周目变量</summary>
    public class IVarsEx : IEvent
    {
        public IVarsEx(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            int index = Convert.ToInt32(args[0]);
            int value = Operand(args[2], args[3], args.Length > 4 ? args[4] : "0");
            OVal.system.varsEx.SetExVar(index, Operate(OVal.system.varsEx.GetExVar(index), args[1], value));
            return false;
        }
    }

    /// <summary>215 字符串变量</summary>
    public class IString : IEvent
    {
        public IString(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Codes are expanded now, so the string keeps the values as of this event.
            OVal.system.strGame.SetString(Convert.ToInt32(args[0]), CMessage.MadeString(args[1], 0, 215));
            return false;
        }
    }

    /// <summary>251 调用子剧情：子剧情结束后回到下一事件</summary>
    public class ICallSubStory : IEvent
    {
        public ICallSubStory(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // The sub story has its own Pos and indent stack. The caller's Update runs only the
            // sub story until it ends.
            IMain sub = new IMain();
            sub.JumpStory(Convert.ToInt32(args[0]));
            m.SubStory = sub;
            return true;
        }
    }

    /// <summary>3001 字符串追加</summary>
    public class IStringEX : IEvent
    {
        public IStringEX(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            int index = Convert.ToInt32(args[0]);
            // Every '/' becomes '\' before expanding, literal slashes included.
            OVal.system.strGame.SetString(index, OVal.system.strGame.GetString(index) + CMessage.MadeString(args[1].Replace("/", "\\"), 0, 215));
            return false;
        }
    }

    /// <summary>216 高级变量：对一段变量逐个做 207 的运算</summary>
    public class ISuperVar : IEvent
    {
        public ISuperVar(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            int last = Convert.ToInt32(args[1]);
            for (int i = Convert.ToInt32(args[0]); i <= last; i++)
            {
                // The operand is evaluated per variable, so random values differ. A variable
                // operand inside the range sees the earlier updates.
                int value = Operand(args[3], args[4], args.Length > 5 ? args[5] : "0");
                OVal.system.vars.SetVar(i, Operate(OVal.system.vars.GetVar(i), args[2], value));
            }
            return false;
        }
    }

    /// <summary>217 高级条件分歧：多个条件，全部成立或任一成立</summary>
    public class IIFAdvanced : IIF
    {
        public IIFAdvanced(IEventMaker im) : base(im)
        {
        }

        protected override bool Check()
        {
            // Checking stops at the first condition that settles the result. With no conditions,
            // mode 0 is true and mode 1 is false.
            bool any = args[0] == "1";
            for (int i = 1; i < args.Length; i++)
            {
                if (Condition(args[i].Split(',')) == any)
                {
                    return any;
                }
            }
            return !any;
        }
    }
}

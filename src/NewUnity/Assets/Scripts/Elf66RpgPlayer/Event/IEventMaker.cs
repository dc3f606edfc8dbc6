/// <summary>
/// 事件对象的上下文：IEventList 先调用 SetEM(e, m)，再 new IEventMaker.X(im)；
/// 同一个 IEventMaker 用于所有事件，所以每个事件对象在构造时复制 e 和 m
/// </summary>
public partial class IEventMaker
{
    private DEvent e;
    private IMain m;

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
            e = im.e;
            args = im.e.Argv;
            m = im.m;
        }
    }

    /// <summary>100 显示文本</summary>
    public class IText : IEvent
    {
        public IText(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>101 文本（变体）</summary>
    public class ITextDif : IEvent
    {
        public ITextDif(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>1010 文本（变体）</summary>
    public class ITextDifEX : IEvent
    {
        public ITextDifEX(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>1011 文本（变体）</summary>
    public class ITextDifEX2 : IEvent
    {
        public ITextDifEX2(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>102 文本结束</summary>
    public class ITextEnd : IEvent
    {
        public ITextEnd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
    }

    /// <summary>108 文本选项</summary>
    public class ITextChoice : IEvent
    {
        public ITextChoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
    }

    /// <summary>200 条件分歧</summary>
    public class IIF : IEvent
    {
        public IIF(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
    }

    /// <summary>202 循环</summary>
    public class ILoop : IEvent
    {
        public ILoop(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
    }

    /// <summary>204 按钮分歧</summary>
    public class IButtonDif : IEvent
    {
        public IButtonDif(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>205 按钮分歧结束</summary>
    public class IButtonDifEnd : IEvent
    {
        public IButtonDifEnd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
    }

    /// <summary>210 等待</summary>
    public class IWait : IEvent
    {
        public IWait(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>211 选项条件</summary>
    public class IIfChoice : IEvent
    {
        public IIfChoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>212 按钮分歧的一个选项</summary>
    public class IButtonDifChoose : IEvent
    {
        public IButtonDifChoose(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
    }

    /// <summary>251 调用子剧情</summary>
    public class ICallSubStory : IEvent
    {
        public ICallSubStory(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>3001 字符串（扩展）</summary>
    public class IStringEX : IEvent
    {
        public IStringEX(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>216 高级变量</summary>
    public class ISuperVar : IEvent
    {
        public ISuperVar(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>217 高级条件分歧</summary>
    public class IIFAdvanced : IEvent
    {
        public IIFAdvanced(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }
}

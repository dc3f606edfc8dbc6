/// <summary>
/// 自定义界面、菜单与悬浮按钮事件
/// </summary>
public partial class IEventMaker
{
    /// <summary>150 更新界面</summary>
    public class IUpdateUI : IEvent
    {
        public IUpdateUI(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>151 返回游戏画面</summary>
    public class IBackGame : IEvent
    {
        public IBackGame(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>214 打开菜单</summary>
    public class ICallMenu : IEvent
    {
        public ICallMenu(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>219 LifeLine 模式</summary>
    public class LifeLineMode : IEvent
    {
        public LifeLineMode(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>112 悬浮按钮控制</summary>
    public class IFloatControl : IEvent
    {
        public IFloatControl(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }
}

/// <summary>
/// 自定义界面、菜单与悬浮按钮事件
/// | 代码 | 事件 | 做什么 |
/// | 112 | IFloatControl | args[0] "1" 显示、"0" 隐藏悬浮按钮（sFloatButton.isVisible 记下，存档保存它） |
/// | 150 | IUpdateUI | 按现在的变量重画打开中的自定义界面（不在自定义界面时什么也不做） |
/// | 151 | IBackGame | 关闭打开中的自定义界面，回到游戏画面（剧情从原来的地方继续） |
/// | 214 | ICallMenu | args[0] 是游戏的自定义界面的序号时打开那个界面；否则和菜单按钮一样（CMain.MenuClick）：MenuIndex 为 10001 时打开菜单画面，否则打开那个自定义界面 |
/// | 219 | LifeLineMode | 本播放器没有 LifeLine 的显示方式：事件被接受，剧情直接继续 |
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
            if (OVal.scene is SCUI)
            {
                (OVal.scene as SCUI).UpdateUI();
            }
            return false;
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
            if (OVal.scene is SCUI)
            {
                (OVal.scene as SCUI).BackGame();
            }
            return false;
        }
    }

    /// <summary>214 打开菜单或自定义界面</summary>
    public class ICallMenu : IEvent
    {
        public ICallMenu(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // 不停下：IMain.Update 看到打开的界面后停住，并把紧接着的 214 改成注释
            int index;
            // Falls back to MenuIndex when the argument is missing, not a number, or outside Cuis.
            // For example, "5" with three Cuis uses MenuIndex.
            if (args.Length == 0 || !int.TryParse(args[0], out index) || index < 0 || index >= OVal.data.system.Cuis.Length)
            {
                index = OVal.data.system.MenuIndex;
            }
            OVal.canvas.OpenMenu(index);
            return false;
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
            return false;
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
            bool show = args[0] == "1";
            // The state is recorded in isVisible as well as shown, so a save keeps it.
            OVal.canvas.sFloatButton.isVisible = show;
            OVal.canvas.sFloatButton.SetDisplay(show);
            return false;
        }
    }
}

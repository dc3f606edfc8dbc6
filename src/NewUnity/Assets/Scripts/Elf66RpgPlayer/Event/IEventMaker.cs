/// <summary>
/// 事件对象的上下文：IEventList 先调用 SetEM(e, m)，再 new IEventMaker.X(im)
/// </summary>
public class IEventMaker
{
    /// <summary>保存下一个事件对象用的事件和解释器</summary>
    public void SetEM(DEvent e, IMain m)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>100 显示文本</summary>
    public class IText : IEventBase
    {
        public IText(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>101 文本（变体）</summary>
    public class ITextDif : IEventBase
    {
        public ITextDif(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>1010 文本（变体）</summary>
    public class ITextDifEX : IEventBase
    {
        public ITextDifEX(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>1011 文本（变体）</summary>
    public class ITextDifEX2 : IEventBase
    {
        public ITextDifEX2(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>102 文本结束</summary>
    public class ITextEnd : IEventBase
    {
        public ITextEnd(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>103 自动播放</summary>
    public class IAutoPlay : IEventBase
    {
        public IAutoPlay(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>104 快进</summary>
    public class IQuickPlay : IEventBase
    {
        public IQuickPlay(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>108 文本选项</summary>
    public class ITextChoice : IEventBase
    {
        public ITextChoice(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>109 关闭文本</summary>
    public class IDieposeText : IEventBase
    {
        public IDieposeText(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>150 更新界面</summary>
    public class IUpdateUI : IEventBase
    {
        public IUpdateUI(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>151 返回游戏画面</summary>
    public class IBackGame : IEventBase
    {
        public IBackGame(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>200 条件分歧</summary>
    public class IIF : IEventBase
    {
        public IIF(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>201 条件分歧结束</summary>
    public class IIfEnd : IEventBase
    {
        public IIfEnd(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>202 循环</summary>
    public class ILoop : IEventBase
    {
        public ILoop(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>203 回到循环开头</summary>
    public class ILoopAboveStart : IEventBase
    {
        public ILoopAboveStart(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>204 按钮分歧</summary>
    public class IButtonDif : IEventBase
    {
        public IButtonDif(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>205 按钮分歧结束</summary>
    public class IButtonDifEnd : IEventBase
    {
        public IButtonDifEnd(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>206 跳转剧情</summary>
    public class IJumStory : IEventBase
    {
        public IJumStory(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>207 变量操作</summary>
    public class IVar : IEventBase
    {
        public IVar(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>208 返回标题</summary>
    public class IBackTitle : IEventBase
    {
        public IBackTitle(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>209 跳出循环</summary>
    public class ILoopBreaK : IEventBase
    {
        public ILoopBreaK(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>210 等待</summary>
    public class IWait : IEventBase
    {
        public IWait(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>211 选项条件</summary>
    public class IIfChoice : IEventBase
    {
        public IIfChoice(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>212 按钮分歧的一个选项</summary>
    public class IButtonDifChoose : IEventBase
    {
        public IButtonDifChoose(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>213 二周目变量</summary>
    public class IVarsEx : IEventBase
    {
        public IVarsEx(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>214 打开菜单</summary>
    public class ICallMenu : IEventBase
    {
        public ICallMenu(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>215 字符串变量</summary>
    public class IString : IEventBase
    {
        public IString(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>218 自动存读档</summary>
    public class IAutoSaveLoad : IEventBase
    {
        public IAutoSaveLoad(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>219 LifeLine 模式</summary>
    public class LifeLineMode : IEventBase
    {
        public LifeLineMode(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>251 调用子剧情</summary>
    public class ICallSubStory : IEventBase
    {
        public ICallSubStory(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>3001 字符串（扩展）</summary>
    public class IStringEX : IEventBase
    {
        public IStringEX(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>301 天气</summary>
    public class IWeather : IEventBase
    {
        public IWeather(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>302 震动</summary>
    public class IShake : IEventBase
    {
        public IShake(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>303 闪屏</summary>
    public class IFlash : IEventBase
    {
        public IFlash(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>307 解锁BGM</summary>
    public class IBGMAdd : IEventBase
    {
        public IBGMAdd(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>308 解锁CG</summary>
    public class ICGAdd : IEventBase
    {
        public ICGAdd(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>400 显示图片</summary>
    public class IShowPic : IEventBase
    {
        public IShowPic(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>401 隐藏图片</summary>
    public class IDisposePic : IEventBase
    {
        public IDisposePic(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>402 移动图片</summary>
    public class IMovePic : IEventBase
    {
        public IMovePic(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>404 旋转图片</summary>
    public class IRotatePic : IEventBase
    {
        public IRotatePic(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>501 播放BGM</summary>
    public class IStartBGM : IEventBase
    {
        public IStartBGM(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>502 播放音效</summary>
    public class IStartSE : IEventBase
    {
        public IStartSE(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>503 播放语音</summary>
    public class IStartVoice : IEventBase
    {
        public IStartVoice(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>504 播放BGS</summary>
    public class IStartBGS : IEventBase
    {
        public IStartBGS(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>505 BGM淡出</summary>
    public class IFadeBGM : IEventBase
    {
        public IFadeBGM(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>506 停止音效</summary>
    public class IStopSE : IEventBase
    {
        public IStopSE(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>507 停止语音</summary>
    public class IStopVoice : IEventBase
    {
        public IStopVoice(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>508 BGS淡出</summary>
    public class IFadeBGS : IEventBase
    {
        public IFadeBGS(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>112 悬浮按钮控制</summary>
    public class IFloatControl : IEventBase
    {
        public IFloatControl(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>216 高级变量</summary>
    public class ISuperVar : IEventBase
    {
        public ISuperVar(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>217 高级条件分歧</summary>
    public class IIFAdvanced : IEventBase
    {
        public IIFAdvanced(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>406 显示动态图片</summary>
    public class IShowDynamicPic : IEventBase
    {
        public IShowDynamicPic(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>600 播放视频</summary>
    public class IStartVideo : IEventBase
    {
        public IStartVideo(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>601 操作视频</summary>
    public class IOperateVideo : IEventBase
    {
        public IOperateVideo(IEventMaker im)
        {
            throw new System.NotImplementedException();
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }
}

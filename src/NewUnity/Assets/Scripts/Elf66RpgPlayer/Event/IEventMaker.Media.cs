/// <summary>
/// 图片、画面效果、声音与视频事件
/// </summary>
public partial class IEventMaker
{
    /// <summary>301 天气</summary>
    public class IWeather : IEvent
    {
        public IWeather(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>302 震动</summary>
    public class IShake : IEvent
    {
        public IShake(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>303 闪屏</summary>
    public class IFlash : IEvent
    {
        public IFlash(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>307 解锁BGM</summary>
    public class IBGMAdd : IEvent
    {
        public IBGMAdd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>308 解锁CG</summary>
    public class ICGAdd : IEvent
    {
        public ICGAdd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>400 显示图片</summary>
    public class IShowPic : IEvent
    {
        public IShowPic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>401 隐藏图片</summary>
    public class IDisposePic : IEvent
    {
        public IDisposePic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>402 移动图片</summary>
    public class IMovePic : IEvent
    {
        public IMovePic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>404 旋转图片</summary>
    public class IRotatePic : IEvent
    {
        public IRotatePic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>501 播放BGM</summary>
    public class IStartBGM : IEvent
    {
        public IStartBGM(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>502 播放音效</summary>
    public class IStartSE : IEvent
    {
        public IStartSE(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>503 播放语音</summary>
    public class IStartVoice : IEvent
    {
        public IStartVoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>504 播放BGS</summary>
    public class IStartBGS : IEvent
    {
        public IStartBGS(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>505 BGM淡出</summary>
    public class IFadeBGM : IEvent
    {
        public IFadeBGM(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>506 停止音效</summary>
    public class IStopSE : IEvent
    {
        public IStopSE(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>507 停止语音</summary>
    public class IStopVoice : IEvent
    {
        public IStopVoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>508 BGS淡出</summary>
    public class IFadeBGS : IEvent
    {
        public IFadeBGS(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>406 显示动态图片</summary>
    public class IShowDynamicPic : IEvent
    {
        public IShowDynamicPic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>600 播放视频</summary>
    public class IStartVideo : IEvent
    {
        public IStartVideo(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>601 操作视频</summary>
    public class IOperateVideo : IEvent
    {
        public IOperateVideo(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }
}

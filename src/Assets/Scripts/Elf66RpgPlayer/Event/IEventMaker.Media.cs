using System;
using System.Collections.Generic;
using System.IO;

// 本文件事件的参数（DEvent.Argv，按 '|' 分开写；帧数 = OMain 的更新次数；等待 "1" 时剧情等图层的动画结束）
// 400 显示图片  图层 0..OVal.iGamePicNum-1|文件（Game/Graphics/ 下，如 Picture/a.png）|x|y|透明度 0-255|
//              X缩放%|Y缩放%|反转 "1"|淡入帧数|等待
// 406 显示动态图片  同 400；文件是 OAF（OVal.dynamicPicPath 下，没有时从 Resources.oge 取出放到那里）
// 401 隐藏图片  图层|淡出帧数|等待        402 移动图片  图层|x|y|透明度|X缩放%|Y缩放%|帧数|等待
// 404 旋转图片  图层|角度（度，逆时针）|帧数|等待
// 301 天气  1风 2雨 3雪 -1停止     302 震动  幅度|速度|帧数     303 闪屏  颜色 "r,g,b"|帧数
// 307 解锁BGM  DBGM.bgmList 的序号     308 解锁CG  DCG.cgList 的序号（都写入 bgmcg.oge）
// 501 BGM  502 音效  503 语音  504 BGS  文件|音量 0-100     505 BGM淡出  508 BGS淡出  秒数
// 506 停止音效  507 停止语音  （无参数）
// 600 播放视频  601 操作视频  文件|全屏 "1"|x|y|宽|高|可跳过 "1"

/// <summary>
/// 图片、画面效果、声音与视频事件
/// </summary>
public partial class IEventMaker
{
    /// <summary>本文件事件的基类：整数参数</summary>
    public abstract class IMediaEvent : IEvent
    {
        protected IMediaEvent(IEventMaker im) : base(im)
        {
        }

        /// <summary>
        /// Throws when the item is missing or is not an integer, and an empty string counts as not
        /// an integer.
        /// </summary>
        protected int Arg(int n)
        {
            return Convert.ToInt32(args[n]);
        }
    }

    /// <summary>图片事件的基类：图层，需要时等待图层的动画结束</summary>
    public abstract class IPicEvent : IMediaEvent
    {
        protected ULayerImage layer;
        private bool wait;

        protected IPicEvent(IEventMaker im) : base(im)
        {
        }

        /// <summary>
        /// Must be called before Animate and Finish, which use the cached layer.
        /// </summary>
        protected ULayerImage Layer()
        {
            layer = OVal.canvas.GgamePicParent[Arg(0)];
            return layer;
        }

        /// <summary>把图层交给 OMain 每帧更新；等待时返回 true</summary>
        protected bool Animate(int waitArg)
        {
            // Adding the layer only once keeps it from being updated twice per frame.
            if (!OVal.UpdatePicList.Contains(layer))
            {
                OVal.UpdatePicList.Add(layer);
            }
            // Only exactly "1" waits. Any other value lets the story go on at once.
            wait = args[waitArg] == "1";
            return wait;
        }

        public override bool Finish()
        {
            // Done when not waiting, or when no fade, move, zoom or rotation is still running on
            // the layer.
            return !wait || !(layer.isFade || layer.isMove || layer.isZoom || layer.isRotation);
        }
    }

    /// <summary>301 天气</summary>
    public class IWeather : IMediaEvent
    {
        public IWeather(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OVal.canvas.StartWeather(Arg(0));
            // Returning false means the story does not wait on this event.
            return false;
        }
    }

    /// <summary>302 震动</summary>
    public class IShake : IMediaEvent
    {
        public IShake(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OVal.canvas.StartShack(Arg(0), Arg(1), Arg(2));
            return false;
        }
    }

    /// <summary>303 闪屏</summary>
    public class IFlash : IMediaEvent
    {
        public IFlash(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // OColor takes the "r,g,b" text.
            OVal.canvas.StatFlash(new OColor(args[0]), Arg(1));
            return false;
        }
    }

    /// <summary>307 解锁BGM</summary>
    public class IBGMAdd : IMediaEvent
    {
        public IBGMAdd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            Unlock(OVal.system.other.bgm_index, Arg(0));
            return false;
        }
    }

    /// <summary>308 解锁CG</summary>
    public class ICGAdd : IMediaEvent
    {
        public ICGAdd(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            Unlock(OVal.system.other.cg_index, Arg(0));
            return false;
        }
    }

    // 记入解锁序号并保存 bgmcg.oge
    private static void Unlock(List<int> list, int index)
    {
        // Duplicates are ignored, and the file is saved only when the list changes.
        if (list.IndexOf(index) < 0)
        {
            list.Add(index);
            OVal.system.other.SaveData();
        }
    }

    /// <summary>400 显示图片</summary>
    public class IShowPic : IPicEvent
    {
        public IShowPic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Running animations are stopped first so an older fade or move does not act on the
            // new picture.
            Layer().StopAnimation();
            // When no picture could be set, the layer is left as it is and the event does not
            // wait.
            if (!SetPic())
            {
                return false;
            }
            layer.rImg.path = "Graphics/" + args[1];
            layer.Mirror = args[7] == "1";
            // Percent to scale: 150 becomes 1.5.
            layer.ZoomX = Arg(5) / 100f;
            layer.ZoomY = Arg(6) / 100f;
            layer.Angle = 0;
            layer.SetRImgLocation(Arg(2), Arg(3));
            // Opacity starts at 0 so FadeAnimation fades in to args[4] over args[8] frames.
            layer.Opacity = 0;
            layer.rImg.Visible = true;
            layer.Visible = true;
            layer.FadeAnimation(Arg(4), Arg(8));
            // The wait flag is args[9].
            return Animate(9);
        }

        /// <summary>放上图片，找不到时返回 false</summary>
        protected virtual bool SetPic()
        {
            // 找不到的文件由 OBitmap 记录，显示空图片
            layer.SetRImgPic(OBitmap.LoadBitmap("Game/Graphics/" + args[1]));
            return true;
        }
    }

    /// <summary>401 隐藏图片</summary>
    public class IDisposePic : IPicEvent
    {
        public IDisposePic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            Layer().FadeDispose(Arg(1));
            return Animate(2);
        }
    }

    /// <summary>402 移动图片</summary>
    public class IMovePic : IPicEvent
    {
        public IMovePic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // All three animations use the same frame count, args[6], so they finish together.
            Layer().MoveAnimation(Arg(1), Arg(2), Arg(6));
            layer.FadeAnimation(Arg(3), Arg(6));
            layer.ZoomAnimation(Arg(4) / 100f, Arg(5) / 100f, Arg(6));
            return Animate(7);
        }
    }

    /// <summary>404 旋转图片</summary>
    public class IRotatePic : IPicEvent
    {
        public IRotatePic(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            Layer().RotateAnimation(Arg(1), Arg(2));
            return Animate(3);
        }
    }

    /// <summary>501 播放BGM</summary>
    public class IStartBGM : IMediaEvent
    {
        public IStartBGM(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Path and volume are kept so a save can restore the BGM.
            OVal.system.BgmP = args[0];
            OVal.system.BgmV = Arg(1);
            OAudio.StartBGM(args[0], Arg(1));
            return false;
        }
    }

    /// <summary>502 播放音效</summary>
    public class IStartSE : IMediaEvent
    {
        public IStartSE(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OAudio.PalyerSE(args[0], Arg(1));
            return false;
        }
    }

    /// <summary>503 播放语音</summary>
    public class IStartVoice : IMediaEvent
    {
        public IStartVoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OAudio.PalyerVoice(args[0], Arg(1));
            return false;
        }
    }

    /// <summary>504 播放BGS</summary>
    public class IStartBGS : IMediaEvent
    {
        public IStartBGS(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Kept for saving, the same way as the BGM.
            OVal.system.BgsP = args[0];
            OVal.system.BgsV = Arg(1);
            OAudio.StartBGS(args[0], Arg(1));
            return false;
        }
    }

    /// <summary>505 BGM淡出</summary>
    public class IFadeBGM : IMediaEvent
    {
        public IFadeBGM(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // 淡出后不再存档
            OVal.system.BgmP = string.Empty;
            OAudio.BgmFade(Arg(0));
            return false;
        }
    }

    /// <summary>506 停止音效</summary>
    public class IStopSE : IMediaEvent
    {
        public IStopSE(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OAudio.StopSE();
            return false;
        }
    }

    /// <summary>507 停止语音</summary>
    public class IStopVoice : IMediaEvent
    {
        public IStopVoice(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            OAudio.StopVoice();
            return false;
        }
    }

    /// <summary>508 BGS淡出</summary>
    public class IFadeBGS : IMediaEvent
    {
        public IFadeBGS(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Cleared like BgmP in 505, so a save made after the fade does not bring the BGS back.
            OVal.system.BgsP = string.Empty;
            OAudio.BgsFade(Arg(0));
            return false;
        }
    }

    /// <summary>406 显示动态图片</summary>
    public class IShowDynamicPic : IShowPic
    {
        public IShowDynamicPic(IEventMaker im) : base(im)
        {
        }

        protected override bool SetPic()
        {
            // Only the file name is kept, so same-named files in different folders share one
            // cached copy.
            string path = OVal.dynamicPicPath + Path.GetFileName(args[1]);
            if (!File.Exists(path))
            {
                // Resource keys are lower case with a leading '/': "Picture/A.oaf" is looked up as
                // "/picture/a.oaf".
                byte[] data = ResourceBytes(("/" + args[1]).ToLower());
                if (data == null)
                {
                    OVal.print(">>> IShowDynamicPic：No Such File <" + args[1] + ">");
                    return false;
                }
                // The copy is written first because Dofadata reads from the path.
                OWriteData.writeFile(data, path);
            }
            Dofadata oaf = new Dofadata(path);
            AllPartSInfo info = new AllPartSInfo();
            info.Name = oaf.name;
            info.eventId = e;
            info.Texs = oaf.piclis;
            info.Parts = new List<DAnimationPart>();
            for (int k = 0; k < oaf.PartsCount; k++)
            {
                DAnimationPart part = new DAnimationPart();
                part.Name = oaf.PartName[k];
                part.Count = oaf.PartFrameCount[k];
                part.Frames = new List<DFrameInfo>();
                // Relies on FrameDataIndex and FrameTime holding part.Count entries for each part,
                // which Parse produces.
                for (int l = 0; l < part.Count; l++)
                {
                    DFrameInfo frame = new DFrameInfo();
                    frame.Index = oaf.FrameDataIndex[k][l];
                    frame.Time = oaf.FrameTime[k][l];
                    part.Frames.Add(frame);
                }
                info.Parts.Add(part);
            }
            // 画面上看得出是哪一帧
            for (int i = 0; i < oaf.piclis.Count; i++)
            {
                oaf.piclis[i].name = oaf.name + "#" + i;
            }
            // Bg is null when the file's background was under 10 bytes.
            if (oaf.Bg != null)
            {
                oaf.Bg.name = oaf.name;
            }
            layer.SetRImgDynamic(oaf.Bg, info);
            return true;
        }
    }

    // Resources.oge 中的文件（独立包在内存里）
    private static byte[] ResourceBytes(string name)
    {
        if (!OVal.hashResources.Contains(name))
        {
            return null;
        }
        // The entry holds the offset in pos[0] and the length in pos[1].
        int[] pos = (int[])OVal.hashResources[name];
        byte[] data = new byte[pos[1]];
        // Outside the normal game Resources.oge is held in ResBytes. Otherwise the bytes are read
        // from fileResources at that offset.
        if (!OVal.isNormalGame)
        {
            Array.Copy(OVal.ResBytes, pos[0], data, 0, pos[1]);
        }
        else
        {
            OVal.fileResources.Seek(pos[0], SeekOrigin.Begin);
            OVal.fileResources.Read(data, 0, pos[1]);
        }
        return data;
    }

    /// <summary>600 播放视频</summary>
    public class IStartVideo : IMediaEvent
    {
        public IStartVideo(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            // Arguments are file|full screen "1"|x|y|width|height|skippable "1".
            OAudio.StartVideo(args[0], args[1] == "1", Arg(2), Arg(3), Arg(4), Arg(5), args[6] == "1");
            return false;
        }
    }

    /// <summary>601 操作视频</summary>
    public class IOperateVideo : IStartVideo
    {
        public IOperateVideo(IEventMaker im) : base(im)
        {
        }
    }
}

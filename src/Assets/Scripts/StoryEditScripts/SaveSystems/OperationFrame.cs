using System.Collections;
using Assets.A.Module.Cloud;

namespace Assets.A.Module.SaveLoad
{
    /// <summary>
    /// FrameInfo 和上传用 JSON 的互相转换：写经 CloudSaveFile，读经 CloudLoadFile
    /// </summary>
    public class OperationFrame
    {
        /// <summary>以 index 为键的 JSON：{"index":{…}}</summary>
        public string ParaseFrameInfo(FrameInfo f, int index)
        {
            return new CloudSaveFile().GetFrameInfo(f, index);
        }

        /// <summary>由解析后的一个存档生成 FrameInfo；withLogic：逻辑、画面、音乐、变量，withReplay：回顾</summary>
        public FrameInfo DeParseFrameInfo(int index, Hashtable frame, bool withLogic, bool withReplay)
        {
            CloudLoadFile file = new CloudLoadFile(frame, true);
            FrameInfo f = new FrameInfo();
            f.index = index;
            f.Header = file.getHeader();
            f.Thumbnail = file.getThumbnail();
            if (withLogic)
            {
                f.Logic = file.getLogic();
                f.Canvas = file.getCanvas();
                f.Music = file.getMusic();
                f.SystemDefine = file.getSystemDefine();
            }
            if (withReplay)
            {
                f.RePlay = file.getRePlay();
            }
            return f;
        }

        /// <summary>一个存档的 JSON（没有序号键）</summary>
        public string ParaseNormalFrameInfo(FrameInfo f)
        {
            return new CloudSaveFile().GetNormalFrameInfo(f);
        }
    }
}

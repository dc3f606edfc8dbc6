using System.Collections;
using Assets.A.Module.Cloud;

namespace Assets.A.Module.SaveLoad
{
    /// <summary>
    /// FrameInfo 和上传用 JSON 的互相转换
    /// </summary>
    public class OperationFrame
    {
        /// <summary>以 index 为键的 JSON</summary>
        public string ParaseFrameInfo(FrameInfo f, int index)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>由解析后的一个存档生成 FrameInfo</summary>
        public FrameInfo DeParseFrameInfo(int index, Hashtable frame, bool b1, bool b2)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>一个存档的 JSON（没有序号键）</summary>
        public string ParaseNormalFrameInfo(FrameInfo f)
        {
            throw new System.NotImplementedException();
        }
    }
}

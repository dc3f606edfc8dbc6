using System.Collections.Generic;
using UnityEngine;

namespace Assets.A.Module.Cloud
{
    /// <summary>
    /// 云存档客户端：本地/云端存档、二周目变量的上传下载（普通和限免）、鲜花、云状态
    /// </summary>
    public class OperationCloud
    {
        /// <summary>服务器地址前缀</summary>
        public static string urlBase;
        /// <summary>自动上传二周目变量的间隔（秒）</summary>
        public static float AutoSaveExTime;

        /// <summary>游戏版本（封面地址用）</summary>
        public string GameVersion;
        /// <summary>1 = 可以使用云存档</summary>
        public int canCloud;
        /// <summary>要上传的存档位</summary>
        public List<int> CloudUnAddArray = new List<int>();
        /// <summary>每个存档位的本地 FrameInfo</summary>
        public object[] LocalClouds;
        /// <summary>每个存档位的云端 FrameInfo</summary>
        public List<object> GameClouds;
        /// <summary>每个存档位的限免记录</summary>
        public string[] LocalFreeLimitArray;
        /// <summary>下载限免的二周目变量</summary>
        public bool isLoadFreeEx;
        /// <summary>限免二周目变量下载完成</summary>
        public bool FreeDownExISOk;
        /// <summary>0 = 第一步（限免）</summary>
        public int FreeDownStep;
        /// <summary>游戏已解锁</summary>
        public bool isOpenLock;
        /// <summary>限时免费</summary>
        public bool isTimeLimitFree;

        public bool ServerNotFound { get; set; }
        /// <summary>最后的二周目变量字符串</summary>
        public string ExString { get; set; }
        /// <summary>有未上传的存档</summary>
        public bool HaveCloudDataUnAdd { get; set; }
        /// <summary>自动上传模式</summary>
        public bool CloudAutoSave { get; set; }
        /// <summary>限免模式下读取的存档位，-1 无</summary>
        public int FreeLoadSaveIndex { get; set; } = -1;
        /// <summary>最后保存的存档位</summary>
        public int JustSaveIndex { get; set; }

        public static OperationCloud GetInstance()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>缓存的云存档截图</summary>
        public Texture GetCloudTexture()
        {
            throw new System.NotImplementedException();
        }

        public void SetCloudTexture(Texture tex)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>ExString → DGameVariables.LoadExData 的输入</summary>
        public string[] EXDataClip(string ex)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>上传二周目变量</summary>
        public void UpLoadSaveExInfo()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>下载二周目变量</summary>
        public void DownLoadSaveExInfo()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>上传本地存档位</summary>
        public void UpLoadSaveInfo(int slot)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>在本地保存二周目变量字符串（普通/限免）</summary>
        public void SaveLocalEX(string ex, bool isNormal)
        {
            throw new System.NotImplementedException();
        }

        public void LoadLocalEX()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>刷新鲜花数</summary>
        public void GetFlowers()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>询问云存档标志</summary>
        public void CheckCloudState()
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XUPorterJSON;
using Assets.A.Module.SaveLoad;

namespace Assets.A.Module.Cloud
{
    /// <summary>
    /// 云存档客户端：本地/云端存档、二周目变量的上传下载（普通和限免）、鲜花、云状态。
    /// 签名请求经 OMain.SendMessage，鲜花经 SendCloudMessage，回答由 NotifySystem 10~16 送回。
    /// </summary>
    public class OperationCloud
    {
        /// <summary>服务器地址前缀（OMain 在后面加 "&lt;post_Type&gt;?"）</summary>
        public static string urlBase = "https://www.gameportal.example/api/cloud/";
        /// <summary>自动上传二周目变量的间隔（秒）</summary>
        public static float AutoSaveExTime = 30f;
        /// <summary>存档位数（同 SFile）</summary>
        private const int SlotCount = 10;

        /// <summary>游戏版本（封面地址用）</summary>
        public string GameVersion;
        /// <summary>1 = 可以使用云存档</summary>
        public int canCloud;
        /// <summary>要上传的存档位</summary>
        public List<int> CloudUnAddArray = new List<int>();
        /// <summary>每个存档位的本地 FrameInfo（本机存的）；CheckCloudState 之前为 null</summary>
        public object[] LocalClouds;
        /// <summary>每个存档位显示的 FrameInfo：本地和云端较新的一个；CheckCloudState 之前为 null</summary>
        public List<object> GameClouds;
        /// <summary>每个存档位的限免记录（"1" 限免期间存的）；CheckCloudState 之前为 null</summary>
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
        public string ExString { get; set; } = string.Empty;
        /// <summary>有未上传的存档</summary>
        public bool HaveCloudDataUnAdd { get; set; }
        /// <summary>自动上传模式</summary>
        public bool CloudAutoSave { get; set; }
        /// <summary>限免模式下读取的存档位，-1 无</summary>
        public int FreeLoadSaveIndex { get; set; } = -1;
        /// <summary>最后保存的存档位</summary>
        public int JustSaveIndex { get; set; }

        /// <summary>鲜花数的地址</summary>
        private const string FlowerUrl = "https://www.gameportal.example/api/newClient?action=get_flower_count";

        private static OperationCloud instance;
        private Texture cloudTexture;
        private bool autoSaveStarted;

        public static OperationCloud GetInstance()
        {
            if (instance == null)
            {
                instance = new OperationCloud();
            }
            return instance;
        }

        /// <summary>缓存的云存档截图</summary>
        public Texture GetCloudTexture()
        {
            return cloudTexture;
        }

        public void SetCloudTexture(Texture tex)
        {
            cloudTexture = tex;
        }

        /// <summary>ExString → DGameVariables.LoadExData 的输入：去掉 "#…" 部分，按 | 分开</summary>
        public string[] EXDataClip(string ex)
        {
            if (string.IsNullOrEmpty(ex))
            {
                return new string[0];
            }
            return ex.Split('#')[0].Split('|');
        }

        /// <summary>"n|i|v|…#time=…#limit=…#new=true#platform=…" 的时间和限免标志</summary>
        private DEXData ParseEx(string ex)
        {
            DEXData d = new DEXData();
            d.exString = ex ?? string.Empty;
            foreach (string part in d.exString.Split('#'))
            {
                if (part.StartsWith("time="))
                    d.saveTime = Convert.ToInt64(part.Substring(5));
                else if (part.StartsWith("limit="))
                    d.isLimitFree = part.Substring(6) == "1";
            }
            return d;
        }

        /// <summary>上传二周目变量</summary>
        public void UpLoadSaveExInfo()
        {
            NotifySystem.RemoveListening(CloudStatic.S2C_SAVE_VAREX_CLOUD, OnSaveEx);
            NotifySystem.Listening(CloudStatic.S2C_SAVE_VAREX_CLOUD, OnSaveEx);
            OMain.GetInstance().SendMessage(CloudStatic.CloudInterface_Save_Cloud_EX);
        }

        /// <summary>下载二周目变量</summary>
        public void DownLoadSaveExInfo()
        {
            NotifySystem.RemoveListening(CloudStatic.S2C_LOAD_VAREX_CLOUD, OnLoadEx);
            NotifySystem.Listening(CloudStatic.S2C_LOAD_VAREX_CLOUD, OnLoadEx);
            OMain.GetInstance().SendMessage(CloudStatic.CloudInterface_Load_Cloud_EX);
        }

        /// <summary>上传本地存档位</summary>
        public void UpLoadSaveInfo(int slot)
        {
            NotifySystem.RemoveListening(CloudStatic.S2C_SAVE_CLOUD, OnSave);
            NotifySystem.Listening(CloudStatic.S2C_SAVE_CLOUD, OnSave);
            OMain.GetInstance().SendMessage(CloudStatic.CloudInterface_Save_Cloud, slot);
        }

        /// <summary>在本地保存二周目变量字符串（普通/限免）</summary>
        public void SaveLocalEX(string ex, bool isNormal)
        {
            ExString = ex;
            CloudJsonFile.WriteCloundEXFile(ex, isNormal);
        }

        /// <summary>读回本地的二周目变量：普通和限免中较新的一个</summary>
        public void LoadLocalEX()
        {
            string normal = CloudJsonFile.ReadCloundNormalExFile();
            string free = CloudJsonFile.ReadCloundFreeExFile();
            ExString = ParseEx(free).saveTime > ParseEx(normal).saveTime ? free : normal;
        }

        /// <summary>刷新鲜花数</summary>
        public void GetFlowers()
        {
            NotifySystem.RemoveListening(CloudStatic.S2C_FLOWER_COUNT, OnFlowers);
            NotifySystem.Listening(CloudStatic.S2C_FLOWER_COUNT, OnFlowers);
            SendCloudMessage.SendToServer(CloudStatic.S2C_FLOWER_COUNT, FlowerUrl + "&uid=" + OVal.userId + "&token=" + OVal.token, null);
        }

        /// <summary>读本地的云存档文件，再询问云存档标志（回答 10 → canCloud）</summary>
        public void CheckCloudState()
        {
            GameVersion = OVal.version;
            LoadLocalClouds();
            NotifySystem.RemoveListening(CloudStatic.S2C_CLOUD_FLAG, OnCloudFlag);
            NotifySystem.Listening(CloudStatic.S2C_CLOUD_FLAG, OnCloudFlag);
            OMain.GetInstance().SendMessage(CloudStatic.CloudInterface_Cloud_Flag);
        }

        /// <summary>本地的云存档（OMain.WriteCloudFile 写的：每档 {"序号":{…}}&amp;%@\n，最后是序号表）和限免记录</summary>
        private void LoadLocalClouds()
        {
            LocalClouds = new object[SlotCount];
            GameClouds = new List<object>(new object[SlotCount]);
            LocalFreeLimitArray = new string[SlotCount];
            string text = CloudJsonFile.ReadCloundFile();
            string[] items = text.Split(new string[] { "&%@\n" }, StringSplitOptions.None);
            OperationFrame frameOp = new OperationFrame();
            for (int i = 0; i < items.Length - 1; i++)
            {
                Hashtable ht = MiniJsonExtensions.hashtableFromJson(items[i]);
                foreach (DictionaryEntry e in ht)
                {
                    int index = Convert.ToInt32(e.Key);
                    LocalClouds[index - 1] = frameOp.DeParseFrameInfo(index, e.Value as Hashtable, true, true);
                    GameClouds[index - 1] = LocalClouds[index - 1];
                }
            }
            string[] limits = CloudJsonFile.ReadLocalSaveFile().Split(',');
            for (int i = 0; i < SlotCount; i++)
            {
                LocalFreeLimitArray[i] = i < limits.Length && limits[i] != string.Empty ? limits[i] : "0";
            }
        }

        /// <summary>服务器回答的 data，失败（没有回答或 status 不为 1）时为 null</summary>
        private Hashtable AnswerData(object notify, string what)
        {
            Hashtable ht = notify == null ? null : MiniJsonExtensions.hashtableFromJson(notify as string);
            if (ht == null || Convert.ToInt32(ht["status"]) != 1)
            {
                OVal.print("云存档：" + what + " 失败 " + notify);
                return null;
            }
            return ht["data"] as Hashtable;
        }

        // 10：云存档标志
        private void OnCloudFlag(object notify)
        {
            Hashtable data = AnswerData(notify, "cloud_flag");
            if (data == null)
                return;
            canCloud = Convert.ToInt32(data["cloud"]);
            isOpenLock = Convert.ToInt32(data["openlock"]) == 1;
            isTimeLimitFree = Convert.ToInt32(data["limitfree"]) == 1;
            OVal.print("云存档：canCloud=" + canCloud + " 解锁=" + isOpenLock + " 限免=" + isTimeLimitFree);
            if (canCloud != 1)
                return;
            if (!autoSaveStarted)
            {
                autoSaveStarted = true;
                OMain.GetInstance().StartAutoSaveEx();
            }
            NotifySystem.RemoveListening(CloudStatic.S2C_LOAD_CLOUD, OnLoad);
            NotifySystem.Listening(CloudStatic.S2C_LOAD_CLOUD, OnLoad);
            OMain.GetInstance().SendMessage(CloudStatic.CloudInterface_Load_Cloud);
        }

        // 12：云端的存档，较新的放进 GameClouds；然后下载二周目变量
        private void OnLoad(object notify)
        {
            Hashtable data = AnswerData(notify, "cloud_load");
            if (data == null)
                return;
            OperationFrame frameOp = new OperationFrame();
            foreach (DictionaryEntry e in data)
            {
                int index = Convert.ToInt32(e.Key);
                FrameInfo server = frameOp.DeParseFrameInfo(index, e.Value as Hashtable, true, true);
                FrameInfo local = LocalClouds[index - 1] as FrameInfo;
                if (local == null || long.Parse(server.Header.SaveTime) > long.Parse(local.Header.SaveTime))
                {
                    GameClouds[index - 1] = server;
                    LocalFreeLimitArray[index - 1] = server.Header.IsFreeLimit ? "1" : "0";
                }
            }
            DownLoadSaveExInfo();
        }

        // 11：存档上传的回答；失败时本地的留着，写进本地云存档文件
        private void OnSave(object notify)
        {
            bool ok = AnswerData(notify, "cloud_save") != null;
            List<int> slots = CloudAutoSave ? new List<int>(CloudUnAddArray) : new List<int> { JustSaveIndex };
            foreach (int slot in slots)
            {
                FrameInfo f = LocalClouds[slot] as FrameInfo;
                GameClouds[slot] = f;
                LocalFreeLimitArray[slot] = f.Header.IsFreeLimit ? "1" : "0";
            }
            if (ok)
            {
                CloudUnAddArray.Clear();
                HaveCloudDataUnAdd = false;
                CloudAutoSave = false;
            }
        }

        // 13：二周目变量上传的回答；失败时下一轮自动存档再传
        private void OnSaveEx(object notify)
        {
            if (AnswerData(notify, "cloud_save_ex") == null && OVal.system != null)
            {
                OVal.system.varsEx.HaveChange = true;
            }
        }

        // 14：云端的二周目变量，比本地新时读进来。
        // 普通模式下云端没有普通的就取限免期间的；限免模式下先取限免的（第 0 步），没有就取普通的
        private void OnLoadEx(object notify)
        {
            Hashtable data = AnswerData(notify, "cloud_load_ex");
            if (data == null)
                return;
            DEXData server = ParseEx(data["varsEx"] as string);
            if (server.exString != string.Empty && server.saveTime > ParseEx(ExString).saveTime)
            {
                SaveLocalEX(server.exString, !server.isLimitFree);
                if (OVal.system != null)
                {
                    OVal.system.varsEx.LoadExData(EXDataClip(server.exString));
                }
                OVal.print("云存档：读入云端的二周目变量 " + server.exString);
            }
            if (OMain.GetInstance().CountLimitFree() == "0")
            {
                if (server.exString == string.Empty && !isLoadFreeEx)
                {
                    isLoadFreeEx = true;
                    DownLoadSaveExInfo();
                    return;
                }
                isLoadFreeEx = false;
            }
            else if (!FreeDownExISOk)
            {
                if (server.exString == string.Empty && FreeDownStep == 0)
                {
                    FreeDownStep = 1;
                    DownLoadSaveExInfo();
                    return;
                }
                FreeDownExISOk = true;
            }
            if (GetCloudTexture() == null)
            {
                OMain.GetInstance().SendMessage(CloudStatic.CloudInterface_Cloud_Down_Tex);
            }
        }

        // 16：鲜花数
        private void OnFlowers(object notify)
        {
            Hashtable data = AnswerData(notify, "flowers");
            if (data == null)
                return;
            OVal.uflowerNum = Convert.ToInt32(data["flowers"]);
        }

        /// <summary>游戏结束时释放：不再接收回答，下次开始重新建立（之后 OMain.WriteCloudFile 不会用空的存档表覆盖本地文件）</summary>
        public void Dispose()
        {
            NotifySystem.RemoveListening(CloudStatic.S2C_CLOUD_FLAG, OnCloudFlag);
            NotifySystem.RemoveListening(CloudStatic.S2C_LOAD_CLOUD, OnLoad);
            NotifySystem.RemoveListening(CloudStatic.S2C_SAVE_CLOUD, OnSave);
            NotifySystem.RemoveListening(CloudStatic.S2C_SAVE_VAREX_CLOUD, OnSaveEx);
            NotifySystem.RemoveListening(CloudStatic.S2C_LOAD_VAREX_CLOUD, OnLoadEx);
            NotifySystem.RemoveListening(CloudStatic.S2C_FLOWER_COUNT, OnFlowers);
            cloudTexture = null;
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}

using System;
using System.IO;
using UnityEngine;

// The scripts keep their state in statics (OVal, NotifySystem, LogUtils).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Fresh engine and OVal state, and a temp folder for the files the scripts write (log, user id, ex vars).</summary>
    public abstract class TestEnv : IDisposable
    {
        protected readonly string Dir;

        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one and
        /// Dispose after it.
        /// </summary>
        protected TestEnv()
        {
            Host.Reset();
            // A fresh GUID folder per test keeps files written by an earlier test out of this one.
            Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            OVal.logDirectort = Dir;
            OVal.logPath = Path.Combine(Dir, "log.txt");
            OVal.userIDPath = Path.Combine(Dir, "userinfo.oge");
            OVal.ExVarPath = Path.Combine(Dir, "huge.oge");
            OVal.flowerPath = Path.Combine(Dir, "flower.oge");
            OVal.userId = "user";
            OVal.CloseCloud = true;        // ex vars from the local file, not the cloud
            OVal.isNormalGame = true;
            OVal.isCompatibleOldAndroid = false;
            OVal.IsOldSaveData = false;
            OVal.DataVersion = 0;
            OVal.system = null;
            OVal.data = null;
            OVal.canvas = null;
            OVal.logic = null;
            OVal.scene = null;
            OVal.isFirst = true;      // 每个播放器重新初始化音频
            OVal.ReadSpeed = 0;       // 文字立即显示（逐字显示见 StoryTests）
            LocalLang.curLang = LangType.CN;
            LocalLang.preLang = LangType.CN;
            // Listeners added by an earlier test would otherwise still fire here.
            NotifySystem.RemoveAllListening();
        }

        public void Dispose()
        {
            OVal.system = null;
            OVal.data = null;
            // A leftover folder must not fail the test.
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}

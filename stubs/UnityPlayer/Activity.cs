// Stands in for the Android activity (com.unity3d.player.UnityPlayer.currentActivity) that the scripts call
// through AndroidJavaObject.Call: it reads game files, keeps and prints what plays, answers billing unpaid,
// prints the other calls.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityPlayer
{
    public sealed class Track
    {
        public string Name;
        public int Volume;      // playAudio's volume (0..100)
        public float? Level;    // the last setVolume (0..1), null until set
    }

    public sealed class Activity
    {
        readonly Player player;

        // kind (bgm, bgs, se, voice) -> what plays now
        public readonly Dictionary<string, Track> Playing = new Dictionary<string, Track>();

        public Activity(Player player)
        {
            this.player = player;
        }

        void Say(string text)
        {
            player.Print("[activity] " + text);
        }

        public byte[] getDataFromAsset(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            Say("getDataFromAsset " + path + " (" + data.Length + " bytes)");
            return data;
        }

        public void initAudio()
        {
            Playing.Clear();
            Say("initAudio");
        }

        public void playAudio(string kind, string name, int volume)
        {
            Playing[kind] = new Track { Name = name, Volume = volume };
            Say("playAudio " + kind + " " + name + " " + volume);
        }

        public void stopAudio(string kind)
        {
            Playing.Remove(kind);
            Say("stopAudio " + kind);
        }

        public void setVolume(string kind, float volume)
        {
            if (Playing.TryGetValue(kind, out Track t))
            {
                t.Level = volume;
            }
            Say("setVolume " + kind + " " + volume.ToString(CultureInfo.InvariantCulture));
        }

        public void UnityToAndroidLoadSuccess()
        {
            Say("UnityToAndroidLoadSuccess");
        }

        public void UnityToAndRoidAD()
        {
            Say("UnityToAndRoidAD");
        }

        public void UnityToAndRoidShare()
        {
            Say("UnityToAndRoidShare");
        }

        // Billing (AndroidIndepPlatform.userGoToPayBuyUnity): no purchase goes through, the answer is unpaid.
        public void userGoToPayBuyUnity(string flowers)
        {
            Say("userGoToPayBuyUnity " + flowers);
            player.Answer("SendPayStatus", "0");
        }
    }
}

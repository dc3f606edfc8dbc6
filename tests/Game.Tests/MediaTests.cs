using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>图片、画面效果、声音事件（样例的剧情 10，以及只由这些事件组成的剧情）</summary>
    public class MediaTests : TestEnv
    {
        /// <summary>
        /// The layer's path is kept with a "Graphics/" prefix.
        /// </summary>
        const string Pic = "Picture/pic.png";
        // 让剧情停留：空图层 9 花 200 帧转到 0 度并等待（剧情结束时 CMain.Clear 会清掉画面）
        const string Pause = "404 9|0|200|1";

        /// <summary>启动样例，在指导画面时开始剧情（和标题的 NewGame 一样：JumpStory + SGame）；一帧 = 2 个画面帧</summary>
        Player Play(bool independent, params string[] events)
        {
            string sample = Path.Combine(StartTests.Repo, "stubs/samples/demo/demo.txt");
            OrgMaker.Build(sample, Path.Combine(Dir, "demo"), independent);
            // The static state is cleared so Player.Start builds a new canvas, logic and scene
            // instead of reusing the last test's.
            OVal.canvas = null;
            OVal.logic = null;
            OVal.scene = null;
            OVal.isFirst = true;    // 每次启动都初始化声音（AudioSource 和 activity）
            Player p = Player.Start(new PlayerOptions { Root = Dir, GIndex = "demo", Independent = independent, ResourcesFolder = Path.GetDirectoryName(sample) });
            // 240 frames reach the guide screen. The scene there is then disposed and replaced by
            // SGame, as the title's NewGame does.
            p.Run("frames 240");
            OVal.scene.dispose();
            // With no events given, the sample's story 10 runs.
            if (events.Length == 0)
                OVal.logic.JumpStory(10);
            else
                OVal.logic.JumpStory(events.Select(Ev).ToArray());
            OVal.scene = new SGame();
            return p;
        }

        static DEvent Ev(string s)
        {
            // The first three characters are the event code. Everything after the following space
            // is split on '|'. For example, "401 3|0|0" gives code 401 with args 3, 0, 0, while
            // "506" gives no args.
            string[] a = s.Length > 3 ? s.Substring(4).Split('|') : new string[0];
            return new DEvent(int.Parse(s.Substring(0, 3)), 0, a.Length, a);
        }

        static void Updates(Player p, int n)
        {
            // One update is two screen frames.
            p.Run("frames " + 2 * n);
        }

        static string Line(Player p, string path)
        {
            // This gives null once the layer is gone, which the tests use to see that a picture
            // was removed.
            return p.ScreenLines().FirstOrDefault(l => l.StartsWith("Canvas/UIRoot/ImgLayer/" + path + " "));
        }

        static GameObject Weather(int i)
        {
            // The child index is not the weather type: the event "301 2" shows child 1.
            return GameObject.Find("WeatherController").transform.GetChild(i).gameObject;
        }

        [Fact]
        public void SampleStoryMovesFadesAndAnimatesPicturesWithEffectsAndSound()
        {
            Player p = Play(false);
            List<string> pic = new List<string>();
            HashSet<string> frames = new HashSet<string>();
            bool rain = false, shaken = false;
            for (int i = 0; i < 350; i++)
            {
                Updates(p, 1);
                pic.Add(Line(p, "游戏图层[0]/游戏图层[0]"));
                foreach (string part in new[] { "eyes", "mouth" })
                    frames.Add(Line(p, "游戏图层[1]/游戏图层[1]/" + part)?.Split(' ')[5]);
                rain |= Weather(1).activeSelf;
                // A shake shows up as the image layer moved off the origin.
                shaken |= !Vector3.zero.Equals(UCanvas.ImgLayer.transform.localPosition);
            }
            // 淡入（100,100）→ 移动、放大、半透明 → 旋转 → 淡出后消失
            Assert.Contains(pic, l => l != null && l.StartsWith("Canvas/UIRoot/ImgLayer/游戏图层[0]/游戏图层[0] 100 200 160 240 160x240 ") && !l.EndsWith(" 255"));
            // An x strictly between 100 and 500 means the picture was caught mid-move.
            Assert.Contains(pic, l => l != null && int.Parse(l.Split(' ')[1]) is > 100 and < 500);
            Assert.Contains("Canvas/UIRoot/ImgLayer/游戏图层[0]/游戏图层[0] 500 30 240 360 160x240 128 rot=90", pic);
            // Field 6 is the opacity, so a value below 128 means the picture was seen fading out.
            Assert.Contains(pic, l => l != null && l.Contains(" 160x240 ") && int.Parse(l.Split(' ')[6]) < 128);
            Assert.Null(pic.Last());
            Assert.Superset(new HashSet<string> { "face#0", "face#1", "face#2", "face#3", "face#4" }, frames);
            Assert.True(rain && shaken);
            Assert.Equal(Vector3.zero, UCanvas.ImgLayer.transform.localPosition);
            string log = p.Output.ToString();
            Assert.Contains("playAudio bgm theme.ogg 80", log);
            Assert.Contains("setVolume bgm 0.5", log);
            Assert.Contains("playAudio voice hello.wav 100", log);
            // The bgm stops only after its last volume change.
            Assert.True(log.LastIndexOf("stopAudio bgm") > log.LastIndexOf("setVolume bgm"));
            // 找不到的图片记录下来，剧情继续（后面的解锁写了 bgmcg.oge）
            Assert.Contains("No Such File in Resources.org! </picture/missing.png>", log);
            // The story ran past the missing picture, far enough to write the unlock file.
            Assert.True(File.Exists(Path.Combine(Dir, "demo/bgmcg.oge")));
        }

        [Fact]
        public void ShowMoveAndRemoveWaitForTheLayerAndLeaveUpdatePicList()
        {
            // After one of ten steps, each value is a tenth of the way there. x goes from 10 to
            // 20, y from 20 to 25 (stored negated as -25), opacity from 200 to 190 and zoom from
            // 0.5 to 0.55.
            Player p = Play(false, "400 3|" + Pic + "|10|20|200|50|50|1|0|0", "402 3|110|70|100|100|100|10|1", "401 3|0|0", Pause);
            ULayerImage l = OVal.canvas.GgamePicParent[3];
            Updates(p, 1);
            Assert.True(l.Visible && l.Mirror && l.isMove);
            Assert.Equal(new[] { 20f, -25f, 190f, 0.55f }, new[] { l.X, l.Y, l.Opacity, l.ZoomX });
            Assert.Equal("Graphics/" + Pic, l.rImg.path);
            Updates(p, 9);
            Assert.Equal(new[] { 110f, -70f, 100f, 1f, 1f }, new[] { l.X, l.Y, l.Opacity, l.ZoomX, l.ZoomY });
            Assert.True(l.Visible);
            // A finished move leaves the update list, but the picture stays visible until the
            // remove event runs in the next update.
            Assert.DoesNotContain(l, OVal.UpdatePicList);
            // The remove event clears both the path and the texture.
            Updates(p, 1);
            Assert.False(l.Visible);
            Assert.Null(l.rImg.path);
            Assert.Null(l.rImg.rImg.texture);
        }

        [Fact]
        public void RotateTurnsTheLayerAndANewPictureStartsUpright()
        {
            // A turn of -90 over 3 steps is -30 per update. The picture shown after it on the same
            // layer starts at 0 degrees.
            Player p = Play(false, "400 0|" + Pic + "|0|0|255|100|100|0|0|0", "404 0|-90|3|1", "400 0|" + Pic + "|0|0|255|100|100|0|0|0");
            ULayerImage l = OVal.canvas.GgamePicParent[0];
            Updates(p, 1);
            Assert.EndsWith(" rot=-30", Line(p, "游戏图层[0]/游戏图层[0]"));
            Updates(p, 2);
            Assert.Equal(-90f, l.Angle);
            Assert.False(l.isRotation);
            Updates(p, 1);
            Assert.Equal(0f, l.Angle);
        }

        [Fact]
        public void DynamicPictureAdvancesItsPartsAndAMissingOafIsSkipped()
        {
            // The missing oaf on layer 3 is logged and skipped. The weather event after it still
            // runs.
            Player p = Play(false, "406 2|Picture/face.oaf|0|0|255|100|100|0|0|0", "406 3|Picture/none.oaf|0|0|255|100|100|0|0|0", "301 2", Pause);
            Updates(p, 1);
            // A shown dynamic picture is copied into the dynamic picture cache.
            Assert.True(File.Exists(OVal.dynamicPicPath + "face.oaf"));
            Assert.Contains("No Such File <Picture/none.oaf>", p.Output.ToString());
            Assert.True(Weather(1).activeSelf);
            // 嘴 10 帧一换；眼 40、4、4、4 帧
            string Frame(string part) => Line(p, "游戏图层[2]/游戏图层[2]/" + part).Split(' ')[5];
            Assert.Equal("face", Line(p, "游戏图层[2]/游戏图层[2]").Split(' ')[5]);
            Updates(p, 8);
            Assert.Equal("face#3", Frame("mouth"));
            Updates(p, 1);
            Assert.Equal("face#4", Frame("mouth"));
            Updates(p, 30);
            Assert.Equal(new[] { "face#1", "face#3" }, new[] { Frame("eyes"), Frame("mouth") });
            Updates(p, 4);
            Assert.Equal("face#2", Frame("eyes"));
            // While its parts animate, the layer stays in the update list.
            Assert.Contains(OVal.canvas.GgamePicParent[2], OVal.UpdatePicList);
            // 在同一图层显示普通图片：部件没有了，动画停止
            OVal.logic.JumpStory(new[] { Ev("400 2|" + Pic + "|0|0|255|100|100|0|0|0"), Ev(Pause) });
            Updates(p, 1);
            Assert.EndsWith(" 160x240 255", Line(p, "游戏图层[2]/游戏图层[2]"));
            Assert.Null(Line(p, "游戏图层[2]/游戏图层[2]/eyes"));
            Assert.DoesNotContain(OVal.canvas.GgamePicParent[2], OVal.UpdatePicList);
        }

        [Fact]
        public void LargeDynamicBackgroundStillGetsItsEdgeColours()
        {
            Player p = Play(false, "406 2|Picture/big.oaf|0|0|255|100|100|0|0|0", Pause);
            // 1501x1501 一张图：大到要压缩，又在补边的范围内；左下一点红，其余透明
            Texture2D big = new Texture2D(1501, 1501, TextureFormat.ARGB32, false);
            Color32[] pixels = new Color32[1501 * 1501];
            // Index 0 is the bottom-left pixel, because SetPixels32 fills rows from the bottom.
            pixels[0] = new Color32 { r = 255, a = 255 };
            big.SetPixels32(pixels);
            File.WriteAllBytes(Path.Combine(Dir, "big.png"), big.EncodeToPNG());
            // Play only queues the events, so writing to the cache now is still ahead of the 406
            // event, which runs in the next update.
            OWriteData.writeFile(OrgMaker.Oaf(Dir, "Picture/big.oaf", "big.png", ""), OVal.dynamicPicPath + "big.oaf");    // 动态图片的缓存
            Updates(p, 1);
            // 红点右边的透明点拿到红色
            Color32 right = ((Texture2D)OVal.canvas.GgamePicParent[2].rImg.rImg.texture).GetPixels32()[1];
            Assert.Equal(new[] { 255, 0 }, new[] { (int)right.r, (int)right.a });
        }

        [Fact]
        public void WeatherShakeAndFlash()
        {
            // After one update the flash alpha is 191, about 255 × 3/4.
            Player p = Play(false, "301 2", "302 5|5|10", "303 255,0,0|4", Pause);
            Updates(p, 1);
            Assert.Equal(new[] { false, true, false }, new[] { Weather(0).activeSelf, Weather(1).activeSelf, Weather(2).activeSelf });
            Assert.NotEqual(Vector3.zero, UCanvas.ImgLayer.transform.localPosition);
            Assert.Contains("Canvas/UIRoot/Flickers/Flicker 0 0 960 540 color=255,0,0 191", p.ScreenLines());
            // After 15 updates the 10-frame shake has ended and the layer is back at the origin.
            // The flash is gone too.
            Updates(p, 14);
            Assert.Equal(Vector3.zero, UCanvas.ImgLayer.transform.localPosition);
            Assert.DoesNotContain(p.ScreenLines(), l => l.Contains("/Flicker "));
        }

        /// <summary>
        /// The four sounds start first. The test then expects se and voice stopped after 6 updates,
        /// and bgm and bgs faded out after 66.
        /// </summary>
        static readonly string[] Sounds =
        {
            "501 theme.ogg|80", "504 rain.ogg|60", "502 bell.wav|90", "503 hello.wav|100",
            "400 0|" + Pic + "|0|0|255|100|100|0|5|1", "505 1", "508 1", "506", "507", Pause
        };

        [Fact]
        public void SoundPlaysThroughTheActivityOrAudioSourcesAndFades()
        {
            Player p = Play(false, Sounds);
            Updates(p, 1);
            Assert.Equal(new[] { "theme.ogg 80", "rain.ogg 60", "bell.wav 90", "hello.wav 100" },
                new[] { "bgm", "bgs", "se", "voice" }.Select(k => p.Activity.Playing[k].Name + " " + p.Activity.Playing[k].Volume));
            Assert.Equal(("theme.ogg", 80, "rain.ogg", 60), (OVal.system.BgmP, OVal.system.BgmV, OVal.system.BgsP, OVal.system.BgsV));
            Updates(p, 6);
            // After 6 updates only bgm and bgs are still playing, with bgm at a lowered level.
            Assert.Equal(new[] { "bgm", "bgs" }, p.Activity.Playing.Keys.OrderBy(k => k));
            Assert.InRange(p.Activity.Playing["bgm"].Level.Value, 0.5f, 0.99f);
            // The saved bgm and bgs names are already cleared while the fade is still audible.
            Assert.Equal("", OVal.system.BgmP + OVal.system.BgsP);
            Updates(p, 60);
            Assert.Empty(p.Activity.Playing);

            // 独立包：游戏自己的 Resources（样例目录）里的声音，AudioSource 依次是 BGM、SE、语音、BGS
            p = Play(true, Sounds);
            AudioSource[] a = Camera.main.gameObject.GetComponentsInChildren<AudioSource>();
            Updates(p, 1);
            Assert.Equal(new[] { "theme", "bell", "hello", "rain" }, a.Select(s => s.clip.name));
            // The activity is given volumes 0 to 100, but here they are logged as fractions: bgs
            // 60 shows as 0.6.
            Assert.Contains("[audio] play Main Camera #0 theme 1\n[audio] play Main Camera #3 rain 0.6\n[audio] play Main Camera #1 bell 1", p.Output.ToString());
            Assert.All(a, s => Assert.True(s.isPlaying));
            Assert.Equal(0.6f, a[3].volume);
            Updates(p, 6);
            Assert.Equal(new[] { true, false, false, true }, a.Select(s => s.isPlaying));
            Updates(p, 60);
            Assert.DoesNotContain(a, s => s.isPlaying);
        }

        [Fact]
        public void UnlocksAreKeptOnceAndSavedToBgmcg()
        {
            // The bgm unlock 2 is given twice but must be kept once.
            Player p = Play(false, "307 2", "308 1", "307 2");
            Updates(p, 1);
            // A new SaveOther loaded from disk shows the unlocks were written, not just held in
            // memory.
            DSaveFile.SaveOther other = new DSaveFile.SaveOther();
            other.LoadData();
            Assert.Equal(new[] { 2 }, OVal.system.other.bgm_index);
            Assert.Equal(new[] { 2 }, other.bgm_index);
            Assert.Equal(new[] { 1 }, other.cg_index);
        }
    }
}

/*
 * Plays background music (BGM), looping background sound (BGS), sound effects and voice through
 * one of two back ends chosen by OVal.isNormalGame: calls on an Android activity object, or four
 * Unity AudioSource components on the main camera. InitAudioSource must run first, because it
 * creates the sources and the Android handle that the other methods use. Play, stop and volume
 * calls share the static level and fade fields, and BgmFade or BgsFade arms a countdown that
 * Update advances each frame. SaveMusic and ReadMusic copy that state to and from a DMusic record.
 */
using UnityEngine;
using Assets.A;
using Assets.A.Module.Cloud;
using System;
using System.IO;
using System.Runtime.InteropServices;
public class OAudio
{
	public static int SeV = 100;
	public static int BgmV = 100;
	public static int BgsV = 100;

	public static int VoiceV = 100;

	/// <summary>
	/// Last requested BGM and BGS names, compared by StartBGM and StartBGS so a track already
	/// playing is not restarted.
	/// </summary>
	private static string PlayBGM = string.Empty;
	private static string PlayBGS = string.Empty;

	/// <summary>
	/// Fade state: the flag arms the fade, the time counts down by one per frame from the max, and
	/// time divided by max is the share of the stored level left.
	/// </summary>
	private static bool BGMFade;
	private static bool BGSFade;
	private static int BGMFadeTime;
	private static int BGMFadeTimeMax;
	private static int BGSFadeTime;
	private static int BGSFadeTimeMax;

	private static string endIndex = "0";

	[DllImport("__Internal")]
	private static extern void playAudio(string type, string path, float volume, int loop);//播放音樂  
	[DllImport("__Internal")]
	private static extern void setVolume(string type, float volume);
	[DllImport("__Internal")]
	private static extern void endAudio(string type);

	private static AudioSource audioBGM;
	private static AudioSource audioSE;
	private static AudioSource audioBGS;
	private static AudioSource audioVoice;

	private static string s_AudioPath = "Game/Audio/";

	/// <summary>
	/// Adds the four sources to the main camera's object and sets the BGM source to loop; in the
	/// normal game it also stores the Android current activity in androidObj and calls its
	/// initAudio, which every later Android branch relies on.
	/// </summary>
	public static void InitAudioSource()
	{
		audioBGM = Camera.main.gameObject.AddComponent<AudioSource>();
		audioBGM.loop = true;
		audioSE = Camera.main.gameObject.AddComponent<AudioSource>();
		audioVoice = Camera.main.gameObject.AddComponent<AudioSource>();
		audioBGS = Camera.main.gameObject.AddComponent<AudioSource>();
		
		if(OVal.isNormalGame)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
			//获取Context  
			androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
			androidObj.Call ("initAudio");
		}
		else
		{
			UnitySelfAudioStop();
		}
	}
	public static void AudioStop()
	{
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgm");
			androidObj.Call("stopAudio", "bgs");
			androidObj.Call("stopAudio", "se");
			androidObj.Call("stopAudio", "voice");
		}
		else
		{
			UnitySelfAudioStop();
		}
	}
	/// <summary>
	/// Stops each Unity source in its own try block, so a failure on one is logged without skipping
	/// the rest.
	/// </summary>
	public static void UnitySelfAudioStop()
	{
		try
		{
			audioSE.Stop();
		}
		catch(Exception e)
		{
			LogUtils.GetInstance().WriteLog(e.Message);
		}
		try
		{
			audioBGM.Stop();
		}
		catch(Exception e)
		{
			LogUtils.GetInstance().WriteLog(e.Message);
		}
		try
		{
			audioVoice.Stop();
		}
		catch (Exception ex)
		{
			LogUtils.GetInstance().WriteLog(ex.Message);
		}
		try
		{
			audioBGS.Stop();
		}
		catch(Exception e)
		{
			LogUtils.GetInstance().WriteLog(e.Message);
		}
	}

	/// <summary>
	/// An empty name is ignored, and a repeat of the name while the Unity BGM source reports
	/// playing only changes the volume. Otherwise the name is stored, any fade is cancelled and the
	/// track restarts: on Android by lowercased name, in Unity from Resources with the directory
	/// and extension dropped, e.g. "BGM/Title.ogg" becomes "Game/Audio/BGM/Title".
	/// </summary>
	public static void StartBGM(string fileName, int Volume)
	{
		if (fileName.Equals(string.Empty))
		{
			return;
		}
		if (PlayBGM == fileName && audioBGM.isPlaying)
		{
			SetBgmVolumeGame(Volume);
			return;
		}
		PlayBGM = fileName;
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgm");
			BGMFade = false;
			androidObj.Call("playAudio",  "bgm", fileName.ToLower(), Volume);
		}
		else
		{
			StopBGM();
			fileName = Path.GetFileNameWithoutExtension(fileName);
			fileName = "Game/Audio/BGM/" + fileName;
			BGMFade = false;
			audioBGM.clip = Resources.Load(fileName) as AudioClip;
			audioBGM.Play();
		}
	}

	public static void StartVideo(string fileName,bool isFullScreen,int x,int y,int width,int height,bool isCanSkip)
	{
		OVal.print("start video!");
	}
	
	//が停止でBGM再生をキャッチ
	public static void StopBGM()
	{
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgm");
			BGMFade = false;
		}
		else
		{
			UnityStopBGM();
		}
	}
	//が停止でBGM再生をキャッチ
	public static void UnityStopBGM()
	{
		try
		{
			audioBGM.Stop();
		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : StartBGM Err e =" + e.ToString());
		}
	}
	//BGMのフェードアウトを指定する。
	//BGMフェードアウト時間
	public static void BgmFade(int time)
	{
		// Converts seconds to frames, e.g. 2 seconds at 60 frames per second gives a 120-frame
		// fade; a time of 0 stops the track on the next frame.
		BGMFadeTime = BGMFadeTimeMax = time * OVal.GameFPS;
		BGMFade = true;
	}
	//BGMフェードアウト
	//1フレームごとに呼び出し
	private static void FadeBGM()
	{
		if (OVal.isNormalGame)
		{
			if (!BGMFade)
			{
				return;
			}

			// The volume is the stored BGM level times remaining frames over total frames, so with
			// BgmV 100 and 120 frames the first call sends 119/120, about 0.99. When the counter
			// reaches zero the track is stopped instead, and the fade is disarmed.
			BGMFadeTime--;

			float volR = (float)BGMFadeTime / BGMFadeTimeMax;
			float vol = GetBGMVolume() * volR ;
			if (BGMFadeTime <= 0)
			{
				BGMFadeTime = 0;
				BGMFade = false;
				androidObj.Call("stopAudio", "bgm");
				return;
			}
			androidObj.Call("setVolume", "bgm", vol);
		}
		else
		{
			UnityFadeBGM();
		}
	}

	//BGMフェードアウト
	//1フレームごとに呼び出し
	private static void UnityFadeBGM()
	{
		if (!BGMFade)
		{
			return;
		}

		BGMFadeTime--;

		float volR = (float)BGMFadeTime / BGMFadeTimeMax;
		float vol = GetBGMVolume() * volR;
		if (BGMFadeTime <= 0)
		{
			BGMFadeTime = 0;
			BGMFade = false;
			audioBGM.Stop();
			return;
		}
		audioBGM.volume = vol;
	}
	//BGM音量をセットする
	//音量
	public static void SetBgmVolumeGame(int v)
	{
		// Stores v in BgmV, which later fades scale from, and divides it by 100; the Android
		// branch caps the result at 1.0, so 150 is sent as 1.0 while BgmV keeps 150.
		if(OVal.isNormalGame)
		{
			float vol = (float)v/(float)100;
			if(vol>1.0f) vol = 1.0f;
			BgmV = v;
			androidObj.Call("setVolume", "bgm", vol);
		}
		else
		{
			UnitySetBgmVolumeGame(v);
		}
	}
	//BGM音量をセットする
	//音量
	public static void UnitySetBgmVolumeGame(int v)
	{
		// Returns early when InitAudioSource has not created the sources yet, using audioSE as the
		// marker, then sets the BGM source to v/100.
		if (audioSE == null)
		{
			return;
		}
		float vol = (float)v / 100;
		BgmV = v;
		audioBGM.volume = vol;
	}
	//BGM音量を取得する
	//音量
	private static float GetBGMVolume()
	{
		return BgmV / 100f;
	}
	//BGSを再生する
	//ファイル名
	//音量
	public static void StartBGS(string fileName, int Volume)
	{
		if (fileName.Equals(string.Empty))
		{
			return;
		}

		// Unlike StartBGM, a repeat of the playing BGS is ignored without any volume change.
		if(PlayBGS == fileName&&audioBGS.isPlaying)
		{
			return;
		}
		PlayBGS = fileName;
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgs");
			BGSFade = false;
			androidObj.Call("playAudio", "bgs", fileName.ToLower(), Volume);
		}
		else
		{
			UnityStartBGS(fileName, Volume);
		}
	}
	//BGSを再生する
	//ファイル名
	//音量
	public static void UnityStartBGS(string fileName, int Volume)
	{
		// Loads from Game/Audio/BGS by bare file name and applies the level through
		// SetBgsVolumeGame, which also stores it in BgsV.
		try
		{
			fileName = Path.GetFileNameWithoutExtension(fileName);
			fileName = "Game/Audio/BGS/" + fileName;
			BGSFade = false;
			audioBGS.clip = Resources.Load(fileName) as AudioClip;
			SetBgsVolumeGame(Volume);
			audioBGS.Play();
			audioBGS.loop = true;
		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : StartBGS Err  e =" + e.ToString());
		}
	}
	//BGSを停止する
	public static void StopBGS()
	{
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgs");
			BGSFade = false;
		}
		else
		{
			UnitySelfStopBGS();
		}
	}
	//BGSを停止する
	public static void UnitySelfStopBGS()
	{
		OVal.print("停止背景音效");
		audioBGS.Stop();
		BGSFade = false;
	}
	//BGSのフェードアウトを指定する。
	//BGSフェードアウト時間
	public static void BgsFade(int time)
	{
		BGSFadeTime = BGSFadeTimeMax = time * OVal.GameFPS;
		BGSFade = true;
	}
	//BGSフェードアウト
	//1フレームごとに呼び出し
	private static void FadeBGS()
	{
		if (OVal.isNormalGame)
		{
			if (!BGSFade)
			{
				return;
			}
			
			BGSFadeTime--;
			
			float volR = (float)BGSFadeTime / BGSFadeTimeMax;
			float vol = GetBGSVolume() * volR;
			if (BGSFadeTime <= 0)
			{
				BGSFadeTime = 0;
				BGSFade = false;
				androidObj.Call("stopAudio", "bgs");
				return;
			}
			androidObj.Call("setVolume", "bgs", vol);
		}
		else
		{
			UnityFadeBGS();
		}
	}
	//BGSフェードアウト
	//1フレームごとに呼び出し
	private static void UnityFadeBGS()
	{
		if (!BGSFade)
		{
			return;
		}
		
		BGSFadeTime--;
		
		float volR = (float)BGSFadeTime / BGSFadeTimeMax;
		float vol = GetBGSVolume() * volR;
		if (BGSFadeTime <= 0)
		{
			BGSFadeTime = 0;
			BGSFade = false;
			audioBGS.Stop();
			return;
		}
		audioBGS.volume = vol;
	}
	//BGS音量をセットする
	//音量
	public static void SetBgsVolumeGame(int v)
	{
		if(OVal.isNormalGame)
		{
			float vol = (float)v/(float)100;
			if(vol>1.0f) vol = 1.0f;
			androidObj.Call("setVolume", "bgs", vol);
			BgsV = v;
		}
		else
		{
			float vol = (float)v/(float)100;
			BgsV = v;
			audioBGS.volume = vol;
		}
	}
	//BGS音量を取得する
	//音量
	private static float GetBGSVolume()
	{
		return BgsV / 100f;
	}
	//SEを再生する
	//ファイル名
	//音量
	public static void PalyerSE(string fileName,int Volume)
	{
		// Empty names are ignored; each new effect stops the previous one, so the SE channel plays
		// one sound at a time.
		if (fileName.Equals(string.Empty)) {
			return;
		}
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "se");
			androidObj.Call("playAudio",  "se", fileName.ToLower(), Volume);
		}
		else
		{
			UnitySelfPalyerSE (fileName, Volume);
		}
	}
	//SEを再生する
	//ファイル名
	//音量
	public static void UnitySelfPalyerSE(string fileName, int Volume)
	{
		try
		{
			audioSE.Stop();
			// A name starting with "SE/" keeps only its file name, and any other name keeps its
			// subfolders: "SE/click.wav" gives "Game/Audio/SE/click", and "ui/ok.mp3" gives
			// "Game/Audio/SE/ui/ok".
			if (fileName.IndexOf("SE/") == 0)
			{
				fileName = Path.GetFileName(fileName);
				fileName = s_AudioPath + "SE/" + fileName;
			}
			else
			{
				fileName = s_AudioPath + "SE/"+ fileName;
			}
			if (fileName.Contains(".mp3"))
			{
				fileName = fileName.Replace(".mp3", "");
			}
			else if (fileName.Contains(".wav"))
			{
				fileName = fileName.Replace(".wav", "");
			}
			audioSE.clip = Resources.Load(fileName) as AudioClip;
			audioSE.Play();
		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : PalyerSE Err  e =" + e.ToString());
		}
	}
	//が停止でSE再生をキャッチ
	public static void StopSE()
	{
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "se");
		}
		else
		{
			audioSE.Stop();
		}
	}
	//SE音量をセットする
	//音量
	public static void SetSeVolumeGame(int v)
	{
		if(OVal.isNormalGame)
		{
			float vol = (float)v/(float)100;
			if(vol>1.0f) vol = 1.0f;
			androidObj.Call("setVolume", "se", vol);
		}
		else
		{
			float vol = (float)v/(float)100;
			audioSE.volume = vol;
		}
	}
	//ボイス再生
	public static void PalyerVoice(string fileName,int Volume)
	{
		if (fileName.Equals(string.Empty)) {
			return;
		}
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "voice");
			androidObj.Call("playAudio",  "voice", fileName.ToLower(), Volume);
		}
		else
		{
			PalyerVoiceDuLiBao (fileName, Volume);
		}
	}
	//ボイス再生
	public static void PalyerVoiceDuLiBao(string fileName,int Volume)
	{
		try {
			StopVoice ();
			fileName = Path.GetFileNameWithoutExtension (fileName);
			fileName = "Game/Audio/Voice/" + fileName;
			// The whole path is lowercased, prefix included, so the clip is looked up as
			// "game/audio/voice/" plus the name.
			audioVoice.clip = Resources.Load (fileName.ToLower()) as AudioClip;
			audioVoice.volume = Volume / (float)100;
			audioVoice.Play();
		} catch (Exception e) {
			OVal.print (">>>OAudio : PalyerSE Err  e =" + e.ToString ());
		}
	}
	//が停止でボイス再生をキャッチ
	public static void StopVoice()
	{
		if(OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "voice");
		}
		else
		{
			audioVoice.Stop();
		}
	}
	//ボイス音量をセットする
	//音量
	public static void SetVoiceVolumeGame(int v)
	{
		float vol = (float)v/(float)100;
		if(vol>1.0f) vol = 1.0f;
		if(OVal.isNormalGame)
		{
			androidObj.Call("setVolume", "voice", vol);
		}
		else
		{
			audioVoice.volume = vol;
		}
	}

	
	//1フレームごとに呼び出し
	public static void Update()
	{
		//BGMフェードアウト
		FadeBGM();
		FadeBGS();
	}
	
	public static void InitVolume()
	{
		if(OVal.isNormalGame)
		{
			androidObj.Call("setVolume", "bgm", 1.0f);
		}
		else
		{
			audioBGM.volume = 1.0f;
		}
	}
	
	// data解析的数据
	// 秘钥钥匙
	public static byte[] XOR(byte[] data, byte[] output, byte[] key, int keyLength) {
		// XORs data into output with the key repeated every keyLength bytes, and leftover bytes
		// restart at key[0]. For 10 bytes and keyLength 4, i is 8, blocks start at 0 and 4, and
		// bytes 8 and 9 use key[0] and key[1]. output is filled in place and also returned.
		int i = data.Length - (data.Length % keyLength);
		for (int j = 0; j < i; j += keyLength) {
			for (int n = 0; n < keyLength; n++) {
				try {
					output[j + n] = (byte)(data[j + n] ^ key[n]); // [0].第一个(第一)和秘钥钥匙[0]。
				} catch (Exception e) {
				}
			}
		}
		for (int j = 1; j <= data.Length - i; j++) {
			output[i + j - 1] = (byte) (data[i + j - 1] ^ key[j - 1]); //剩下的一些字节,如一个
		}
		return output;
	}
	
	/// <summary>
	/// Android current activity, set by InitAudioSource in the normal game; the Android branches
	/// call its methods by name.
	/// </summary>
	static AndroidJavaObject androidObj;

	public static void SaveMusic(DMusic dMusic)
	{
		dMusic.BGM = OVal.system.BgmP;
		dMusic.SystemBGMV = OVal.system.BgmV;
		dMusic.BGS = OVal.system.BgsP;
		dMusic.SystemBGSV = OVal.system.BgsV;
		dMusic.BGMV =  BgmV;
		dMusic.BGSV = BgsV;
		dMusic.BGMFade = BGMFade;
		dMusic.BGMFadeTime = BGMFadeTime;
		dMusic.BGMFadeTimeMax = BGMFadeTimeMax;
		dMusic.BGSFade = BGSFade;
		dMusic.BGSFadeTime =BGSFadeTime;
		dMusic.BGSFadeTimeMax = BGSFadeTimeMax;
		dMusic.SEV = SeV;
		dMusic.VoiceV = VoiceV;
	}
	
	/// <summary>
	/// Restores every field SaveMusic writes, then restarts both loops with the saved levels.
	/// StartBGM and StartBGS clear the fade flag when they start a new track, so a restored fade
	/// carries on only if that track is already playing. An empty name leaves its channel
	/// untouched.
	/// </summary>
	public static void ReadMusic(DMusic dMusic)
	{
		OVal.system.BgmP = dMusic.BGM;
		OVal.system.BgmV = dMusic.SystemBGMV;
		OVal.system.BgsP = dMusic.BGS;
		OVal.system.BgsV = dMusic.SystemBGSV;
		BgmV = dMusic.BGMV;
		BgsV = dMusic.BGSV;
		BGMFade = dMusic.BGMFade;
		BGMFadeTime = dMusic.BGMFadeTime;
		BGMFadeTimeMax = dMusic.BGMFadeTimeMax;
		BGSFade = dMusic.BGSFade;
		BGSFadeTime = dMusic.BGSFadeTime;
		BGSFadeTimeMax = dMusic.BGSFadeTimeMax;
		SeV = dMusic.SEV;
		VoiceV =  dMusic.VoiceV;
		StartBGM(dMusic.BGM, dMusic.BGMV);
		StartBGS(dMusic.BGS, dMusic.BGSV);
	}

	/// <summary>
	/// Reads the span at offset pos[0] and length pos[1] from OVal.fileResources. Returns null when
	/// the key is missing, the update index is above zero, the archive file is missing or
	/// unreadable, or the span runs past the stream's end.
	/// </summary>
	public static byte[] getAudioDataFromResource(string fileName)
	{
		byte[] fileBytes = null;
		
		int[] pos = new int[2]{-1,-1};														// 重置为-1
		if (OVal.hashResources.Contains(fileName))
		{																					//文件是否为要载入的资源
			pos = (int[])OVal.hashResources[fileName];											// 取得文件在Resources.org中的位置
			int updateCounter = pos[2];															//取得位于哪一个update文件
			if (updateCounter <= 0)
			{
				if (!File.Exists(OVal.ResourcesPath))														// Resources.org如果不存在
				{
				}
				else if (!OVal.fileResources.CanRead)															// 如果读取的资源文件不能读行
				{
				}
				else
				{
					OVal.fileResources.Seek(pos[0], SeekOrigin.Begin);				// 把资源文件的指针移到图片文件起始
					int fileResourceSize = (int)OVal.fileResources.Length;
					if (pos[0] + pos[1] <= fileResourceSize)							// 如果读取图片信息不会检查越界
					{
						fileBytes = new byte[pos[1]];								// 分配返回文件的字节内存
						OVal.fileResources.Read(fileBytes, 0, pos[1]);							// 读取文件内容到内存
					}
				}
			}
		}
		return fileBytes;
	}
}

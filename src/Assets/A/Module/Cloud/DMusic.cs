/*
 * Saved audio state for the BGM, BGS, SE and voice channels, each with a volume and a track name.
 * BGM, BGS and voice also carry a fade flag with current and maximum fade times. Track names
 * default to empty strings, not null.
 */
namespace Assets.A.Module.Cloud
{
    public class DMusic
    {
        public int BGMV;

        public int BGSV;

        public int SEV;

        public int VoiceV;

        public string BGM = string.Empty;

        public string BGS = string.Empty;

        public string SE = string.Empty;

        public string Voice = string.Empty;

        public bool BGMFade;

        public int BGMFadeTime;

        public int BGMFadeTimeMax;

        public bool BGSFade;

        public int BGSFadeTime;

        public int BGSFadeTimeMax;

        public bool VoiceFade;

        public int VoiceFadeTime;

        public int VoiceFadeTimeMax;

        public int SystemBGMV;

        public int SystemBGSV;
    }
}

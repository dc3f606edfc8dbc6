/// <summary>
/// 一个声音（文件名 + 音量），按钮音效等
/// </summary>
public class DMusicItem
{
    public DFileName FileName;
    public int Volume;
    public DMusicItem(OReadData read)
    {
        // Leading int discarded before the file name and volume.
        read.ReadInt();
        this.FileName = new DFileName(read);
        this.Volume = read.ReadInt();
    }

    /// <summary>作为音效播放</summary>
    public void Play()
    {
        // Nothing plays when no file name is set.
        if (!FileName.IsNull())
        {
            OAudio.PalyerSE(FileName.strName, Volume);
        }
    }
}

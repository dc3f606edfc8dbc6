/// <summary>
/// 设置界面
/// </summary>
public class DSetting
{
    public DFileName BackImage;
    public bool ShowTitle;
    public DButtonIndex TitleButton;
    public bool ShowFull;
    public DButtonIndex FullButton;
    public DButtonIndex WinButton;
    public bool ShowAuto;
    public DButtonIndex AutoOn;
    public DButtonIndex AutoOFF;
    public DButtonIndex CloseButton;
    public bool ShowBGM;
    public bool ShowSE;
    public bool ShowVoice;
    public DFileName BarNone;
    public DFileName BarMove;
    public int BGMX;
    public int BGMY;
    public int SEX;
    public int SEY;
    public int VoiceX;
    public int VoiceY;
    public DSetting(OReadData read)
    {
        // Leading int discarded. Each Show flag comes before the button or buttons it controls.
        read.ReadInt();
        this.BackImage = new DFileName(read);
        this.ShowTitle = read.ReadBool();
        this.TitleButton = new DButtonIndex(read);
        this.ShowFull = read.ReadBool();
        this.FullButton = new DButtonIndex(read);
        this.WinButton = new DButtonIndex(read);
        this.ShowAuto = read.ReadBool();
        this.AutoOn = new DButtonIndex(read);
        this.AutoOFF = new DButtonIndex(read);
        this.CloseButton = new DButtonIndex(read);
        this.ShowBGM = read.ReadBool();
        this.ShowSE = read.ReadBool();
        this.ShowVoice = read.ReadBool();
        // The two bar images come before the BGM, SE and Voice positions, read in that order.
        this.BarNone = new DFileName(read);
        this.BarMove = new DFileName(read);
        this.BGMX = read.ReadInt();
        this.BGMY = read.ReadInt();
        this.SEX = read.ReadInt();
        this.SEY = read.ReadInt();
        this.VoiceX = read.ReadInt();
        this.VoiceY = read.ReadInt();
    }
}

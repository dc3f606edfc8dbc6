/// <summary>
/// Reads title-screen settings in stream order: a discarded int, the logo flag and logo image, the
/// title image and its draw flag, the BGM, then a count-prefixed list of button indexes.
/// </summary>
public class DTitle
{
    public bool showLogo;
    public bool drawTite;
    public DFileName logoImage;
    public DFileName titleImage;
    public DMusicItem bgm;
    public DButtonIndex[] buttons;
    public DTitle(OReadData read)
    {
        read.ReadInt();
        this.showLogo = read.ReadBool();
        this.logoImage = new DFileName(read);
        this.titleImage = new DFileName(read);
        this.drawTite = read.ReadBool();
        this.bgm = new DMusicItem(read);
        int buttonCount = read.ReadInt();
        this.buttons = new DButtonIndex[buttonCount];
        for (int i = 0; i < buttonCount; i++)
        {
            this.buttons[i] = new DButtonIndex(read);
        }
    }
}

/// <summary>
/// 回顾剧情界面
/// </summary>
public class DReplay
{
    public DFileName backImage;
    public DButtonIndex closeButton;
    public DViewport viewport;
    public DReplay(OReadData read)
    {
        // Leading int discarded. Reads the image, then the close button, then the viewport.
        read.ReadInt();
        this.backImage = new DFileName(read);
        this.closeButton = new DButtonIndex(read);
        this.viewport = new DViewport(read);
    }
}

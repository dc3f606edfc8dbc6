/// <summary>
/// 存读档界面：缩略图缩放（÷25）与在存档按钮中的位置
/// </summary>
public class DSaveData
{
    public int zoom;
    public int picX;
    public int picY;
    public DSaveData(OReadData read)
    {
        // Leading int discarded, then three ints.
        read.ReadInt();
        this.zoom = read.ReadInt();
        this.picX = read.ReadInt();
        this.picY = read.ReadInt();
    }
}

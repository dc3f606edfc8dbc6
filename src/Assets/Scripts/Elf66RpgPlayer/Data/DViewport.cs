/// <summary>
/// Reads a viewport rectangle from the stream: a discarded int, then x, y, width and height.
/// </summary>
public class DViewport
{
    public int x;
    public int y;
    public int width;
    public int height;
    public DViewport(OReadData read)
    {
        read.ReadInt();
        this.x = read.ReadInt();
        this.y = read.ReadInt();
        this.width = read.ReadInt();
        this.height = read.ReadInt();
    }
}

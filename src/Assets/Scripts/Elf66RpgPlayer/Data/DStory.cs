/// <summary>
/// 一个剧情：名字、ID 与事件列表（每个事件前有一个 int）
/// </summary>
public class DStory
{
    public string Name;
    public int Id;
    public DEvent[] Events;
    public DStory(OReadData read)
    {
        this.Name = read.ReadString();
        this.Id = read.ReadInt();
        this.Events = new DEvent[read.ReadInt()];
        for (int i = 0; i < this.Events.Length; i++)
        {
            // The int before each event is read and discarded.
            read.ReadInt();
            this.Events[i] = new DEvent(read);
        }
    }
}

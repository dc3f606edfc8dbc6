/// <summary>
/// 自动存读档事件
/// </summary>
public partial class IEventMaker
{
    /// <summary>218 自动存读档</summary>
    public class IAutoSaveLoad : IEvent
    {
        public IAutoSaveLoad(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            throw new System.NotImplementedException();
        }
    }
}

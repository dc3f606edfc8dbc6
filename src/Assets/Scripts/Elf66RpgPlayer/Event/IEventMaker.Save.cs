/// <summary>
/// 自动存读档事件
/// </summary>
public partial class IEventMaker
{
    /// <summary>218 自动存读档：args[0] 0 存档 1 读档，args[1] 存档位（从 1 开始）</summary>
    public class IAutoSaveLoad : IEvent
    {
        private bool isSaving;      // 等缩略图截好后存档

        public IAutoSaveLoad(IEventMaker im) : base(im)
        {
        }

        public override bool Init()
        {
            if (args[0] == "0")
            {
                // 缩略图在本帧画完后截取，下一帧存档（存档位置是本事件的下一个）
                OVal.bOpenCapturePic = true;
                isSaving = true;
                return true;
            }
            // 读档后从存档的位置继续；没有存档时接着往下
            return DSaveFile.LoadData(System.Convert.ToInt32(args[1]));
        }

        /// <summary>
        /// Runs while Finish is false. Clearing isSaving makes the save happen once.
        /// </summary>
        public override void Update()
        {
            DSaveFile.SaveData(System.Convert.ToInt32(args[1]));
            isSaving = false;
        }

        public override bool Finish()
        {
            return !isSaving;
        }
    }
}

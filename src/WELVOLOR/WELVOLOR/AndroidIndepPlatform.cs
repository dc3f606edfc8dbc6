/// <summary>
/// 安卓独立包宿主的桥接
/// </summary>
public class AndroidIndepPlatform
{
    public static AndroidIndepPlatform GetInstance()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>购买 flowerCount 朵鲜花，结果由 OMain.SendPayStatus 返回</summary>
    public void userGoToPayBuyUnity(string flowerCount)
    {
        throw new System.NotImplementedException();
    }
}

using UnityEngine;

/// <summary>
/// 安卓独立包宿主的桥接
/// </summary>
public class AndroidIndepPlatform
{
    private static AndroidIndepPlatform instance;

    public static AndroidIndepPlatform GetInstance()
    {
        if (instance == null)
        {
            instance = new AndroidIndepPlatform();
        }
        return instance;
    }

    /// <summary>购买 flowerCount 朵鲜花：交给安卓的 Activity，结果由 OMain.SendPayStatus 返回</summary>
    public void userGoToPayBuyUnity(string flowerCount)
    {
        // Runs only on Android inside the Unity player. The current activity must have a
        // userGoToPayBuyUnity method that takes one string.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("userGoToPayBuyUnity", flowerCount);
    }
}

using XUPorterJSON;
using System.Collections;
using System.Collections.Generic;
public class GameXeTenSion
{
    private int mIndex = 0;

    private static GameXeTenSion mInstance;

    public GameXeTenSion() { }

    public static GameXeTenSion Instance
    {
        get
        {

            if (mInstance == null)
            {
                mInstance = new GameXeTenSion();
            }
            return mInstance;
        }
    }
    public void GetGameExtension()
    {
        string url = "https://www.gameportal.example/api/newClient?action=get_user_code_state&token="+ OVal.token+ "&gindex="+ OVal.gindex;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("token", OVal.token);
        data.Add("gindex", OVal.gindex);
        int notifyInt = 18;
        SendCloudMessage.SendToServer(notifyInt, url, data);
        NotifySystem.RemoveListening(notifyInt, GetGameExtensionBack);
        NotifySystem.Listening(notifyInt, GetGameExtensionBack);
    }
    void GetGameExtensionBack(object pNotify)
    {
        string json = pNotify as string;
        try
        {
            Hashtable ht = MiniJsonExtensions.hashtableFromJson(json);
            string status = ht["status"].ToString();
            mIndex = System.Convert.ToInt32(status);
        }
        catch (System.Exception e)
        {
            OVal.print("周边商城验证失败" + e.Message);

        }

        
    }

    public int GetIndex()
    {
        return mIndex;
    }

}

/*
 * Keeps one lazily created GameExtension that asks the server for the user's code state and caches
 * the answer. GetGameExtension sends a request carrying OVal.token and OVal.gindex under the
 * S2C_GAME_EXTENSION notification id and registers GetGameExtensionBack for that id. The callback
 * parses the JSON reply and stores its status. GetCodeState returns the cached value, which stays
 * 0 until a reply parses.
 */
using XUPorterJSON;
using System.Collections;
using System.Collections.Generic;
public class GameExtension
{
    private int mCodeState = 0;

    private static GameExtension mInstance;

    public GameExtension() { }

    public static GameExtension Instance
    {
        get
        {

            if (mInstance == null)
            {
                mInstance = new GameExtension();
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
        int notifyInt = CloudStatic.S2C_GAME_EXTENSION;
        SendCloudMessage.SendToServer(notifyInt, url, data);
        // Removing the handler before adding it keeps repeated calls from stacking duplicate
        // handlers for the same id.
        NotifySystem.RemoveListening(notifyInt, GetGameExtensionBack);
        NotifySystem.Listening(notifyInt, GetGameExtensionBack);
    }
    void GetGameExtensionBack(object pNotify)
    {
        string json = pNotify as string;
        // Any failure, such as null or invalid JSON, a missing status key or a non-numeric status,
        // is caught and logged, and mCodeState keeps its previous value.
        try
        {
            Hashtable ht = MiniJsonExtensions.hashtableFromJson(json);
            string status = ht["status"].ToString();
            mCodeState = System.Convert.ToInt32(status);
        }
        catch (System.Exception e)
        {
            OVal.print("周边商城验证失败" + e.Message);

        }

        
    }

    public int GetCodeState()
    {
        return mCodeState;
    }

}

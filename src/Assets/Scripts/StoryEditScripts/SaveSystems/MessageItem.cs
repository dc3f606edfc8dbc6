/*
 * Runs one cloud HTTP request on its own GameObject and reports the outcome through NotifySystem.
 * OwebPostToServer stores the fields and message type, then picks a coroutine by type: a text GET,
 * a texture GET, or a form POST. Each coroutine waits for its WWW request and, where it applies,
 * sets OperationCloud's ServerNotFound flag. It then sends the message type with the response to
 * listeners, disposes the request and destroys its own GameObject, so one instance serves one
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.A.Module.Cloud;

public class MessageItem : MonoBehaviour
{
    /// <summary>
    /// This is the payload sent with the notification: response text or a texture on success. On
    /// the error paths that still notify, it has not been set, so listeners receive null.
    /// </summary>
    private object messageData;
    private int messageType;

    /// <summary>
    /// Holds the form fields for the POST coroutines; the GET coroutines ignore them.
    /// </summary>
    private Dictionary<string, string> post_Fields;

    #region 对服务器的操作 
    public void OwebPostToServer(int i_MessageType, string s_Url, Dictionary<string, string> fields)
    {

        post_Fields = fields;
        messageType = i_MessageType;
        // Only the listed types start a request; for any other type nothing is sent and DetroyItem
        // is never reached.
        switch (i_MessageType)
        {
            case CloudStatic.S2C_FLOWER_COUNT:
                StartCoroutine(GetToSever(s_Url)); break;
            case CloudStatic.S2C_DOWN_SCREENSHOT:
                StartCoroutine(GetTextureToSever(s_Url)); break;
            case CloudStatic.S2C_CLOUD_FLAG:
                StartCoroutine(PostToSever(s_Url)); break;
            case CloudStatic.S2C_SAVE_CLOUD:
                StartCoroutine(PostToSever(s_Url)); break;
            case CloudStatic.S2C_LOAD_CLOUD:
                StartCoroutine(PostToSever(s_Url)); break;
            case CloudStatic.S2C_SAVE_VAREX_CLOUD:
                StartCoroutine(PostToSever(s_Url)); break;
            case CloudStatic.S2C_LOAD_VAREX_CLOUD:
                StartCoroutine(PostToSever(s_Url)); break;
            case CloudStatic.S2C_GAME_INFO:
                StartCoroutine(GetToSever(s_Url)); break;
            case CloudStatic.S2C_GAME_EXTENSION:
                StartCoroutine(OtherPostToSever(s_Url));
                break;
        }


    }

    /// <summary>
    /// On error, only the flower count and game info types still notify listeners (with null data),
    /// so they can react to a failed request. Other GET types stay silent.
    /// </summary>
    IEnumerator GetToSever(string s_Url)
    {
        WWW getData = new WWW(s_Url);
        yield return getData;
        if (getData.error != null)
        {
            OperationCloud.GetInstance().ServerNotFound = true;
            if (messageType == CloudStatic.S2C_FLOWER_COUNT)
            {
                NotifySystem.Send(messageType, messageData);
                //云鲜花数据 发出消息做出相应
            }
            if (messageType == CloudStatic.S2C_GAME_INFO)
            {
                NotifySystem.Send(messageType, messageData);
            }
        }
        else
        {
            OperationCloud.GetInstance().ServerNotFound = false;
            messageData = getData.text;
            NotifySystem.Send(messageType, messageData);
        }

        getData.Dispose();
        DetroyItem();
    }
    /// <summary>
    /// Failure is only logged. On success the texture is cached in OperationCloud if none is cached
    /// yet, then sent under both messageType and C2C_DOWN_SCREENSHOT.
    /// </summary>
    IEnumerator GetTextureToSever(string s_Url)
    {
        WWW getData = new WWW(s_Url);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log("server data" + getData.error);
        }
        else
        {
            messageData = getData.texture;

            if (OperationCloud.GetInstance().GetCloudTexture() == null)
            {
                OperationCloud.GetInstance().SetCloudTexture(messageData as Texture);
            }
            NotifySystem.Send(messageType, messageData);
            NotifySystem.Send(CloudStatic.C2C_DOWN_SCREENSHOT, messageData);
        }

        getData.Dispose();
        DetroyItem();
    }

    IEnumerator PostToSever(string s_Url)
    {
        string str_params = string.Empty;
        int i_Step = 0;
        // Builds the form body: values are URL-escaped and keys are not, with '&' between pairs
        // but not after the last. For example, fields a=1 and b=2 give a=1&b=2, in dictionary
        // enumeration order.
        foreach (KeyValuePair<string, string> trans in post_Fields)
        {
            str_params = str_params + trans.Key + "=" + WWW.EscapeURL(trans.Value);
            if ((i_Step) < (post_Fields.Count - 1))
            {
                str_params += "&";
            }
            i_Step++;
        }
        // The log lists only the field names joined by '&', not their values.
        Debug.Log("POST=================" + string.Join("&", new List<string>(post_Fields.Keys).ToArray()));
        var post_data = UTF8Encoding.GetEncoding("UTF-8").GetBytes(str_params);
        WWW getData = new WWW(s_Url, post_data);
        yield return getData;
        if (getData.error != null)
        {
            OperationCloud.GetInstance().ServerNotFound = true;
            Debug.Log("server data" + getData.error);
            // On failure, only the var-ex load and cloud save types notify listeners, with null
            // data.
            if (messageType == CloudStatic.S2C_LOAD_VAREX_CLOUD)
            {
                NotifySystem.Send(messageType, messageData);
            }
            if (messageType == CloudStatic.S2C_SAVE_CLOUD)
            {
                NotifySystem.Send(CloudStatic.S2C_SAVE_CLOUD, messageData);
            }
        }
        else
        {
            OperationCloud.GetInstance().ServerNotFound = false;
            messageData = getData.text;
            NotifySystem.Send(messageType, messageData);
        }

        getData.Dispose();
        DetroyItem();
    }

    /// <summary>
    /// Uses the same body encoding as PostToSever, but neither updates ServerNotFound nor notifies
    /// listeners on error.
    /// </summary>
    IEnumerator OtherPostToSever(string s_Url)
    {
        string str_params = string.Empty;
        int i_Step = 0;
        foreach (KeyValuePair<string, string> trans in post_Fields)
        {
            str_params = str_params + trans.Key + "=" + WWW.EscapeURL(trans.Value);
            if ((i_Step) < (post_Fields.Count - 1))
            {
                str_params += "&";
            }
            i_Step++;
        }

        var post_data = UTF8Encoding.GetEncoding("UTF-8").GetBytes(str_params);

        WWW getData = new WWW(s_Url, post_data);

        yield return getData;
        if (getData.error == null)
        {
            messageData = getData.text;
            NotifySystem.Send(messageType, messageData);
        }

        getData.Dispose();
        DetroyItem();
    }
    #endregion

    private void DetroyItem()
    {
        Destroy(this.gameObject);
    }
}

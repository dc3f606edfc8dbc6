/*
 * Starts a cloud request by creating a new GameObject with a MessageItem that performs the request
 * and later destroys itself. The object is renamed with the notify code only after the request has
 * started.
 */
using UnityEngine;
using System.Collections.Generic;

public class SendCloudMessage
{
    #region 发送至服务器
    /// <summary>
    /// 发送到服务器
    /// </summary>
    /// <param name="notify"></param>
    /// <param name="s_Url"></param>
    /// <param name="fields"></param>
    public static void SendToServer(int notify, string s_Url, Dictionary<string, string> fields)
    {
        GameObject go = new GameObject();
        MessageItem messageItem = go.AddComponent<MessageItem>();
        Debug.Log("new message item :" + s_Url);
        messageItem.OwebPostToServer(notify, s_Url, fields);
        messageItem.gameObject.name = "MessageItem：" + notify;
    }
    #endregion

    public SendCloudMessage()
    {

    }
}

using System;

public static class NotifySystem
{

    /// <summary>
    /// 事件消息发送者
    /// </summary>
    private static NotifyCenter notifyCenter = new NotifyCenter();
    /// <summary>
    /// 发送指定消息
    /// </summary>
    /// <param name="message">消息名</param>
    /// <param name="value">消息发送的值</param>
    public static void Send(int message, object value = null)
    {
        notifyCenter.SendNotify(message, value);
    }
    /// <summary>
    /// 监听消息
    /// </summary>
    /// <param name="message">消息名</param>
    /// <param name="callback">消息回调函数</param>
    public static void Listening(int message, Action<object> callback)
    {
        notifyCenter.MessageRegister(message, callback);
    }

    public static void RemoveListening(int message, Action<object> callback)
    {
        notifyCenter.RemoveNotify(message, callback);
    }

    /// <summary>
    /// 删除所有消息
    /// </summary>
    public static void RemoveAllListening()
    {
        notifyCenter.RemoveAllNotify();
    }
}

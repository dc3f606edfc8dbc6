/*
 * Routes integer command ids from CloudStatic to multicast Action<object> delegates, one public
 * field per id. Registering adds a callback to the field that a switch picks, removing subtracts
 * it, and SendNotify invokes every callback on that field with one argument. RemoveAllNotify
 * clears all sixteen fields. Ids with no case are ignored without error on register, remove and
 * send. NotifySystem keeps one static instance and forwards its calls to it, so all listeners
 * across the program share these fields.
 */
using System;

public class NotifyCenter
{

    /// <summary>
    /// Each field's name matches a CloudStatic constant, and the field stays null until a callback
    /// is added. Because the fields are public, other code can also assign or invoke them directly
    /// and skip the switches.
    /// </summary>
    public Action<object> S2C_CLOUD_FLAG;         //云标志
    public Action<object> S2C_SAVE_CLOUD;         //保存云
    public Action<object> S2C_LOAD_CLOUD;        //读取云
    public Action<object> S2C_SAVE_VAREX_CLOUD;         //保存云
    public Action<object> S2C_LOAD_VAREX_CLOUD;        //读取云
    public Action<object> S2C_DOWN_SCREENSHOT;     //下载图片
    public Action<object> S2C_FLOWER_COUNT;         //鲜花
    /// <summary>
    /// 手动读取云的逻辑信息、变量信息
    /// </summary>
    public Action<object> S2C_GAME_INFO;

    /// <summary>
    /// 服务器向客户端发送的扩充消息
    /// </summary>
    public Action<object> S2C_GAME_EXTENSION;

    /// <summary>
    /// Client-side ids 50 to 56, which mirror the first seven S2C fields.
    /// </summary>
    public Action<object> C2C_CLOUD_FLAG;         //云标志
    public Action<object> C2C_SAVE_CLOUD;         //保存云
    public Action<object> C2C_LOAD_CLOUD;        //读取云
    public Action<object> C2C_SAVE_VAREX_CLOUD;         //保存云
    public Action<object> C2C_LOAD_VAREX_CLOUD;        //读取云
    public Action<object> C2C_DOWN_SCREENSHOT;     //下载图片
    public Action<object> C2C_FLOWER_COUNT;         //鲜花


    /// <summary>
    /// Nothing is set up here, so all sixteen delegates start as null.
    /// </summary>
    public NotifyCenter()
    {
    }
    /// <summary>
    /// 主信息注册
    /// </summary>
    /// <param name="command">注册码</param>
    /// <param name="function">回调函数</param>
    public void MessageRegister(int command, Action<object> function)
    {
        // Registering the same callback twice adds it twice, so it then runs twice per send.
        AddFunction(command, function);
    }




    /// <summary>
    /// 增加信息处理事件
    /// </summary>
    /// <param name="command"></param>
    /// <param name="function"></param>
    private void AddFunction(int command, Action<object> function)
    {
        // There is no default case: an id such as 0 or 19 matches nothing, and the callback is
        // dropped without any signal. Adding null leaves the field as it was.
        switch (command)
        {
            case CloudStatic.S2C_CLOUD_FLAG: S2C_CLOUD_FLAG += function; break;
            case CloudStatic.S2C_SAVE_CLOUD: S2C_SAVE_CLOUD += function; break;
            case CloudStatic.S2C_LOAD_CLOUD: S2C_LOAD_CLOUD += function; break;
            case CloudStatic.S2C_SAVE_VAREX_CLOUD: S2C_SAVE_VAREX_CLOUD += function; break;
            case CloudStatic.S2C_LOAD_VAREX_CLOUD: S2C_LOAD_VAREX_CLOUD += function; break;
            case CloudStatic.S2C_DOWN_SCREENSHOT: S2C_DOWN_SCREENSHOT += function; break;
            case CloudStatic.S2C_FLOWER_COUNT: S2C_FLOWER_COUNT += function; break;
            case CloudStatic.S2C_GAME_INFO: S2C_GAME_INFO += function; break;
            case CloudStatic.S2C_GAME_EXTENSION:
                S2C_GAME_EXTENSION += function;
                break;

            case CloudStatic.C2C_CLOUD_FLAG: C2C_CLOUD_FLAG += function; break;
            case CloudStatic.C2C_SAVE_CLOUD: C2C_SAVE_CLOUD += function; break;
            case CloudStatic.C2C_LOAD_CLOUD: C2C_LOAD_CLOUD += function; break;
            case CloudStatic.C2C_SAVE_VAREX_CLOUD: C2C_SAVE_VAREX_CLOUD += function; break;
            case CloudStatic.C2C_LOAD_VAREX_CLOUD: C2C_LOAD_VAREX_CLOUD += function; break;
            case CloudStatic.C2C_DOWN_SCREENSHOT: C2C_DOWN_SCREENSHOT += function; break;
            case CloudStatic.C2C_FLOWER_COUNT: C2C_FLOWER_COUNT += function; break;
        }
    }

    /// <summary>
    /// Subtracting a callback that was never added leaves the field unchanged. If the same callback
    /// was added twice, one removal takes away only its last copy. Removing the only callback sets
    /// the field back to null, which SendNotify checks for.
    /// </summary>
    private void RemoveFunction(int command, Action<object> function)
    {
        switch (command)
        {
            case CloudStatic.S2C_CLOUD_FLAG: S2C_CLOUD_FLAG -= function; break;
            case CloudStatic.S2C_SAVE_CLOUD: S2C_SAVE_CLOUD -= function; break;
            case CloudStatic.S2C_LOAD_CLOUD: S2C_LOAD_CLOUD -= function; break;
            case CloudStatic.S2C_SAVE_VAREX_CLOUD: S2C_SAVE_VAREX_CLOUD -= function; break;
            case CloudStatic.S2C_LOAD_VAREX_CLOUD: S2C_LOAD_VAREX_CLOUD -= function; break;
            case CloudStatic.S2C_DOWN_SCREENSHOT: S2C_DOWN_SCREENSHOT -= function; break;
            case CloudStatic.S2C_FLOWER_COUNT: S2C_FLOWER_COUNT -= function; break;
            case CloudStatic.S2C_GAME_INFO: S2C_GAME_INFO -= function; break;
            case CloudStatic.S2C_GAME_EXTENSION:
                S2C_GAME_EXTENSION -= function;
                break;

            case CloudStatic.C2C_CLOUD_FLAG: C2C_CLOUD_FLAG -= function; break;
            case CloudStatic.C2C_SAVE_CLOUD: C2C_SAVE_CLOUD -= function; break;
            case CloudStatic.C2C_LOAD_CLOUD: C2C_LOAD_CLOUD -= function; break;
            case CloudStatic.C2C_SAVE_VAREX_CLOUD: C2C_SAVE_VAREX_CLOUD -= function; break;
            case CloudStatic.C2C_LOAD_VAREX_CLOUD: C2C_LOAD_VAREX_CLOUD -= function; break;
            case CloudStatic.C2C_DOWN_SCREENSHOT: C2C_DOWN_SCREENSHOT -= function; break;
            case CloudStatic.C2C_FLOWER_COUNT: C2C_FLOWER_COUNT -= function; break;
        }
    }



    public void RemoveNotify(int command, Action<object> function)
    {
        // This is the public path to the private RemoveFunction, and it keeps the same rules for
        // unknown ids.
        RemoveFunction(command, function);
    }
    public void RemoveAllNotify()
    {
        // This clears every subscriber at once, including callbacks registered by unrelated code,
        // because the class has no way to clear a single command.
        S2C_CLOUD_FLAG = null;
        S2C_SAVE_CLOUD = null;
        S2C_LOAD_CLOUD = null;
        S2C_SAVE_VAREX_CLOUD = null;
        S2C_LOAD_VAREX_CLOUD = null;
        S2C_DOWN_SCREENSHOT = null;
        S2C_FLOWER_COUNT = null;
        S2C_GAME_INFO = null;
        S2C_GAME_EXTENSION = null;
        C2C_CLOUD_FLAG = null;
        C2C_SAVE_CLOUD = null;
        C2C_LOAD_CLOUD = null;
        C2C_SAVE_VAREX_CLOUD = null;
        C2C_LOAD_VAREX_CLOUD = null;
        C2C_DOWN_SCREENSHOT = null;
        C2C_FLOWER_COUNT = null;
    }

    public void SendNotify(int command, object param)
    {
        // For example, SendNotify(11, data) takes the S2C_SAVE_CLOUD case and calls each of its
        // callbacks with data. The callbacks run synchronously, in the order they were registered.
        // If one of them throws, the later ones do not run and the exception reaches the caller.
        switch (command)
        {
            // The null check turns a send to an id with no listeners into a no-op instead of a
            // NullReferenceException. param is passed on unchanged and may be null.
            case CloudStatic.S2C_CLOUD_FLAG: if (S2C_CLOUD_FLAG != null) S2C_CLOUD_FLAG(param); break;
            case CloudStatic.S2C_SAVE_CLOUD: if (S2C_SAVE_CLOUD != null) S2C_SAVE_CLOUD(param); break;
            case CloudStatic.S2C_LOAD_CLOUD: if (S2C_LOAD_CLOUD != null) S2C_LOAD_CLOUD(param); break;
            case CloudStatic.S2C_SAVE_VAREX_CLOUD: if (S2C_SAVE_VAREX_CLOUD != null) S2C_SAVE_VAREX_CLOUD(param); break;
            case CloudStatic.S2C_LOAD_VAREX_CLOUD: if (S2C_LOAD_VAREX_CLOUD != null) S2C_LOAD_VAREX_CLOUD(param); break;
            case CloudStatic.S2C_DOWN_SCREENSHOT: if (S2C_DOWN_SCREENSHOT != null) S2C_DOWN_SCREENSHOT(param); break;
            case CloudStatic.S2C_FLOWER_COUNT: if (S2C_FLOWER_COUNT != null) S2C_FLOWER_COUNT(param); break;
            case CloudStatic.S2C_GAME_INFO: if (S2C_GAME_INFO != null) S2C_GAME_INFO(param); break;
            case CloudStatic.S2C_GAME_EXTENSION:
                if (S2C_GAME_EXTENSION != null) S2C_GAME_EXTENSION(param);
                break;

            // The C2C cases dispatch in the same way. An id with no case, such as 57, is ignored.
            case CloudStatic.C2C_CLOUD_FLAG: if (C2C_CLOUD_FLAG != null) C2C_CLOUD_FLAG(param); break;
            case CloudStatic.C2C_SAVE_CLOUD: if (C2C_SAVE_CLOUD != null) C2C_SAVE_CLOUD(param); break;
            case CloudStatic.C2C_LOAD_CLOUD: if (C2C_LOAD_CLOUD != null) C2C_LOAD_CLOUD(param); break;
            case CloudStatic.C2C_SAVE_VAREX_CLOUD: if (C2C_SAVE_VAREX_CLOUD != null) C2C_SAVE_VAREX_CLOUD(param); break;
            case CloudStatic.C2C_LOAD_VAREX_CLOUD: if (C2C_LOAD_VAREX_CLOUD != null) C2C_LOAD_VAREX_CLOUD(param); break;
            case CloudStatic.C2C_DOWN_SCREENSHOT: if (C2C_DOWN_SCREENSHOT != null) C2C_DOWN_SCREENSHOT(param); break;
            case CloudStatic.C2C_FLOWER_COUNT: if (C2C_FLOWER_COUNT != null) C2C_FLOWER_COUNT(param); break;
        }
    }
}

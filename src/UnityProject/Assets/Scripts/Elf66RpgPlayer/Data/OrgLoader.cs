/// <summary>
/// 二进制读取器（动态图片数据用），和 OReadData 相同的读取方法
/// </summary>
public abstract class OrgLoader : System.IDisposable
{
    /// <summary>读取文件标识</summary>
    public string ReadMs()
    {
        throw new System.NotImplementedException();
    }

    public int ReadInt()
    {
        throw new System.NotImplementedException();
    }

    public string ReadString()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>读取 count 个字节</summary>
    public byte[] ReadByte(int count)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>释放文件</summary>
    public virtual void Dispose()
    {
        throw new System.NotImplementedException();
    }
}

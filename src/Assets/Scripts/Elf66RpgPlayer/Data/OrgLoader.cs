/// <summary>
/// 二进制读取器（动态图片数据用），和 OReadData 相同的读取方法
/// </summary>
public abstract class OrgLoader : System.IDisposable
{
    /// <summary>子类读入的数据</summary>
    protected OReadData read;

    /// <summary>读取文件标识</summary>
    public string ReadMs()
    {
        return read.ReadMs();
    }

    public int ReadInt()
    {
        return read.ReadInt();
    }

    public string ReadString()
    {
        return read.ReadString();
    }

    /// <summary>读取 count 个字节</summary>
    public byte[] ReadByte(int count)
    {
        return read.ReadByte(count);
    }

    /// <summary>释放文件</summary>
    public virtual void Dispose()
    {
        // After this, every read method throws because read is null.
        read = null;
    }
}

using System;
using System.IO;
using System.Text;

/// <summary>
/// 顺序读取二进制数据（Game.bin、Resources.oge、各种 .oge 存档）
/// int 为 4 字节小端；bool 1 字节；string = int 字节数 + UTF-8
/// </summary>
public class OReadData
{
    /// <summary>
    /// Reads move pos forward with no bounds check of their own. Reading past the end throws from
    /// the array access.
    /// </summary>
    private byte[] data;
    private int pos;

    public OReadData(byte[] data)
    {
        this.data = data;
        pos = 0;
    }

    public OReadData(string path)
    {
        data = File.ReadAllBytes(path);
        pos = 0;
    }

    /// <summary>读取文件中从 offset 开始的 length 字节</summary>
    public OReadData(string path, int offset, int length)
    {
        data = new byte[length];
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            fs.Seek(offset, SeekOrigin.Begin);
            int n = 0;
            while (n < length)
            {
                int r = fs.Read(data, n, length - n);
                if (r <= 0)
                    throw new EndOfStreamException(path);
                n += r;
            }
        }
        pos = 0;
    }

    public int ReadInt()
    {
        // BitConverter uses the machine byte order, which is little-endian on the usual targets.
        int v = BitConverter.ToInt32(data, pos);
        pos += 4;
        return v;
    }

    public bool ReadBool()
    {
        return data[pos++] != 0;
    }

    public string ReadString()
    {
        // The length prefix counts UTF-8 bytes, not characters.
        int len = ReadInt();
        string s = Encoding.UTF8.GetString(data, pos, len);
        pos += len;
        return s;
    }

    /// <summary>文件标记（与字符串写法相同）</summary>
    public string ReadMs()
    {
        return ReadString();
    }

    public byte[] ReadByte(int count)
    {
        byte[] b = new byte[count];
        Array.Copy(data, pos, b, 0, count);
        pos += count;
        return b;
    }

    /// <summary>相对移动读取位置</summary>
    public void Seek(int delta)
    {
        // delta may be negative to step back.
        pos += delta;
    }
}

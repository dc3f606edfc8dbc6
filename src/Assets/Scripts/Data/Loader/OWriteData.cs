using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// 二进制写入（格式与 OReadData 相同）；pos 小于 0 时追加在末尾，否则覆盖 pos 处的字节
/// </summary>
public static class OWriteData
{
    public static void writeInt(List<byte> list, int value, int pos)
    {
        // Writes the int as 4 bytes in the same format OReadData reads.
        writeBytes(list, BitConverter.GetBytes(value), pos);
    }

    public static void writeBool(List<byte> list, bool b, int pos)
    {
        writeBytes(list, new byte[] { (byte)(b ? 1 : 0) }, pos);
    }

    public static void writeString(List<byte> list, string s, int pos = -1)
    {
        // null is written as an empty string (length 0).
        byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
        writeInt(list, b.Length, pos);
        // With a position, the length goes at pos and the bytes at pos+4. Nothing after is
        // shifted, so a string of a different length overwrites the following data.
        writeBytes(list, b, pos < 0 ? -1 : pos + 4);
    }

    public static void writeFile(byte[] data, string path)
    {
        string dir = Path.GetDirectoryName(path);
        // Creates any missing folders before the write.
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        File.WriteAllBytes(path, data);
    }

    public static byte[] listToByte(List<byte> list)
    {
        return list.ToArray();
    }

    /// <summary>
    /// Bytes inside the list are overwritten in place. Bytes that fall past the end are appended.
    /// </summary>
    private static void writeBytes(List<byte> list, byte[] b, int pos)
    {
        if (pos < 0)
        {
            list.AddRange(b);
            return;
        }
        for (int i = 0; i < b.Length; i++)
        {
            if (pos + i < list.Count)
                list[pos + i] = b[i];
            else
                list.Add(b[i]);
        }
    }
}

/// <summary>
/// 另一种写 int 的写法（参数顺序相反），交给 OWriteData
/// </summary>
public static class OWRFile
{
    public static void writeInt(int value, List<byte> list)
    {
        // Always appends.
        OWriteData.writeInt(list, value, -1);
    }
}

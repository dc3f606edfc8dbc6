using System.IO;

/// <summary>
/// 读取文件的 OrgLoader：读取期间锁住文件（不许别人写），Dispose 时释放
/// </summary>
public class LockedFileLoader : OrgLoader
{
    private FileStream stream;

    public LockedFileLoader(string filename)
    {
        // FileShare.Read lets others read the file but not write it while this stream is open.
        stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
        byte[] data = new byte[stream.Length];
        int n = 0;
        // Read may return fewer bytes than asked for, so it loops until the buffer is full.
        while (n < data.Length)
        {
            n += stream.Read(data, n, data.Length - n);
        }
        read = new OReadData(data);
    }

    public override void Dispose()
    {
        stream.Dispose();
        base.Dispose();
    }
}

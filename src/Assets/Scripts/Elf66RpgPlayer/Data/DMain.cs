using System.Collections.Generic;
using System.IO;

/// <summary>
/// Game.bin 的内容：文件头、系统设置、剧情（按需解析）、悬浮按钮，以及资源更新文件
/// </summary>
public class DMain
{
    public DHeadr headr;
    public int GWidth;
    public int GHeight;
    public DSystem system;
    public string ProjectName;
    public DStory[] Stories;
    /// <summary>剧情ID → 剧情数据</summary>
    public Dictionary<int, byte[]> StoriesInfo = new Dictionary<int, byte[]>();
    public DFloatButtonData[] flaotButtonDatas;
    /// <summary>Resources.oge 旁边的 UpdateResources+N.oge 的 N，从小到大</summary>
    public List<int> updateFiles = new List<int>();

    /// <summary>按ID取得剧情，没有则返回 null</summary>
    public DStory GetStory(int id)
    {
        byte[] bytes;
        if (!StoriesInfo.TryGetValue(id, out bytes))
            return null;
        // A new reader starts at position 0, so each call parses a fresh DStory.
        return new DStory(new OReadData(bytes));
    }

    /// <summary>查找资源更新文件</summary>
    public void GetUpdateFiles()
    {
        updateFiles = new List<int>();
        string dir = Path.GetDirectoryName(OVal.ResourcesPath);
        if (!Directory.Exists(dir))
            return;
        foreach (string f in Directory.GetFiles(dir, "UpdateResources+*.oge"))
        {
            // Names whose suffix is not a positive integer are skipped.
            string n = Path.GetFileNameWithoutExtension(f).Substring("UpdateResources+".Length);
            int num;
            if (int.TryParse(n, out num) && num > 0)
                updateFiles.Add(num);
        }
        // The ascending order matters: LoadUpdateFiles assigns in this order, so a higher N
        // replaces the same name from a lower N.
        updateFiles.Sort();
    }

    /// <summary>读更新文件的索引，其中的文件取代 Resources.oge 中的同名文件</summary>
    public void LoadUpdateFiles(List<int> files)
    {
        string dir = Path.GetDirectoryName(OVal.ResourcesPath);
        foreach (int n in files)
        {
            string path = dir + "/UpdateResources" + "+" + n + ".oge";
            // Header: file count, then the byte size of the index that follows at offset 8.
            OReadData head = new OReadData(path, 0, 8);
            int fileCount = head.ReadInt();
            int indexSize = head.ReadInt();
            OReadData read = new OReadData(path, 8, indexSize);
            for (int i = 0; i < fileCount; i++)
            {
                // Lowercasing makes the lookup ignore case.
                string name = read.ReadString().ToLower();
                int[] index = new int[3];
                index[0] = read.ReadInt();
                index[1] = read.ReadInt();
                // The third slot records which update file holds the entry.
                index[2] = n;
                OVal.hashResources[name] = index;
            }
        }
    }

    public void Dispose()
    {
        StoriesInfo.Clear();
        Stories = null;
        flaotButtonDatas = null;
        // Setting fileResources to null after closing makes a second Dispose do nothing.
        if (OVal.fileResources != null)
        {
            OVal.fileResources.Close();
            OVal.fileResources = null;
        }
    }
}

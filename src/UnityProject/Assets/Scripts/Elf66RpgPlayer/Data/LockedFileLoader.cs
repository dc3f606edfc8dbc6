/// <summary>
/// 读取文件的 OrgLoader
/// </summary>
public class LockedFileLoader : OrgLoader
{
    public LockedFileLoader(string filename)
    {
        throw new System.NotImplementedException();
    }
}

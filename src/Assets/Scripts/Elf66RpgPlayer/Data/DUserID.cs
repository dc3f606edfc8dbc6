/*
 * Keeps OVal.userId in the file at OVal.userIDPath to track which user last ran the game. On first
 * run the file is created. When the stored ID differs from the current one, the file at
 * OVal.ExVarPath is deleted and the ID file is rewritten with the current ID.
 */
using System.Collections.Generic;
using System.IO;

public class DUserID
{
    public DUserID()
    {
        if (!File.Exists(OVal.userIDPath))
        {
            List<byte> list = new List<byte>();
            OWriteData.writeString(list, OVal.userId);
            OWriteData.writeFile(list.ToArray(), OVal.userIDPath);
        }
        else
        {
            string savedUserId = new OReadData(OVal.userIDPath).ReadString();
            if (!savedUserId.Equals(OVal.userId))
            {
                if (File.Exists(OVal.ExVarPath))
                {
                    File.Delete(OVal.ExVarPath);
                }
                this.SaveData(OVal.userId);
            }
        }
    }
    private void SaveData(string userId)
    {
        // Only an existing file is rewritten; a missing file is just logged.
        if (File.Exists(OVal.userIDPath))
        {
            File.Delete(OVal.userIDPath);
            List<byte> list = new List<byte>();
            OWriteData.writeString(list, userId);
            OWriteData.writeFile(list.ToArray(), OVal.userIDPath);
        }
        else
        {
            OVal.print(OVal.userIDPath + "  不存在");
        }
    }
}

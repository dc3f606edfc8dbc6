using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5（小写十六进制）
/// </summary>
public static class EncryptFile
{
    public static string MDFiveEncryptNormal(string s)
    {
        return MDFiveEncryptNormal(s, Encoding.UTF8);
    }

    public static string MDFiveEncryptNormal(string s, Encoding enc)
    {
        byte[] hash = MD5.HashData(enc.GetBytes(s));
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}

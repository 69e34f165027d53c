/*
 * Hashes bytes, or a string first encoded as UTF-8, with MD5 and formats each hash byte with "x2",
 * so 0x0A becomes "0a" and leading zeros are kept.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5加密，返回32位小写十六进制字符串
/// </summary>
public class MD5Tool
{
    public static string Encrypt(string str)
    {
        return Encrypt(Encoding.UTF8.GetBytes(str));
    }

    public static string Encrypt(byte[] data)
    {
        byte[] hash = MD5.Create().ComputeHash(data);
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}

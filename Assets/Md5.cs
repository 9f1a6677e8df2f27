using System.Security.Cryptography;
using System.Text;

public class Md5
{
    // the MD5 hash of a text's UTF-8 bytes, in lower-case hex
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder hex = new StringBuilder();
        // Lower-case hex. generatePassword upper-cases its slice afterwards.
        foreach (byte b in hash) hex.Append(b.ToString("x2"));
        return hex.ToString();
    }
}

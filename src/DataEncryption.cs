using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The format of the save file and of the encrypted script files: the UTF-8 text encrypted with
/// AES (CBC, PKCS7 padding) under a fixed key and IV, written as Base64.
/// </summary>
public static class DataEncryption
{
    private static readonly byte[] key = Encoding.ASCII.GetBytes("k7Qe2Vn9Rt4Lw8Zc1Hx6Pm3Sd5Gb0Yf-");
    private static readonly byte[] iv = Encoding.ASCII.GetBytes("Ua4Mz8Ko1Wc6Ej3N");

    public static string EncryptString(string plain)
    {
        using (Aes aes = CreateAes())
        {
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv));
        }
    }

    public static string DecryptString(string cipher)
    {
        using (Aes aes = CreateAes())
        {
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), iv));
        }
    }

    private static Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.Key = key;
        return aes;
    }
}

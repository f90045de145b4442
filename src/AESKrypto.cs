using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES with a fixed key and IV, so the same text always gives the same Base64 output.
/// </summary>
public class AESKrypto
{
    static readonly byte[] key = Encoding.UTF8.GetBytes("save-data:aes-256-key/0123456789");
    static readonly byte[] iv = Encoding.UTF8.GetBytes("save-data:iv/016");

    public string Encrypt(string text)
    {
        using (Aes aes = Create())
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    /// <summary>
    /// An empty or missing text decrypts to an empty string.
    /// </summary>
    public string Decrypt(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        using (Aes aes = Create())
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            byte[] cipher = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }

    static Aes Create()
    {
        Aes aes = Aes.Create();
        aes.Key = key;
        aes.IV = iv;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}

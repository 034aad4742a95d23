/*
 * Hashes a string with MD5 over its UTF-8 bytes and returns the 16-byte digest as 32 lowercase hex
 * characters, two per byte; a null source throws from GetBytes.
 */
using System.Security.Cryptography;
using System.Text;

namespace WellaRex.Utils
{
    /// <summary>
    /// Md5加密
    /// </summary>
    public class Md5Helper
    {
        public static string GetMD5WithString(string source)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            byte[] bytes = Encoding.UTF8.GetBytes(source);
            byte[] data = md5Hasher.ComputeHash(bytes, 0, bytes.Length);
            md5Hasher.Clear();
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
}

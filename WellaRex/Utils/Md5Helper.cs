/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase hexadecimal.
 */
using System.Security.Cryptography;
using System.Text;

namespace WellaRex.Utils
{
    public class Md5Helper
    {
        #region MD5加密

        public static string GetMD5WithString(string source)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = Encoding.UTF8.GetBytes(source);
            byte[] targetData = md5.ComputeHash(fromData, 0, fromData.Length);
            md5.Clear();
            string str = "";
            for (int i = 0; i < targetData.Length; i++)
            {
                // Each byte becomes two digits, 0x0a giving "0a", so 16 bytes make 32 characters
                // and the PadLeft after the loop changes nothing.
                str += System.Convert.ToString(targetData[i], 16).PadLeft(2, '0');
            }
            str = str.PadLeft(32, '0');
            return str;
        }

        #endregion
    }
}

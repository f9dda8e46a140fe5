using System;
using System.Security.Cryptography;
using System.Text;

namespace BRIVEVEL.Utility.Library
{
    /// <summary>
    /// 加密; output is hex so it can travel unescaped in a query string
    /// </summary>
    public static class EncryptHelper
    {
        /// <summary>
        /// DES 加密 (key and IV are the 8-character key)
        /// </summary>
        public static string DESEncode(string text, string key)
        {
            using (var des = CreateDes(key))
            using (var encryptor = des.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return ToHex(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// DES 解密
        /// </summary>
        public static string DESDecode(string text, string key)
        {
            byte[] data = new byte[text.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            }
            using (var des = CreateDes(key))
            using (var decryptor = des.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// SHA1 (UTF-8, hex)
        /// </summary>
        public static string SHA1(string text)
        {
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                return ToHex(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        private static DES CreateDes(string key)
        {
            var des = DES.Create();
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = des.Key;
            return des;
        }

        private static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace BRIVEVEL.Utility.Library
{
    /// <summary>
    /// RSA 公钥加密与验签 (XML public key)
    /// </summary>
    public static class RsaHelper
    {
        /// <summary>
        /// 公钥加密 (PKCS#1 v1.5), base64; "" on error
        /// </summary>
        public static string RSAEncrypt(string xmlPublicKey, string text)
        {
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(xmlPublicKey);
                    return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), false));
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 公钥验签 (SHA1, base64 signature); false on any error
        /// </summary>
        public static bool RsaPublicKeyVerify(string xmlPublicKey, string data, string signature)
        {
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(xmlPublicKey);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(data), "SHA1", Convert.FromBase64String(signature));
                }
            }
            catch
            {
                return false;
            }
        }
    }
}

/*
 * Static settings and helpers shared by the backup service. It holds the local service and client
 * API base addresses and the cloud API address in static fields that any caller may overwrite, and
 * reads credentials and DES and RSA key material from embedded resources. RsaEncrypt layers DES on
 * top of RSA, and ReadCuKey derives a per-machine identifier from registry and machine values.
 */
using System;
using BRIVEVEL.Utility.Library;
using BRIVEVEL.Utility.WinForm.Library;
using Microsoft.Win32;


namespace TALLENEX.Logic
{
    public class CommonHelper
    {

        #region Service 与 Client 通讯-秘钥管理

        private static string _ServiceHost = "http://127.0.0.1:6431/Api/?";
        /// <summary>
        /// The backing field is static and shared by every caller in the process, so assigning here
        /// redirects all later requests; ClientHost and ServerApiHost behave the same way.
        /// </summary>
        public static string ServiceHost { get { return _ServiceHost; } set { _ServiceHost = value; } }

        private static string _ClientHost = "http://127.0.0.1:6434/Api/?";
        public static string ClientHost { get { return _ClientHost; } set { _ClientHost = value; } }

        #endregion

        #region 连接云服务器配置相关

        private static string _ServerApiHost = "http://backup-api.example/ServiceApi/";
        public static string ServerApiHost { get { return _ServerApiHost; } set { _ServerApiHost = value; } }
        public static string OKey { get { return BackUpService.Properties.Resources.OKey; } }
        public static string OSecret { get { return BackUpService.Properties.Resources.OSecert; } }
        /// <summary>
        /// Des 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DesEncrypt(string str)
        {
            return EncryptHelper.DESEncode(str, BackUpService.Properties.Resources.DesKey);
        }
        /// <summary>
        /// Des 解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DesDecrypt(string str)
        {
            return EncryptHelper.DESDecode(str, BackUpService.Properties.Resources.DesKey);
        }
        /// <summary>
        /// Rsa 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RsaEncrypt(string str)
        {
            // The plaintext is RSA-encrypted with the public key first, and that ciphertext text
            // is then DES-encoded, so a receiver must DES-decode before it RSA-decrypts.
            string encrypt_str = RsaHelper.RSAEncrypt(BackUpService.Properties.Resources.RsaPublicKey, str);
            // An empty or null RSA result is returned unchanged instead of being DES-encoded, so
            // callers can test the result with string.IsNullOrEmpty.
            if (string.IsNullOrEmpty(encrypt_str))
            {
                return encrypt_str;
            }
            return DesEncrypt(encrypt_str);
        }
        /// <summary>
        /// Rsa 验证签名
        /// </summary>
        /// <param name="datastr">数据字符串(str.MD5())</param>
        /// <param name="signaturestr">签名字符串</param>
        /// <returns></returns>
        public static bool RsaVerifySignature(string datastr, string signaturestr)
        {
            // Only the public key is used, so this side can check signatures but cannot produce
            // them.
            return RsaHelper.RsaPublicKeyVerify(BackUpService.Properties.Resources.RsaPublicKey, datastr, signaturestr);
        }

        #endregion

        #region 弹窗版独特注册码

        public static string ReadCuKey()
        {
            // If the key is missing it is created and then opened again, so the later GetValue and
            // SetValue calls work on the newly created key.
            RegistryKey L_objRegistryKey = WinServiceApiHelper.GetRegistryKey(@"SOFTWARE\RegisteredApplications");
            if (L_objRegistryKey == null)
            {
                WinServiceApiHelper.CreateRegistryKey(@"SOFTWARE\RegisteredApplications");
                L_objRegistryKey = WinServiceApiHelper.GetRegistryKey(@"SOFTWARE\RegisteredApplications");
            }
            object L_UUID = L_objRegistryKey.GetValue("Freely.Application.517", "");
            if (L_UUID == null)
            {
                L_objRegistryKey.SetValue("Freely.Application.517", Guid.NewGuid());
                L_UUID = L_objRegistryKey.GetValue("Freely.Application.517", "");
            }
            string guidstr = L_UUID.ToString();
            string L_MachineGuid = WinServiceApiHelper.GetMachineGuid();
            string L_NewGuid = "{A688C678-9ADE-4740-8E3F-67B62667EA92}";
            // The machine GUID, a fixed GUID constant and the stored per-install value are
            // concatenated in that order and SHA1-hashed, so the result stays the same across
            // calls while none of those inputs change.
            return EncryptHelper.SHA1(L_MachineGuid + L_NewGuid + guidstr);
        }

        #endregion
    }
}

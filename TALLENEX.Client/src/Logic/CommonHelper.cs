/*
 * Holds the client's shared static settings and helpers: the loopback addresses of the two local
 * services and the remote API base address, wrappers that encrypt, decrypt and verify data with
 * keys kept in the project resources, a routine that stops the backup Windows service, and one
 * that derives a machine-bound code from the registry. The address properties are plain mutable
 * statics, so an assignment from anywhere is seen by every later reader in the process. RsaEncrypt
 * chains into DesEncrypt, so its output is DES text wrapped around RSA ciphertext, and a receiver
 * has to undo the DES layer first.
 */
using BRIVEVEL.Utility.Library;
using BRIVEVEL.Utility.WinForm.Library;
using System;
using System.Linq;
using TALLENEX.Client.Properties;

namespace TALLENEX.Logic
{
    public class CommonHelper
    {
        #region 第三方登录秘钥
        /// <summary>
        /// 密钥
        /// </summary>
        public static string OKey => Resources.OKey;

        /// <summary>
        /// 密文
        /// </summary>
        public static string OSecret => Resources.OSecert;
        #endregion

        /// <summary>
        /// 本地主服务
        /// </summary>
        private static string _ServiceHost = "http://127.0.0.1:6431/Api/?";

        /// <summary>
        /// 客户端服务地址
        /// </summary>
        private static string _ClientHost = "http://127.0.0.1:6434/Api/?";

        /// <summary>
        /// 服务器地址
        /// </summary>
        private static string _ServerApiHost = "http://api.backup-service.example/ServiceApi/";
        /// <summary>
        /// 本地主服务地址
        /// </summary>
        public static string ServiceHost
        {
            get { return _ServiceHost; }
            // The setter stores any value, null included, with no check; the default points at
            // port 6431 on the loopback interface.
            set { _ServiceHost = value; }
        }

        /// <summary>
        /// 客户端服务地址
        /// </summary>
        public static string ClientHost
        {
            get { return _ClientHost; }
            // Same pattern as ServiceHost; the default is port 6434 on the loopback interface.
            set { _ClientHost = value; }
        }

        /// <summary>
        /// 服务器地址
        /// </summary>
        public static string ServerApiHost
        {
            get { return _ServerApiHost; }
            // Replacing this redirects every later server call made through this property for the
            // rest of the process.
            set { _ServerApiHost = value; }
        }


        #region 响应数据加密与解密

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DesEncrypt(string str)
        {
            return EncryptHelper.DESEncode(str, Resources.DesKey);
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DesDecrypt(string str)
        {
            return EncryptHelper.DESDecode(str, Resources.DesKey);
        }

        /// <summary>
        /// RSA公钥加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RsaEncrypt(string str)
        {
            // Step one encrypts with the RSA public key from resources; a null or empty result is
            // handed straight back, so failure shows up as an empty value instead of being run
            // through DES.
            string reval = RsaHelper.RSAEncrypt(Resources.RsaPublicKey, str);
            if (string.IsNullOrEmpty(reval))
            {
                return reval;
            }
            // Step two DES-encodes the RSA output with the resource DES key, so the returned text
            // is DES(RSA(str)).
            return DesEncrypt(reval);
        }


        /// <summary>
        /// 验签
        /// </summary>
        /// <param name="datastr"></param>
        /// <param name="signaturestr"></param>
        /// <returns></returns>
        public static bool RsaVerifySignature(string datastr, string signaturestr)
        {
            // Checks signaturestr against datastr with the same resource public key used for
            // encryption and returns the helper's true or false result.
            return RsaHelper.RsaPublicKeyVerify(Resources.RsaPublicKey, datastr, signaturestr);
        }
        #endregion

        #region 服务操作

        /// <summary>
        /// 关闭服务
        /// </summary>
        public static void StopTALLENEXService()
        {
            try
            {
                // The service is looked up by exact name first, so on a machine where it is not
                // installed the method simply does nothing.
                if (System.ServiceProcess.ServiceController.GetServices().Count(c => c.ServiceName == "TALLENEXBackUpService") > 0)
                {
                    System.ServiceProcess.ServiceController control = new System.ServiceProcess.ServiceController("TALLENEXBackUpService");
                    control.Stop();
                    // WaitForStatus without a timeout blocks the calling thread until the service
                    // reports Stopped; any exception from the lookup, Stop or the wait is
                    // swallowed by the empty catch, so callers get no signal of failure.
                    control.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// 通过注册表获取专业版的授权码
        /// </summary>
        /// <returns></returns>
        public static string ReadCuKey()
        {
            // Opens the registry key and, when it is missing, creates it and opens it again, so
            // aks refers to an open key from here on.
            var aks = WinServiceApiHelper.GetRegistryKey(@"SOFTWARE\RegisteredApplications");
            if (aks == null)
            {
                WinServiceApiHelper.CreateRegistryKey(@"SOFTWARE\RegisteredApplications");
                aks = WinServiceApiHelper.GetRegistryKey(@"SOFTWARE\RegisteredApplications");
            }
            // Reads a stored value with an empty-string default; when the read gives null, a new
            // Guid is written and read back so the same value is used on later runs.
            object akv = aks.GetValue("Freely.Application.517", "");
            if (akv == null)
            {
                aks.SetValue("Freely.Application.517", Guid.NewGuid());
                akv = aks.GetValue("Freely.Application.517", "");
            }
            string aksvalue = akv.ToString();

            var info = WinServiceApiHelper.GetMachineGuid();

            string keytmp = "{A688C678-9ADE-4740-8E3F-67B62667EA92}";

            // The code is a SHA1 of three strings joined in a fixed order: the machine GUID, a
            // constant, then the stored registry value, so changing either the machine or the
            // stored value yields a different code.
            return EncryptHelper.SHA1(info + keytmp + aksvalue);
        }
    }
}

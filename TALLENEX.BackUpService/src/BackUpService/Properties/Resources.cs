namespace TALLENEX.BackUpService.Properties
{
    /// <summary>
    /// 服务资源 (占位值: OSS 访问密钥、与客户端共用的 DES 密钥、只有公钥的 RSA 密钥)
    /// </summary>
    internal class Resources
    {
        internal static string OKey { get { return "local-access-key"; } }

        internal static string OSecert { get { return "local-access-secret"; } }

        /// <summary>
        /// DES takes an 8-byte key, and this value is exactly 8 ASCII characters long.
        /// </summary>
        internal static string DesKey { get { return "Tx8kQ2mB"; } }

        /// <summary>
        /// XML key form holding only Modulus and Exponent, so it can encrypt but cannot decrypt.
        /// </summary>
        internal static string RsaPublicKey { get { return "<RSAKeyValue><Modulus>w9hyOU0P5L13zbPyd13alcwbw+LUoRggdOil9D3xchAEe58fS2J2NSbridP57bHUN3G1eUvWZT9gBnWALx0BMOPOab+eUkJXIdUF8N6Rr+gcgW2Rp4HGoDaVf9iVCwbFp0IphvBXhPQgN0geR9ls7enk66pdjnfCaAz3octa/NU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"; } }
    }
}

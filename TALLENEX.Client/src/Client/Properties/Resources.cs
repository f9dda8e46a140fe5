using System.Drawing;
using System.Reflection;

namespace TALLENEX.Client.Properties
{
    /// <summary>
    /// 客户端资源 (占位值与空白图片; 字符串与服务一致)
    /// </summary>
    internal class Resources
    {
        internal static string OKey { get { return "local-access-key"; } }

        internal static string OSecert { get { return "local-access-secret"; } }

        internal static string DesKey { get { return "Tx8kQ2mB"; } }

        internal static string RsaPublicKey { get { return "<RSAKeyValue><Modulus>w9hyOU0P5L13zbPyd13alcwbw+LUoRggdOil9D3xchAEe58fS2J2NSbridP57bHUN3G1eUvWZT9gBnWALx0BMOPOab+eUkJXIdUF8N6Rr+gcgW2Rp4HGoDaVf9iVCwbFp0IphvBXhPQgN0geR9ls7enk66pdjnfCaAz3octa/NU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"; } }

        internal static Bitmap tallenex_status_yellow { get { return GetBitmap("tallenex_status_yellow.png"); } }

        internal static Bitmap tallenex_status_red { get { return GetBitmap("tallenex_status_red.png"); } }

        internal static Bitmap tallenex_status_green { get { return GetBitmap("tallenex_status_green.png"); } }

        internal static Bitmap start_on { get { return GetBitmap("start_on.png"); } }

        internal static Bitmap stop_off { get { return GetBitmap("stop_off.png"); } }

        internal static Icon taskbar_ico_yellow { get { return GetIcon("taskbar_ico_yellow.ico"); } }

        internal static Icon taskbar_ico_rad { get { return GetIcon("taskbar_ico_rad.ico"); } }

        internal static Icon taskbar_ico_green { get { return GetIcon("taskbar_ico_green.ico"); } }

        private static Bitmap GetBitmap(string name)
        {
            return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
        }

        private static Icon GetIcon(string name)
        {
            return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
        }
    }
}

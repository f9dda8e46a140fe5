/*
 * Exposes two fixed version values: a dotted title string and an integer number.
 */
namespace TALLENEX.Logic
{
    public class CommonInfo
    {
        public static string VersionTitle
        {
            get { return "1.0.7"; }
        }
        public static int VersionNumber
        {
            get { return 1009; }
        }
    }
}

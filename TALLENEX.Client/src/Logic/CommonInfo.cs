namespace TALLENEX.Logic
{
    /// <summary>
    /// VersionNumber is kept as an integer apart from the display title text.
    /// </summary>
    public class CommonInfo
    {
        /// <summary>
        /// 版本号标题
        /// </summary>
        public static string VersionTitle => "1.0.7";
        /// <summary>
        /// 版本号
        /// </summary>
        public static int VersionNumber => 1009;
    }
}

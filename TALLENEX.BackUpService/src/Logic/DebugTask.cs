namespace TALLENEX.Logic
{
    /// <summary>
    /// 用于备份服务的Debug调试
    /// </summary>
   public class DebugTask
    {
        /// <summary>
        /// Integer key, unlike the Guid ids on the other stored types.
        /// </summary>
        public int Id { get; set; }
    }
}

namespace TALLENEX.Client.Logic
{
    /// <summary>
    /// 云端通过Socket下发的消息
    /// </summary>
    public class SocketMessage
    {
        /// <summary>
        /// 消息类别 StartRunBackUpTask / StopRunBackUpTask / UpdateBackUpConfig
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// 消息数据 (UpdateBackUpConfig 时为参数json)
        /// </summary>
        public string Data1 { get; set; }
    }
}

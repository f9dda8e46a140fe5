using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// A named storage target that pairs an OSS endpoint host with a bucket name.
    /// </summary>
    public class CloudServerEndPoint
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// 名字
        /// </summary>
        public string EndPointName { get; set; }
        /// <summary>
        /// 终端点
        /// </summary>
        public string EndPointHost { get; set; }
        /// <summary>
        /// BucketName
        /// </summary>
        public string BucketName { get; set; }
    }
}

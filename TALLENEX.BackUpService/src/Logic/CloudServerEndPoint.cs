/*
 * Data holder pairing an identifier and name with a storage host and bucket.
 */
using System;

namespace TALLENEX.Logic
{
    public class CloudServerEndPoint
    {
        public Guid Id { get; set; }//云服务器唯一Id
        public string EndPointName { get; set; }//数据中心的服务器名
        public string EndPointHost { get; set; }//数据中心服务器的访问域名
        public string BucketName { get; set; }//数据中心服务器的存储空间名称

    }
}

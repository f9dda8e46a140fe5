using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// 本地备份文件信息
    /// </summary>
    public class BackUpInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 备份任务编号
        /// </summary>
        public Guid BackUpId { get; set; }

        /// <summary>
        /// 实例名
        /// </summary>
        public string ExampleName { get; set; }

        /// <summary>
        /// 库名
        /// </summary>
        public string DbName { get; set; }

        /// <summary>
        /// 备份名
        /// </summary>
        public string BackUpName { get; set; }

        /// <summary>
        /// 备份时间
        /// </summary>
        public DateTime BackUpTime { get; set; }

        /// <summary>
        /// 备份文件的路径
        /// </summary>
        public string BackUpFilePath { get; set; }

        /// <summary>
        /// 备份文件是不是压缩包
        /// </summary>
        public bool IsZipBackUpFile { get; set; }

        /// <summary>
        /// 压缩包文件路径
        /// </summary>
        public string ZipFilePath { get; set; }

        /// <summary>
        /// 压缩包中文件数量
        /// </summary>
        public int ZipFileCount { get; set; }

        /// <summary>
        /// OSS上传次数
        /// </summary>
        public int OSSPutCount { get; set; }
        /// <summary>
        /// OSS文件名
        /// </summary>
        public string OSSName { get; set; }
        /// <summary>
        /// OSS文件大小
        /// </summary>
        public long OSSFileLength { get; set; }
        /// <summary>
        /// OSS终端点
        /// </summary>
        public string EndPointHost { get; set; }
        /// <summary>
        /// OSSBuckname
        /// </summary>
        public string BucketName { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 失败原因
        /// </summary>
        public string FailReason { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}

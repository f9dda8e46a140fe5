using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// One record per backup run, covering the dump, the optional zip and the OSS upload.
    /// </summary>
    public class BackUpInfo
    {
        /// <summary>
        /// _id: 主键id
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// BackUpId:备份的游标Id
        /// </summary>
        public Guid BackUpId { get; set; }
        /// <summary>
        /// ExampleName:数据库实例名称
        /// </summary>
        public string ExampleName { get; set; }
        /// <summary>
        /// DbName: 备份数据库名
        /// </summary>
        public string DbName { get; set; }

        /// <summary>
        /// BackUpName:备份的名称
        /// </summary>
        public string BackUpName { get; set; }
        /// <summary>
        /// BackUpTime: 备份的时间
        /// </summary>
        public DateTime BackUpTime { get; set; }
        /// <summary>
        /// BackUpFilePath: 备份的文件路径
        /// </summary>
        public string BackUpFilePath { get; set; }
        /// <summary>
        /// IsZipBackUpFile:是否压缩备份后的文件
        /// </summary>
        public bool IsZipBackUpFile { get; set; }

        /// <summary>
        /// ZipFilePath:压缩成功后的文件路径
        /// </summary>
        public string ZipFilePath { get; set; }
        /// <summary>
        /// ★ 压缩分卷文件数量
        /// </summary>
        public int ZipFileCount { get; set; }

        /// <summary>
        /// ★ OSS上传次数
        /// </summary>
        public int OSSPutCount { get; set; }
        /// <summary>
        /// ★ 与服务器同步文件名称
        /// </summary>
        public string OSSName { get; set; }

        /// <summary>
        /// ★ 上传文件大小
        /// </summary>
        public long OSSFileLength { get; set; }

        /// <summary>
        /// ★ 数据中心服务器地址
        /// </summary>
        public string EndPointHost { get; set; }
        /// <summary>
        /// ★ 数据中心存储Bucket空间名
        /// </summary>
        public string BucketName { get; set; }

        /// <summary>
        /// State:备份状态：1.备份成功；2.备份失败；3.备份中
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// FailReason: 失败原因描述
        /// </summary>
        public string FailReason { get; set; }
        /// <summary>
        /// Remark:备份具体描述
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// CreateTime: 创建时间，本记录的创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// UpdateTime: 记录更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}

using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// 客户端信息
    /// </summary>
    public class CusInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public int CuId { get; set; }

        /// <summary>
        /// openid
        /// </summary>
        public string CuOpenId { get; set; }


        /// <summary>
        /// 授权码
        /// </summary>
        public string CusCode { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string CusName { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string Linker { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 设备码
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 总空间
        /// </summary>
        public int AllSize { get; set; }
        /// <summary>
        /// 已使用的总空间
        /// </summary>
        public long LastSize { get; set; }
        /// <summary>
        /// 阿里的分片id
        /// </summary>
        public string S_Id { get; set; }


        /// <summary>
        /// 到期时间
        /// </summary>
        public DateTime? SoftEndTime { get; set; }

        /// <summary>
        /// socket ip
        /// </summary>
        public string SocketIp { get; set; }

        /// <summary>
        /// socket 端口
        /// </summary>
        public string SocketPort { get; set; }
    }
}

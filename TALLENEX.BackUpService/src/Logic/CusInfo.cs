using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// 存储用户Id的实体(客户信息)
    /// </summary>
    public class CusInfo
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 客户Id，云平台用户的Id
        /// </summary>
        public int CuId { get; set; }
        /// <summary>
        /// 客户唯一编号
        /// </summary>
        public string CuOpenId { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CusCode { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CusName { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string Linker { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// SN 为客户端软件登录的唯一标志，用于检索相同的账号的登录 
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 标识客户状态(0:正常、1:失效、2:软件授权到期)
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 客户存储空间大小：奇数为专属空间，偶数为共享空间；0为免费试用空间
        /// </summary>
        public int AllSize { get; set; }
        /// <summary>
        /// 剩余空间大小，将国内、海外的空间统一计算
        /// </summary>
        public long LastSize { get; set; }
        /// <summary>
        /// 存储服务器Id(国内备份中心Id)
        /// </summary>
        public string S_Id { get; set; }
        /// <summary>
        /// 软件有效截止时间
        /// </summary>
        public DateTime? SoftEndTime { get; set; }
        /// <summary>
        /// TCP服务器IP
        /// </summary>
        public string SocketIp { get; set; }
        /// <summary>
        /// TCP服务器Port
        /// </summary>
        public string SocketPort { get; set; }
    }
}

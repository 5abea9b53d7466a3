using System;

namespace TORREBEX.Core
{
    /// <summary>
    /// 获得活动的子插件窗体信息
    /// </summary>
    public class ActiveInfo
    {
        /// <summary>
        /// 获得创建时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 获取子插件窗体
        /// </summary>
        public IDockContent Content { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace TORREBEX.Core
{
    /// <summary>
    /// 提供子插件窗体布局信息
    /// </summary>
    public class LayoutInfo
    {
        /// <summary>
        /// 获取流程名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 获取最后更新的时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 获取记录的子插件ID
        /// </summary>
        public List<string> PluginIDs { get; set; }
        /// <summary>
        /// 获取记录子插件数量
        /// </summary>
        public int PluginCount
        {
            get
            {
                // PluginIDs is never initialised here, so a null list counts as 0 and looks the
                // same as an empty one.
                if (PluginIDs != null)
                    return PluginIDs.Count;
                else
                    return 0;
            }
        }
    }
}

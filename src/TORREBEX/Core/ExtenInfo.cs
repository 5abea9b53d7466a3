namespace TORREBEX.Core
{
    /// <summary>
    /// 流程步骤信息
    /// </summary>
    public class ExtenInfo
    {
        /// <summary>
        /// 获取插件Dll名称
        /// </summary>
        public string DllName { get; set; }
        /// <summary>
        /// 获取窗体地址唯一编码
        /// </summary>
        public string ContentID { get; set; }
        /// <summary>
        /// 获取窗体类的全命名空间
        /// </summary>
        public string ClassFullName { get; set; }
        /// <summary>
        /// 获取窗体的标签名
        /// </summary>
        public string FormTitle { get; set; }
    }
}

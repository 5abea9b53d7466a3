namespace TORREBEX.Core
{
    using System;

    /// <summary>
    /// Docking实现合约
    /// </summary>
    public interface IDockContent
    {       
        /// <summary>
        /// 内容唯一标识
        /// </summary>
        /// <remarks>
        /// 根据具体应用 完成设置
        /// </remarks>
        string ContentID { get; }
        /// <summary>
        /// 插件的Dll属性信息
        /// </summary>
        string DllInfo { get; }
        /// <summary>
        /// 不激活方式进行显示，默认是激活
        /// </summary>
        bool IsOpenNoActive { get; }
        /// <summary>
        /// 主题处理类，关系到dockPanel的风格 
        /// </summary>
        DockContentHandler DockHandler { get; }
        /// <summary>
        /// 窗口被激活事件
        /// </summary>
        void OnActivated(EventArgs e);
        /// <summary>
        /// 窗体失去激活事件
        /// </summary>
        void OnDeactivate(EventArgs e);
    }
}

namespace TORREBEX.Core
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// 插件操作类
    /// </summary>
    public interface IPluginOper
    {
        /// <summary>
        /// 依据插件所在dll、类全名和插件ID打开插件
        /// </summary>
        /// <param name="dllName">dll名称</param>
        /// <param name="classFullName">类全名</param>
        /// <param name="pluginID">插件ID</param>
        /// <param name="innerParams">内部启动参数</param>
        /// <returns>返回打开的插件实体</returns>
        PluginBase OpenPlugin(string dllName, string classFullName, string pluginID, params object[] innerParams);
        /// <summary>
        /// 依据插件参数打开插件
        /// </summary>
        /// <param name="param">插件参数实体</param>
        /// <returns>返回打开的插件实体</returns>
        PluginBase OpenPlugin(PluginOpenParam param);
        /// <summary>
        /// 依据插件参数打开插件列表
        /// </summary>
        void OpenPlugins(IEnumerable<PluginOpenParam> plugins);
        /// <summary>
        /// 依据插件ID关闭插件
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        bool ClosePlugin(string pluginID);


        /// <summary>
        /// 关闭不是当前的插件
        /// </summary>
        /// <param name="pluginID">插件Id</param>
        void CloseButThis(string pluginID);
        /// <summary>
        /// 关闭所有插件
        /// </summary>
        void CloseAll();
        /// <summary>
        /// 最大化插件
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        void Maximum(string pluginID);

        /// <summary>
        /// 激活插件
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        /// <returns>返回激活的插件</returns>
        PluginBase Activate(string pluginID);

        /// <summary>
        /// 获取已经打开的插件列表
        /// </summary>
        /// <returns>插件列表</returns>
        List<PluginBase> GetOpendPlugins();

        /// <summary>
        /// 获取激活的插件列表
        /// </summary>
        /// <returns>插件列表</returns>
        List<PluginBase> GetActivatedPlugins();

        /// <summary>
        /// 排列工作区域的插件窗体
        /// </summary>
        /// <param name="orien">排列方式</param>
        /// <param name="refPluginID">排列以某个插件为基准</param>
        void PluginsTile(Orientation orien, string refPluginID = null);

        /// <summary>
        /// 设置浮动窗体状态
        /// </summary>
        void SetFloatWndLock(string pluginID, WndLockStatus state);

        /// <summary>
        /// 设置浮动窗体的标题
        /// </summary>
        void SetFloatWndTitle(string pluginID, string title);

        /// <summary>
        /// 布局文件的保存
        /// </summary>
        /// <param name="name">布局名字</param>
        /// <returns>保存成功的插件ID</returns>
        IEnumerable<string> SaveLayouts(string name);

        /// <summary>
        /// 开始打开某一布局文件
        /// </summary>
        /// <param name="name">布局文件</param>
        /// <param name="setInnerParams">用于给所有布局文件中的插件设置内部启动参数 可以为null</param>
        void OpenLayouts(string name, Func<string, object[]> setInnerParams = null);
     
        /// <summary>
        /// 获取最近的布局文件列表
        /// </summary>
        List<LayoutInfo> GetLayoutInfos();
        /// <summary>
        /// 设置布局文件目录
        /// </summary>
        /// <param name="url">布局文件目录</param>
        void SetLayoutsDir(string url);
        /// <summary>
        /// 依据字符串搜索插件 匹配插件标题或者描述
        /// </summary>
        /// <param name="searchStr">搜索字符串</param>
        /// <param name="pluginIDInContainer">用于生成菜单的插件ID</param>
        /// <returns>插件列表 如果传入的插件ID不为空，则生成的插件列表会和整个菜单树挂接 否则生成新的菜单树</returns>
        List<PluginBase> SearchPlugins(string searchStr, string pluginIDInContainer = null);
    }
}

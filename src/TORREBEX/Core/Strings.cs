namespace TORREBEX.Core
{
    /// <summary>
    /// 框架使用的字符串：提示消息、日志位置和布局文件的XML名称
    /// </summary>
    internal static class Strings
    {
        #region 布局文件

        /// <summary>
        /// 布局文件扩展名
        /// </summary>
        internal const string CONFIG = ".config";
        internal const string DOCKPANEL = "DockPanel";
        internal const string FormatVersion = "FormatVersion";
        internal const string FormatVersionValue = "1.0";
        internal const string CONTENTS = "Contents";
        internal const string COUNT = "Count";
        internal const string DLLNAME = "DllName";
        internal const string CLASS_FULL_NAME = "ClassFullName";
        internal const string ID = "ID";
        internal const string TITLE = "Title";

        #endregion

        #region 错误信息

        internal const string ERRO = "错误：";
        internal const string NL = "\r\n";
        internal const string ERRO_STACKTRACE = "堆栈：";

        #endregion

        #region PluginOper

        internal const string Plugin_PluginOper_ERRO_HsDockPanel_NULL = "插件面板(PluginPanel)尚未创建！";
        internal const string Plugin_PluginOper_ERRO_ID_NULL = "插件ID不能为空！";
        internal const string Plugin_PluginOper_ERRO_ID_REPEAT = "插件ID[{0}]已被打开的插件使用，不能再打开插件(DllName={1},ClassFullName={2})，使用该ID的插件类型：{3}";
        internal const string Plugin_PluginOper_OpenRegistedPlugin_OutOfMaxPluginCountException = "打开的插件数量已达到最大值{0}！";
        internal const string Plugin_PluginOper_RegistPlugin_Exception = "注册插件失败！";
        internal const string Plugin_PluginOper_RegistPlugin_Parameter = "参数：";
        internal const string Plugin_PluginOper_OpenRegistedPlugin_Exception = "打开插件失败！";
        internal const string Plugin_PluginOper_OpenRegistedPlugin_FullName = "插件类全名：";
        internal const string Plugin_PluginOper_RegistPlugin_PluginNotFoundException = "中找不到插件";
        internal const string Plugin_PluginOper_RegistPlugin_FullClassName = "类全名：";
        internal const string Plugin_PluginOper_RegistPlugin_BeInherittedFromPluginBase = "，插件须继承自PluginBase";
        internal const string Plugin_PluginOper_Layouts_Name = "Layouts";
        internal const string Plugin_PluginOper_RegistPlugin = "PluginOper.RegistPlugin";
        internal const string Plugin_PluginOper_OpenPlugins_Msg = "PluginOper.OpenPlugins";
        internal const string Plugin_PluginOper_PluginOper_PluginDirException = "配置文件中未设置插件目录(PluginDir)！";
        internal const string Plugin_PluginOper_PluginOper_Exception = "插件操作类初始化失败！";
        internal const string Plugin_PluginOper_KillWebProcessException = "结束子进程失败！";
        internal const string Plugin_PluginOper_OpenPlugins_Exception = "批量打开插件失败！";
        internal const string Plugin_PluginOper_ClosePlugin_Exception = "关闭插件失败！";
        internal const string Plugin_PluginOper_CloseAll_Exception = "关闭所有插件失败！";
        internal const string Plugin_PluginOper_CloseButThis_Exception = "关闭其他插件失败！";
        internal const string Plugin_PluginOper_Maximum_Exception = "最大化插件失败！";
        internal const string Plugin_PluginOper_Activate_Exception = "激活插件失败！";
        internal const string Plugin_PluginOper_GetOpendPlugins_Exception = "获取已打开的插件失败！";
        internal const string Plugin_PluginOper_GetActivatedPlugins_Exception = "获取激活的插件失败！";
        internal const string Plugin_PluginOper_GetFocused_Exception = "获取焦点插件失败！";
        internal const string Plugin_PluginOper_SetFloatWndLock_Exception = "设置浮动窗口锁定状态失败！";
        internal const string Plugin_PluginOper_SetFloatWndTitle_Exception = "设置浮动窗口标题失败！";
        internal const string Plugin_PluginOper_SaveLayouts_Exception = "保存布局失败！";
        internal const string Plugin_PluginOper_OpenLayouts_Exception = "打开布局失败！";
        internal const string Plugin_PluginOper_GetLayoutInfos_Exception = "获取布局文件列表失败！";
        internal const string Plugin_PluginOper_GetLayoutInfos_FileFormatInvalid = "布局文件格式不正确！";
        internal const string Plugin_PluginOper_GetLayoutInfos_ConfiFileVersionInvalid = "布局文件版本不正确！";
        internal const string Plugin_PluginOper_GetOpendException = "获取插件失败！";
        internal const string Plugin_PluginOper_PluginsTile_Exception = "排列插件失败！";

        #endregion

        #region PluginBase

        internal const string Plugin_PluginBase_LoadTabMenuStripException = "加载标签页菜单失败！";
        internal const string Plugin_PluginBase_ShowPluginException = "显示插件失败！";
        internal const string Plugin_PluginBase_GetCurWndPluginsException = "获取当前窗口中的插件失败！";

        #endregion

        #region Docking

        internal const string Plugin_Docking_PressF11FullScreen = "按F11键全屏显示";
        internal const string Plugin_Docking_PressF11CancelFullScreen = "按F11键退出全屏";
        internal const string Plugin_Docking_CancelFullScreen = "退出全屏";
        internal const string DockAreaEditor_FloatCheckBoxText = "浮动";

        #endregion
    }
}

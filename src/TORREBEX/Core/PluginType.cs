/*
 * Whether a plugin is WPF or WinForms, with display text in Description attributes.
 */
namespace TORREBEX.Core
{
    using System.ComponentModel;

    [Description("插件类型")]
    public enum PluginType
    {
        [Description("Wpf插件")]
        WpfPlugin,
        [Description("WinForm插件")]
        WinFormPlugin
    }
}

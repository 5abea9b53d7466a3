/*
 * Event delegates for plugin operations, plugin panel painting and tab painting, each with its own
 * event-args type.
 */
namespace TORREBEX.Core
{
    public delegate void PluginOperEventHandler(PluginBase plugin, PluginOperEventArgs e);

    public delegate void PluginPanelPaintEventHandler(object sender, PluginPanelPaintEventArgs e);

    public delegate void TabPaintEventHandler(object sender, TabPaintEventArgs e);
}

using System.ComponentModel;

namespace TORREBEX.Core
{
    /// <summary>
    /// 主题属性在属性窗口中可展开编辑
    /// </summary>
    public class DockPanelSkinConverter : ExpandableObjectConverter
    {
    }
}

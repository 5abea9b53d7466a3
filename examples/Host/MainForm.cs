using System;
using System.Windows.Forms;
using TORREBEX.Core;

namespace Host
{
    /// <summary>
    /// 示例宿主：面板铺满窗体，菜单打开、关闭、排列示例插件
    /// </summary>
    public class MainForm : Form
    {
        private readonly PluginPanel panel = new PluginPanel { Dock = DockStyle.Fill };
        private int count;

        public MainForm()
        {
            Text = "TORREBEX.Core 示例";
            Width = 1000;
            Height = 700;
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem plugins = new ToolStripMenuItem("插件");
            plugins.DropDownItems.Add("打开参数插件", null, (s, e) => Open("SamplePlugins.ParamsPlugin", DockDirection.None, false));
            plugins.DropDownItems.Add("在右侧打开备注插件", null, (s, e) => Open("SamplePlugins.NotesPlugin", DockDirection.Right, false));
            plugins.DropDownItems.Add("停靠到左侧", null, (s, e) => Open("SamplePlugins.NotesPlugin", DockDirection.OutLeft, false));
            plugins.DropDownItems.Add("浮动打开", null, (s, e) => Open("SamplePlugins.ParamsPlugin", DockDirection.None, true));
            ToolStripMenuItem windows = new ToolStripMenuItem("窗口");
            windows.DropDownItems.Add("关闭当前插件", null, (s, e) => CloseFocused());
            windows.DropDownItems.Add("关闭全部", null, (s, e) => UcfContext.PluginOper.CloseAll());
            windows.DropDownItems.Add("横向排列", null, (s, e) => UcfContext.PluginOper.PluginsTile(Orientation.Horizontal));
            windows.DropDownItems.Add("纵向排列", null, (s, e) => UcfContext.PluginOper.PluginsTile(Orientation.Vertical));
            ToolStripMenuItem layouts = new ToolStripMenuItem("布局");
            layouts.DropDownItems.Add("保存布局", null, (s, e) => UcfContext.PluginOper.SaveLayouts("demo"));
            layouts.DropDownItems.Add("打开布局", null, (s, e) => UcfContext.PluginOper.OpenLayouts("demo", id => new object[] { "布局恢复", id }));
            menu.Items.AddRange(new ToolStripItem[] { plugins, windows, layouts });
            Controls.Add(panel);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        private void Open(string classFullName, DockDirection direction, bool isFloat)
        {
            count++;
            PluginBase focused = ((PluginOper)UcfContext.PluginOper).GetFocused();
            UcfContext.PluginOper.OpenPlugin(new PluginOpenParam("SamplePlugins", classFullName, "plugin" + count, DateTime.Now, count)
            {
                PrecPluginID = focused == null ? null : focused.PluginID,
                Direction = direction,
                IsFloat = isFloat
            });
        }

        private void CloseFocused()
        {
            PluginBase focused = ((PluginOper)UcfContext.PluginOper).GetFocused();
            if (focused != null)
                UcfContext.PluginOper.ClosePlugin(focused.PluginID);
        }

        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}

using System.Linq;
using System.Windows.Forms;
using TORREBEX.Core;

namespace SamplePlugins
{
    /// <summary>
    /// 以列表显示插件ID和传入的参数
    /// </summary>
    public class ParamsPlugin : PluginBase
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        public ParamsPlugin()
        {
            Controls.Add(list);
            PluginOpened += (s, e) => ShowParams();
        }

        public override void SetParams(object[] innerParams)
        {
            base.SetParams(innerParams);
            ShowParams();
        }

        private void ShowParams()
        {
            Text = "参数 " + PluginID;
            list.Items.Clear();
            list.Items.Add("PluginID: " + PluginID);
            foreach (object item in InnerParams ?? new object[0])
                list.Items.Add(item);
        }
    }

    /// <summary>
    /// 以文本显示传入的参数
    /// </summary>
    public class NotesPlugin : PluginBase
    {
        private readonly TextBox text = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public NotesPlugin()
        {
            Controls.Add(text);
            PluginOpened += (s, e) => ShowParams();
        }

        public override void SetParams(object[] innerParams)
        {
            base.SetParams(innerParams);
            ShowParams();
        }

        private void ShowParams()
        {
            Text = "备注 " + PluginID;
            text.Text = string.Join("\r\n", (InnerParams ?? new object[0]).Select(p => "" + p));
        }
    }
}

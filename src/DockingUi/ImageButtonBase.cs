using System.Drawing;
using System.Windows.Forms;

namespace DockingUi
{
    /// <summary>
    /// 标签栏上的图片按钮（全屏、折叠菜单）
    /// </summary>
    internal abstract class ImageButtonBase : Control
    {
        private ToolTip toolTip;

        protected ImageButtonBase()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.Transparent;
        }

        /// <summary>
        /// 当前显示的图片
        /// </summary>
        public abstract Bitmap Image { get; set; }

        public ToolTip ButtonToolTip()
        {
            return toolTip;
        }

        public void SetToolTipText(string text)
        {
            if (toolTip == null)
            {
                toolTip = new ToolTip();
                // 提示释放后按钮不再持有它
                toolTip.Disposed += (s, e) => toolTip = null;
            }
            toolTip.SetToolTip(this, text);
        }

        /// <summary>
        /// 状态改变后重绘
        /// </summary>
        public void RefreshChanges()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Bitmap image = Image;
            if (image != null)
                e.Graphics.DrawImage(image, ClientRectangle);
        }
    }
}

using System;
using System.Drawing;

namespace TORREBEX.Core
{
    /// <summary>
    /// 标签关闭按钮等自绘部件的绘制参数
    /// </summary>
    public class PluginPanelPaintEventArgs : EventArgs
    {
        public PluginPanelPaintEventArgs(Graphics graphics, Rectangle clipRectangle, PaintState state)
        {
            Graphics = graphics;
            ClipRectangle = clipRectangle;
            State = state;
        }

        public Graphics Graphics { get; private set; }

        /// <summary>
        /// 绘制区域
        /// </summary>
        public Rectangle ClipRectangle { get; private set; }

        /// <summary>
        /// 正常、鼠标经过或按下
        /// </summary>
        public PaintState State { get; private set; }
    }

    /// <summary>
    /// 标签的绘制参数
    /// </summary>
    public class TabPaintEventArgs : EventArgs
    {
        public TabPaintEventArgs(Graphics graphics, Rectangle tabRectangle, bool isActive, int index, string tabText)
        {
            Graphics = graphics;
            TabRectangle = tabRectangle;
            IsActive = isActive;
            Index = index;
            TabText = tabText;
        }

        public Graphics Graphics { get; private set; }

        public Rectangle TabRectangle { get; private set; }

        /// <summary>
        /// 是否为活动标签
        /// </summary>
        public bool IsActive { get; private set; }

        public int Index { get; private set; }

        public string TabText { get; private set; }
    }
}

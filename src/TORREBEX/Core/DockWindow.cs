/*
 * Provides the five containers of the docking panel: one Fill window for documents and one window
 * per edge, each edge window carrying a PaneSplitter on its inner side. Layout first places the
 * splitter and then calls DockPane.LayoutNestedPanes for the window's panes, which use
 * DisplayingRectangle as their area. Dragging goes through ISplitterDrag. PaneSplitter records the
 * mouse-down point and, on mouse-up, passes the offset to MoveSplitter. MoveSplitter clamps a new
 * size and stores it on the panel through SetDockWindowSize, and the panel's own layout then
 * resizes the window.
 */
using System.Drawing;
using System.Windows.Forms;
using DragControls;
using Splitters;

namespace TORREBEX.Core
{
    /// <summary>
    /// 停靠窗口：面板四边各一个，另有一个放文档；边上的窗口内侧有分割条，拖动改变窗口大小
    /// </summary>
    public class DockWindow : Panel, INestedPanesContainer, ISplitterDrag
    {
        private readonly PluginPanel dockPanel;
        private readonly DockState dockState;
        private readonly NestedPaneCollection nestedPanes;
        /// <summary>
        /// Null for the Document window; DisplayingRectangle tests it to decide whether to reserve
        /// splitter space, and OnLayout tests it to decide whether to place a splitter.
        /// </summary>
        private readonly PaneSplitter splitter;

        internal DockWindow(PluginPanel dockPanel, DockState dockState)
        {
            this.dockPanel = dockPanel;
            this.dockState = dockState;
            nestedPanes = new NestedPaneCollection(this);
            // ResizeRedraw repaints the whole window on every size change, and double buffering
            // reduces flicker on those repaints.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            if (dockState != DockState.Document)
            {
                splitter = new PaneSplitter(this, dockPanel);
                Controls.Add(splitter);
            }
            // Each edge state maps to the WinForms Dock side of the same name; Document and any
            // other state fill the remaining space.
            switch (dockState)
            {
                case DockState.DockLeft: Dock = DockStyle.Left; break;
                case DockState.DockRight: Dock = DockStyle.Right; break;
                case DockState.DockTop: Dock = DockStyle.Top; break;
                case DockState.DockBottom: Dock = DockStyle.Bottom; break;
                default: Dock = DockStyle.Fill; break;
            }
        }

        public PluginPanel DockPanel
        {
            get { return dockPanel; }
        }

        public DockState DockState
        {
            get { return dockState; }
        }

        public NestedPaneCollection NestedPanes
        {
            get { return nestedPanes; }
        }

        public VisibleNestedPaneCollection VisibleNestedPanes
        {
            get { return nestedPanes.VisibleNestedPanes; }
        }

        public bool IsFloat
        {
            get { return false; }
        }

        /// <summary>
        /// 放窗格的区域（客户区去掉内侧分割条）
        /// </summary>
        public Rectangle DisplayingRectangle
        {
            get
            {
                // The splitter strip is taken from the side facing the centre. For a DockLeft
                // window 200 wide with PluginSpliterWidth 4, the panes get X 0 to 196; for a
                // DockRight window the panes start at X 4.
                Rectangle rect = ClientRectangle;
                int width = splitter == null ? 0 : dockPanel.PluginSpliterWidth;
                switch (dockState)
                {
                    case DockState.DockLeft: rect.Width -= width; break;
                    case DockState.DockRight: rect.X += width; rect.Width -= width; break;
                    case DockState.DockTop: rect.Height -= width; break;
                    case DockState.DockBottom: rect.Y += width; rect.Height -= width; break;
                }
                return rect;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The splitter takes exactly the strip that DisplayingRectangle leaves out, spanning
            // the full client height or width.
            if (splitter != null)
            {
                Rectangle client = ClientRectangle, area = DisplayingRectangle;
                int width = dockPanel.PluginSpliterWidth;
                switch (dockState)
                {
                    case DockState.DockLeft: splitter.Bounds = new Rectangle(area.Right, 0, width, client.Height); break;
                    case DockState.DockRight: splitter.Bounds = new Rectangle(0, 0, width, client.Height); break;
                    case DockState.DockTop: splitter.Bounds = new Rectangle(0, area.Bottom, client.Width, width); break;
                    case DockState.DockBottom: splitter.Bounds = new Rectangle(0, 0, client.Width, width); break;
                }
            }
            DockPane.LayoutNestedPanes(this, this);
            base.OnLayout(levent);
        }

        /// <summary>
        /// 全屏时文档窗口不在面板中，快捷键在这里交给面板
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The panel gets the key first; normal command-key processing runs only when
            // SendShortcut returns false.
            return dockPanel.SendShortcut(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        #region ISplitterDrag

        Control IDragControlHost.DragControl
        {
            get { return this; }
        }

        bool ISplitterDrag.IsVertical
        {
            // Left and right windows change width, so their splitter is a vertical bar moved along
            // X.
            get { return dockState == DockState.DockLeft || dockState == DockState.DockRight; }
        }

        Rectangle ISplitterDrag.DragLimitBounds
        {
            // Drags are limited to the panel's dock area.
            get { return dockPanel.DockArea; }
        }

        void ISplitterDrag.BeginDrag(Rectangle dragLimitBounds)
        {
        }

        void ISplitterDrag.EndDrag()
        {
        }

        /// <summary>
        /// 拖动内侧分割条：窗口随之变宽或变窄
        /// </summary>
        void ISplitterDrag.MoveSplitter(int offset)
        {
            // Left and top windows have their splitter on the far side, so a positive offset (a
            // drag right or down) enlarges them; right and bottom windows enlarge on a negative
            // offset. For example, a DockRight window 200 wide dragged 30 pixels left gets offset
            // -30 and a new size of 230.
            bool grows = dockState == DockState.DockLeft || dockState == DockState.DockTop;
            bool vertical = ((ISplitterDrag)this).IsVertical;
            int size = (vertical ? Width : Height) + (grows ? offset : -offset);
            // The size is clamped between one splitter width and the dock area length minus one
            // splitter width. With a dock area 800 wide and a width of 4, a DockLeft window can
            // span 4 to 796 pixels.
            int limit = (vertical ? dockPanel.DockArea.Width : dockPanel.DockArea.Height) - dockPanel.PluginSpliterWidth;
            dockPanel.SetDockWindowSize(dockState, System.Math.Max(dockPanel.PluginSpliterWidth, System.Math.Min(size, limit)));
        }

        #endregion
    }

    /// <summary>
    /// 分割条：拖动结束时把位移交给所属的窗口或窗格
    /// </summary>
    internal class PaneSplitter : DockingLayout.DragSplitter
    {
        private readonly ISplitterDrag owner;
        private readonly PluginPanel dockPanel;
        /// <summary>
        /// Mouse-down position in splitter coordinates; the drag offset is measured from it when
        /// the button is released.
        /// </summary>
        private Point downPoint;
        /// <summary>
        /// True only between StartDrag and the next mouse-up, so a click without a drag moves
        /// nothing.
        /// </summary>
        private bool dragging;

        public PaneSplitter(ISplitterDrag owner, PluginPanel dockPanel)
        {
            this.owner = owner;
            this.dockPanel = dockPanel;
            // Owners that resize horizontally get the left-right split cursor.
            Cursor = owner.IsVertical ? Cursors.VSplit : Cursors.HSplit;
        }

        /// <summary>
        /// Kept equal to the panel's PluginSpliterWidth, the same width DockWindow reserves for the
        /// splitter.
        /// </summary>
        protected override int SplitterSize
        {
            get { return dockPanel.PluginSpliterWidth; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            downPoint = e.Location;
            base.OnMouseDown(e);
        }

        protected override void StartDrag()
        {
            dragging = true;
            // Capturing the mouse keeps mouse-up coming to this control even when the button is
            // released outside it, so the final offset is still delivered.
            Capture = true;
            // The panel's SplitterDragging flag stays true for the whole drag and is cleared on
            // mouse-up.
            dockPanel.SplitterDragging = true;
            owner.BeginDrag(owner.DragLimitBounds);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!dragging)
                return;
            dragging = false;
            Capture = false;
            dockPanel.SplitterDragging = false;
            // The splitter does not move while dragging, so the release point minus the press
            // point, in its own coordinates, is the whole drag distance; the owner is resized
            // once, on release.
            owner.MoveSplitter(owner.IsVertical ? e.X - downPoint.X : e.Y - downPoint.Y);
            owner.EndDrag();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The brush is created for each paint and disposed by the using block.
            using (SolidBrush brush = new SolidBrush(dockPanel.PluginSpliterBackColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}

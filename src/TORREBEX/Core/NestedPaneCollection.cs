/*
 * Records how the panes in one container split each other and turns that into rectangles. Each
 * pane's NestedDockingStatus names the earlier pane it was carved from, the side it sits on and
 * the share it takes. NestedPaneCollection keeps panes in split order and repairs these links on
 * removal. VisibleNestedPaneCollection walks the visible panes in that order and cuts each one out
 * of its predecessor's current rectangle, so a pane can only be placed after the pane it splits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace TORREBEX.Core
{
    /// <summary>
    /// 窗格在容器中的位置：从前一个窗格的某一侧按比例分割出来
    /// </summary>
    public sealed class NestedDockingStatus
    {
        internal NestedDockingStatus()
        {
            // Until Add sets them, a status has no previous pane and a proportion of one half.
            Alignment = DockAlignment.None;
            Proportion = 0.5;
        }

        /// <summary>
        /// 被分割的窗格，为null时占满容器
        /// </summary>
        public DockPane PreviousPane { get; internal set; }

        /// <summary>
        /// 本窗格位于前一个窗格的哪一侧
        /// </summary>
        public DockAlignment Alignment { get; internal set; }

        /// <summary>
        /// 本窗格占分割区域的比例
        /// </summary>
        public double Proportion { get; internal set; }

        /// <summary>
        /// 最近一次布局时本窗格与前一窗格合计的区域，拖动分割条时的范围
        /// </summary>
        internal Rectangle LogicalBounds { get; set; }

        /// <summary>
        /// 最近一次布局时的分割条位置
        /// </summary>
        internal Rectangle SplitterBounds { get; set; }
    }

    /// <summary>
    /// 容器中的所有窗格，按分割的先后排列
    /// </summary>
    public class NestedPaneCollection : ReadOnlyCollection<DockPane>
    {
        private readonly INestedPanesContainer container;
        private readonly VisibleNestedPaneCollection visibleNestedPanes;

        internal NestedPaneCollection(INestedPanesContainer container)
            : base(new List<DockPane>())
        {
            this.container = container;
            visibleNestedPanes = new VisibleNestedPaneCollection(this);
        }

        public INestedPanesContainer Container
        {
            get { return container; }
        }

        public VisibleNestedPaneCollection VisibleNestedPanes
        {
            get { return visibleNestedPanes; }
        }

        /// <summary>
        /// 加入窗格：previousPane为null时接在最后一个窗格的默认一侧
        /// </summary>
        internal void Add(DockPane pane, DockPane previousPane, DockAlignment alignment, double proportion)
        {
            // With no previous pane given, a new pane splits the last one added, on the side
            // DefaultAlignment picks for the container, and the alignment argument is ignored. The
            // very first pane gets no previous pane and Alignment None, so it fills the container.
            // The proportion argument is always kept.
            if (previousPane == null && Count > 0)
            {
                previousPane = Items[Count - 1];
                alignment = DefaultAlignment(container.DockState);
            }
            pane.NestedDockingStatus.PreviousPane = previousPane;
            pane.NestedDockingStatus.Alignment = previousPane == null ? DockAlignment.None : alignment;
            pane.NestedDockingStatus.Proportion = proportion;
            Items.Add(pane);
        }

        /// <summary>
        /// 左右两侧的窗格上下排列，其余左右排列
        /// </summary>
        private static DockAlignment DefaultAlignment(DockState state)
        {
            // Left and right edge windows are tall and narrow, so their panes stack downwards;
            // top, bottom, document and float containers place new panes to the right.
            return state == DockState.DockLeft || state == DockState.DockRight ? DockAlignment.Bottom : DockAlignment.Right;
        }

        /// <summary>
        /// 移除窗格：第一个从它分割出来的窗格接替它的位置（前一个窗格、方向和比例），
        /// 其余从它分割出来的窗格改为从接替者分割
        /// </summary>
        internal void Remove(DockPane pane)
        {
            // Panes that are not in the collection are ignored.
            int index = Items.IndexOf(pane);
            if (index < 0)
                return;
            Items.RemoveAt(index);
            NestedDockingStatus status = pane.NestedDockingStatus;
            DockPane heir = null;
            // Example: B split from A on the right and C split from A at the bottom. Removing A
            // gives B A's previous pane, alignment and proportion and moves B to A's old index,
            // and C is re-pointed to B. The heir takes the removed pane's index so it stays ahead
            // of the siblings that now split it. The candidates are copied because Items changes
            // inside the loop.
            foreach (DockPane child in Items.Where(p => p.NestedDockingStatus.PreviousPane == pane).ToList())
            {
                if (heir == null)
                {
                    heir = child;
                    child.NestedDockingStatus.PreviousPane = status.PreviousPane;
                    child.NestedDockingStatus.Alignment = status.Alignment;
                    child.NestedDockingStatus.Proportion = status.Proportion;
                    Items.Remove(child);
                    Items.Insert(index, child);
                }
                else
                    child.NestedDockingStatus.PreviousPane = heir;
            }
            // The removed pane is left unattached.
            status.PreviousPane = null;
        }
    }

    /// <summary>
    /// 容器中正在显示的窗格（不含隐藏和自动隐藏的窗格），并计算各自的位置
    /// </summary>
    public class VisibleNestedPaneCollection : IEnumerable<DockPane>
    {
        private readonly NestedPaneCollection nestedPanes;

        internal VisibleNestedPaneCollection(NestedPaneCollection nestedPanes)
        {
            this.nestedPanes = nestedPanes;
        }

        private IEnumerable<DockPane> Panes
        {
            // Re-evaluated on every use, so Count, the indexer and enumeration always reflect the
            // current IsHidden and IsAutoHide values.
            get { return nestedPanes.Where(p => !p.IsHidden && !p.IsAutoHide); }
        }

        public int Count
        {
            get { return Panes.Count(); }
        }

        public DockPane this[int index]
        {
            get { return Panes.ElementAt(index); }
        }

        /// <summary>
        /// 按分割关系计算每个窗格和分割条的位置
        /// </summary>
        internal void CalculateBounds(Rectangle area, int splitterWidth)
        {
            // Each entry holds a pane's current rectangle. A later split shrinks the entry of the
            // pane it cuts, so the values are final only after the loop.
            List<DockPane> visible = Panes.ToList();
            Dictionary<DockPane, Rectangle> bounds = new Dictionary<DockPane, Rectangle>();
            foreach (DockPane pane in visible)
            {
                NestedDockingStatus status = pane.NestedDockingStatus;
                DockPane previous = status.PreviousPane;
                // If the pane it was split from is hidden or auto-hidden, the chain is followed to
                // the nearest ancestor already placed. If there is none but some pane is placed,
                // the first visible pane is split instead.
                while (previous != null && !bounds.ContainsKey(previous))
                    previous = previous.NestedDockingStatus.PreviousPane;
                if (previous == null && bounds.Count > 0)
                    previous = visible[0];
                if (previous == null)
                {
                    // The first visible pane takes the whole area and has no splitter.
                    bounds[pane] = area;
                    status.LogicalBounds = area;
                    status.SplitterBounds = Rectangle.Empty;
                    continue;
                }

                // 沿分割方向依次排列：左或上侧分割时本窗格在前，否则前一窗格在前
                Rectangle all = bounds[previous];
                // Alignment None is treated as a side-by-side split with the new pane after its
                // predecessor, the same as Right. Worked example: area 400 wide, splitter 4,
                // Alignment Right, Proportion 0.5. Total is 396 and size is 198, so the new pane
                // gets X 202 width 198, the splitter X 198 width 4, and the earlier pane keeps X 0
                // width 198.
                bool vertical = status.Alignment == DockAlignment.Left || status.Alignment == DockAlignment.Right || status.Alignment == DockAlignment.None;
                bool first = status.Alignment == DockAlignment.Left || status.Alignment == DockAlignment.Top;
                int start = vertical ? all.X : all.Y;
                int total = (vertical ? all.Width : all.Height) - splitterWidth;
                // A predecessor narrower than the splitter gives this pane a size of 0 instead of
                // a negative size.
                int size = total < 0 ? 0 : (int)(total * status.Proportion);
                Rectangle own = Slice(all, vertical, first ? start : start + total - size + splitterWidth, size);
                Rectangle splitter = Slice(all, vertical, first ? start + size : start + total - size, splitterWidth);
                Rectangle rest = Slice(all, vertical, first ? start + size + splitterWidth : start, total - size);
                bounds[previous] = rest;
                bounds[pane] = own;
                status.LogicalBounds = all;
                status.SplitterBounds = splitter;
            }
            // Bounds are pushed to the panes only after every split is known, so each pane is set
            // once.
            foreach (KeyValuePair<DockPane, Rectangle> item in bounds)
                item.Key.SetNestedBounds(item.Value);
        }

        /// <summary>
        /// 矩形中沿分割方向从start开始、长length的一段
        /// </summary>
        private static Rectangle Slice(Rectangle rect, bool vertical, int start, int length)
        {
            return vertical ? new Rectangle(start, rect.Y, length, rect.Height) : new Rectangle(rect.X, start, rect.Width, length);
        }

        public IEnumerator<DockPane> GetEnumerator()
        {
            return Panes.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

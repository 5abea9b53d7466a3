/*
 * Exercises the docking core through the shared plugin operator: each test opens test plugins on
 * the panel given by UiThread.Run, then calls UiThread.Pump before reading sizes or positions that
 * depend on layout. Drag simulates a splitter drag by calling the protected mouse handlers
 * directly, and SplitterOf finds the splitter that belongs to a pane. The tests cover splitter
 * resizing, a removed pane giving its place to the panes split from it, moving a whole pane to
 * another dock state, cancellable tab switching, and opening without activation.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 停靠核心的规则：分割条、窗格的移除和移动、活动内容的切换
    /// </summary>
    public class DockingTests
    {
        private static PluginBase Open(string id)
        {
            return PluginOperTests.Open(id);
        }

        /// <summary>
        /// 在控件上按下并在offset处松开鼠标
        /// </summary>
        private static void Drag(Control control, Point offset)
        {
            // Press at (1,1) and release at (1+dx,1+dy); no move event is sent, so the splitter
            // has to act on the difference between the down and up points.
            MouseEventArgs down = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            MouseEventArgs up = new MouseEventArgs(MouseButtons.Left, 1, 1 + offset.X, 1 + offset.Y, 0);
            // OnMouseDown and OnMouseUp are protected on Control, so they are reached by
            // reflection; Invoke runs them synchronously on this thread.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { down });
            typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { up });
        }

        private static Control SplitterOf(Control owner)
        {
            // Owner's siblings are searched before its children; a splitter counts if it is inside
            // the owner or touches the owner's bounds grown by 5 px on every side. First throws
            // when no visible splitter matches.
            return owner.Parent.Controls.OfType<Control>().Concat(owner.Controls.OfType<Control>())
                .First(c => c.GetType().Name == "PaneSplitter" && c.Visible && (c.Parent == owner || c.Bounds.IntersectsWith(Rectangle.Inflate(owner.Bounds, 5, 5))));
        }

        [Fact]
        public void Splitters_ResizeTheSideWindowAndTheSplit()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase b = PluginOperTests.OpenBeside("b", "a", DockDirection.Right);
                PluginBase left = PluginOperTests.OpenBeside("left", "a", DockDirection.OutLeft);
                UiThread.Pump();
                // OpenBeside with OutLeft put "left" in the panel's left dock window, so exactly
                // one window reports DockLeft here.
                DockWindow window = panel.DockWindows.First(w => w.DockState == DockState.DockLeft);
                int width = window.Width;
                int bWidth = b.Pane.Width;

                // Widening the side window by 40 px takes 40 px from the document area, and the
                // test expects a and b to lose about 20 px each.
                Drag(window.Controls.OfType<Control>().First(c => c.GetType().Name == "PaneSplitter"), new Point(40, 0));
                Drag(SplitterOf(b.Pane), new Point(-30, 0));
                UiThread.Pump();

                Assert.Equal(width + 40, window.Width);
                // b's own splitter moved 30 px left adds 30 px to b, so the expected width is
                // bWidth + 30 - 20, with 2 px allowed for rounding.
                Assert.InRange(b.Pane.Width, bWidth + 30 - 20 - 2, bWidth + 30 - 20 + 2);
            });
        }

        [Fact]
        public void RemovingAPane_GivesItsPlaceToThePanesSplitFromIt()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase b = PluginOperTests.OpenBeside("b", "a", DockDirection.Right);
                PluginBase c = PluginOperTests.OpenBeside("c", "b", DockDirection.Bottom);
                UiThread.Pump();
                // c was split from b's bottom half, so the union of their bounds is the area the
                // removed b and its split occupy together.
                Rectangle bArea = Rectangle.Union(b.Pane.Bounds, c.Pane.Bounds);

                PluginOperTests.Oper.ClosePlugin("b");
                UiThread.Pump();

                // After b closes, c is re-parented onto b's predecessor a and starts at b's former
                // top-left corner.
                Assert.Same(a.Pane, c.Pane.NestedDockingStatus.PreviousPane);
                Assert.Equal(bArea.Left, c.Pane.Left);
                Assert.Equal(bArea.Top, c.Pane.Top);
                Assert.Equal(2, panel.Panes.Count);
            });
        }

        [Fact]
        public void PaneDockState_MovesThePaneWithItsContents()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase left = PluginOperTests.OpenBeside("left", "a", DockDirection.OutLeft);
                // With only PrecPluginID and no direction, "second" joins left's pane as another
                // tab, which the first assertion checks.
                PluginBase second = PluginOperTests.Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "second") { PrecPluginID = "left" });
                DockPane pane = left.Pane;

                pane.DockState = DockState.DockRight;
                UiThread.Pump();

                Assert.Same(pane, second.Pane);
                Assert.Equal(DockState.DockRight, left.DockState);
                Assert.Equal(DockState.DockRight, second.DockState);
                Assert.True(PluginOperTests.Screen(left).Left > PluginOperTests.Screen(a).Right);
                // Once its only pane has moved, the left dock window has nothing to show and is
                // hidden.
                Assert.False(panel.DockWindows.First(w => w.DockState == DockState.DockLeft).Visible);
            });
        }

        [Fact]
        public void SwitchingTabs_CanBeCancelledAndWrapsAround()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase b = Open("b");
                bool cancel = true;
                // While cancel is true, b refuses to be deactivated, so trying to switch tabs
                // leaves b active.
                b.PluginDeactiving += (p, e) => e.Cancel = cancel;

                b.Pane.ActiveContent = a;
                Assert.Same(b, b.Pane.ActiveContent);
                Assert.True(b.IsActivated);

                cancel = false;
                // Contents are [a, b] with b active at index 1, so the next content wraps around
                // to a at index 0.
                b.Pane.SelectNextContent();
                Assert.Same(a, a.Pane.ActiveContent);
                // Moving a to index 1 gives [b, a]; the next content after a is again found by
                // wrapping to index 0, which is b.
                a.Pane.SetContentIndex(a, 1);
                Assert.Equal(new IDockContent[] { b, a }, a.Pane.Contents);
                a.Pane.SelectNextContent();
                Assert.Same(b, a.Pane.ActiveContent);
            });
        }

        [Fact]
        public void OpenNoActiveAndHidden_LeaveTheActivePluginInPlace()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                // IsOpenNoActive adds the plugin as a tab without taking activation from a, so the
                // panel, the pane and quiet itself are all unchanged.
                PluginBase quiet = PluginOperTests.Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "quiet") { IsOpenNoActive = true });

                Assert.Same(a, panel.ActiveContent);
                Assert.Same(a, a.Pane.ActiveContent);
                Assert.False(quiet.IsActivated);

                PluginOperTests.Oper.Activate("quiet");
                // Hiding the active tab hands activation back to a, and DisplayingContents leaves
                // out hidden contents until IsHidden is cleared.
                quiet.IsHidden = true;
                Assert.Same(a, a.Pane.ActiveContent);
                Assert.Equal(new IDockContent[] { a }, a.Pane.DisplayingContents);
                quiet.IsHidden = false;
                Assert.Equal(2, a.Pane.DisplayingContents.Count);
            });
        }
    }
}

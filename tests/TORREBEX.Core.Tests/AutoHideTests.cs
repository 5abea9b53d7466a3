/*
 * UI tests of auto-hide panes, run on the test UI thread. Each test opens a document plugin and a
 * plugin docked to the left, changes the left pane's DockState, then checks the strip tab, the
 * slide-out host and the left dock window. Most checks come after UiThread.Pump, so queued layout
 * has been processed before they run.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 自动隐藏：面板边上的标签、滑出、停靠回去和在旁边打开插件
    /// </summary>
    public class AutoHideTests
    {
        /// <summary>
        /// Opening "doc" first gives the panel a document. The second plugin uses Direction OutLeft
        /// so it gets a left dock window.
        /// </summary>
        private static PluginBase OpenLeft(string id)
        {
            PluginOperTests.Open("doc");
            PluginBase left = PluginOperTests.Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, id) { Direction = DockDirection.OutLeft });
            left.Text = "left plugin";
            return left;
        }

        private static DockWindow LeftWindow(PluginPanel panel)
        {
            // First throws if there is no left dock window, which fails the test.
            return panel.DockWindows.First(w => w.DockState == DockState.DockLeft);
        }

        [Fact]
        public void AutoHidePane_ShowsAsATabAtItsEdgeAndSlidesOutOnActivate()
        {
            UiThread.Run(panel =>
            {
                PluginBase left = OpenLeft("left");

                left.Pane.DockState = DockState.DockLeftAutoHide;
                UiThread.Pump();

                Rectangle tab = panel.AutoHideStripControl.GetTabBounds(left);
                // The tab should sit at the left edge, be taller than it is wide, and push the
                // dock area right by its width. The left window should be hidden and nothing
                // should be slid out yet.
                Assert.Equal(0, tab.X);
                Assert.True(tab.Height > tab.Width);
                Assert.Equal(tab.Width, panel.DockArea.Left);
                Assert.False(LeftWindow(panel).Visible);
                Assert.Null(panel.ActiveAutoHideContent);

                PluginOperTests.Oper.Activate("left");
                UiThread.Pump();

                Assert.Same(left, panel.ActiveAutoHideContent);
                Assert.True(panel.HostControl.Visible);
                // The slide-out host should cover a quarter of the dock area's width at full
                // height, starting at the dock area's left edge. An 800-wide area gives a 200-wide
                // host.
                Assert.Equal(new Rectangle(panel.DockArea.Left, panel.DockArea.Top, (int)(panel.DockArea.Width * 0.25), panel.DockArea.Height), panel.HostControl.Bounds);
                Assert.True(left.Visible);

                // Activating another plugin must collapse the slide-out at once, with no pump in
                // between.
                PluginOperTests.Oper.Activate("doc");
                Assert.Null(panel.ActiveAutoHideContent);
                Assert.False(panel.HostControl.Visible);
            });
        }

        [Fact]
        public void AutoHidePane_DocksAgainWhenItsStateIsSetBack()
        {
            UiThread.Run(panel =>
            {
                PluginBase left = OpenLeft("left");
                left.Pane.DockState = DockState.DockLeftAutoHide;
                PluginOperTests.Oper.Activate("left");

                // Setting DockLeft while slid out must close the slide-out, show the left window
                // again, move the pane back into it, remove the strip offset, and leave the tab
                // with empty bounds.
                left.Pane.DockState = DockState.DockLeft;
                UiThread.Pump();

                Assert.Null(panel.ActiveAutoHideContent);
                Assert.True(LeftWindow(panel).Visible);
                Assert.Same(LeftWindow(panel), left.Pane.Parent);
                Assert.Equal(0, panel.DockArea.Left);
                Assert.Equal(Rectangle.Empty, panel.AutoHideStripControl.GetTabBounds(left));
            });
        }

        [Fact]
        public void OpeningBesideAnAutoHiddenPlugin_BringsItsPaneBack()
        {
            UiThread.Run(panel =>
            {
                PluginBase left = OpenLeft("left");
                left.Pane.DockState = DockState.DockLeftAutoHide;

                // PrecPluginID places the new plugin beside "left". The test expects it to join
                // left's pane and to bring that pane back to DockLeft.
                PluginBase next = PluginOperTests.Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "next") { PrecPluginID = "left" });
                UiThread.Pump();

                Assert.Same(left.Pane, next.Pane);
                Assert.Equal(DockState.DockLeft, next.DockState);
                Assert.True(LeftWindow(panel).Visible);
            });
        }
    }
}

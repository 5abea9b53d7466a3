/*
 * Tests the docking tab strip by driving its protected paint, mouse and key handlers through
 * reflection on the live strip control, then checking the plugins, panes and panel that result.
 * Each test runs inside UiThread.Run and opens plugins through the shared PluginOperTests helpers,
 * pumping messages after opening so layout is settled. Before reading a tab's rectangle, a test
 * always paints the strip once, because TabRectangle is only valid after a paint pass. Panel-wide
 * settings changed by a test are put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DockingUi;
using Xunit;

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 标签栏的鼠标和快捷键：关闭按钮、右键菜单、折叠菜单、全屏、快捷键、拖动和标签样式
    /// </summary>
    public class TabStripTests
    {
        private static IPluginOper Oper
        {
            get { return PluginOperTests.Oper; }
        }

        private static object Call(Control control, string method, params object[] args)
        {
            // Looks first for a non-public method on Control whose parameter types match the
            // runtime types of the arguments, with any Message turned into a by-ref type so
            // ProcessCmdKey and WndProc, which take ref Message, can match. If that finds nothing,
            // it falls back to a name-only lookup on the control's own type, which covers members
            // declared on a subclass.
            MethodInfo info = typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType().Name == "Message" ? a.GetType().MakeByRefType() : a.GetType()).ToArray(), null)
                ?? control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return info.Invoke(control, args);
        }

        private static MouseEventArgs Mouse(MouseButtons button, Point p)
        {
            // A move event carries zero clicks and a pressed button carries one, matching what a
            // real press and release would report.
            return new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, p.X, p.Y, 0);
        }

        private static HostedForm Strip(PluginBase plugin)
        {
            // The tab strip of the pane that holds the plugin; plugins sharing a pane get the same
            // strip.
            return (HostedForm)plugin.Pane.TabStripControl();
        }

        /// <summary>
        /// 绘制一次标签栏，布局标签
        /// </summary>
        private static Bitmap Paint(HostedForm strip)
        {
            // The caller owns the returned bitmap and must dispose it.
            Bitmap bitmap = new Bitmap(strip.Width, strip.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                Call(strip, "OnPaint", new PaintEventArgs(g, strip.ClientRectangle));
            return bitmap;
        }

        private static Rectangle TabRect(PluginBase plugin)
        {
            HostedForm strip = Strip(plugin);
            // Paints once so the layout is current, then looks up the plugin's slot by its index
            // among the pane's displayed contents.
            Paint(strip).Dispose();
            return strip.TabRectangle(plugin.Pane.DisplayingContents.IndexOf(plugin));
        }

        private static Point Center(Rectangle r)
        {
            // Integer halving rounds down, so a 75x21 rectangle at (10,0) gives (47,10).
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        private static void Click(Control control, Point p, MouseButtons button = MouseButtons.Left)
        {
            // Sends a move before the press so the strip's hover state points at this spot when
            // the button goes down, as with a real pointer.
            Call(control, "OnMouseMove", Mouse(MouseButtons.None, p));
            Call(control, "OnMouseDown", Mouse(button, p));
            Call(control, "OnMouseUp", Mouse(button, p));
        }

        [Fact]
        public void TabCloseButton_ClosesThatTab()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                PluginBase keep = PluginOperTests.Open("keep");
                // Hiding the close button on this one tab lets the same click spot be checked both
                // where the button is drawn and where it is not.
                keep.ShowTabCloseButton = false;
                UiThread.Pump();

                Rectangle tab = TabRect(a);
                // Aims just inside the tab's bottom-right corner, where the close button is drawn;
                // a tab whose right edge is 100 and bottom is 20 is clicked at (84,7).
                Click(Strip(a), new Point(tab.Right - 8 - 8, tab.Bottom + 1 - 6 - 8));
                Assert.True(a.IsDisposed);
                Assert.False(b.IsDisposed);

                tab = TabRect(keep);
                Click(Strip(keep), new Point(tab.Right - 8 - 8, tab.Bottom + 1 - 6 - 8));
                Assert.False(keep.IsDisposed);
                // Puts the per-tab setting back after the check.
                keep.ShowTabCloseButton = true;
            });
        }

        [Fact]
        public void LeftClickOnTheSelectedTabOfAnotherPane_ActivatesItsPlugin()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                // Docking b to the right of a puts a in a separate pane, so a is already the
                // selected tab in a pane that is not active.
                PluginBase b = Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "b") { PrecPluginID = "a", Direction = DockDirection.Right });
                UiThread.Pump();

                Rectangle tab = TabRect(a);
                // Clicks near the left edge of a's tab, away from its close button.
                Click(Strip(a), new Point(tab.Left + 4, tab.Top + tab.Height / 2));
                Assert.Same(a, panel.ActiveContent);
                Assert.Same(a, ((PluginOper)Oper).GetFocused());

                // 指针从一个标签换到另一个标签时，原标签的提示被释放
                PluginBase l1 = Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "l1") { Direction = DockDirection.OutLeft });
                // Giving only a preceding plugin places l2 in l1's pane, so both tabs share one
                // strip.
                PluginBase l2 = Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "l2") { PrecPluginID = "l1" });
                UiThread.Pump();
                Rectangle r1 = TabRect(l1);
                // Hovering over l1 first makes the strip create the tooltip, which is read from
                // the private field only after this move.
                Call(Strip(l1), "OnMouseMove", Mouse(MouseButtons.None, new Point(r1.Left + 4, r1.Top + r1.Height / 2)));
                bool tipDisposed = false;
                ((ToolTip)typeof(HostedForm).GetField("tabTextToolTip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Strip(l1))).Disposed += (s, e) => tipDisposed = true;
                Rectangle r2 = TabRect(l2);
                Call(Strip(l2), "OnMouseMove", Mouse(MouseButtons.None, new Point(r2.Left + 4, r2.Top + r2.Height / 2)));
                Assert.True(tipDisposed);
            });
        }

        [Fact]
        public void NewTitle_RedrawsTheTab()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                UiThread.Pump();
                bool invalidated = false;
                Strip(a).Invalidated += (s, e) => invalidated = true;

                a.PluginTitle = "renamed";
                // Changing the title must invalidate the document tab strip that shows it.
                Assert.True(invalidated);

                // 停靠在边上的插件：标题画在窗格的标题栏上
                PluginBase side = Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "side") { Direction = DockDirection.OutLeft });
                UiThread.Pump();
                bool paneInvalidated = false;
                side.Pane.Invalidated += (s, e) => paneInvalidated = true;
                side.PluginTitle = "side renamed";
                Assert.True(paneInvalidated);
            });
        }

        [Fact]
        public void RightClick_ShowsTheTabMenuForTheClickedTab()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                panel.ContextMenuBackColor = Color.LightYellow;
                UiThread.Pump();

                Click(Strip(a), Center(TabRect(a)), MouseButtons.Right);
                ContextMenuStrip menu = a.TabPageContextMenuStrip;
                Assert.True(menu.Visible);
                Assert.Same(a, menu.Tag);
                Assert.Equal(Color.LightYellow, menu.BackColor);
                // A right-click opens the menu without changing the active content, which stays b,
                // the last plugin opened.
                Assert.Same(b, panel.ActiveContent);

                // The close item acts on the plugin stored in the menu's Tag, not on the active
                // one.
                menu.Items.Cast<ToolStripItem>().First(i => i.Text == "关闭此窗口").PerformClick();
                Assert.True(a.IsDisposed);
                Assert.False(b.IsDisposed);
                // Puts back the panel's context-menu color for later tests.
                panel.ContextMenuBackColor = Color.FromArgb(246, 246, 246);
            });
        }

        [Fact]
        public void OverflowButton_ListsTheTabsAndShowsTheChosenOne()
        {
            UiThread.Run(panel =>
            {
                // With fixed-length 200-pixel tabs, eight tabs cannot all fit, so some tabs get a
                // zero-width rectangle and the overflow button appears.
                panel.TabIsFixedLength = true;
                panel.TabMaxLength = 200;
                try
                {
                    PluginBase[] plugins = Enumerable.Range(0, 8).Select(i => PluginOperTests.Open("o" + i)).ToArray();
                    PluginBase first = plugins[0];
                    HostedForm strip = Strip(first);
                    UiThread.Pump();
                    Paint(strip).Dispose();
                    // The first tab is among the ones pushed out of view.
                    Assert.Equal(0, strip.TabRectangle(0).Width);

                    // The overflow button is the visible, non-empty child that is not the
                    // rightmost one, because the rightmost control is the full-screen button used
                    // in the next test.
                    Control overflow = strip.Controls.Cast<Control>().First(c => c.Visible && c.Bounds.Width > 0 && c.Left < strip.Controls.Cast<Control>().Max(x => x.Left));
                    Call(overflow, "OnClick", EventArgs.Empty);
                    Call(overflow, "OnClick", EventArgs.Empty);
                    ContextMenuStrip menu = strip.OverflowMenu();
                    // The overflow menu lists every tab, hidden or not.
                    Assert.Equal(8, menu.Items.Count);
                    // 点了两次，菜单隐藏时标签栏也只重画一次
                    int repaints = 0;
                    strip.Invalidated += (s, e) => repaints++;
                    menu.Hide();
                    Assert.Equal(1, repaints);

                    // Items are matched by Tag, which holds the plugin; choosing one activates it
                    // and lays it out on the strip again.
                    menu.Items.Cast<ToolStripItem>().First(i => i.Tag == first).PerformClick();
                    Assert.Same(first, first.Pane.ActiveContent);
                    Paint(strip).Dispose();
                    Assert.NotEqual(0, strip.TabRectangle(first.Pane.DisplayingContents.IndexOf(first)).Width);
                }
                finally
                {
                    // Restores the panel's default tab sizing even if an assertion fails.
                    panel.TabIsFixedLength = false;
                    panel.TabMaxLength = 150;
                }
            });
        }

        [Fact]
        public void FullScreen_FillsTheFormAndGivesItBack()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "left") { Direction = DockDirection.OutLeft });
                DockWindow document = panel.DockWindows.First(w => w.DockState == DockState.Document);
                DockWindow left = panel.DockWindows.First(w => w.DockState == DockState.DockLeft);
                a.Activate();
                UiThread.Pump();
                // The rightmost control on the strip is the full-screen button.
                Control button = Strip(a).Controls.Cast<Control>().OrderBy(c => c.Left).Last();

                Call(button, "OnClick", EventArgs.Empty);
                UiThread.Pump();
                Assert.True(panel.IsFullScreen());
                // In full screen, the document window is moved into the host form and fills its
                // client area.
                Assert.True(UiThread.Host == document.Parent, "button");
                Assert.Equal(UiThread.Host.ClientRectangle, document.Bounds);

                Call(button, "OnClick", EventArgs.Empty);
                UiThread.Pump();
                Assert.False(panel.IsFullScreen());
                Assert.Same(panel, document.Parent);
                // When it comes back, the document window is again below the panel and lies to the
                // right of the left-docked window.
                Assert.True(left.Visible && document.Left >= left.Right);

                // F11 交给活动插件
                Call(a, "ProcessCmdKey", Message.Create(a.Handle, 0x100, (IntPtr)Keys.F11, IntPtr.Zero), Keys.F11);
                Assert.True(panel.IsFullScreen());
                Assert.True(UiThread.Host == document.Parent, "F11");

                // 在标签栏以外单击退出全屏，插件收到0x500隐藏它的菜单
                a.TabPageContextMenuStrip.Show(a, Point.Empty);
                // A left-button-down message is passed through the panel's message filter, which
                // is how the panel sees clicks outside the strip.
                Message click = Message.Create(a.Handle, 0x201, IntPtr.Zero, IntPtr.Zero);
                ((IMessageFilter)panel).PreFilterMessage(ref click);
                Assert.False(panel.IsFullScreen());
                Assert.Same(panel, document.Parent);
                Assert.False(a.TabPageContextMenuStrip.Visible);
            });
        }

        private static void Press(PluginBase plugin, Keys keys)
        {
            // The message's wParam carries only the key code, while keyData also carries the
            // modifiers; Ctrl+Tab gives wParam Tab and keyData Control|Tab.
            Call(plugin, "ProcessCmdKey", Message.Create(plugin.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero), keys);
        }

        [Fact]
        public void Shortcuts_CloseTheActivePluginAndMoveToTheNextTab()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                PluginBase c = PluginOperTests.Open("c");

                // From c, the last tab, the next tab wraps around to a.
                Press(c, Keys.Control | Keys.Tab);
                Assert.Same(a, panel.ActiveContent);

                // 切出窗体后的第一个快捷键不处理
                a.IsTaskSwitch = true;
                Press(a, Keys.Control | Keys.Tab);
                Assert.Same(a, panel.ActiveContent);
                Press(a, Keys.Control | Keys.Tab);
                Assert.Same(b, panel.ActiveContent);

                // With Ctrl+F4 disabled the key is ignored; once enabled it closes b.
                panel.EnableCtrlF4 = false;
                Press(b, Keys.Control | Keys.F4);
                Assert.False(b.IsDisposed);
                panel.EnableCtrlF4 = true;
                Press(b, Keys.Control | Keys.F4);
                Assert.True(b.IsDisposed);
            });
        }

        /// <summary>
        /// 在标签栏上按下标签，移动到屏幕上的点后松开
        /// </summary>
        private static void DragTab(PluginBase plugin, Point screen)
        {
            HostedForm strip = Strip(plugin);
            Point start = Center(TabRect(plugin));
            // The press goes through OnMouseDown, but the moves and the release are sent as raw
            // mouse-move and button-up window messages through WndProc.
            Call(strip, "OnMouseDown", Mouse(MouseButtons.Left, start));
            Point end = strip.PointToClient(screen);
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // The first move, 20 pixels right and down from the press point, moves the pointer off
            // the press point before it jumps to the drop point.
            foreach (KeyValuePair<int, Point> message in new[] { new KeyValuePair<int, Point>(0x200, new Point(start.X + 20, start.Y + 20)), new KeyValuePair<int, Point>(0x200, end), new KeyValuePair<int, Point>(0x202, end) })
            {
                // Packs client coordinates as Y in the high word and X in the low 16 bits; (30,40)
                // gives 0x0028001E, and a negative X is cut to its low 16 bits.
                IntPtr lParam = (IntPtr)((message.Value.Y << 16) | (message.Value.X & 0xFFFF));
                wndProc.Invoke(strip, new object[] { Message.Create(strip.Handle, message.Key, IntPtr.Zero, lParam) });
            }
            // Pumping lets the dock changes from the drop take effect before the caller checks
            // them.
            UiThread.Pump();
        }

        [Fact]
        public void DraggingATab_MovesItToAnotherPaneASplitOrAFloatWindow()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                PluginBase c = Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "c") { PrecPluginID = "a", Direction = DockDirection.Right });
                UiThread.Pump();

                HostedForm target = Strip(c);
                // Dropping over the right part of c's strip adds b to c's pane.
                DragTab(b, target.PointToScreen(new Point(target.Width - 10, target.Height / 2)));
                Assert.Same(c.Pane, b.Pane);

                Rectangle body = a.Pane.RectangleToScreen(a.Pane.ClientRectangle);
                // Dropping near the left edge of a's pane body makes a new pane split to the left
                // of a.
                DragTab(b, new Point(body.Left + 10, body.Top + body.Height / 2));
                Assert.Same(a.Pane, b.Pane.NestedDockingStatus.PreviousPane);
                Assert.Equal(DockAlignment.Left, b.Pane.NestedDockingStatus.Alignment);

                Rectangle whole = panel.RectangleToScreen(panel.ClientRectangle);
                // Dropping outside the panel turns c into a floating window.
                DragTab(c, new Point(whole.Right + 50, whole.Top + 50));
                Assert.True(c.IsFloat);
            });
        }

        [Fact]
        public void TabPageStyles_EachDrawTheirOwnTabs()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginOperTests.Open("b");
                HostedForm strip = Strip(a);
                List<Bitmap> drawn = new List<Bitmap>();
                try
                {
                    // Paints the same strip once in each style and keeps every bitmap for
                    // comparison.
                    foreach (PluginPanel.TabStyle style in new[] { PluginPanel.TabStyle.VS2005, PluginPanel.TabStyle.Trapezoid, PluginPanel.TabStyle.TORREBEXStyle })
                    {
                        panel.TabPageStyle = style;
                        drawn.Add(Paint(strip));
                    }
                }
                finally
                {
                    // Restores the default style even if painting throws.
                    panel.TabPageStyle = PluginPanel.TabStyle.VS2005;
                }

                // Compares pixel by pixel using the first bitmap's size; every bitmap comes from
                // the same strip, so all have the same size.
                Func<Bitmap, Bitmap, bool> differ = (x, y) => Enumerable.Range(0, x.Width).Any(i => Enumerable.Range(0, x.Height).Any(j => x.GetPixel(i, j) != y.GetPixel(i, j)));
                Assert.True(differ(drawn[0], drawn[1]));
                Assert.True(differ(drawn[1], drawn[2]));
                Assert.True(differ(drawn[0], drawn[2]));
            });
        }

        [Fact]
        public void DoubleClickingATab_FloatsItsPluginWhenAllowed()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                UiThread.Pump();

                panel.DoubleClickedPluginToFloat = false;
                // With the option off, double-clicking a tab leaves the plugin docked.
                Call(Strip(a), "OnMouseDoubleClick", Mouse(MouseButtons.Left, Center(TabRect(a))));
                Assert.False(a.IsFloat);

                panel.DoubleClickedPluginToFloat = true;
                Call(Strip(a), "OnMouseDoubleClick", Mouse(MouseButtons.Left, Center(TabRect(a))));
                Assert.True(a.IsFloat);
                // The recorded event log must show that the plugin was floated.
                Assert.Contains("a:Floated", UiThread.Events);
            });
        }
    }
}

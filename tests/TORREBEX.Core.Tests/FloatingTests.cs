/*
 * Checks floating windows created through the plugin operator: where a new float window opens and
 * how it is titled, docking back, the lock button, maximizing, the native window style, panel
 * settings that reach windows already open, and events published only to the plugins sharing the
 * sender's window. Tests that change a panel-wide setting put it back in a finally block so that a
 * failing assertion still leaves the fixed value in place. RequestedState reads the window state
 * the code asked for rather than the state the platform reports.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TORREBEX.Core.FloatForm;
using Xunit;

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 浮动窗口：弹出、停靠回去、锁定、标题、最大化、原生样式和按窗口发布事件
    /// </summary>
    public class FloatingTests
    {
        private static IPluginOper Oper
        {
            get { return PluginOperTests.Oper; }
        }

        private static PluginBase OpenFloat(string id)
        {
            // IsFloat makes the operator open the plugin in a new floating window instead of as a
            // document tab.
            return Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, id) { IsFloat = true });
        }

        /// <summary>
        /// 请求的窗口状态：Mono报告的是X服务器的状态，没有窗口管理器时总是Normal，
        /// 因此读取它记下的请求状态
        /// </summary>
        private static FormWindowState RequestedState(Form form)
        {
            // Type.GetType("Mono.Runtime") returns null on any runtime other than Mono, where
            // WindowState can be trusted.
            if (Type.GetType("Mono.Runtime") == null)
                return form.WindowState;
            // window_state is a private field of Mono's Form; reading it with reflection throws if
            // the field is absent.
            return (FormWindowState)typeof(Form).GetField("window_state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void OpenFloat_ShowsThemedWindowCentredWithTitle()
        {
            UiThread.Run(panel =>
            {
                PluginBase plugin = OpenFloat("f");
                plugin.Text = "title f";

                FloatWindow window = plugin.Pane.FloatWindow;
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                Assert.True(plugin.IsFloat);
                Assert.IsType<ThemeFloatWindow>(window);
                // The window is centred from the plugin's Size0: on a 1920x1080 screen with Size0
                // 800x600 it opens at (560, 240).
                Assert.Equal(new Point(screen.Width / 2 - plugin.Size0.Width / 2, screen.Height / 2 - plugin.Size0.Height / 2), window.Location);
                // The float window takes its caption from the plugin's Text, which was set after
                // opening.
                Assert.Equal("title f", window.Text);
                Assert.Contains(window, panel.FloatWindows);
                Assert.Contains("f:Floated", UiThread.Events);
            });
        }

        [Fact]
        public void IsFloatFalse_DocksBackAndClosesTheWindow()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                DockPane pane = b.Pane;

                // b leaves the document pane for a new float window, and a becomes the active tab
                // of the pane b left.
                b.IsFloat = true;
                FloatWindow window = b.Pane.FloatWindow;
                Assert.NotNull(window);
                Assert.Same(a, pane.ActiveContent);

                // Docking back returns b to the same pane object, closes and disposes the now
                // empty window, and removes it from panel.FloatWindows.
                b.IsFloat = false;
                UiThread.Pump();
                Assert.Same(pane, b.Pane);
                Assert.Equal(DockState.Document, b.DockState);
                Assert.True(window.IsDisposed);
                Assert.Empty(panel.FloatWindows);
            });
        }

        [Fact]
        public void FloatWndLock_LocksAndUnlocks()
        {
            UiThread.Run(panel =>
            {
                // The lock button only exists while the panel shows it, so the setting is switched
                // on before the window is created.
                panel.ShowFloatWindowLockButton = true;
                try
                {
                    PluginBase plugin = OpenFloat("f");
                    FloatWindow window = plugin.Pane.FloatWindow;

                    Oper.SetFloatWndLock("f", WndLockStatus.Lock);
                    Assert.True(window.LockFloatWindowPlugin);
                    // While the window is locked, setting IsFloat to false is ignored and the
                    // plugin stays floating.
                    plugin.IsFloat = false;
                    Assert.True(plugin.IsFloat);

                    // 锁定后显示的是解锁按钮：单击它解锁
                    Point box = window.GetLockBoxBounds().Location + new Size(3, 3);
                    MethodInfo mouse = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
                    // Move, down and up are sent at the same point, 3 px inside the lock box's
                    // top-left corner, in the order of a real click.
                    typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { new MouseEventArgs(MouseButtons.None, 0, box.X, box.Y, 0) });
                    typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { new MouseEventArgs(MouseButtons.Left, 1, box.X, box.Y, 0) });
                    mouse.Invoke(window, new object[] { new MouseEventArgs(MouseButtons.Left, 1, box.X, box.Y, 0) });
                    Assert.False(window.LockFloatWindowPlugin);

                    Oper.SetFloatWndLock("f", WndLockStatus.Lock);
                    // Locking twice is not needed: an explicit Unlock clears the lock set just
                    // before it.
                    Oper.SetFloatWndLock("f", WndLockStatus.Unlock);
                    Assert.False(window.LockFloatWindowPlugin);
                }
                finally
                {
                    panel.ShowFloatWindowLockButton = false;
                }
            });
        }

        [Fact]
        public void FloatWndTitle_StaysOverThePluginTitle()
        {
            UiThread.Run(panel =>
            {
                PluginBase plugin = OpenFloat("f");

                // A title set on the float window is kept even after the plugin's own Text changes
                // later.
                Oper.SetFloatWndTitle("f", "my window");
                plugin.Text = "changed";

                Assert.Equal("my window", plugin.Pane.FloatWindow.Text);
            });
        }

        [Fact]
        public void Maximum_FloatsAndMaximizes()
        {
            UiThread.Run(panel =>
            {
                PluginBase plugin = PluginOperTests.Open("m");

                // Maximum works on a docked plugin: it floats the plugin first, then asks for a
                // maximized float window.
                Oper.Maximum("m");

                Assert.True(plugin.IsFloat);
                // The state is read through RequestedState because a runtime without a window
                // manager can report Normal even after maximizing.
                Assert.Equal(FormWindowState.Maximized, RequestedState(plugin.FloatPane.FloatWindow));
            });
        }

        [Fact]
        public void NativeStyle_GivesAPlainWindow()
        {
            UiThread.Run(panel =>
            {
                panel.FloatWindowStyle = FloatWindowStyle.Native;
                try
                {
                    PluginBase plugin = OpenFloat("n");

                    FloatWindow window = plugin.Pane.FloatWindow;
                    // The native style uses a plain FloatWindow with a normal border and no
                    // padding, where the themed window reserves its caption through Padding.
                    Assert.IsNotType<ThemeFloatWindow>(window);
                    Assert.NotEqual(FormBorderStyle.None, window.FormBorderStyle);
                    Assert.Equal(Padding.Empty, window.Padding);
                }
                finally
                {
                    panel.FloatWindowStyle = FloatWindowStyle.Theme;
                }
            });
        }

        [Fact]
        public void CurrentWindowJobs_SeeOnlyTheSendersWindow()
        {
            UiThread.Run(panel =>
            {
                PluginBase docked = PluginOperTests.Open("docked");
                PluginBase f1 = OpenFloat("f1");
                // With only PrecPluginID set, f2 joins f1's pane and so shares f1's float window;
                // "other" gets a window of its own.
                PluginBase f2 = Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "f2") { PrecPluginID = "f1" });
                PluginBase other = OpenFloat("other");
                foreach (PluginBase plugin in new[] { docked, f1, f2, other })
                    plugin.EventSubscribe();

                // Passing true limits delivery to plugins in the sender's window, f1 and f2. An
                // extra plugin ID, here "docked", is also reached and is served first, and null
                // adds no one.
                f1.EventPublish("near", true);
                f1.EventPublish("plus", true, "docked");
                f1.EventPublish("none", true, null);

                Assert.Same(f1.Pane.FloatWindow, f2.Pane.FloatWindow);
                Assert.Equal(new[] { "f1:Msg near from f1", "f2:Msg near from f1", "docked:Msg plus from f1", "f1:Msg plus from f1", "f2:Msg plus from f1",
                    "f1:Msg none from f1", "f2:Msg none from f1" },
                    UiThread.Events.Where(e => e.Contains("Msg")));
                // 浮动插件排在停靠插件之后，同一窗口的相邻
                string opened = string.Join(",", Oper.GetOpendPlugins().Select(p => p.PluginID));
                // Either order of the two float windows is accepted, but within f1's window f2
                // comes before f1, after the docked plugin.
                Assert.Contains(opened, new[] { "docked,f2,f1,other", "docked,other,f2,f1" });
                Assert.Equal(new[] { "f1", "f2" }, Oper.SearchPlugins("f", "f2").Select(p => p.PluginID).OrderBy(id => id));

                // 一个浮动窗口中二十个插件，小数点为逗号的区域设置下也各占一项、按窗格中的顺序
                PluginOper oper = (PluginOper)Oper;
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                int maxPluginCount = oper.MaxPluginCount;
                try
                {
                    // With four plugins already open, eighteen more (f3 to f20) need a limit of at
                    // least 22, so it is raised to 30 and restored in finally.
                    oper.MaxPluginCount = 30;
                    for (int i = 3; i <= 20; i++)
                        Oper.OpenPlugin(new PluginOpenParam(PluginOperTests.Dll, PluginOperTests.Recording, "f" + i) { PrecPluginID = "f1" });
                    // German culture uses a comma as the decimal separator; the order returned for
                    // f1's pane must still match the pane's Contents one for one.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    Assert.Equal(f1.Pane.Contents.Cast<PluginBase>(), Oper.GetOpendPlugins().Where(p => p.Pane == f1.Pane));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    oper.MaxPluginCount = maxPluginCount;
                }
            });
        }

        [Fact]
        public void PanelFloatSettings_ApplyToOpenWindows()
        {
            UiThread.Run(panel =>
            {
                ThemeFloatWindow window = (ThemeFloatWindow)OpenFloat("f").Pane.FloatWindow;

                // Changes to the panel reach a float window that is already open: a caption height
                // of 40 also sets the window's top padding to 40.
                panel.FloatWindowCaptionHeight = 40;
                panel.FloatWindowCaptionBackColor = Color.Green;
                panel.FloatWindowMaximizeBox = false;
                try
                {
                    Assert.Equal(40, window.CaptionHeight);
                    Assert.Equal(40, window.Padding.Top);
                    Assert.Equal(Color.Green, window.CaptionBackColor);
                    Assert.False(window.MaximizeBox);
                }
                finally
                {
                    // The caption height, colour and maximize box are set back to fixed values,
                    // even if an assertion above failed.
                    panel.FloatWindowCaptionHeight = 32;
                    panel.FloatWindowCaptionBackColor = Color.FromArgb(75, 159, 216);
                    panel.FloatWindowMaximizeBox = true;
                }
            });
        }
    }
}

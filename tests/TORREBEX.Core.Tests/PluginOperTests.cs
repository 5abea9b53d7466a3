/*
 * Opens test plugins from the test plugin assembly through UcfContext.PluginOper on the panel
 * given by UiThread.Run, and checks what the operator does: opening with parameters, reopening an
 * ID, refusing a clash of classes, the limit on open plugins, placement beside another plugin or
 * at a panel side, skipping bad entries in a batch, closing with cancellation, queries for open
 * and active plugins, tiling, searching, the tab menu and the order of plugin events. The helpers
 * Open, OpenBeside and Screen are also used by the docking, floating and layout tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 通过UcfContext.PluginOper在窗体中的面板上打开测试插件
    /// </summary>
    public class PluginOperTests
    {
        /// <summary>
        /// Assembly and class names of the test plugins; Recording is the plugin whose events
        /// appear in UiThread.Events.
        /// </summary>
        internal const string Dll = "TORREBEX.Core.TestPlugins";
        internal const string Recording = "TestPlugins.RecordingPlugin";
        internal const string Other = "TestPlugins.OtherPlugin";

        internal static IPluginOper Oper
        {
            get { return UcfContext.PluginOper; }
        }

        internal static PluginBase Open(string id, params object[] innerParams)
        {
            return Oper.OpenPlugin(Dll, Recording, id, innerParams);
        }

        /// <summary>
        /// Opens "id" next to the plugin "prec" in the given direction; with a null prec an Out
        /// direction docks at the panel's edge.
        /// </summary>
        internal static PluginBase OpenBeside(string id, string prec, DockDirection direction, bool isFloat = false)
        {
            return Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, id) { PrecPluginID = prec, Direction = direction, IsFloat = isFloat });
        }

        [Fact]
        public void OpenPlugin_OpensDocumentTabWithParams()
        {
            UiThread.Run(panel =>
            {
                PluginOpenParam param = new PluginOpenParam(Dll, Recording, "p1", "a", 2);
                PluginBase plugin = Oper.OpenPlugin(param);

                // GetPluginType resolves the DLL and class names in the parameters to the same
                // type the operator instantiated.
                Assert.Same(plugin.GetType(), param.GetPluginType());

                Assert.Equal(new object[] { "a", 2 }, plugin.InnerParams);
                Assert.Equal(DockState.Document, plugin.DockState);
                Assert.Same(plugin, plugin.Pane.ActiveContent);
                Assert.Contains(plugin, panel.Contents);
                Assert.True(plugin.Visible);
                Assert.True(plugin.IsActivated);
            });
        }

        [Fact]
        public void OpenPlugin_SameIdActivatesWithNewParams()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a", 1);
                Open("b");

                // Reopening an existing ID returns the same instance with its parameters replaced
                // by the new ones and makes it active, without adding a tab.
                PluginBase again = Open("a", 2);

                Assert.Same(a, again);
                Assert.Equal(new object[] { 2 }, a.InnerParams);
                Assert.Same(a, a.Pane.ActiveContent);
                Assert.Same(a, panel.ActiveContent);
                Assert.Equal(2, panel.Contents.Count);

                // 未经关闭就释放的插件留下的缓存项被新插件替换
                Open("b").Dispose();
                PluginBase b = Open("b");
                Assert.Same(b, Open("b"));
            });
        }

        [Fact]
        public void OpenPlugin_SameIdOtherClassIsRefused()
        {
            UiThread.Run(panel =>
            {
                Open("a");

                // An ID in use by another class is refused, and the message names the class
                // already holding it.
                PluginException e = Assert.Throws<PluginException>(() => Oper.OpenPlugin(Dll, Other, "a"));

                Assert.Contains(Recording, e.Message);
                Assert.Single(panel.Contents);
            });
        }

        [Fact]
        public void OpenPlugin_MaxPluginCountStopsTheNextOpen()
        {
            UiThread.Run(panel =>
            {
                for (int i = 0; i < 8; i++)
                    Open("m" + i);

                // The limit here is eight: the ninth open throws, reports the limit and adds
                // nothing to the panel.
                OutOfMaxPluginCountException e = Assert.Throws<OutOfMaxPluginCountException>(() => Open("m8"));

                Assert.Equal(8, e.MaxPluginCount);
                Assert.Equal(8, panel.Contents.Count);
            });
        }

        [Fact]
        public void OpenPlugin_PlacesBesidePrecPluginOrAtPanelSide()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase b = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "b") { PrecPluginID = "a", Direction = DockDirection.Right });
                PluginBase c = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "c") { PrecPluginID = "b", Direction = DockDirection.Bottom });
                PluginBase d = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "d") { PrecPluginID = "a", Direction = DockDirection.OutLeft });
                // With no PrecPluginID, OutBottom docks at the panel's bottom edge, below every
                // document pane.
                PluginBase e = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "e") { Direction = DockDirection.OutBottom });
                UiThread.Pump();

                Rectangle ra = Screen(a), rb = Screen(b), rc = Screen(c), rd = Screen(d), re = Screen(e);
                Assert.True(rb.Left > ra.Right && rb.Top == ra.Top);
                Assert.True(rc.Top > rb.Bottom && rc.Left == rb.Left);
                // OutLeft leaves the document area even though a is named, docking d in the left
                // side window.
                Assert.Equal(DockState.DockLeft, d.DockState);
                Assert.True(rd.Right < ra.Left);
                Assert.Equal(DockState.DockBottom, e.DockState);
                Assert.True(re.Top > ra.Bottom && re.Top > rc.Bottom);
            });
        }

        internal static Rectangle Screen(PluginBase plugin)
        {
            // Screen coordinates let panes that sit in different parent controls be compared with
            // one another.
            return plugin.Pane.RectangleToScreen(plugin.Pane.ClientRectangle);
        }

        [Fact]
        public void OpenPlugins_SkipsBadEntriesWithLogLines()
        {
            UiThread.Run(panel =>
            {
                Oper.OpenPlugins(new[]
                {
                    new PluginOpenParam(Dll, Recording, "x"),
                    new PluginOpenParam(Dll, Recording, " "),
                    new PluginOpenParam(Dll, "TestPlugins.NoSuchPlugin", "z"),
                    new PluginOpenParam(Dll, "TestPlugins.No{0}Such", "w"),
                    new PluginOpenParam(Dll, Recording, "y")
                });

                Assert.Equal(new[] { "x", "y" }, panel.Contents.Select(c => c.ContentID));
                string log = string.Concat(Directory.GetFiles(UcfContext.LogDir, "*_File.log").Select(File.ReadAllText));
                Assert.Contains("TestPlugins.NoSuchPlugin", log);
                Assert.Contains("DllName=" + Dll + ",ClassFullName=" + Recording, log);
                // The name with {0} is logged word for word rather than read as a format
                // placeholder.
                Assert.Contains("classFullName=TestPlugins.No{0}Such", log);
            });
        }

        [Fact]
        public void Close_ClosesAndClosingCanCancel()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase keep = Open("keep");
                bool cancel = true;
                keep.PluginClosing += (p, e) => e.Cancel = cancel;
                Open("b");
                Open("c");

                DockPane pane = a.Pane;
                // ClosePlugin returns true when it closes the plugin and false for an ID that is
                // no longer open.
                Assert.True(Oper.ClosePlugin("a"));
                Assert.True(a.IsDisposed);
                Assert.False(Oper.ClosePlugin("a"));
                // 关闭的插件不再挂在窗格的切换处理上
                Delegate actived = (Delegate)typeof(DockPane).GetField("contentActived", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pane);
                Assert.DoesNotContain(actived.GetInvocationList(), d => d.Target == a);
                Assert.Contains(actived.GetInvocationList(), d => d.Target == keep);
                // keep cancels in PluginClosing, so closing it returns false and the plugin is not
                // disposed.
                Assert.False(Oper.ClosePlugin("keep"));
                Assert.False(keep.IsDisposed);

                // CloseButThis closes every plugin except b, but keep still refuses, so both
                // remain in their original order.
                Oper.CloseButThis("b");
                Assert.Equal(new[] { "keep", "b" }, panel.Contents.Select(c => c.ContentID));

                Oper.CloseAll();
                Assert.Equal(new[] { "keep" }, panel.Contents.Select(c => c.ContentID));
                // Clearing the flag lets keep be closed once the test has finished.
                cancel = false;
            });
        }

        [Fact]
        public void ClosePlugin_ClosesAPluginNeverShown()
        {
            UiThread.Run(panel =>
            {
                Open("a");
                PluginBase quiet = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "quiet") { IsOpenNoActive = true });
                // IsOpenNoActive left the plugin hidden, so its window handle was never created.
                Assert.False(quiet.IsHandleCreated);

                Assert.True(Oper.ClosePlugin("quiet"));
                Assert.Equal(new[] { "quiet:Closing", "quiet:Closed" }, UiThread.Events.Where(e => e.StartsWith("quiet:Clos")));
                // After closing, the same ID gives a new instance rather than the disposed one.
                Assert.NotSame(quiet, Open("quiet"));
                Assert.Equal(2, panel.Contents.Count);
            });
        }

        [Fact]
        public void Queries_ReportOpenAndActivePlugins()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase b = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "b") { PrecPluginID = "a", Direction = DockDirection.Right });
                PluginBase c = Open("c");

                // Without PrecPluginID, c joins a's pane as a tab, while b has its own pane to the
                // right.
                Assert.Same(a.Pane, c.Pane);
                Assert.Same(c, ((PluginOper)Oper).GetFocused());
                // GetActivatedPlugins gives the active content of each pane: c in a's pane and b
                // in its own.
                Assert.Equal(new[] { b, c }, Oper.GetActivatedPlugins().OrderBy(p => p.PluginID));

                Assert.Same(a, Oper.Activate("a"));
                Assert.Same(a, ((PluginOper)Oper).GetFocused());
                Assert.Equal(new[] { a, b }, Oper.GetActivatedPlugins().OrderBy(p => p.PluginID));
                // Open plugins are listed pane by pane, so c comes before b although b was opened
                // first.
                Assert.Equal(new[] { a, c, b }, Oper.GetOpendPlugins());
            });
        }

        [Fact]
        public void ClosingActivePlugin_ActivatesTheOneActiveBeforeIt()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                Open("b");
                Open("c");
                Oper.Activate("a");
                Open("d");

                // Closing the active plugin goes back through the activation history: a was active
                // before d, so a returns rather than c.
                Oper.ClosePlugin("d");

                Assert.Same(a, panel.ActiveContent);
                Assert.Same(a, a.Pane.ActiveContent);
                Assert.True(a.IsActivated);
            });
        }

        [Fact]
        public void PluginsTile_LaysDocumentsSideBySideOrStacked()
        {
            UiThread.Run(panel =>
            {
                // b单独在右侧的窗格中：排列时该窗格清空关闭，b不随之释放
                PluginBase a = Open("a");
                PluginBase b = Oper.OpenPlugin(new PluginOpenParam(Dll, Recording, "b") { PrecPluginID = "a", Direction = DockDirection.Right });
                PluginBase[] plugins = { a, b, Open("c") };

                // Horizontal tiling gives each document its own pane, side by side with widths
                // within 4 px and the same top.
                Oper.PluginsTile(Orientation.Horizontal);
                UiThread.Pump();
                Rectangle[] rects = plugins.Select(Screen).ToArray();
                Assert.Equal(3, plugins.Select(p => p.Pane).Distinct().Count());
                Assert.True(rects[0].Right < rects[1].Left && rects[1].Right < rects[2].Left);
                Assert.True(rects.Max(r => r.Width) - rects.Min(r => r.Width) <= 4);
                Assert.True(rects.All(r => r.Top == rects[0].Top));

                // Tiling with an ID rearranges only that plugin's pane, here stacking it below a.
                Oper.PluginsTile(Orientation.Vertical, "b");
                UiThread.Pump();
                Assert.True(Screen(plugins[1]).Top > Screen(plugins[0]).Bottom);
                // 只有b的窗格改为上下，从它分割出的c仍在它右侧
                Assert.True(Screen(plugins[2]).Left > Screen(plugins[1]).Right && Screen(plugins[2]).Top == Screen(plugins[1]).Top);
            });
        }

        [Fact]
        public void SearchPlugins_FindsById()
        {
            UiThread.Run(panel =>
            {
                Open("order-1");
                Open("order-2");
                Open("client");

                // Matching is by a part of the ID: "order" finds both order IDs, and "cli" finds
                // only client.
                Assert.Equal(new[] { "order-1", "order-2" }, Oper.SearchPlugins("order").Select(p => p.PluginID).OrderBy(s => s));
                Assert.Equal(new[] { "client" }, Oper.SearchPlugins("cli", "order-1").Select(p => p.PluginID));
            });
        }

        [Fact]
        public void TabMenu_ClosesThisOthersOrAll()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = Open("a");
                PluginBase b = Open("b");
                Open("c");
                Open("d");
                // The menu is shared through a's tab; Tag names the plugin a command acts on.
                ContextMenuStrip menu = a.TabPageContextMenuStrip;
                Assert.Equal(new[] { "关闭此窗口", "关闭除此窗口以外的所有窗口", "关闭所有窗口", "弹出当窗口并最大化" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));

                menu.Tag = b;
                menu.Items[0].PerformClick();
                Assert.True(b.IsDisposed);

                // With Tag cleared, the command falls back to the plugin owning the menu, so
                // everything except a is closed.
                menu.Tag = null;
                menu.Items[1].PerformClick();
                Assert.Equal(new[] { "a" }, panel.Contents.Select(c => c.ContentID));

                menu.Items[2].PerformClick();
                Assert.Empty(panel.Contents);
            });
        }

        [Fact]
        public void PluginEvents_FireInOrder()
        {
            UiThread.Run(panel =>
            {
                Open("a");
                Open("b");
                Oper.ClosePlugin("b");

                // Opening b deactivates a before b becomes active, and closing b reactivates a
                // after b's Closed event.
                Assert.Equal(new[]
                {
                    "a:Opening", "a:Actived", "a:Opened",
                    "b:Opening", "a:Deactiving", "a:Deactived", "b:Actived", "b:Opened",
                    "b:Closing", "b:Closed", "a:Actived"
                }, UiThread.Events);
            });
        }
    }
}

/*
 * Saves the current docking arrangement as a named layout file through the plugin operator, lists
 * the saved layouts and reopens them. Each test first points the operator at a new, uniquely named
 * directory under the base directory, so files from other tests are never seen. The main test
 * closes everything, reopens the saved layout and compares IDs, parameters, positions, dock
 * states, float bounds and the order of open events with what was saved, then checks that a layout
 * naming a missing class fails without leaving the panel's layout suspended.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 布局文件：保存、列出和重新打开
    /// </summary>
    public class LayoutTests
    {
        private static IPluginOper Oper
        {
            get { return PluginOperTests.Oper; }
        }

        private static string NewLayoutsDir()
        {
            // The "N" format writes the GUID as 32 hex digits without dashes, giving a directory
            // name that no other test uses.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layouts-" + Guid.NewGuid().ToString("N"));
            Oper.SetLayoutsDir(dir);
            return dir;
        }

        [Fact]
        public void SavedLayout_ReopensThePluginsInTheirPlaces()
        {
            UiThread.Run(panel =>
            {
                string dir = NewLayoutsDir();
                PluginBase a = PluginOperTests.OpenBeside("a", null, DockDirection.None);
                PluginOperTests.OpenBeside("b", "a", DockDirection.Right);
                PluginOperTests.OpenBeside("c", null, DockDirection.OutBottom);
                PluginBase f = PluginOperTests.OpenBeside("f", null, DockDirection.None, true);
                Rectangle floatBounds = f.Pane.FloatWindow.Bounds;
                UiThread.Pump();

                // SaveLayouts returns the IDs of the saved plugins in layout order, docked and
                // floating alike.
                Assert.Equal(new[] { "a", "b", "c", "f" }, Oper.SaveLayouts("work").ToArray());
                Oper.CloseAll();
                UiThread.Pump();
                Assert.Empty(panel.Contents);
                UiThread.Events.Clear();

                // The callback gives each restored plugin its inner parameters from its ID, so "a"
                // is reopened with "p-a".
                Oper.OpenLayouts("work", id => new object[] { "p-" + id });
                UiThread.Pump();

                PluginBase[] plugins = Oper.GetOpendPlugins().ToArray();
                Assert.Equal(new[] { "a", "b", "c", "f" }, plugins.Select(p => p.PluginID));
                Assert.True(plugins.All(p => p.InnerParams.Single().Equals("p-" + p.PluginID)));
                Assert.Same(plugins[0].Pane, plugins[1].Pane.NestedDockingStatus.PreviousPane);
                Assert.True(PluginOperTests.Screen(plugins[1]).Left > PluginOperTests.Screen(plugins[0]).Right);
                Assert.Equal(DockState.DockBottom, plugins[2].DockState);
                Assert.True(plugins[3].IsFloat);
                Assert.Equal(floatBounds, plugins[3].Pane.FloatWindow.Bounds);
                // Every plugin raises Opening before any raises Opened, so the layout is built in
                // full before the Opened events fire.
                Assert.Equal(new[] { "a:Opening", "b:Opening", "c:Opening", "f:Opening", "a:Opened", "b:Opened", "c:Opened", "f:Opened" },
                    UiThread.Events.Where(e => e.EndsWith("Opening") || e.EndsWith("Opened")));

                // 布局中的插件类已不存在：打开失败，面板的布局不停在挂起中
                File.WriteAllText(Path.Combine(dir, "broken.config"), File.ReadAllText(Path.Combine(dir, "work.config")).Replace(PluginOperTests.Recording, "TestPlugins.Missing"));
                Assert.Throws<PluginException>(() => Oper.OpenLayouts("broken"));
                PluginBase d = PluginOperTests.OpenBeside("d", null, DockDirection.None);
                UiThread.Pump();
                int width = PluginOperTests.Screen(d).Width;
                // A panel whose layout was still suspended would not resize d; the check expects d
                // to shrink by exactly the 100 px taken from the parent.
                panel.Parent.Width -= 100;
                UiThread.Pump();
                int narrower = PluginOperTests.Screen(d).Width;
                // The parent's width is put back before the assertion, so a failure does not leave
                // it narrower.
                panel.Parent.Width += 100;
                Assert.Equal(width - 100, narrower);
            });
        }

        [Fact]
        public void LayoutInfos_ListLayoutsAndSkipOtherFiles()
        {
            UiThread.Run(panel =>
            {
                string dir = NewLayoutsDir();
                PluginOperTests.OpenBeside("a", null, DockDirection.None);
                PluginOperTests.OpenBeside("b", "a", DockDirection.Right);
                // ToList enumerates the returned IDs fully before the directory is inspected.
                Oper.SaveLayouts("work").ToList();
                // A file without the .config extension in the same directory is ignored when
                // listing layouts.
                File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a layout");

                LayoutInfo info = Oper.GetLayoutInfos().Single();

                Assert.Equal("work", info.Name);
                Assert.Equal(new[] { "a", "b" }, info.PluginIDs);
                // UpdateTime is the last write time of the layout's .config file.
                Assert.Equal(File.GetLastWriteTime(Path.Combine(dir, "work.config")), info.UpdateTime);
                // A name containing ".config" in the middle is kept whole: the layout is listed as
                // "v.config.2".
                Oper.SaveLayouts("v.config.2").ToList();
                Assert.Contains("v.config.2", Oper.GetLayoutInfos().Select(i => i.Name));
            });
        }

        [Fact]
        public void SetLayoutsDir_MovesWhereLayoutsAreSaved()
        {
            UiThread.Run(panel =>
            {
                string first = NewLayoutsDir();
                PluginOperTests.OpenBeside("a", null, DockDirection.None);
                Oper.SaveLayouts("one").ToList();

                string second = NewLayoutsDir();
                Oper.SaveLayouts("two").ToList();

                // Moving the directory leaves the first layout on disk, but listing only looks at
                // the current directory.
                Assert.True(File.Exists(Path.Combine(first, "one.config")));
                Assert.True(File.Exists(Path.Combine(second, "two.config")));
                Assert.Equal(new[] { "two" }, Oper.GetLayoutInfos().Select(i => i.Name));
            });
        }
    }
}

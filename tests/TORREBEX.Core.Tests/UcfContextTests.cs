/*
 * Tests the static UcfContext facade: event handlers reaching the plugin manager, file logging
 * tagged with the current user, the I/O log level and its saved copy, container lifetimes, plugin
 * event publishing, theme switching and saving, and the T2 subscriber and publisher caches. Tests
 * that need forms run through UiThread on its single form thread. The handler test runs in a
 * separate application domain, so the handlers it adds never reach the other tests. The tests
 * share UcfContext's static state and rely on the assembly attribute in UiThread that turns off
 * parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORREBEX.Core.ThemeForm.Theme;
using TORREBEX.Log;
using Xunit;

namespace TORREBEX.Core.Tests
{
    public class UcfContextTests
    {
        class Service
        {
        }

        interface IGreeter
        {
        }

        class Greeter : IGreeter
        {
        }

        /// <summary>
        /// 监听添加后不能移除：在单独的应用程序域中运行
        /// </summary>
        [Fact]
        public void AddEventHandler_ReachesThePluginManagerBeforeOrAfterItsFirstUse()
        {
            // The current setup information is passed so the new domain loads from the same base
            // directory and configuration; finally unloads it even when the assertion fails.
            AppDomain domain = AppDomain.CreateDomain("listener", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs the static method inside the new domain, and the only way its
                // result comes back is as a string array stored in that domain's data.
                domain.DoCallBack(ListenBeforeAndAfterFirstUse);
                Assert.Equal(new[] { "before:PluginOper:GetOpendPlugins", "after:PluginOper:GetOpendPlugins" }, (string[])domain.GetData("calls"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ListenBeforeAndAfterFirstUse()
        {
            List<string> calls = new List<string>();
            // One handler is added before UcfContext.PluginOper is first read and one after; the
            // expected array shows both see the GetOpendPlugins call, so handlers added after the
            // plugin manager exists still reach it.
            UcfContext.AddEventHandler((name, param) => { calls.Add("before:" + name); return null; });
            IPluginOper oper = UcfContext.PluginOper;
            UcfContext.AddEventHandler((name, param) => { calls.Add("after:" + name); return null; });
            oper.GetOpendPlugins();
            // Only names containing "PluginOper:" are kept, so other events raised in this domain
            // don't break the exact comparison.
            AppDomain.CurrentDomain.SetData("calls", calls.Where(c => c.Contains("PluginOper:")).ToArray());
        }

        [Fact]
        public void Logging_WritesTheLogFileWithTheUser()
        {
            // Entries are expected in the form "[LEVEL] [user] [source] message"; for an exception
            // the message part is the exception's message, here "broken".
            UcfContext.SetUser("tester");
            UcfContext.LogInfo("hello log", "here");
            UcfContext.LogException(new InvalidOperationException("broken"), "there");

            // Every *_File.log in LogDir is read and joined, so the test doesn't depend on which
            // file name the logger picked.
            string log = string.Concat(Directory.GetFiles(UcfContext.LogDir, "*_File.log").Select(File.ReadAllText));
            Assert.Contains("[INFO] [tester] [here] hello log", log);
            Assert.Contains("[EXCEPTION] [tester] [there] broken", log);
        }

        [Fact]
        public void IoLogLevel_SavedToSettingsFileIsReadByANewLogger()
        {
            // Without the second argument the level changes only in memory, so a new HsLogger
            // still reads a different level; passing true saves it, and the last call saves Off so
            // Debug isn't left in the settings.
            UcfContext.SetIoLogLevel(HSLogLevel.Warn);
            Assert.Equal(HSLogLevel.Warn, UcfContext.IoLogLevel);
            Assert.NotEqual(HSLogLevel.Warn, new HsLogger(HSLogType.File).IoLogLevel);

            UcfContext.SetIoLogLevel(HSLogLevel.Debug, true);
            Assert.Equal(HSLogLevel.Debug, new HsLogger(HSLogType.File).IoLogLevel);
            UcfContext.SetIoLogLevel(HSLogLevel.Off, true);
        }

        [Fact]
        public void Container_RegistersWithBothLifetimes()
        {
            // With no lifetime given, GetObj returns a new instance each call; the Single
            // registration named "one" returns the same instance, and the unregistered name "two"
            // reports false and makes GetObj throw.
            UcfContext.RegistObj<Service>();
            UcfContext.RegistObj<IGreeter, Greeter>(EnumLifeTime.Single, "one");

            Assert.NotSame(UcfContext.GetObj<Service>(), UcfContext.GetObj<Service>());
            Assert.Same(UcfContext.GetObj<IGreeter>("one"), UcfContext.GetObj<IGreeter>("one"));
            Assert.IsType<Greeter>(UcfContext.GetObj<IGreeter>("one"));
            Assert.True(UcfContext.IsRegistered<IGreeter>("one"));
            Assert.False(UcfContext.IsRegistered<IGreeter>("two"));
            Assert.True(UcfContext.IsRegistered(typeof(Service)));
            Assert.ThrowsAny<Exception>(() => UcfContext.GetObj<IGreeter>("two"));
        }

        [Fact]
        public void EventPublish_ReachesSubscribedPluginsOrOnlyTargets()
        {
            UiThread.Run(panel =>
            {
                PluginBase a = PluginOperTests.Open("a");
                PluginBase b = PluginOperTests.Open("b");
                PluginBase c = PluginOperTests.Open("c");
                b.EventSubscribe();
                c.EventSubscribe();

                // Plugin a never subscribes, so the broadcast reaches only b and c, and the call
                // targeting "c" reaches only c; UiThread.Events holds just this test's entries.
                a.EventPublish("all");
                a.EventPublish("one", "c");

                Assert.Equal(new[] { "b:Msg all from a", "c:Msg all from a", "c:Msg one from a" }, UiThread.Events.Where(e => e.Contains("Msg")));
            });
        }

        [Fact]
        public void Themer_ChangesSavesAndLoadsTheAppTheme()
        {
            ControlTheme changed = null;
            // The handler keeps the last theme raised; an unknown style returns false and raises
            // nothing, so changed stays null.
            UcfContext.Themer.EventThemeChanged += t => changed = t;

            Assert.False(UcfContext.Themer.ChangeAppTheme("no such theme"));
            Assert.Null(changed);
            Assert.True(UcfContext.Themer.ChangeAppTheme("VS2013"));
            Assert.Equal("VS2013", changed.ThemeStyle);
            Assert.IsType<ThemeVS2013>(changed.Theme);

            // LastThemeStyle is cleared after saving, so the assertion only passes if Load reads
            // the style back.
            UcfContext.Themer.SaveAppTheme();
            UcfContext.Themer.LastThemeStyle = null;
            UcfContext.Themer.Load();
            Assert.Equal("VS2013", UcfContext.Themer.LastThemeStyle);
        }

        [Fact]
        public void T2_ReportsTheLinkAndKeepsOneSubscriberPerTopic()
        {
            Assert.Equal(1, UcfContext.T2Status);
            // The second call, passing 5, returns the cached subscriber, and its Timeout is still
            // 30000, so the extra argument doesn't replace the object made by the first call for
            // the topic.
            Assert.Same(UcfContext.GetSubscriber("quotes"), UcfContext.GetSubscriber("quotes", 5));
            Assert.Equal(30000, UcfContext.GetSubscriber("quotes").Timeout);
            Assert.Same(UcfContext.GetPublisher("orders"), UcfContext.GetPublisher("orders"));
        }
    }
}

/*
 * Keeps one STA thread that runs a host form holding a PluginPanel, started on the first Run, and
 * moves each test onto it with Invoke. Each Run resets the plugin event list in domain data, runs
 * the test, closes every form docked in the panel and pumps messages, then rethrows any failure on
 * the calling thread. The assembly attribute turns off parallel runs, since all tests share this
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TORREBEX.Core.Tests
{
    /// <summary>
    /// 一个窗体线程上的宿主窗体和停靠面板，所有界面测试都在这个线程上运行。
    /// 面板在进程内不释放（它注册到插件操作类，释放时会结束子进程）。
    /// </summary>
    internal static class UiThread
    {
        /// <summary>
        /// Guards only the lazy start, so two callers can't each start a form thread.
        /// </summary>
        private static readonly object sync = new object();
        private static Form host;
        private static PluginPanel panel;

        /// <summary>
        /// 第一次使用时启动窗体线程（不放在静态构造中：窗体线程要写这些静态字段）
        /// </summary>
        private static void Start()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            // Captured by both the loop and the DomainUnload handler; setting it ends the loop.
            bool stop = false;
            Thread thread = new Thread(() =>
            {
                host = new Form { Width = 1000, Height = 700, Text = "host" };
                panel = new PluginPanel { Dock = DockStyle.Fill };
                host.Controls.Add(panel);
                host.Show();
                ready.Set();
                // 自己的消息循环：结束时不关闭窗体（Application.Run结束时会释放面板）
                while (!stop)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread doesn't keep the process alive if the unload handler never runs.
            thread.IsBackground = true;
            thread.Start();
            // Waits until host and panel are assigned and shown, so Run can call host.Invoke as
            // soon as Start returns.
            ready.WaitOne();
            // 卸载测试程序域之前先让窗体线程正常结束
            AppDomain.CurrentDomain.DomainUnload += (s, e) =>
            {
                stop = true;
                // Waits at most 5000 milliseconds so unloading can't hang on a stuck loop.
                thread.Join(5000);
            };
        }

        /// <summary>
        /// 在窗体线程上运行（libgdiplus不能在多个线程上同时使用）
        /// </summary>
        public static void Run(Action test)
        {
            Run(panel => test());
        }

        /// <summary>
        /// 在窗体线程上运行，结束后关闭所有插件
        /// </summary>
        public static void Run(Action<PluginPanel> test)
        {
            lock (sync)
            {
                if (host == null)
                    Start();
            }
            // Invoke waits for the delegate to finish, so error is set before the check below.
            Exception error = null;
            host.Invoke(new Action(() =>
            {
                try
                {
                    // A new list each run keeps Events limited to the current test.
                    AppDomain.CurrentDomain.SetData("TORREBEX.PluginEvents", new List<string>());
                    test(panel);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    // 关闭而不是直接释放，插件操作类的缓存随关闭事件清除
                    foreach (Form content in panel.Contents.OfType<Form>().ToList())
                    {
                        // Dispose runs only when Close left the form undisposed.
                        content.Close();
                        if (!content.IsDisposed)
                            content.Dispose();
                    }
                    // Lets messages posted while closing be handled before the next test starts.
                    Pump();
                }
            }));
            // ExceptionDispatchInfo keeps the original stack trace, so the failure points into the
            // test rather than here.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// 处理挂起的窗体消息
        /// </summary>
        public static void Pump()
        {
            // Five rounds of DoEvents with 10 millisecond sleeps, about 50 milliseconds, so
            // messages posted by earlier handlers are handled too; it works on the calling
            // thread's queue, so it must run on the form thread.
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static Form Host
        {
            get { return host; }
        }

        /// <summary>
        /// 测试插件记录的事件
        /// </summary>
        public static List<string> Events
        {
            // Null until the first Run stores the list.
            get { return (List<string>)AppDomain.CurrentDomain.GetData("TORREBEX.PluginEvents"); }
        }
    }
}

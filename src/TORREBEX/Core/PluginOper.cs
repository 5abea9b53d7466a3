/*
 * Loads plugin classes from assemblies found through configured directories, creates their
 * instances through UcfContext, and shows them on one static docking panel shared by every
 * instance of this class. Each open plugin is tracked under its plugin ID in a concurrent map of
 * weak references. Opening runs RegistPlugin (find and load the DLL, pick the PluginBase subclass,
 * register it) and then OpenRegistedPlugin (create, configure, cache, show); OnClosed drops the
 * entry when the plugin raises PluginClosed. SetDockPanel must run first, because most operations
 * throw while the static panel is null. When a listener is attached to OnMethodInvoke, each public
 * method hands its call to that listener instead of running its own logic; layouts are stored as
 * .config XML files in a layouts directory.
 */
using TORREBEX.Log;
using Resources.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace TORREBEX.Core
{
    /// <summary>
    /// 插件操作类
    /// </summary>
    public class PluginOper : IPluginOper
    {
        /// <summary> 插件库目录 </summary>
        private string[] PluginDir = null;
        /// <summary> 布局文件路径 </summary>
        private string LayoutsDir = null;
        /// <summary>
        /// 缓存的插件
        /// </summary>
        private ConcurrentDictionary<string, WeakBindings.BindingEntry> cachePlugins = new ConcurrentDictionary<string, WeakBindings.BindingEntry>();

        /// <summary>
        /// 该对象的Panel控件
        /// </summary>
        private static PluginPanel panel;

        /// <summary>
        /// Backing field of MaxPluginCount; the setter stores only positive values, so this field
        /// is never set to zero or a negative number.
        /// </summary>
        private int _maxPluginCount;

        /// <summary>
        /// Each public method checks this event first; when it has a listener, the method passes
        /// the name "PluginOper:&lt;Method&gt;" and its arguments, skips its local logic, and
        /// returns the listener's result cast to its own return type. With several listeners, the
        /// multicast call yields the last listener's return value.
        /// </summary>
        private event MethodInvokeLisener OnMethodInvoke;

        /// <summary>
        /// Message used by every method that throws because SetDockPanel has not yet stored a
        /// panel.
        /// </summary>
        private static string Panel_NULL
        {
            get { return Strings.Plugin_PluginOper_ERRO_HsDockPanel_NULL; }
        }

        private static string ID_NULL
        {
            get { return Strings.Plugin_PluginOper_ERRO_ID_NULL; }
        }

        private static string ID_NULL_PARAM
        {
            // Appends placeholders so string.Format can add the call's names; with dllName "A" and
            // classFullName "B.C" the tail reads "(DllName=A,ClassFullName=B.C)".
            get { return ID_NULL + "。 param:(DllName={0},ClassFullName={1})"; }
        }

        /// <summary>
        /// Formatted with four arguments at both call sites: the requested ID, the DLL name, the
        /// requested class, and the full type name of the plugin already open under that ID.
        /// </summary>
        private string ID_REPEAT
        {
            get { return Strings.Plugin_PluginOper_ERRO_ID_REPEAT; }
        }

        /// <summary>
        /// 插件操作类实例
        /// </summary>
        public PluginOper()
        {
            // Set before reading configuration, so a missing or unparsable value leaves no
            // practical cap; because the setter ignores values below 1, a configured "0" or "-5"
            // also keeps int.MaxValue.
            MaxPluginCount = int.MaxValue;
            try
            {
                // The field starts as null in a new instance, so this branch runs on every
                // construction.
                if (PluginDir == null || PluginDir.Length == 0)
                {
                    // A blank or missing setting throws here; the catch below then wraps that
                    // exception as the inner exception of another PluginException.
                    string str = CoreUtils.DockHelpers.ReadConfigValue(ConfigKey.PluginDir);
                    if (string.IsNullOrWhiteSpace(str)) throw new PluginException(Strings.Plugin_PluginOper_PluginOper_PluginDirException);
                    // Split keeps the order and any empty segments; "Plugins;Ext" yields two
                    // directories, which RegistPlugin searches in that order.
                    string[] dirs = str.Split(';');
                    PluginDir = dirs;
                }
                // The config value is tried first; the default under the application base
                // directory is used only when that value is blank.
                if (string.IsNullOrWhiteSpace(LayoutsDir))
                    LayoutsDir = CoreUtils.DockHelpers.ReadConfigValue(ConfigKey.LayoutsDir);
                if (string.IsNullOrWhiteSpace(LayoutsDir))
                    LayoutsDir = AppDomain.CurrentDomain.BaseDirectory + Strings.Plugin_PluginOper_Layouts_Name;
                // A value that TryParse rejects leaves MaxPluginCount at int.MaxValue.
                string maxPluginCountStr = CoreUtils.DockHelpers.ReadConfigValue(ConfigKey.MaxPluginCount);
                int maxPluginCount = -1;
                if (int.TryParse(maxPluginCountStr, out maxPluginCount))
                {
                    MaxPluginCount = maxPluginCount;
                }
            }
            catch (Exception e)
            {
                // Every failure in the constructor, including the PluginException thrown above,
                // surfaces as this wrapper with the original as inner exception.
                throw new PluginException(Strings.Plugin_PluginOper_PluginOper_Exception, e);
            }
        }

        /// <summary>
        /// Stores the panel used by all instances. Passing the same panel again does nothing, so
        /// the Disposed handler is not attached twice. A null argument fails on the Equals call.
        /// </summary>
        internal static void SetDockPanel(PluginPanel plugin_panel)
        {
            if (!plugin_panel.Equals(panel))
            {
                panel = plugin_panel;
                // Disposing the panel starts the process cleanup in KillCurrProcess.
                panel.Disposed += new EventHandler(OnPanelDisposed);
                // Snapshot of every process sharing this process's name, taken each time a new
                // panel is stored.
                eProcesses = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            }
        }

        private static void OnPanelDisposed(Object sender, EventArgs e)
        {
            KillCurrProcess();
        }

        /// <summary>
        /// Kills same-named processes whose creator is a same-named process that this process
        /// created directly. Process IDs are read through the "Process" performance-counter
        /// category.
        /// </summary>
        private static void KillCurrProcess()
        {
            try
            {
                // Includes the current process itself, since it has the same name.
                Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                int topProcessID = 0;
                // Scans from the end of the array; a process created by a child is matched only
                // against the most recent child found so far in this scan.
                for (int i = processes.Length - 1; i >= 0; i--)
                {
                    Process p = processes[i];
                    int pid = p.Id;
                    // Same-named processes have the counter instances name, name#1, name#2 and so
                    // on, so the instance whose "ID Process" is this process's ID is the one read.
                    string instance = new PerformanceCounterCategory("Process").GetInstanceNames()
                        .First(n => n.StartsWith(p.ProcessName) && ReadProcessCounter("ID Process", n) == pid);
                    // Parent ID of the matched instance, read through the same counter helper.
                    int spId = ReadProcessCounter("Creating Process ID", instance);
                    // A process created directly by this one becomes the reference child for the
                    // processes scanned after it.
                    if (spId == Process.GetCurrentProcess().Id)
                    {
                        topProcessID = pid;
                    }
                    else if (spId == topProcessID)
                    {
                        // Reached when the process was created by the reference child.
                        p.Kill();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure aborts the whole scan, including First finding no counter instance
                // whose ID matches; it is reported wrapped in a PluginException.
                throw new PluginException(Strings.Plugin_PluginOper_KillWebProcessException, e);
            }
        }

        /// <summary>
        /// Opens a counter for one instance of the "Process" category, reads it once, and casts the
        /// float result to int; the counter is disposed after the read.
        /// </summary>
        private static int ReadProcessCounter(string counterName, string instance)
        {
            using (PerformanceCounter pc = new PerformanceCounter("Process", counterName, instance))
                return (int)pc.NextValue();
        }

        /// <summary>
        /// 打开插件
        /// </summary>
        /// <param name="dllName">插件dll名称</param>
        /// <param name="classFullName">插件类名称</param>
        /// <param name="pluginID">插件唯一标识</param>
        /// <param name="innerParams">传入插件参数</param>
        /// <returns>返回已打开的插件</returns>
        public PluginBase OpenPlugin(string dllName, string classFullName, string pluginID, params object[] innerParams)
        {
            // Without a listener, the arguments are packed into a PluginOpenParam and passed to
            // the overload below, which checks the listener again and finds none.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:OpenPlugin", new object[] { dllName, classFullName, pluginID, innerParams }); return (PluginBase)result; }
            return OpenPlugin(new PluginOpenParam(dllName, classFullName, pluginID, innerParams));
        }

        /// <summary>
        /// 打开插件
        /// </summary>
        /// <param name="param">打开插件参数</param>
        public PluginBase OpenPlugin(PluginOpenParam param)
        {
            // The public path always passes true, so the plugin is shown on the panel; only layout
            // loading passes false.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:OpenPlugin", new object[] { param }); return (PluginBase)result; }
            return OpenPlugin(param, true);
        }

        /// <summary>
        /// 打开插件-内部方法
        /// </summary>
        /// <param name="param">打开插件参数</param>
        /// <param name="IsRegistUI">是否将UI注入到UIContainer中</param>
        private PluginBase OpenPlugin(PluginOpenParam param, bool IsRegistUI)
        {
            // This private overload also defers to the listener, so OpenLayouts goes through it
            // when one is attached.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:OpenPlugin", new object[] { param, IsRegistUI }); return (PluginBase)result; }
            // Checked before any other work, so nothing is loaded while no panel is set.
            if (panel == null) throw new PluginException(Panel_NULL);

            try
            {
                string dllName = param.DllName;
                string classFullName = param.ClassFullName;
                string pluginID = param.PluginID;
                object[] innerParams = param.InnerParams;
                bool isOpenNoActive = param.IsOpenNoActive;
                string precPluginID = param.PrecPluginID;

                // A blank ID is rejected before the assembly is loaded or registered.
                if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(string.Format(ID_NULL_PARAM, dllName, classFullName));

                //注册插件
                PluginResult ret = RegistPlugin(dllName, classFullName);
                // Registration throws on failure here, and the resolved Type is written back into
                // the caller's param object.
                param.SetPluginType(ret.GetPluginType());

                // Returns a plugin only when both the ID and the class match; an open plugin with
                // this ID but another class gives null here and is caught by the ID check below.
                PluginBase plugin = GetOpendPlugin(pluginID, classFullName);
                if (plugin != null)
                {
                    // A reused plugin always receives the new parameters, even null or empty ones,
                    // whereas a new plugin receives them only when the array is non-empty.
                    plugin.SetParams(innerParams);
                    // IsOpenNoActive leaves the existing plugin's activation and focus unchanged.
                    if (!isOpenNoActive)
                    {
                        // Plugins docked in an auto-hide state are also recorded as the panel's
                        // preActiveDocument after activation.
                        plugin.Activate();

                        //设置活动的content
                        if (plugin.DockState == DockState.DockBottomAutoHide ||
                            plugin.DockState == DockState.DockLeftAutoHide ||
                            plugin.DockState == DockState.DockRightAutoHide ||
                            plugin.DockState == DockState.DockTopAutoHide)
                            panel.preActiveDocument = plugin;
                    }
                    //恢复默认并关闭自动隐藏
                    plugin.IsHidden = false;
                    // The plugin is returned without any new PluginID, DllName or cache entry
                    // being written.
                    return plugin;
                }

                // A cached ID whose plugin is still open under a different class is an error. A
                // cached entry whose plugin is gone falls through and is replaced when the new
                // plugin is cached.
                if (cachePlugins.ContainsKey(pluginID))//ID存在
                {
                    PluginBase temp = GetOpendPlugin(pluginID);
                    if (temp != null)//插件是否在打开状态，打开状态需先关闭后再进行打开
                    {
                        throw new PluginException(string.Format(ID_REPEAT, pluginID, dllName, classFullName, temp.GetType().FullName));
                    }
                }

                // When opening without activation, the control focused inside the currently
                // focused plugin is remembered so focus can be handed back after the new plugin is
                // shown.
                Control ctrl = null;
                if (param.IsOpenNoActive)
                {
                    PluginBase focusPlugin = GetFocused();
                    if (focusPlugin != null) ctrl = focusPlugin.ActiveControl;
                }

                //打开内存池中的插件
                PluginBase result = OpenRegistedPlugin(param, true, IsRegistUI);

                // Returns focus to the control recorded before the plugin was shown.
                if (param.IsOpenNoActive && ctrl != null) ctrl.Focus();

                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns true whenever Win32 GetFileAttributes can read the path's attributes, and false
        /// when it returns -1 (not found). It only logs; it never throws for a missing file.
        /// </summary>
        private bool HasFlag(string filePath)
        {
            // 如果文件存在
            int existFlag = GetFileAttributes(filePath);

            // -1 as a signed int is the Win32 INVALID_FILE_ATTRIBUTES value.
            if (existFlag != InvalidHandle)
            {
                // Logs the raw value when none of the five listed bits is set; for example, a
                // directory (0x10) is logged here but still returns true. A value of 0x21 (archive
                // and read-only) is not logged.
                if (!((existFlag & Archive) == Archive || (existFlag & Normal) == Normal ||
                    (existFlag & ReadOnly) == ReadOnly || (existFlag & Hidden) == Hidden ||
                    (existFlag & System) == System))
                {
                    string msgWarn = string.Format("文件[{0}]打开状态标记:[{1}]", filePath, existFlag);
                    UcfContext.LogError(msgWarn, "PluginOper.RegistPlugin");
                }
                // Reading attributes counts as present even when the value was logged above.
                return true;
            }
            else
            {
                // During the directory search in RegistPlugin, each directory without the DLL
                // produces one of these log entries.
                string msgWarn = string.Format("文件[{0}]打开状态标记:[{1}],找不到指定的文件！", filePath, existFlag);
                UcfContext.LogError(msgWarn, "PluginOper.RegistPlugin");
                return false;
            }

        }

        /// <summary>
        /// False for a path that File.Exists rejects; otherwise reports whether the Archive
        /// attribute is set.
        /// </summary>
        private bool HasArchiveFlag(string file)
        {
            if (!File.Exists(file)) return false;
            FileAttributes fileAttrs = File.GetAttributes(file);

            // A file without the Archive bit gives false.
            return fileAttrs.HasFlag(FileAttributes.Archive);
        }

        /// <summary>
        /// 注册插件
        /// </summary>
        private PluginResult RegistPlugin(string dllName, string classFullName, bool throwException = true)
        {
            string fullName = classFullName;
            var getfile = dllName;
            Type returnValue = null;
            try
            {
                // The extension check is case-insensitive: "Foo" and "Foo.exe" get ".dll"
                // appended, giving "Foo.dll" and "Foo.exe.dll", while "Foo.DLL" is kept as it is.
                string fileExtension = Path.GetExtension(dllName);
                if (string.IsNullOrWhiteSpace(fileExtension) || fileExtension.ToLower() != ".dll")
                {
                    getfile = dllName + ".dll";
                }
                //未指定路径，默认在可执行程序指定路径下运行
                if (getfile.Contains("\\") == false && getfile.Contains("/") == false)
                {
                    // Only bare file names are searched; the first plugin directory that yields a
                    // match wins, and when none matches, getfile keeps the bare name that LoadFrom
                    // receives.
                    foreach (string dir in PluginDir)
                    {
                        string file = dir + "\\" + getfile;
                        // Relative directories resolve under the base directory; with directory
                        // "Plugins" and "A.dll" this gives <BaseDirectory>\Plugins\A.dll, while an
                        // absolute directory makes Path.Combine keep it unchanged.
                        file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
                        // The checks short-circuit, so HasFlag and HasArchiveFlag run only when
                        // File.Exists is false for this candidate.
                        if (File.Exists(file) || HasFlag(file)==true || HasArchiveFlag(file)==true)
                        {
                            getfile = file;
                            break;
                        }
                    }
                }
                else
                {
                    // A path containing a separator is used as given; HasFlag only logs here, and
                    // its result does not stop the load.
                    var ret = HasFlag(getfile);
                }

                // Each call loads the assembly from the resolved path and scans all its types.
                Assembly assembly = Assembly.LoadFrom(getfile);
                Type[] types = assembly.GetTypes();
                // Needs an exact FullName match on a type that inherits PluginBase; a match on the
                // name alone is not enough.
                Type type = types.FirstOrDefault(s => CoreUtils.DockHelpers.InheritsFrom(s, typeof(PluginBase)) && s.FullName == fullName);
                // Raised inside the try, so it is also logged, wrapped, and then either thrown or
                // returned as a failed result.
                if (type == null) throw new PluginException(getfile + Strings.Plugin_PluginOper_RegistPlugin_PluginNotFoundException + "(" + Strings.Plugin_PluginOper_RegistPlugin_FullClassName + fullName + Strings.Plugin_PluginOper_RegistPlugin_BeInherittedFromPluginBase + ")");
                // Registered under the class full name, which OpenRegistedPlugin later passes to
                // GetObj<PluginBase> to create the instance.
                UcfContext.RegistObj(typeof(PluginBase), type, EnumLifeTime.Muit, fullName);
                PluginResult result = new PluginResult() { IsSuccess = true };
                returnValue = type;
                result.SetPluginType(returnValue);
                return result;
            }
            catch (Exception e)
            {
                // Each failure is logged with its message and stack trace before the exception is
                // thrown or returned.
                string str = Strings.ERRO + e.Message + Strings.NL + Strings.ERRO_STACKTRACE + e.StackTrace;
                UcfContext.LogError(str, Strings.Plugin_PluginOper_RegistPlugin);
                // The message quotes the resolved file path, while the failed result below carries
                // the dllName the caller passed.
                str = string.Format(Strings.Plugin_PluginOper_RegistPlugin_Exception + Strings.Plugin_PluginOper_RegistPlugin_Parameter + "(dllName={0},classFullName={1})", getfile, fullName);
                PluginException ex = new PluginException(str, e);
                // OpenPlugin uses the throwing mode; OpenPlugins passes false and gets back a
                // result with IsSuccess false.
                if (throwException) throw ex;
                return new PluginResult() { IsSuccess = false, Message = ex.Message, DllName = dllName, ClassFullName = fullName };
            }
        }

        /// <summary>
        /// 打开内存池中的插件
        /// </summary>
        /// <param name="param">打开信息</param>
        /// <param name="throwException">是否抛出异常</param>
        /// <param name="isRegistUI">是否将UI注入到UIContainer 中</param>
        private PluginBase OpenRegistedPlugin(PluginOpenParam param, bool throwException = true, bool isRegistUI = true)
        {
            // Creates a new plugin instance, stamps its identity, caches a weak entry under its
            // ID, hooks close handling, and shows it; non-throwing mode returns null on failure.
            PluginBase plugin = null;

            string dllName = param.DllName;
            string classFullName = param.ClassFullName;
            string pluginID = param.PluginID;
            object[] innerParams = param.InnerParams;
            bool isOpenNoActive = param.IsOpenNoActive;
            string precPluginID = param.PrecPluginID;

            try
            {
                //判断当前打开的插件树是否大于设定的最大数，如果大于抛出异常
                List<PluginBase> actingPlugins = GetOpendPlugins();
                // Counts only plugins visible in the panel's panes; GetOpendPlugins returns null
                // while the cache is empty, so the first open skips this check. With a cap of 5
                // and five open, the sixth throws.
                if (actingPlugins != null && actingPlugins.Count >= MaxPluginCount)
                {
                    string msg = string.Format(Strings.Plugin_PluginOper_OpenRegistedPlugin_OutOfMaxPluginCountException, MaxPluginCount);
                    throw new OutOfMaxPluginCountException(msg, MaxPluginCount);
                }

                // Resolved from the registration RegistPlugin made under this class name.
                plugin = UcfContext.GetObj<PluginBase>(classFullName);

                // Records the instance's initial size before it is shown.
                plugin.Size0 = plugin.Size;
                if (innerParams != null && innerParams.Length > 0)
                {
                    plugin.SetParams(innerParams);
                }
                // These properties are what GetOpendPlugin, SearchPlugins and OnClosed later read,
                // so they are set before the plugin is cached or shown.
                plugin.PluginID = pluginID;
                plugin.DllName = dllName;
                plugin.ClassFullName = classFullName;
                plugin.IsOpenNoActive = isOpenNoActive;
                WeakBindings.BindingEntry entry = new WeakBindings.BindingEntry();
                entry.SetName(classFullName);
                // The weak reference means the cache alone does not keep a closed, unreferenced
                // plugin alive.
                entry.SetOwner(new WeakReference(plugin));
                entry.SetKey(pluginID);
                // A stale entry left for the ID (its plugin is gone) is replaced, so the new plugin
                // is the one tracked.
                cachePlugins[pluginID] = entry;
                // OnClosed removes this ID's cache entry when the plugin closes.
                plugin.PluginClosed += OnClosed;
                // When isRegistUI is false, the plugin is created and cached but left for
                // LoadFromXml to place.
                if (isRegistUI) plugin.ShowPlugin(panel, param.PrecPluginID, param.Direction, param.IsFloat);
                return plugin;
            }
            catch (OutOfMaxPluginCountException ex)
            {
                // The cap exception keeps its own type and is not wrapped.
                if (throwException) throw ex;
                return null;
            }
            catch (Exception e)
            {
                // Any other failure is wrapped with the class name in the message.
                string str = string.Format(Strings.Plugin_PluginOper_OpenRegistedPlugin_Exception + Strings.Plugin_PluginOper_OpenRegistedPlugin_FullName + "{0}", classFullName);
                PluginException ex = new PluginException(str, e);
                if (throwException) throw ex;
                return null;
            }
        }

        /// <summary>
        /// 批量打开插件
        /// </summary>
        /// <param name="plugins">插件集合</param>
        public void OpenPlugins(IEnumerable<PluginOpenParam> plugins)
        {
            // Each entry is handled on its own: a bad ID, a failed registration or a failed open
            // is logged and skipped, and the remaining entries are still processed.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:OpenPlugins", new object[] { plugins }); }
            else
            {
                // Only a missing panel, or a failure outside the per-entry try, stops the batch
                // with an exception.
                if (panel == null) throw new PluginException(Panel_NULL);
                try
                {
                    foreach (var plugin in plugins)
                    {
                        // A null element fails on this line, which lies outside the inner try, so
                        // it aborts the batch through the outer catch.
                        if (string.IsNullOrWhiteSpace(plugin.PluginID))
                        {
                            UcfContext.LogException(new PluginException(string.Format(ID_NULL_PARAM, plugin.DllName, plugin.ClassFullName)), Strings.Plugin_PluginOper_OpenPlugins_Msg);
                            continue;
                        }
                        try
                        {
                            var p = plugin;
                            // Non-throwing registration, so a missing DLL or class is reported
                            // through the result.
                            PluginResult ret = RegistPlugin(p.DllName, p.ClassFullName, false);
                            if (!ret.IsSuccess)
                            {
                                UcfContext.LogException(new Exception(ret.Message), Strings.Plugin_PluginOper_OpenPlugins_Msg);
                                continue;
                            }
                            // An already open plugin of the same ID and class is left untouched:
                            // unlike OpenPlugin, it is neither reactivated nor given new
                            // parameters.
                            PluginBase _plugin = GetOpendPlugin(p.PluginID, p.ClassFullName);
                            if (_plugin != null) continue;
                            else if (cachePlugins.ContainsKey(p.PluginID))//ID存在
                            {
                                // Any cached ID is skipped here, even when its plugin is no longer
                                // alive; the conflict is logged only when a plugin under that ID
                                // is still open.
                                PluginBase temp = GetOpendPlugin(p.PluginID);
                                if (temp != null)//插件是否在打开状态，打开状态需先关闭后再进行打开
                                {
                                    UcfContext.LogException(new PluginException(string.Format(ID_REPEAT, p.PluginID, p.DllName, p.ClassFullName, temp.GetType().FullName)), Strings.Plugin_PluginOper_OpenPlugins_Msg);
                                }
                                continue;
                            }
                            else OpenRegistedPlugin(p, false);
                        }
                        catch (Exception e)
                        {
                            // Errors from registering or opening a single entry end up here and
                            // only that entry is skipped.
                            UcfContext.LogException(e, Strings.Plugin_PluginOper_OpenPlugins_Msg);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_OpenPlugins_Exception, e);
                }
            }
        }

        /// <summary>
        /// 关闭插件
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        /// <returns>是否已关闭</returns>
        public bool ClosePlugin(string pluginID)
        {
            // Without a listener, a missing panel or a blank ID throws before the lookup.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:ClosePlugin", new object[] { pluginID }); return (bool)result; }
            if (panel == null) throw new PluginException(Panel_NULL);
            if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(ID_NULL);
            try
            {
                // Returns the closed state of the found plugin, and false when no plugin has
                // this ID.
                PluginBase plugin = GetOpendPlugin(pluginID);
                if (plugin != null)
                    plugin.Close();
                return plugin != null && plugin.IsClosed;
            }
            catch (Exception e) { throw new PluginException(Strings.Plugin_PluginOper_ClosePlugin_Exception, e); }
        }

        /// <summary>
        /// 关闭所有打开的插件
        /// </summary>
        public void CloseAll()
        {
            // Closes in two passes over the cache. The first pass closes inactive plugins and the
            // second closes whatever is left; plugins without a tab close button stay open in both
            // passes.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:CloseAll", new object[] { }); }
            else
            {
                if (panel == null) throw new PluginException(Panel_NULL);
                try
                {
                    // Ends up holding the DockPanel of the last live plugin visited, which
                    // receives one PerformLayout after closing.
                    PluginPanel tempPanel = null;
                    //通过Content形式打开的插件
                    foreach (var _cachePlugin in cachePlugins)
                    {
                        // Enumerating a ConcurrentDictionary tolerates OnClosed removing entries
                        // while the loop runs.
                        WeakBindings.BindingEntry _plugin = _cachePlugin.Value;
                        if (_plugin.GetOwner() != null &&
                            _plugin.GetOwner().IsAlive)
                        {
                            PluginBase plugin = _plugin.GetOwner().Target as PluginBase;
                            tempPanel = plugin.DockPanel;
                            // In the first pass, activated plugins are skipped so they are closed
                            // only in the second pass.
                            if (plugin.IsDisposed == false && plugin.IsActivated == false)
                            {
                                if (plugin.ShowTabCloseButton)
                                    plugin.Close();
                            }
                        }
                    }

                    // The second pass visits entries still present, which are mostly the activated
                    // plugins that the first pass skipped.
                    foreach (var _cachePlugin in cachePlugins)
                    {
                        WeakBindings.BindingEntry _plugin = _cachePlugin.Value;
                        if (_plugin.GetOwner() != null &&
                            _plugin.GetOwner().IsAlive)
                        {
                            PluginBase plugin = _plugin.GetOwner().Target as PluginBase;
                            tempPanel = plugin.DockPanel;
                            if (plugin.IsDisposed == false)
                            {
                                if (plugin.ShowTabCloseButton)
                                    plugin.Close();
                            }
                        }
                    }

                    // Stays null when no live plugin was found, and then no layout pass runs.
                    if (tempPanel != null)
                    {
                        tempPanel.PerformLayout();
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_CloseAll_Exception, e);
                }
            }
        }

        /// <summary>
        /// 关闭所有除使用过的插件
        /// </summary>
        /// <param name="pluginID">打开的插件唯一标识</param>
        public void CloseButThis(string pluginID)
        {
            // Closes every closable cached plugin except the one whose PluginID equals the given
            // ID.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:CloseButThis", new object[] { pluginID }); }
            else
            {
                if (panel == null) throw new PluginException(Panel_NULL);
                // A blank ID throws rather than closing everything.
                if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(ID_NULL);
                try
                {
                    PluginPanel tempPanel = null;
                    //通过Content形式打开的插件
                    foreach (var _cachePlugin in cachePlugins)
                    {
                        WeakBindings.BindingEntry _plugin = _cachePlugin.Value;
                        // Entries whose weak reference is gone are skipped without being removed.
                        if (_plugin.GetOwner() == null ||
                            _plugin.GetOwner().IsAlive == false)
                        {
                            continue;
                        }

                        PluginBase plugin = _plugin.GetOwner().Target as PluginBase;
                        tempPanel = plugin.DockPanel;
                        if (plugin.IsDisposed)
                        {
                            // A disposed plugin's weak target is cleared, so later scans skip its
                            // entry; the entry itself stays in the cache.
                            _plugin.GetOwner().Target = null;
                            continue;
                        }

                        // The comparison uses the plugin's own PluginID property, not the cache
                        // key.
                        if (plugin.PluginID == pluginID)
                            continue;

                        // Plugins without a tab close button are kept open.
                        if (plugin.ShowTabCloseButton)
                            plugin.Close();
                    }

                    if (tempPanel != null)
                    {
                        tempPanel.PerformLayout();
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_CloseButThis_Exception, e);
                }
            }
        }

        /// <summary>
        /// 最大化插件
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        public void Maximum(string pluginID)
        {
            // Makes the plugin float and maximizes its floating window.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:Maximum", new object[] { pluginID }); }
            else
            {
                // There is no explicit panel check; GetOpendPlugin throws when the panel is null,
                // and that exception is wrapped below.
                if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(ID_NULL);
                try
                {
                    // An unknown ID does nothing.
                    PluginBase plugin = GetOpendPlugin(pluginID);
                    if (plugin != null)
                    {
                        // Setting IsFloat first gives the plugin a float pane whose window can
                        // then be maximized.
                        plugin.IsFloat = true;
                        plugin.FloatPane.FloatWindow.WindowState = FormWindowState.Maximized;
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_Maximum_Exception, e);
                }
            }
        }

        /// <summary>
        /// 激活指定的插件
        /// </summary>
        /// <param name="pluginID">插件唯一标识</param>
        /// <returns>返回已激活的插件</returns>
        public PluginBase Activate(string pluginID)
        {
            // Returns null for an ID that is not open, and does not open anything.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:Activate", new object[] { pluginID }); return (PluginBase)result; }
            if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(ID_NULL);
            try
            {
                PluginBase plugin = GetOpendPlugin(pluginID);
                if (plugin != null)
                {
                    // As in OpenPlugin, auto-hide plugins are also recorded as the panel's
                    // preActiveDocument.
                    plugin.Activate();

                    //设置活动的content
                    if (plugin.DockState == DockState.DockBottomAutoHide ||
                        plugin.DockState == DockState.DockLeftAutoHide ||
                        plugin.DockState == DockState.DockRightAutoHide ||
                        plugin.DockState == DockState.DockTopAutoHide)
                        panel.preActiveDocument = plugin;
                }

                return plugin;
            }
            catch (Exception e) { throw new PluginException(Strings.Plugin_PluginOper_Activate_Exception, e); }
        }

        /// <summary>
        /// 获取所有打开的插件
        /// </summary>
        public List<PluginBase> GetOpendPlugins()
        {
            // Returns docked plugins in pane order, followed by floating plugins sorted by a key
            // built from their float window's handle.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:GetOpendPlugins", new object[] { }); return (List<PluginBase>)result; }
            // Returns null, not an empty list, while the cache is empty; OpenRegistedPlugin and
            // SearchPlugins rely on that null.
            if (cachePlugins == null || cachePlugins.Count <= 0) return null;
            try
            {
                List<PluginBase> plugins = new List<PluginBase>();

                //获取DockDocument对象
                Dictionary<double, PluginBase> floatWins = new Dictionary<double, PluginBase>();
                Dictionary<double, int> floatWinsCount = new Dictionary<double, int>();
                // Reads the panel's panes, not the cache, so only plugins the panel currently
                // holds in a visible pane are returned.
                foreach (DockPane pane in panel.Panes)
                {
                    // Plugins in hidden panes are left out.
                    if (pane.IsHidden) continue;
                    foreach (IDockContent content in pane.Contents)
                    {
                        // Floating content also appears in a docked pane's contents; it is counted
                        // only through its float pane, so each plugin is added once.
                        if (content.DockHandler.IsFloat && !pane.IsFloat) continue;

                        PluginBase plugin = content as PluginBase;
                        if (plugin == null) continue;
                        if (pane.IsFloat)
                        {
                            // Floating content without a float window is skipped.
                            Form form = content.DockHandler.Pane.FloatWindow;
                            if (form == null) continue;
                            // Key derived from the float window handle; plugins sharing one window
                            // share this base key.
                            double key = WindowHandles.HandleHasher.ToDouble(form.Handle);
                            // The first plugin in a window registers a counter of 0, and each
                            // later plugin in that window raises the counter by one.
                            if (floatWins.ContainsKey(key))
                            {
                                if (floatWinsCount.ContainsKey(key))
                                {
                                    floatWinsCount[key]++;
                                }
                                else floatWinsCount.Add(key, 0);
                            }
                            else floatWinsCount.Add(key, 0);
                            // With base key 1000, three plugins in one window get keys 1000, 999.5
                            // and 999.333…, so the descending sort keeps them in the order they
                            // were found.
                            if (floatWinsCount[key] > 0)
                            {
                                int count = floatWinsCount[key];
                                // Offsets 1/2, 2/3, 3/4 … grow with the count and stay below 1,
                                // the least gap between two windows' keys.
                                key -= count / (count + 1.0);
                            }
                            // The offsets keep the keys distinct, so Add does not hit a duplicate
                            // key.
                            floatWins.Add(key, plugin);
                        }
                        else
                        {
                            plugins.Add(plugin);
                        }
                    }
                }
                // Floating plugins always follow all docked ones in the result.
                if (floatWins != null && floatWins.Count > 0)
                {
                    foreach (var item in floatWins.OrderByDescending(s => s.Key))
                    {
                        plugins.Add(item.Value);
                    }
                }
                return plugins;
            }
            catch (Exception e) { throw new PluginException(Strings.Plugin_PluginOper_GetOpendPlugins_Exception, e); }
        }

        /// <summary>
        /// 获取所有使用中的插件
        /// </summary>
        public List<PluginBase> GetActivatedPlugins()
        {
            // Reads the cache rather than the panel, and returns null while the cache is empty.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:GetActivatedPlugins", new object[] { }); return (List<PluginBase>)result; }
            if (cachePlugins == null || cachePlugins.Count <= 0) return null;
            try
            {
                List<PluginBase> plugins = new List<PluginBase>();

                foreach (var _cachePlugin in cachePlugins)
                {
                    // Cleared or collected weak references are skipped.
                    if (_cachePlugin.Value.GetOwner() == null ||
                        _cachePlugin.Value.GetOwner().Target == null ||
                        _cachePlugin.Value.GetOwner().IsAlive == false)
                    {
                        continue;
                    }

                    PluginBase content = _cachePlugin.Value.GetOwner().Target as PluginBase;
                    // A plugin that is in the middle of disposing is left out even when it is
                    // activated.
                    if (content.Disposing) continue;
                    if (content.IsActivated) plugins.Add(content);
                }

                return plugins;
            }
            catch (Exception e) { throw new PluginException(Strings.Plugin_PluginOper_GetActivatedPlugins_Exception, e); }
        }

        /// <summary>
        /// 获取当前焦点插件
        /// </summary>
        public PluginBase GetFocused()
        {
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:GetFocused", new object[] { }); return (PluginBase)result; }
            // Returns null when no pane has active content, even if the panel itself reports an
            // active content.
            if (panel == null) throw new PluginException(Panel_NULL);
            try
            {
                PluginBase plugin = null;

                IDockContent content = panel.ActiveContent;
                if (panel.Panes.Count > 0)
                {
                    // This check applies only when the panel has at least one pane; with no panes,
                    // the panel's ActiveContent decides alone.
                    if (!panel.Panes.Any(s => s.ActiveContent != null)) return null;
                }
                // Active content that is not a PluginBase yields null.
                if (content != null) plugin = content as PluginBase;

                return plugin;
            }
            catch (Exception e) { throw new PluginException(Strings.Plugin_PluginOper_GetFocused_Exception, e); }
        }

        /// <summary>
        /// 设置浮动窗口锁定状态
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        /// <param name="state">状态</param>
        public void SetFloatWndLock(string pluginID, WndLockStatus state)
        {
            // Locks or unlocks the floating window of an open plugin; an unknown ID does nothing.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:SetFloatWndLock", new object[] { pluginID, state }); }
            else
            {
                if (panel == null) throw new PluginException(Panel_NULL);
                if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(ID_NULL);
                try
                {
                    PluginBase plugin = GetOpendPlugin(pluginID);
                    if (plugin != null)
                    {
                        // Enum values other than Lock and Unlock are ignored.
                        switch (state)
                        {
                            case WndLockStatus.Lock: plugin.LockFloatWindow(); break;
                            case WndLockStatus.Unlock: plugin.UnLockFloatWindow(); break;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_SetFloatWndLock_Exception, e);
                }
            }
        }

        /// <summary>
        /// 设置浮动窗口标题
        /// </summary>
        /// <param name="pluginID">插件ID</param>
        /// <param name="title">设置标题</param>
        public void SetFloatWndTitle(string pluginID, string title)
        {
            // Passes the title to an open plugin; an unknown ID does nothing.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:SetFloatWndTitle", new object[] { pluginID, title }); }
            else
            {

                if (panel == null) throw new PluginException(Panel_NULL);
                if (string.IsNullOrWhiteSpace(pluginID)) throw new PluginException(ID_NULL);
                try
                {
                    PluginBase plugin = GetOpendPlugin(pluginID);
                    if (plugin != null)
                    {
                        plugin.SetFloatWndTitle(title);
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_SetFloatWndTitle_Exception, e);
                }
            }
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="name">保存布局文件名</param>
        public IEnumerable<string> SaveLayouts(string name)
        {
            // Writes the panel layout as UTF-8 XML to <LayoutsDir>\<name>.config and returns the
            // content IDs of the contents that are not hidden.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:SaveLayouts", new object[] { name }); return (IEnumerable<string>)result; }
            try
            {
                // The layouts directory is created on first save.
                if (!Directory.Exists(LayoutsDir)) Directory.CreateDirectory(LayoutsDir);
                // The same name + ".config" rule is used by OpenLayouts, so a name saved here can
                // be reopened by it.
                string file = name + ".config";
                string path = LayoutsDir + "\\" + file;
                panel.SaveAsXml(path, Encoding.UTF8);

                // Where and Select are deferred, so the IDs are read from the panel only when the
                // caller enumerates the result.
                var plugins = panel.Contents.Where(c => c.DockHandler.IsHidden == false);
                if (plugins != null) return plugins.Select(s => s.ContentID);
                return null;
            }
            catch (Exception e)
            {
                throw new PluginException(Strings.Plugin_PluginOper_SaveLayouts_Exception, e);
            }
        }

        /// <summary>
        /// 打开布局
        /// </summary>
        /// <param name="name">布局文件</param>
        /// <param name="setInnerParams">获取界面内部参数</param>
        public void OpenLayouts(string name, Func<string, object[]> setInnerParams = null)
        {
            // Closes all panel contents, then rebuilds the panel from the saved layout, opening
            // each plugin the file names. The panel's layout is suspended during the rebuild.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:OpenLayouts", new object[] { name, setInnerParams }); }
            else
            {
                try
                {
                    string file = name + ".config";
                    string path = LayoutsDir + "\\" + file;
                    // A missing layout file returns silently, leaving the current panel untouched.
                    if (!File.Exists(path)) return;
                    if (panel.Panes.Count > 0)
                    {
                        // The tab strip host of the first pane is cleared before the contents are
                        // closed.
                        DockingUi.HostedForm lastPane = panel.Panes[0].TabStripControl() as DockingUi.HostedForm;
                        if (lastPane != null && !lastPane.IsDisposed) lastPane.ClearContents();
                    }
                    panel.SuspendLayout(true);
                    // Walks from the end so that contents removed from the collection do not shift
                    // the indices still to be visited.
                    for (int i = panel.Contents.Count - 1; i >= 0; i--)
                    {
                        if (panel.Contents[i] != null)
                        {
                            IDockContent obj = panel.Contents[i];
                            obj.DockHandler.Close();
                        }
                    }

                    List<PluginBase> plugins = new List<PluginBase>();
                    // The callback supplies the content for each saved entry; plugins are opened
                    // without UI registration, so LoadFromXml does the docking.
                    panel.LoadFromXml(path, (exInfo) =>
                    {
                        IDockContent content = null;
                        string dllName = exInfo.DllName;
                        string classFullName = exInfo.ClassFullName;
                        string contentID = exInfo.ContentID;
                        // An entry lacking a DLL, class or ID gets an empty DockContent so that
                        // its place in the layout is still filled.
                        if (string.IsNullOrWhiteSpace(dllName) || string.IsNullOrWhiteSpace(classFullName) || string.IsNullOrWhiteSpace(contentID))
                        {
                            content = new DockContent();
                        }
                        else
                        {
                            object[] innerParams = null;
                            if (setInnerParams != null)
                            {
                                // Parameters for each plugin come from the caller's callback,
                                // keyed by the saved content ID.
                                innerParams = setInnerParams(contentID);
                            }
                            // Throws on registration errors or ID conflicts, which aborts the
                            // whole load through the catch below.
                            var plugin = OpenPlugin(new PluginOpenParam(dllName, classFullName, contentID, innerParams), false);
                            if (plugin != null)
                            {
                                content = plugin;
                                plugins.Add(plugin);
                                // OnContentOpening runs during loading; OnContentOpend runs only
                                // after layout is resumed.
                                plugin.OnContentOpening();
                            }
                        }

                        return content;
                    });

                    // Resumed before the opened notifications, so plugins are laid out when they
                    // receive them.
                    panel.SuspendLayout(false);
                    if (plugins != null && plugins.Count > 0)
                    {
                        foreach (var p in plugins)
                        {
                            // Notifies the plugins in the order the layout file created them.
                            p.OnContentOpend();
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed load must not leave the panel's layout suspended.
                    if (panel != null) panel.SuspendLayout(false);
                    throw new PluginException(Strings.Plugin_PluginOper_OpenLayouts_Exception, e);
                }
            }
        }

        /// <summary>
        /// 获取布局文件集合
        /// </summary>
        public List<LayoutInfo> GetLayoutInfos()
        {
            // Lists the layout files in the directory with their names, write times and the plugin
            // IDs each file holds; a single malformed file fails the whole call.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:GetLayoutInfos", new object[] { }); return (List<LayoutInfo>)result; }
            try
            {
                // A missing directory yields an empty list, not null.
                if (!Directory.Exists(LayoutsDir)) return new List<LayoutInfo>();
                List<LayoutInfo> list = new List<LayoutInfo>();
                string[] files = Directory.GetFiles(LayoutsDir);
                foreach (string file in files)
                {
                    FileInfo info = new FileInfo(file);
                    // The extension comparison is exact and case-sensitive against the resource
                    // value.
                    if (info.Extension != Strings.CONFIG) continue;
                    LayoutInfo layouInfo = new LayoutInfo() { Name = Path.GetFileNameWithoutExtension(info.Name), UpdateTime = info.LastWriteTime };
                    // The stream is closed in the finally block even when parsing throws.
                    FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read);
                    try
                    {
                        // Reads the same structure SaveLayouts writes: skip to the DOCKPANEL
                        // element, check its version, expect CONTENTS next, then read as many
                        // content elements as its count attribute says.
                        XmlTextReader xmlIn = new XmlTextReader(stream);
                        // With no resolver, no external resources referenced by the file are
                        // fetched.
                        xmlIn.XmlResolver = null;
                        xmlIn.WhitespaceHandling = WhitespaceHandling.None;
                        xmlIn.MoveToContent();
                        // Reaching the end of the document without finding the element means the
                        // file is rejected as invalid.
                        while (!xmlIn.Name.Equals(Strings.DOCKPANEL))
                        {
                            if (!TryReadXml(xmlIn)) throw new ArgumentException(Strings.Plugin_PluginOper_GetLayoutInfos_FileFormatInvalid);
                        }
                        // A null or different version fails the exact-match check.
                        string version = xmlIn.GetAttribute(Strings.FormatVersion);
                        if (!IsFormatVersionValid(version)) throw new ArgumentException(Strings.Plugin_PluginOper_GetLayoutInfos_ConfiFileVersionInvalid);
                        TryReadXml(xmlIn);
                        if (xmlIn.Name != Strings.CONTENTS) throw new ArgumentException(Strings.Plugin_PluginOper_GetLayoutInfos_FileFormatInvalid);

                        List<string> ids = new List<string>();
                        // A missing count attribute gives null, which Convert.ToInt32 turns into
                        // 0, so no IDs are read.
                        int count = Convert.ToInt32(xmlIn.GetAttribute(Strings.COUNT), CultureInfo.InvariantCulture);
                        TryReadXml(xmlIn);
                        for (int i = 0; i < count; i++)
                        {
                            string dllName = xmlIn.GetAttribute(Strings.DLLNAME);
                            string classFullName = xmlIn.GetAttribute(Strings.CLASS_FULL_NAME);
                            string id = xmlIn.GetAttribute(Strings.ID);
                            string title = xmlIn.GetAttribute(Strings.TITLE);

                            // Only entries with a DLL, class and ID are listed, matching the
                            // entries OpenLayouts opens as plugins.
                            if (!(string.IsNullOrWhiteSpace(dllName) || string.IsNullOrWhiteSpace(classFullName) || string.IsNullOrWhiteSpace(id)))
                                ids.Add(xmlIn.GetAttribute(Strings.ID));
                            TryReadXml(xmlIn);
                        }
                        layouInfo.PluginIDs = ids;
                    }
                    finally
                    {
                        // Only the stream is closed; the reader is left to be collected.
                        stream.Close();
                    }
                    list.Add(layouInfo);
                }
                return list;
            }
            catch (Exception e)
            {
                throw new PluginException(Strings.Plugin_PluginOper_GetLayoutInfos_Exception, e);
            }
        }

        /// <summary>
        /// 设置布局文件目录
        /// </summary>
        /// <param name="url">文件存储路径</param>
        public void SetLayoutsDir(string url)
        {
            // A blank path is ignored and the current directory is kept.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:SetLayoutsDir", new object[] { url }); }
            else if (!string.IsNullOrWhiteSpace(url)) LayoutsDir = url;
        }

        /// <summary>
        /// Advances to the next node that is not an end element; returns false when the document
        /// ends first.
        /// </summary>
        private bool TryReadXml(XmlTextReader xmlIn)
        {
            if (!xmlIn.Read()) return false;
            // Skips closing tags so the caller lands on the next start element or other node.
            while (xmlIn.NodeType == XmlNodeType.EndElement)
            {
                if (!xmlIn.Read()) return false;
            }
            return true;
        }

        /// <summary>
        /// Only an exact match with the resource value passes; null fails unless that value is
        /// null.
        /// </summary>
        private static bool IsFormatVersionValid(string formatVersion)
        {
            if (formatVersion == Strings.FormatVersionValue) return true;
            return false;
        }

        /// <summary>
        /// Returns the first live, undisposed cached plugin whose PluginID matches; when a class
        /// name is given, a match of another type returns null immediately.
        /// </summary>
        private PluginBase GetOpendPlugin(string pluginID, string classFullName = null)
        {
            // Throws even for a blank ID, because the panel check comes first.
            if (panel == null) throw new PluginException(Panel_NULL);
            // A blank ID is treated as not found.
            if (string.IsNullOrWhiteSpace(pluginID)) return null;
            try
            {
                // Only entries whose weak reference still holds a plugin are scanned.
                var cachedPluginList = cachePlugins.Where(c => c.Value.GetOwner() != null &&
                    c.Value.GetOwner().IsAlive);

                // Count() runs the filter once more before the loop enumerates it again.
                if (cachedPluginList == null || cachedPluginList.Count() <= 0) return null;

                foreach (var _cachePlugin in cachedPluginList)
                {
                    PluginBase plugin = _cachePlugin.Value.GetOwner().Target as PluginBase;
                    // The plugin's PluginID property is compared, not the cache key.
                    if (plugin.IsDisposed == false && plugin.PluginID == pluginID)
                    {
                        if (!string.IsNullOrWhiteSpace(classFullName))
                        {
                            // The first ID match decides; a later plugin with the same ID and the
                            // right class is never reached.
                            if (plugin.GetType().FullName == classFullName) return plugin;
                            else return null;
                        }
                        else return plugin;
                    }
                }

                return null;
            }
            catch (Exception e) { throw new PluginException(Strings.Plugin_PluginOper_GetOpendException, e); }
        }

        /// <summary>
        /// 插件停靠
        /// </summary>
        /// <param name="orien">停靠方向</param>
        /// <param name="refPluginID">参考的插件id</param>
        public void PluginsTile(Orientation orien, string refPluginID = null)
        {
            // Docks a single reference plugin's pane to one side, or, with no reference, chains
            // all visible document plugins side by side or top to bottom.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:PluginsTile", new object[] { orien, refPluginID }); }
            else
            {
                try
                {
                    // Clears the tab strip host of every pane first.
                    foreach (DockPane pane in panel.Panes)
                    {
                        DockingUi.HostedForm lastPane = pane.TabStripControl() as DockingUi.HostedForm;
                        if (lastPane != null && !lastPane.IsDisposed) lastPane.ClearContents();
                    }
                    // With a reference ID, only that content's pane is docked; an ID not found on
                    // the panel does nothing.
                    if (refPluginID != null)
                    {
                        IDockContent refContent = panel.Contents.FirstOrDefault(c => c.ContentID == refPluginID);
                        if (refContent == null) return;
                        DockPane refPane = refContent.DockHandler.Pane;
                        refPane.DockTo(orien);
                        return;
                    }
                    // Only visible contents in the Document state are tiled; auto-hide and docked
                    // panels are left as they are.
                    var plugins = panel.Contents.Where(p => p.DockHandler.DockState == DockState.Document && p.DockHandler.IsHidden == false);
                    if (plugins == null || plugins.Count() <= 0) return;
                    // Starts as the number of plugins and falls by one after each plugin is
                    // docked, for the proportion below.
                    int count = plugins.Count();
                    // The first plugin stays in place and becomes the first anchor.
                    DockContent activePlugin = plugins.FirstOrDefault() as DockContent;
                    foreach (DockContent plugin in plugins)
                    {
                        // The first plugin is skipped because it is the anchor.
                        if (plugins.FirstOrDefault().Equals(plugin)) continue;
                        DockAlignment alignment = DockAlignment.Right;
                        if (orien == Orientation.Vertical) alignment = DockAlignment.Bottom;
                        // With three plugins, the second is docked to the first with 1 - 1/3 ≈
                        // 0.667; count becomes 2, and the third is docked to the second with 1 -
                        // 1/2 = 0.5.
                        plugin.DockTo(activePlugin.Pane, alignment, 1 - (double)1 / count);
                        activePlugin = plugin;
                        count--;
                    }
                }
                catch (Exception e)
                {
                    throw new PluginException(Strings.Plugin_PluginOper_PluginsTile_Exception, e);
                }
            }
        }

        /// <summary>
        /// 插件搜索
        /// </summary>
        /// <param name="searchStr">搜索关键字</param>
        /// <param name="pluginIDInContainer">指定插件容器id</param>
        /// <returns>插件集合</returns>
        public List<PluginBase> SearchPlugins(string searchStr, string pluginIDInContainer = null)
        {
            // Filters open plugins by ID substring. A container ID limits the search to the
            // container's float window, or to docked plugins when the container is docked.
            if (OnMethodInvoke != null) { var result = OnMethodInvoke("PluginOper:SearchPlugins", new object[] { searchStr, pluginIDInContainer }); return (List<PluginBase>)result; }
            // Returns null while the cache is empty; a null searchStr makes Contains throw, which
            // is wrapped below.
            if (cachePlugins == null || cachePlugins.Count <= 0) return null;
            try
            {
                List<PluginBase> plugins = new List<PluginBase>();

                // An empty searchStr matches every candidate, since every string contains the
                // empty string.
                if (!string.IsNullOrWhiteSpace(pluginIDInContainer))//有指定的id
                {
                    // A container ID that is not open yields an empty list.
                    PluginBase containerPlugin = GetOpendPlugin(pluginIDInContainer);
                    if (containerPlugin != null)
                    {
                        if (containerPlugin.IsFloat)
                        {
                            // Searches every visible nested pane of the container's floating
                            // window, so other plugins floating in that same window are found.
                            FloatWindow floatWindow = containerPlugin.Pane.FloatWindow;
                            if (floatWindow != null)
                            {
                                foreach (DockPane pane in floatWindow.VisibleNestedPanes)
                                {
                                    foreach (IDockContent content in pane.Contents)
                                    {
                                        var dockContent = content.DockHandler;
                                        // Contents that are closing, hidden or disposed are left
                                        // out.
                                        if (dockContent.IsFloat &&
                                            dockContent.IsReadyToClose() == false &&
                                            dockContent.IsHidden == false &&
                                            dockContent.Form.Disposing == false &&
                                            dockContent.Form.IsDisposed == false)
                                        {
                                            // Matches against ContentID here, but against PluginID
                                            // in the docked branch and the cache key in the
                                            // unfiltered branch.
                                            if (content.ContentID.Contains(searchStr))
                                                plugins.Add(content as PluginBase);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var p = GetOpendPlugins();
                            // Docked container: searches every non-floating open plugin, not only
                            // those in the container's pane.
                            var results = p.Where(c => c.IsFloat == false && c.PluginID.Contains(searchStr));
                            if (results != null)
                                plugins = results.ToList();

                        }
                    }
                }
                else
                {
                    foreach (var _cachePlugin in cachePlugins)
                    {

                        if (_cachePlugin.Value.GetOwner() == null ||
                            _cachePlugin.Value.GetOwner().Target == null ||
                            _cachePlugin.Value.GetOwner().IsAlive == false)
                        {
                            continue;
                        }

                        PluginBase content = _cachePlugin.Value.GetOwner().Target as PluginBase;

                        if (content.Disposing) continue;
                        // Without a container, every live, non-disposing cached plugin whose key
                        // contains the text is returned.
                        if (_cachePlugin.Key.Contains(searchStr))
                            plugins.Add(content);
                    }
                }

                return plugins;
            }
            catch (Exception e)
            {
                throw new PluginException(Strings.Plugin_PluginOper_GetOpendPlugins_Exception, e);
            }
        }

        /// <summary>
        /// Cap on the number of plugins that can be open at once, checked in OpenRegistedPlugin.
        /// </summary>
        internal int MaxPluginCount
        {
            get { return _maxPluginCount; }
            set
            {
                // Zero and negative values are ignored, and the previous cap stays in force.
                if (value > 0)
                {
                    _maxPluginCount = value;
                }
            }
        }

        /// <summary>
        /// A null listener is ignored; each added listener joins the multicast event.
        /// </summary>
        internal void AddMethodInvokeListener(MethodInvokeLisener listener)
        {
            if (listener != null)
            {
                OnMethodInvoke += listener;
            }
        }

        /// <summary>
        /// Runs when a plugin raises PluginClosed: drops its cache entry, clears the weak target,
        /// and unsubscribes the plugin from UcfContext events.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            PluginBase plugin = sender as PluginBase;
            string pluginID = plugin.PluginID;
            WeakBindings.BindingEntry cached = null;
            // An ID that is not in the cache skips removal, but the plugin is still unsubscribed.
            if (cachePlugins.ContainsKey(pluginID))
            {
                cachePlugins.TryRemove(pluginID, out cached);
                // Clearing the target also makes any other holder of this entry see a dead
                // reference.
                cached.GetOwner().Target = null;
            }
            // Runs whether or not a cache entry was found.
            UcfContext.EventUnsubscribe(plugin);
        }

        /// <summary>
        /// -1 is how the Win32 INVALID_FILE_ATTRIBUTES value reads as a signed int, which
        /// GetFileAttributes returns for a path it cannot find.
        /// </summary>
        private static int InvalidHandle = -1;
        private static int ReadOnly = 0x1;
        private static int Hidden = 0x2;
        private static int System = 0x4;
        private static int DirectoryFlag = 0x10;
        private static int Archive = 0x20;
        private static int Device = 0x40;
        private static int Normal = 0x80;
        private static int Temporary = 0x100;
        private static int SparseFile = 0x200;
        private static int ReparsePoint = 0x400;
        private static int Compressed = 0x800;
        private static int Offline = 0x1000;
        private static int NotContentIndexed = 0x2000;
        private static int Encryptd = 0x4000;
        private static int IntegritySteam = 0x8000;
        private static int NoScrubData = 0x20000;
        private static int Virtual = 0x10000;

        /// <summary>
        /// Win32 GetFileAttributes, with its DWORD result read as int; with no CharSet given, the
        /// string is marshaled as ANSI.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetFileAttributes")]
        private static extern int GetFileAttributes(string lpFileName);

        /// <summary>
        /// Filled by SetDockPanel with the same-named processes present when a new panel is stored.
        /// </summary>
        private static Process[] eProcesses;
    }
}

/*
 * Lazily creates and caches shared services (a dependency container, a business logger, a plugin
 * operator, a T2 data handler, a theme and an event aggregator) and exposes thin wrappers over
 * them. Once any MethodInvokeLisener handler is added through AddEventHandler, the logger, T2
 * handler, user setting and plugin event calls stop using local state. Those calls are forwarded
 * to that delegate by a method-name string plus arguments, and the result is cast back to the
 * expected type. The container is built in the static constructor and backs plugin-operator and
 * theme resolution as well as the public registration and lookup methods. Only the T2 and
 * EventAggregator getters take the lock; the other lazy properties initialise without it.
 */
using TORREBEX.Container;
using TORREBEX.Communication;
using TORREBEX.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Lifetime;

namespace TORREBEX.Core
{
    /// <summary>
    /// Being a static class lets EventSubscribe, EventUnsubscribe and EventPublish act as extension
    /// methods on PluginBase.
    /// </summary>
    public static class UcfContext
    {
        /// <summary>
        /// 容器
        /// </summary>
        private static INresContainer container;

        /// <summary>
        /// 日志
        /// </summary>
        private static IHsLogger logger;

        /// <summary>
        /// 插件操作
        /// </summary>
        private static IPluginOper pluginOper;

        /// <summary>
        /// T2实体
        /// </summary>
        private static IT2DataHandler T2instance;

        /// <summary>
        /// 皮肤
        /// </summary>
        private static IHsTheme themer;

        /// <summary>
        /// 当前操作用户名
        /// </summary>
        private static String userName;

        /// <summary>
        /// 事件聚合
        /// </summary>
        private static IEventAggregator EventAgg;

        private static object lockObj;

        /// <summary>
        /// Multicast delegate that, once non-null, diverts most services to the host; invoking it
        /// runs every added handler and returns the last handler's result. Handlers are only ever
        /// added in this class.
        /// </summary>
        private static event MethodInvokeLisener methodInvokeLisener;

        /// <summary>
        /// 系统上下文
        /// </summary>
        static UcfContext()
        {
            // The lock object must exist before anything else, because the T2 and EventAggregator
            // getters lock on it.
            lockObj = new Object();
            // The container is created here once; registration, lookup, PluginOper and Themer all
            // use it without a further null check.
            if (container == null)
                container = new NresContainer();

            //将插件数据通道的日志设置成框架日志
            TORREBEX.Communication.LogHelper.LogT2 = BizLogger;
            // Both channels get the same file logger. No listener can exist yet, because calling
            // AddEventHandler runs this constructor first, so BizLogger takes its local path and
            // caches one logger. The assignment stores that object, so later listener changes
            // don't reach these two channels.
            TORREBEX.Communication.LogHelper.LogMC = BizLogger;

        }



        #region 内部通用日志操作-Log
        /// <summary>
        /// 业务日志操作
        /// </summary>
        /// <returns></returns>
        public static IHsLogger BizLogger
        {
            get
            {
                // With a listener, each read asks it for the logger by the name get_BizLogger and
                // nothing is cached; a result that isn't an IHsLogger comes back as null. Without
                // one, the first read builds a file logger and later reads reuse it.
                if (methodInvokeLisener != null)
                {
                    object obj = methodInvokeLisener("get_BizLogger");
                    return obj as IHsLogger;
                }
                else
                {
                    if (logger == null)
                    {
                        // The user name is tagged only if SetUser ran before this first creation.
                        logger = CreateLogger(HSLogType.File);
                    }
                    return logger;
                }
            }
        }

        /// <summary>
        /// 日志路径
        /// </summary>
        public static string LogDir
        {
            get
            {
                // This and the log wrappers below resolve BizLogger on every call, so in listener
                // mode each call goes to whatever logger the listener returns at that moment.
                return BizLogger.LogDir;
            }
        }

        /// <summary>
        /// 设置日志路径
        /// </summary>
        /// <param name="url"></param>
        public static void SetLogDir(string url)
        {
            BizLogger.SetLogDir(url);
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        /// <param name="msg"></param>
        public static void LogError(String msg, String location = null)
        {
            BizLogger.LogError(msg, location);
        }

        /// <summary>
        /// 记录警告信息
        /// </summary>
        /// <param name="msg"></param>
        public static void LogWarn(String msg, String location = null)
        {
            BizLogger.LogWarn(msg, location);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        /// <param name="msg"></param>
        public static void LogDebug(String msg, String location = null)
        {
            BizLogger.LogDebug(msg, location);
        }

        /// <summary>
        /// 记录日志信息
        /// </summary>
        /// <param name="msg"></param>
        public static void LogInfo(String msg, String location = null)
        {
            BizLogger.LogInfo(msg, location);
        }

        /// <summary>
        /// 记录异常日志信息
        /// </summary>
        /// <param name="ex"></param>
        public static void LogException(Exception ex, String location = null)
        {
            BizLogger.LogException(ex, location);
        }

        /// <summary>
        /// 设置IO日志信息
        /// </summary>
        /// <param name="level"></param>
        public static void SetIoLogLevel(TORREBEX.Log.HSLogLevel level, bool saveToAppConfig = false)
        {
            BizLogger.SetIoLogLevel(level, saveToAppConfig);
        }

        /// <summary>
        /// 获取IO日志信息
        /// </summary>
        public static HSLogLevel IoLogLevel
        {
            get
            {
                return BizLogger.IoLogLevel;
            }
        }

        #endregion

        #region 日志操作-Log



        /// <summary>
        /// 生成日志实体
        /// </summary>
        /// <returns></returns>
        private static IHsLogger CreateLogger(HSLogType logType)
        {
            if (methodInvokeLisener != null)
            {
                object obj = methodInvokeLisener("CreateLogger",logType);
                return obj as IHsLogger;
            }

            IHsLogger log = null;
            {
                log = new HsLogger(logType);

                //设置Tag
                if (!String.IsNullOrEmpty(UserName))
                    log.SetUserName(UserName);

                return log;
            }
        }

        #endregion

        #region 插件操作

        /// <summary>
        /// 插件操作
        /// </summary>
        public static IPluginOper PluginOper
        {
            get
            {
                // Created on first read; AddEventHandler checks this field to decide whether the
                // operator already exists.
                if (pluginOper == null)
                    pluginOper = pluginManagerInstance();
                return pluginOper;
            }
        }

        /// <summary>
        /// 插件操作类:为防止外部引用插件管理的用途，使用内部变量
        /// </summary>
        static private IPluginOper pluginManagerInstance()
        {
            try
            {
                IPluginOper oper = null;

                // The default PluginOper mapping is registered only if none exists, so a mapping
                // registered earlier through RegistObj is kept; ContainerControlledLifetimeManager
                // makes the container hand back one shared instance.
                if (!container.IsRegistered<IPluginOper>())
                    container.RegisterType<IPluginOper, PluginOper>(new ContainerControlledLifetimeManager());

                // The whole current listener delegate, including handlers added before this point,
                // goes to the resolved operator; handlers added later reach it through
                // AddEventHandler.
                oper = container.Resolve<IPluginOper>();
                // 已添加的事件监听交给插件操作
                AddPluginOperListener(oper, methodInvokeLisener);

                return oper;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion

        #region T2通讯操作



        /// <summary>
        /// T2通讯模块是否初始化成功
        /// </summary>
        public static int T2Status
        {
            get
            {
                // T2 is read twice, so in listener mode the listener is called twice; a null
                // handler, including a listener result that isn't an IT2DataHandler, reports 0.
                if (T2 != null)
                    return T2.ConnectStatus;

                return 0;
            }
        }
        /// <summary>
        /// T2实体
        /// </summary>
        public static IT2DataHandler T2
        {
            get
            {
                lock (lockObj)
                {

                    // The listener is called while the lock is held, so concurrent T2 reads are
                    // serialised through the host as well.
                    if (methodInvokeLisener != null)
                    {
                        object obj = methodInvokeLisener("get_"+nameof(T2));
                        return obj as IT2DataHandler;
                    }
                    // Without a listener, one T2DataHandler is created under the lock and reused.
                    if (T2instance == null)
                        T2instance = new T2DataHandler();

                    return T2instance;
                }
            }
        }

        /// <summary>
        /// 设置所有-磁盘-T2SDK日志保存的路径
        /// </summary>
        /// <param name="logdir"></param>
        public static void SetT2SdkLogDir(String logdir)
        {
            // Writes a static property of T2DataHandler directly and does not read or create the
            // T2 instance.
            T2DataHandler.T2SdkLogDir = logdir;
        }

        /// <summary>
        /// 获取数据订阅实体
        /// </summary>
        /// <param name="name"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static MC2Subscriber GetSubscriber(string name, int timeout = 30000)
        {
            // Passes the caller's name and timeout along with two fixed values, 256 and 512; the
            // timeout defaults to 30000 when none is given.
            return T2.GetSubscriber(name, timeout, 256, 512);
        }

        /// <summary>
        /// 获取数据提交实体
        /// </summary>
        /// <param name="name"></param>
        /// <param name="msgCount"></param>
        /// <param name="timeout"></param>
        /// <param name="resetNo"></param>
        /// <returns></returns>
        public static MC2Publisher GetPublisher(string name, int msgCount = 10, int timeout = 10000, bool resetNo = false)
        {
            // Forwards straight to T2, so in listener mode the publisher comes from whatever
            // handler the listener returned.
            return T2.GetPublisher(name, msgCount, timeout, resetNo);
        }

        #endregion

        #region 皮肤


        /// <summary>
        /// 皮肤操作
        /// </summary>
        public static IHsTheme Themer
        {
            get
            {
                // Lazy and unlocked like PluginOper; unlike the members above, it never consults
                // the listener.
                if (themer == null)
                    themer = IintThemer();
                return themer;
            }
        }

        /// <summary>
        /// 初始皮肤
        /// </summary>
        /// <returns></returns>
        static private IHsTheme IintThemer()
        {
            IHsTheme to = null;
            // Same pattern as the plugin operator: the default HsTheme mapping is added only when
            // IHsTheme has no registration, and resolved as one shared instance.
            if (!container.IsRegistered<IHsTheme>())
                container.RegisterType<IHsTheme, HsTheme>(new ContainerControlledLifetimeManager());

            to = container.Resolve<IHsTheme>();
            return to;
        }

        #endregion

        #region 系统状态信息

        /// <summary>
        /// 用户名
        /// </summary>
        public static string UserName
        {
            get => userName;
            // Private setter: the only writer is SetUser's local path.
            private set => userName = value;
        }

        /// <summary>
        /// 设置用户
        /// </summary>
        /// <param name="userName"></param>
        public static void SetUser(string userName)
        {
            if (methodInvokeLisener != null)
            {
                // In listener mode the host handles the call and the local userName is left
                // unchanged, so UserName keeps its previous value.
                object obj = methodInvokeLisener("SetUser", userName);
            }
            else
            {
                UcfContext.UserName = userName;

                   // Reading BizLogger here creates the logger if needed, and the new name is
                   // pushed to it so later entries carry it.
                   if (BizLogger != null)
                        BizLogger.SetUserName(userName);

            }
        }

        #endregion

        #region 插件事件操作

        /// <summary>
        /// 事件聚合
        /// </summary>
        public static IEventAggregator EventAggregator
        {
            get
            {
                // This is created on first use under the lock, so concurrent first uses share one
                // aggregator, and later reads reuse it.
                lock (lockObj)
                    if (EventAgg == null)
                        EventAgg = new EventAggregator();
                // The field is read after the lock is released; once set, it is never reset in
                // this class.
                return EventAgg;
            }
        }

        /// <summary>
        /// 订阅事件
        /// </summary>
        /// <param name="plugin"></param>
        public static void EventSubscribe(this PluginBase plugin)
        {
            // With a listener the host receives the plugin; otherwise the plugin is subscribed
            // under its PluginID.
            if (methodInvokeLisener != null)
            {
                object obj = methodInvokeLisener("EventSubscribe",plugin);
            }
            else
                EventAggregator.Subscribe(plugin, plugin.PluginID);
        }

        /// <summary>
        /// 取消订阅事件
        /// </summary>
        /// <param name="plugin"></param>
        public static void EventUnsubscribe(this PluginBase plugin)
        {
            // Mirrors EventSubscribe: the host gets the plugin, or the aggregator drops its
            // subscription.
            if (methodInvokeLisener != null)
            {
                object obj = methodInvokeLisener("EventUnsubscribe", plugin);
            }
            else
                EventAggregator.Unsubscribe(plugin);
        }

        /// <summary>
        /// 发布事件
        /// </summary>
        /// <param name="srcPlugin"></param>
        public static void EventPublish<T>(this PluginBase srcPlugin, T value, params String[] targetPluginIDs)
        {
            // Targets go on as given; targetPluginIDs is an empty array when none are passed, and
            // null only if a caller passes null explicitly.
            if (methodInvokeLisener != null)
            {
                object obj = methodInvokeLisener("EventPublish", srcPlugin, value, targetPluginIDs);
            }
            else
                EventAggregator.Publish<T>(value,srcPlugin.PluginID, targetPluginIDs);
        }

        /// <summary>
        ///  发布事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="srcPlugin"></param>
        /// <param name="value"></param>
        /// <param name="curWndHands">仅发给当前界面中的所有插件-与 targetPluginIDs 合并处理</param>
        /// <param name="targetPluginIDs"></param>
        public static void EventPublish<T>(this PluginBase srcPlugin, T value, bool curWndHands,params String[] targetPluginIDs)
        {
            if (methodInvokeLisener != null)
            {
                object obj = methodInvokeLisener("EventPublish", srcPlugin, value, curWndHands, targetPluginIDs);
            }
            else
            {
                IEnumerable<String> tos=null;
                // With curWndHands, the source's floating plugin IDs are merged with the targets;
                // e.g. floating {A,B} and targets {B,C} give A,B,C, since Union drops duplicates.
                // If no floating list exists the targets alone are used, and with no targets
                // either, nothing is published.
                if (curWndHands)
                {
                    List<string> cwhs = srcPlugin.GetFloatingPluginIds();
                    if (cwhs == null)
                    {
                        if (targetPluginIDs != null && targetPluginIDs.Count() > 0)
                            tos = targetPluginIDs;
                        else
                            return;
                    }
                    else
                        tos = cwhs.Union(targetPluginIDs ?? new string[0]);
                }
                else
                    tos = targetPluginIDs;


                // A null tos is passed on as null; otherwise the sequence is materialised into an
                // array.
                EventAggregator.Publish<T>(value, srcPlugin.PluginID, tos != null ? tos.ToArray<string>() : null);
            }
        }
        #endregion






        #region 容器操作

        /// <summary>
        /// 注册一个类型或实例，并控制该实例的生命周期
        /// 一般用来注册类型
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="lifeTime">实体的生命周期</param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool RegistObj<T>(EnumLifeTime lifeTime = EnumLifeTime.Muit, string name = null)
        {
            try
            {
                // Muit registers without a lifetime manager, leaving the container's default; any
                // other value uses ContainerControlledLifetimeManager, giving one shared instance
                // per container. Success always returns true; failures surface as exceptions
                // rather than false.
                if (lifeTime == EnumLifeTime.Muit)
                    container.RegisterType(typeof(T), name);
                else
                    container.RegisterType(typeof(T), name, new ContainerControlledLifetimeManager());

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 注册由TFrom映射到TTo的类型，并控制该类型的生命周期
        /// 一般用来注册接口与类型的映射关系
        /// </summary>
        /// <typeparam name="TFrom"></typeparam>
        /// <typeparam name="TTo"></typeparam>
        /// <param name="lifeTime">实体的生命周期</param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool RegistObj<TFrom, TTo>(EnumLifeTime lifeTime = EnumLifeTime.Muit, string name = null)
        {
            try
            {
                if (lifeTime == EnumLifeTime.Muit)
                {
                    container.RegisterType(typeof(TFrom), typeof(TTo), name, null);
                }
                else
                    container.RegisterType(typeof(TFrom), typeof(TTo), name, new ContainerControlledLifetimeManager());

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 注册由TFrom映射到TTo的类型，并控制该类型的生命周期
        /// 一般用来注册接口与类型的映射关系
        /// </summary>
        /// <param name="TFrom"></param>
        /// <param name="TTo"></param>
        /// <param name="lifeTime">实体的生命周期</param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool RegistObj(Type TFrom, Type TTo, EnumLifeTime lifeTime = EnumLifeTime.Muit, string name = null)
        {
            try
            {
                if (lifeTime == EnumLifeTime.Muit)
                {
                    container.RegisterType(TFrom, TTo, name);
                }
                else
                    container.RegisterType(TFrom, TTo, name, new ContainerControlledLifetimeManager());

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获得实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetObj<T>(string name = null)
        {
            try
            {
                // A null name resolves the unnamed registration; resolution errors reach the
                // caller.
                return container.Resolve<T>(name);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 指定类型是否已经注册
        /// </summary>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool IsRegistered<T>(string name = null)
        {
            // Checks this context's single container, so it sees registrations made by RegistObj
            // as well as the PluginOper and IHsTheme defaults once those properties have been
            // read.
            return container.IsRegistered<T>(name);
        }

        /// <summary>
        /// 指定类型是否已经注册
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsRegistered(Type type, string name = null)
        {
            return container.IsRegistered(type, name);
        }
        #endregion

        #region 事件
        public static void AddEventHandler(MethodInvokeLisener methodInvokeLisener)
        {
            // A null handler is ignored. The added handler goes to the plugin operator now only if
            // that operator already exists; otherwise it is included later, when
            // pluginManagerInstance passes the combined delegate.
            if (methodInvokeLisener != null)
            {
                UcfContext.methodInvokeLisener += methodInvokeLisener;
                // 插件操作已创建时也交给它
                AddPluginOperListener(pluginOper, methodInvokeLisener);
            }
        }

        /// <summary>
        /// 事件监听交给插件操作（主机注册的其他实现不处理）
        /// </summary>
        private static void AddPluginOperListener(IPluginOper oper, MethodInvokeLisener listener)
        {
            // Only the concrete Core.PluginOper accepts listeners; for a null operator or another
            // registered implementation the cast yields null and the call is skipped.
            Core.PluginOper pluginOperInstance = oper as Core.PluginOper;
            if (pluginOperInstance != null)
                pluginOperInstance.AddMethodInvokeListener(listener);
        }
        #endregion
    }
}

using System;
using System.Collections.Concurrent;
using System.IO;

namespace TORREBEX.Communication
{
    /// <summary>
    /// T2通讯：初始化T2SDK连接，并按主题缓存订阅和发布实体。
    /// 构造在UcfContext的锁内执行，因此不能访问UcfContext.T2。
    /// </summary>
    internal class T2DataHandler : IT2DataHandler
    {
        private readonly int connectStatus;
        private readonly ConcurrentDictionary<string, MC2Subscriber> subscribers = new ConcurrentDictionary<string, MC2Subscriber>();
        private readonly ConcurrentDictionary<string, MC2Publisher> publishers = new ConcurrentDictionary<string, MC2Publisher>();

        /// <summary>
        /// T2SDK日志目录
        /// </summary>
        public static string T2SdkLogDir { get; set; }

        public T2DataHandler()
        {
            string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrWhiteSpace(T2SdkLogDir) ? "T2Log" : T2SdkLogDir);
            try
            {
                connectStatus = T2Sdk.T2Connection.Init(logDir) ? 1 : 0;
            }
            catch (Exception ex)
            {
                connectStatus = 0;
                if (LogHelper.LogT2 != null)
                    LogHelper.LogT2.LogException(ex, "T2DataHandler");
            }
            if (LogHelper.LogT2 != null)
                LogHelper.LogT2.LogInfo("T2初始化状态:" + connectStatus, "T2DataHandler");
        }

        public int ConnectStatus
        {
            get { return connectStatus; }
        }

        public MC2Subscriber GetSubscriber(string name, int timeout, int minQueue, int maxQueue)
        {
            return subscribers.GetOrAdd(name, n => new MC2Subscriber(n, timeout, minQueue, maxQueue));
        }

        public MC2Publisher GetPublisher(string name, int msgCount, int timeout, bool resetNo)
        {
            return publishers.GetOrAdd(name, n => new MC2Publisher(n, msgCount, timeout, resetNo));
        }
    }
}

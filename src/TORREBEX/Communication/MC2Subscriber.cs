namespace TORREBEX.Communication
{
    /// <summary>
    /// 数据订阅实体
    /// </summary>
    public class MC2Subscriber
    {
        internal MC2Subscriber(string name, int timeout, int minQueue, int maxQueue)
        {
            Name = name;
            Timeout = timeout;
            MinQueue = minQueue;
            MaxQueue = maxQueue;
        }

        /// <summary>
        /// 主题
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 超时(毫秒)
        /// </summary>
        public int Timeout { get; private set; }

        public int MinQueue { get; private set; }

        public int MaxQueue { get; private set; }
    }

    /// <summary>
    /// 数据提交实体
    /// </summary>
    public class MC2Publisher
    {
        internal MC2Publisher(string name, int msgCount, int timeout, bool resetNo)
        {
            Name = name;
            MsgCount = msgCount;
            Timeout = timeout;
            ResetNo = resetNo;
        }

        /// <summary>
        /// 主题
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 消息数量
        /// </summary>
        public int MsgCount { get; private set; }

        /// <summary>
        /// 超时(毫秒)
        /// </summary>
        public int Timeout { get; private set; }

        /// <summary>
        /// 是否重置消息序号
        /// </summary>
        public bool ResetNo { get; private set; }
    }
}

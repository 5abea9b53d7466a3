namespace TORREBEX.Communication
{
    /// <summary>
    /// T2通讯接口
    /// </summary>
    public interface IT2DataHandler
    {
        /// <summary>
        /// 初始化是否成功：1成功，0失败
        /// </summary>
        int ConnectStatus { get; }

        /// <summary>
        /// 获取主题的订阅实体，同一主题返回同一实体
        /// </summary>
        MC2Subscriber GetSubscriber(string name, int timeout, int minQueue, int maxQueue);

        /// <summary>
        /// 获取主题的发布实体，同一主题返回同一实体
        /// </summary>
        MC2Publisher GetPublisher(string name, int msgCount, int timeout, bool resetNo);
    }
}

/*
 * Publish/subscribe contract: Publish sends a typed value with optional source and target IDs, and
 * EventSubscribed raises a bool.
 */
namespace TORREBEX.Core
{
    using System;

    /// <summary>
    /// 消息发布与订阅
    /// </summary>
    public interface IEventAggregator
    {
        void Publish<T>(T value, string srcHandleID = null, params string[] targetPluginIDs);
        void Subscribe(object subscriber, string handleID = null);
        void Unsubscribe(object subscriber);
        event Action<bool> EventSubscribed;
    }
}

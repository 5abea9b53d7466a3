/*
 * Delivers typed messages to subscribers held only through weak references, so subscribing never
 * keeps an object alive. Publish copies the list under a lock, calls MsgHandle on each live
 * subscriber whose runtime type implements IHandle<T>, optionally filtered by handle ID, then
 * drops collected entries under the lock. Subscribe registers each object at most once;
 * Unsubscribe removes its entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORREBEX.Core
{
    public class EventAggregator : IEventAggregator
    {
        /// <summary>
        /// HandleId is set only by the two-argument constructor and stays null otherwise.
        /// </summary>
        private class WeakSubscription
        {
            private readonly WeakReference _target;
            public string HandleId { get; private set; }

            public WeakSubscription(object o)
            {
                _target = new WeakReference(o);
            }

            public WeakSubscription(object o, string handleId)
            {
                _target = new WeakReference(o);
                HandleId = handleId;
            }

            public object Subscriber
            {
                get { return _target.Target; }
            }

            public bool MatchesSubscriber(object o)
            {
                return _target.Target == o;
            }

            public bool IsCollected
            {
                get { return _target.Target == null; }
            }
        }

        private readonly List<WeakSubscription> _subscribers;

        public event Action<bool> EventSubscribed;


        #region IEventAggregator Members

        public EventAggregator()
        {
            _subscribers = new List<WeakSubscription>();
        }

        /// <summary>
        /// srcHandleID goes unchanged to every handler; with no targetPluginIDs every matching
        /// subscriber receives the message.
        /// </summary>
        public void Publish<T>(T value, string srcHandleID = null, params string[] targetPluginIDs)
        {
            var deadList = new List<WeakSubscription>();
            // A handler may subscribe or unsubscribe while the message is delivered, so the loop
            // walks a copy taken under the lock.
            List<WeakSubscription> subscribers;
            lock (_subscribers) subscribers = _subscribers.ToList();

            foreach (var item in subscribers)
            {
                if (item.IsCollected || item.Subscriber == null)
                    deadList.Add(item);
                else
                {
                    // The interface must equal IHandle<T> exactly, so a subscriber implementing
                    // only IHandle<Base> is skipped when T is Derived.
                    if (item.Subscriber.GetType().GetInterfaces().Any(s => s == typeof(IHandle<T>)))
                    {
                        // A handler is called once per matching ID, so targets {"A","A"} reach a
                        // subscriber with HandleId "A" twice.
                        if (targetPluginIDs != null && targetPluginIDs.Count() > 0)
                        {
                            foreach (var targetPluginID in targetPluginIDs)
                            {
                                if (item.HandleId == targetPluginID)
                                    (item.Subscriber as IHandle<T>).MsgHandle(value, srcHandleID);
                            }
                        }
                        else (item.Subscriber as IHandle<T>).MsgHandle(value, srcHandleID);
                    }
                }
            }
            // Entries may already be gone through a concurrent Unsubscribe; Contains compares
            // WeakSubscription instances by reference.
            lock (_subscribers)
            {
                foreach (var item in deadList)
                {
                    if (_subscribers.Contains(item))
                    {
                        _subscribers.Remove(item);
                    }
                }
            }
        }

        public virtual void Subscribe(object subscriber,string handleID=null)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }
            lock (_subscribers)
            {
                // Matching is by object reference, so a repeat Subscribe with another handleID
                // keeps the first handle ID, yet EventSubscribed still fires below.
                if (!_subscribers.Any(x => x.MatchesSubscriber(subscriber)))
                { 
                    _subscribers.Add(new WeakSubscription(subscriber,handleID));
                }
            }
            if (EventSubscribed != null) EventSubscribed(true);
        }

        public virtual void Unsubscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }
            lock (_subscribers)
            {
                // Subscribe keeps at most one entry per object, so removing the first match
                // removes it entirely.
                var found = _subscribers.FirstOrDefault(x => x.MatchesSubscriber(subscriber));
                if (found != null)
                {
                    _subscribers.Remove(found);
                }
            }
        }

        #endregion
    }
}

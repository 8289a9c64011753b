using System;
using System.Collections.Generic;
using System.Linq;

namespace RibotFramework
{
    /// <summary>
    /// Base of every message published on the framework's bus.
    /// </summary>
    public abstract class Event
    {
    }

    public interface IEventHandler<in T> where T : Event
    {
        void Handle(T @event);
    }

    /// <summary>
    /// Publish/subscribe bus: handlers are kept per event type and called in subscription order.
    /// </summary>
    public static class EventExtensions
    {
        private static readonly Dictionary<Type, List<object>> handlers = new Dictionary<Type, List<object>>();

        public static void Subscribe<T>(this IEventHandler<T> handler) where T : Event
        {
            if (!handlers.TryGetValue(typeof(T), out var list))
            {
                handlers[typeof(T)] = list = new List<object>();
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public static void Unsubscribe<T>(this IEventHandler<T> handler) where T : Event
        {
            if (handlers.TryGetValue(typeof(T), out var list))
            {
                list.Remove(handler);
            }
        }

        /// <summary>
        /// A handler may subscribe, unsubscribe or destroy objects while the event is handled: the
        /// list is copied first, and a handler removed meanwhile is skipped.
        /// </summary>
        public static void Publish<T>(this object sender, T @event) where T : Event
        {
            if (!handlers.TryGetValue(typeof(T), out var list))
            {
                return;
            }
            foreach (var handler in list.ToList())
            {
                if (list.Contains(handler))
                {
                    ((IEventHandler<T>)handler).Handle(@event);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace RibotFramework
{
    /// <summary>
    /// Entry point of the framework's shared services.
    /// </summary>
    public class RibotController
    {
        public static RibotController Instance { get; } = new RibotController();

        public Registry Registry { get; } = new Registry();
    }

    /// <summary>
    /// One service per type: registering again replaces it, Resolve gives null when none is
    /// registered.
    /// </summary>
    public class Registry
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void Register<T>(T service) where T : class
        {
            services[typeof(T)] = service;
        }

        public void Remove<T>() where T : class
        {
            services.Remove(typeof(T));
        }

        public T Resolve<T>() where T : class
        {
            return services.TryGetValue(typeof(T), out var service) ? (T)service : null;
        }
    }
}

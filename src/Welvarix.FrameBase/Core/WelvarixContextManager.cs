/*
 * Holds process-wide services. WelvarixContextManager hands out the single WelvarixContext created
 * at type initialization, which owns the container and a thread-safe string-keyed cache. The proxy
 * factory singleton wraps new target objects in Castle DynamicProxy interface proxies.
 */
using System;
using System.Collections.Concurrent;
using Castle.DynamicProxy;
using Welvarix.FrameBase.IoC;

namespace Welvarix.FrameBase.Core
{
    public interface IWelvarixContainer
    {
        T Resolve<T>(string key);
        void Register(string key, object instance);
    }

    /// <summary>
    /// The process-wide context: the service container and a cache of run objects.
    /// </summary>
    public class WelvarixContext
    {
        private readonly ConcurrentDictionary<string, object> cache = new ConcurrentDictionary<string, object>();

        internal WelvarixContext()
        {
            Container = new WelvarixContainer();
        }

        public IWelvarixContainer Container { get; private set; }

        public object GetCurrentCache(string key)
        {
            object value;
            return cache.TryGetValue(key, out value) ? value : null;
        }

        public void AddCurrentCache(string key, object value)
        {
            // Adding an existing key replaces its value. GetCurrentCache returns null both for a
            // missing key and for a stored null.
            cache[key] = value;
        }
    }

    public static class WelvarixContextManager
    {
        private static readonly WelvarixContext context = new WelvarixContext();

        public static WelvarixContext GetContext()
        {
            return context;
        }
    }

    /// <summary>
    /// Makes interface proxies whose calls pass through interceptors.
    /// </summary>
    public class WelvarixWindsorContainerComFactroy
    {
        /// <summary>
        /// Eager singleton. Its one ProxyGenerator is shared, so generated proxy types are cached
        /// and reused.
        /// </summary>
        private static readonly WelvarixWindsorContainerComFactroy instance = new WelvarixWindsorContainerComFactroy();
        private readonly ProxyGenerator proxyGenerator = new ProxyGenerator();

        private WelvarixWindsorContainerComFactroy()
        {
        }

        public static WelvarixWindsorContainerComFactroy GetInstance()
        {
            return instance;
        }

        public ProxyGenerator GetWelvarixProxyGenerator()
        {
            return proxyGenerator;
        }

        /// <summary>
        /// A new instance of target, seen as T through the interceptors.
        /// </summary>
        public T RegistTInterfaceProxy<T>(Type target, params IInterceptor[] interceptors) where T : class
        {
            // The target is created through its parameterless constructor and cast to T, which
            // throws when target does not implement T. Calls on the proxy run the interceptors in
            // array order before reaching that instance.
            return proxyGenerator.CreateInterfaceProxyWithTarget<T>((T)Activator.CreateInstance(target), interceptors);
        }
    }
}

using System.Collections.Generic;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.Logging;
using Welvarix.FrameBase.Service.Log;

namespace Welvarix.FrameBase.IoC
{
    /// <summary>
    /// Services by key; the log and exception managers and both interceptors are registered
    /// from the start, and a host may register others or replace them.
    /// </summary>
    internal class WelvarixContainer : IWelvarixContainer
    {
        private readonly Dictionary<string, object> services = new Dictionary<string, object>();

        public WelvarixContainer()
        {
            LogManager logManager = new LogManager();
            Register("logging.logmanager", logManager);
            Register("exception.exceptionmanager", new ExceptionManager(logManager));
            Register("logging.loggerinterceptor", new LoggerInterceptor(logManager));
            Register("exception.exceptioninterceptor", new ExceptionInterceptor(logManager));
        }

        public T Resolve<T>(string key)
        {
            lock (services)
            {
                object service;
                return services.TryGetValue(key, out service) ? (T)service : default(T);
            }
        }

        public void Register(string key, object instance)
        {
            lock (services)
            {
                services[key] = instance;
            }
        }
    }
}

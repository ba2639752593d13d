/*
 * A Castle DynamicProxy interceptor that writes one log line naming the target type, the method
 * and the argument values, then lets the call go on.
 */
using System.Linq;
using Castle.DynamicProxy;
using Welvarix.FrameBase.Logging;

namespace Welvarix.FrameBase.Service.Log
{
    /// <summary>
    /// Logs each intercepted call with its arguments (the exception interceptor logs failures).
    /// </summary>
    internal class LoggerInterceptor : IInterceptor
    {
        private readonly ILogManager logManager;

        public LoggerInterceptor(ILogManager logManager)
        {
            this.logManager = logManager;
        }

        public void Intercept(IInvocation invocation)
        {
            // The line is written before the call, so it appears even when the call throws.
            // Arguments use ToString, and nulls are shown as "null".
            logManager.WriteLog("Call " + invocation.TargetType.Name + "." + invocation.Method.Name + "(" + string.Join(", ", invocation.Arguments.Select(a => a == null ? "null" : a.ToString())) + ")");
            // Proceed runs the next interceptor or the target; without it the target is never
            // called and no return value is set.
            invocation.Proceed();
        }
    }
}

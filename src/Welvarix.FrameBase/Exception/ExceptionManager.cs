using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;
using Welvarix.FrameBase.Logging;

namespace Welvarix.FrameBase.Exception
{
    public interface IExceptionManager
    {
        /// <summary>
        /// When true, ProcessException throws the exception on after logging it.
        /// </summary>
        bool IsContinueRouting { get; set; }
        void ProcessException(System.Exception exception);
    }

    public class ExceptionHandle
    {
    }

    /// <summary>
    /// Logs exceptions, and throws them on while IsContinueRouting is set.
    /// </summary>
    public class ExceptionManager : IExceptionManager
    {
        private readonly ILogManager logManager;

        public ExceptionManager(ILogManager logManager)
        {
            this.logManager = logManager;
            IsContinueRouting = true;
        }

        public bool IsContinueRouting { get; set; }

        public void ProcessException(System.Exception exception)
        {
            logManager.WriteLog("Exception: " + exception);
            if (IsContinueRouting) ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }

    /// <summary>
    /// Routes an exception of an intercepted call through its own exception manager, which
    /// throws it on to the caller.
    /// </summary>
    internal class ExceptionInterceptor : IInterceptor
    {
        private readonly ExceptionManager exceptionManager;

        public ExceptionInterceptor(ILogManager logManager)
        {
            exceptionManager = new ExceptionManager(logManager);
        }

        public void Intercept(IInvocation invocation)
        {
            try
            {
                invocation.Proceed();
            }
            catch (System.Exception ex)
            {
                exceptionManager.ProcessException(ex);
            }
        }
    }
}

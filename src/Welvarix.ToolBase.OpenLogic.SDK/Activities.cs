using System;
using System.Activities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Xaml;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// An element of an OpenLogic flow: InstanceID names this placed element, ID the robot it runs.
    /// </summary>
    public abstract class OpenLogicElementActivity : NativeActivity
    {
        protected OpenLogicElementActivity()
        {
            InstanceID = Guid.NewGuid();
        }

        public Guid InstanceID { get; set; }

        public Guid ID { get; set; }
    }

    /// <summary>
    /// Base of every controller a logic node builds; public members only, so a flow round-trips as XAML.
    /// </summary>
    public class OpenLogicControllerBaseActivity : OpenLogicElementActivity
    {
        protected override void Execute(NativeActivityContext context)
        {
        }

        public virtual List<OpenLogicControllerBaseActivity> GetChildrenActivity()
        {
            return new List<OpenLogicControllerBaseActivity>();
        }

        /// <summary>
        /// Runs a robot's work on an STA thread of its own (its parameter forms are WPF windows) and waits
        /// for it; what the work throws faults this step.
        /// </summary>
        protected static void RunOnStaThread(Action work)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    /// <summary>
    /// Root of a control view's flow: runs the top-level elements one after the other.
    /// </summary>
    public class FlowController : OpenLogicControllerBaseActivity
    {
        public FlowController()
        {
            Activities = new Collection<Activity>();
        }

        public Collection<Activity> Activities { get; private set; }

        protected override void Execute(NativeActivityContext context)
        {
            base.Execute(context);
            // Scheduled activities run last in, first out.
            foreach (Activity activity in Activities.Reverse())
            {
                context.ScheduleActivity(activity);
            }
        }
    }

    public static class WorkflowService
    {
        public static Activity XamlToActivity(string xaml)
        {
            return (Activity)XamlServices.Parse(xaml);
        }

        public static string ActivityToXaml(Activity activity)
        {
            return XamlServices.Save(activity);
        }
    }

    public static class AssemblyHelper
    {
        /// <summary>
        /// Creates the class from a loaded assembly, else from the file (relative to the program folder); null when either fails.
        /// </summary>
        public static object GetInstance(string assemblyPath, string classFullName)
        {
            try
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(classFullName)).FirstOrDefault(t => t != null);
                if (type == null)
                {
                    type = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyPath)).GetType(classFullName, true);
                }
                return Activator.CreateInstance(type);
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Run state shared by the host and the controllers: the host calls Abort, and clears AbortWorkflow before each run.
    /// </summary>
    public static class RuntimeStateHelper
    {
        public static bool AbortWorkflow { get; set; }

        public static event EventHandler WorkflowAborted;

        public static void Abort()
        {
            AbortWorkflow = true;
            if (WorkflowAborted != null) WorkflowAborted(null, EventArgs.Empty);
        }

        public static void CloseWindow(Window window)
        {
            window.Dispatcher.BeginInvoke(new Action(window.Close));
        }
    }
}

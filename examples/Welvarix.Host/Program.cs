using System;
using System.Activities;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welvarix.BizBase.Driver.AnsysImplement;
using Welvarix.BizBase.Driver.MatlabImplement;
using Welvarix.BizBase.Driver.PatranImplement;
using Welvarix.BizBase.Driver.UGImplement;
using Welvarix.Controls.ResourcesLanguage;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.ScriptEngine;
using Welvarix.FrameBase.Utility;
using Welvarix.OpenLogic.LogicToolPad;
using Welvarix.OpenTools.Gui;
using Welvarix.ToolBase.OpenGUI.Controls;
using Welvarix.ToolBase.OpenGUI.WpfDesign.AddIn;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;
using Welvarix.ToolBase.OpenLogic.Core;
using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.Host
{
    /// <summary>
    /// The start: plays the workbench's part for the logic designer. Argument: the project folder
    /// (default "Project" beside the program); Config\ and GRC\ lie beside the program.
    /// </summary>
    internal static class Program
    {
        private static WorkflowApplication running;

        [STAThread]
        private static int Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string projectDir = args.Length > 0 ? args[0] : Path.Combine(baseDir, "Project");
            Application app = new Application();
            WelvarixControlLanguage.InitWindowsLanguage();
            IWelvarixContainer container = WelvarixContextManager.GetContext().Container;
            container.Register("bizdriver.ansys", new AnsysBizDriver());
            container.Register("bizdriver.patran", new PatranBizDriver());
            container.Register("bizdriver.ug", new UGBizDriver());
            container.Register("bizdriver.matlab", new MatlabBizDriver());
            // Conditions are Python expressions over the global variables.
            Welvarix.FrameBase.Service.Expression.Evaluator = text => DLRUtils.Evaluate("python",
                string.Join(Environment.NewLine, GlobalVariableHelper.GlobalVariables.Select(v => v.Name + " = " + v.Text)), text, null);
            Directory.CreateDirectory(ToolBoxGenerator.GRC);

            WorkbenchWindow workbench = new WorkbenchWindow { Title = "Welvarix" };
            WorkbenchSingleton.Workbench = workbench;
            OpenLogicCore core = new OpenLogicCore { IsEnableGlobalVariableEditor = true, IsEnableExpression = true };
            core.ContentChanged += (s, e) => workbench.Title = "Welvarix *";
            bool opened = false;
            core.Loaded += (s, e) =>
            {
                // Once, after the template: Loaded comes again when the document is shown again.
                if (opened) return;
                opened = true;
                core.Open(projectDir);
            };
            Menu menu = new Menu();
            AddMenuItem(menu, "Save", () => { if (core.Save(projectDir)) workbench.Title = "Welvarix"; });
            AddMenuItem(menu, "Run", () => RunFlow(core));
            AddMenuItem(menu, "Abort", Abort);
            AddMenuItem(menu, "Controllers...", () => new ControlNodeRegister { Owner = workbench }.ShowDialog());
            workbench.ShowBar(menu);
            workbench.ShowPad(new OpenLogicToolPad());
            // The form designer: its toolbox places controls on a plain design surface.
            DesignSurface surface = new DesignSurface();
            Shell.Instance.CurrentDocument = new DesignDocument(surface);
            Shell.Instance.CurrentDesignSurface = surface;
            workbench.ShowPad(new ControlPad(new OpenGUIToolbox()));
            // A robot's parameters; a row dragged by its header places a field bound to it on the form.
            Welvarix.Controls.ParametersBinding parameters = new Welvarix.Controls.ParametersBinding();
            AddMenuItem(menu, "Form parameters...", () => ShowRobotParameters(parameters));
            workbench.ShowPad(new ControlPad(parameters));
            workbench.ShowView(new ViewContent(surface, "Form"));
            workbench.ShowView(new ViewContent(core, "OpenLogic"));
            return app.Run(workbench);
        }

        private class ControlPad : AbstractPadContent
        {
            private readonly object control;

            public ControlPad(object control)
            {
                this.control = control;
            }

            public override object Control
            {
                get { return control; }
            }
        }

        private static void AddMenuItem(Menu menu, string header, Action action)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            menu.Items.Add(item);
        }

        private static void ShowRobotParameters(Welvarix.Controls.ParametersBinding grid)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { InitialDirectory = ToolBoxGenerator.GRC, Filter = "Robot (*.bot)|*.bot" };
            if (dialog.ShowDialog() != true) return;
            grid.InitDataGrid(OpenGuiParametersBindingHelper.GetGUIRobotParameters(dialog.FileName),
                OpenGuiParametersBindingHelper.UIDataGridColumnFilter, OpenGuiParametersBindingHelper.UIDataGridDropData);
        }

        /// <summary>
        /// Runs the document's flow (from its XAML, so each run has a tree of its own) off the UI thread;
        /// a flow that cannot be built (a node without its controller) is reported and not run.
        /// </summary>
        private static void RunFlow(OpenLogicCore core)
        {
            WorkflowApplication application;
            try
            {
                application = new WorkflowApplication(WorkflowService.XamlToActivity(core.WorkflowXaml));
            }
            catch (InvalidOperationException e)
            {
                Report(e.Message);
                return;
            }
            WelvarixMemcached.SetValue(WelvarixConstWord.DynamicProperties + application.Id, core.GetDynamicProperties());
            RuntimeStateHelper.AbortWorkflow = false;
            // An unhandled exception terminates the flow (the default), which then completes Faulted: reported once, here.
            application.Completed = e =>
            {
                running = null;
                Report(e.CompletionState == ActivityInstanceState.Faulted ? e.TerminationException.Message : "Flow " + e.CompletionState);
            };
            running = application;
            application.Run();
        }

        /// <summary>
        /// Sets the flag the controllers read and cancels the running flow once its current step yields
        /// (a robot step first finishes its run).
        /// </summary>
        private static void Abort()
        {
            RuntimeStateHelper.Abort();
            WorkflowApplication application = running;
            if (application != null) application.BeginCancel(TimeSpan.MaxValue, null, null);
        }

        private static void Report(string text)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(text, "OpenLogic")));
        }
    }
}

/*
 * A WPF dialog that builds two lists from parameters: input variables and response variables, each
 * an OptVariableInfo holding a start value and the IDs of its parameter and robot activity. The
 * lists are filled by dragging a ParameterInfoCollection onto one of two grids, or by the
 * auto-mapping button, which rebuilds both lists from the toolbox parameters according to their
 * direction. Robots must be filled before the window loads, because the Loaded handler copies them
 * into the toolbox at that point. OK sets DialogResult only when both lists are non-empty, and
 * closing is cancelled while either grid reports an error.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Localization;
using System.IO;
using System.Diagnostics;
using Welvarix.Controls.Utlity;
using Welvarix.Controls;
using IWin32Window = System.Windows.Interop.IWin32Window;
using LanguagePackage = Welvarix.ToolBase.OpenLogic.Extensions.Language.Package;


namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// RevDriver.xaml 的交互逻辑
    /// </summary>
    public partial class RevDriver : Window
    {
        #region XmlProperty

        /// <summary>
        /// This default collection is created once; the constructor gives each RevDriver its own.
        /// </summary>
        public static readonly DependencyProperty RevVariablesProperty =
             DependencyProperty.Register("RevVariables",
             typeof(OptVariableInfoCollection),
             typeof(RevDriver), new UIPropertyMetadata(new OptVariableInfoCollection()));

        /// <summary>
        /// Like RevVariablesProperty, its default collection is shared; the constructor replaces it
        /// for each dialog.
        /// </summary>
        public static readonly DependencyProperty RevResponsesProperty =
             DependencyProperty.Register("RevResponses",
             typeof(OptVariableInfoCollection),
             typeof(RevDriver), new UIPropertyMetadata(new OptVariableInfoCollection()));

        /// <summary>
        /// Defaults to true; when set to false before loading, the Loaded handler collapses the
        /// left and middle panels.
        /// </summary>
        public static readonly DependencyProperty IsDesignModeProperty =
            DependencyProperty.Register("IsDesignMode", typeof(bool),
                typeof(RevDriver), new UIPropertyMetadata(true));

        #endregion

        #region CLRProperty

        public OptVariableInfoCollection RevVariables
        {
            get { return (OptVariableInfoCollection)GetValue(RevVariablesProperty); }
            set { SetValue(RevVariablesProperty, value); }
        }

        public OptVariableInfoCollection RevResponses
        {
            get { return (OptVariableInfoCollection)GetValue(RevResponsesProperty); }
            set { SetValue(RevResponsesProperty, value); }
        }

        public bool IsDesignMode
        {
            get { return (bool)GetValue(IsDesignModeProperty); }
            set { SetValue(IsDesignModeProperty, value); }
        }

        private RobotInfoCollection robots;

        /// <summary>
        /// The setter is private and the constructor creates the collection, so callers fill it by
        /// adding items before the window loads.
        /// </summary>
        public RobotInfoCollection Robots
        {
            get { return robots; }
            private set { robots = value; }
        }
        #endregion
        /// <summary>
        /// Makes sure the grid-error message appears only for the first cancelled close; it is
        /// never reset, so later cancelled closes give no message.
        /// </summary>
        bool hasClosed = false;
        public RevDriver()
        {
            InitializeComponent();

            // Replaces the shared default collections from the metadata, so variables added in one
            // dialog do not appear in another.
            RevVariables = new OptVariableInfoCollection();
            RevResponses = new OptVariableInfoCollection();
            Robots = new RobotInfoCollection();
            this.RevVariableGrid.DragOver += new System.Windows.DragEventHandler(this.DataGrid_DragOver);
            this.RevResponseGrid.DragOver += new System.Windows.DragEventHandler(this.DataGrid_DragOver);
            this.RevVariableGrid.Drop += new System.Windows.DragEventHandler(this.DataGrid_Drop);
            this.RevResponseGrid.Drop += new System.Windows.DragEventHandler(this.DataGrid_Drop);
            this.Loaded += new RoutedEventHandler(RevDriver_Loaded);
            this.Closing += new CancelEventHandler(RevDriver_Closing);
        }

        /// <summary>
        /// Runs for every close, including the one started by OkButton_Click, so a grid error also
        /// blocks confirming the dialog.
        /// </summary>
        void RevDriver_Closing(object sender, CancelEventArgs e)
        {
            if (RevVariableGrid.HasError() || RevResponseGrid.HasError())
            {
                e.Cancel = true;
                if (!hasClosed)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(LanguagePackage), "OptimizationDriver_Message_DataGridHasError"));
                    hasClosed = true;
                }
            }
        }

        /// <summary>
        /// Copies the robots present at load time into the toolbox; robots added to Robots
        /// afterwards do not reach it.
        /// </summary>
        void RevDriver_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (RobotInfo r in Robots)
            {
                ParametersToolbox.Robots.Add(r);
            }

            if (!IsDesignMode)
            {
                LeftPanel.Visibility = Visibility.Collapsed;
                MiddlePanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Any drag that carries no ParameterInfoCollection is refused on both grids (the no-drop
        /// cursor).
        /// </summary>
        private void DataGrid_DragOver(object sender, DragEventArgs e)
        {
            IDataObject dataObject = e.Data;
            if (dataObject == null || !dataObject.GetDataPresent(typeof(ParameterInfoCollection)))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The grid that raised the event decides the target list; any other sender adds nothing.
        /// Each dropped parameter goes through AddParameter, and the category and direction are set
        /// only on newly created entries, so names already in the list are skipped without changing
        /// the existing entry.
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            DataGrid TargetGrid = sender as DataGrid;

            ParameterInfoCollection receivePars = e.Data.GetData(typeof(ParameterInfoCollection)) as ParameterInfoCollection;
            foreach (ParameterInfo par in receivePars)
            {
                if (TargetGrid == this.RevVariableGrid)
                {
                    var variable = AddParameter(RevVariables, par);
                    if (variable != null)
                    {
                        variable.Category = VariableCategory.Discrete;
                        variable.IoDirection = IoDirection.Input;
                    }
                }
                else if (TargetGrid == RevResponseGrid)
                {
                    var variable = AddParameter(RevResponses, par);
                    if (variable != null)
                    {
                        variable.Category = VariableCategory.Response;
                        variable.IoDirection = IoDirection.Output;
                    }
                }
            }
            // If committing the edit or refreshing the grid throws, the catch shows the "grid is
            // editing" message for any exception; the variables added above stay in the list.
            try
            {
                TargetGrid.CommitEdit();
                TargetGrid.Items.Refresh();

            }
            catch
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(LanguagePackage), "OptimizationDriver_Message_DataGridIsEditing"));
            }


            this.InvalidateArrange();
        }



        OptVariableInfo AddParameter(OptVariableInfoCollection variables, ParameterInfo paramInfo)
        {
            Parameter paramter = paramInfo.Parameter;
            if (variables[paramter.Name] == null)
            {
                OptVariableInfo info = new OptVariableInfo();
                info.Name = paramter.Name;
                try
                {
                    info.StartValue = Convert.ToDouble(paramter.DefaultValue);
                }
                catch
                {
                    info.StartValue = 0;
                }
                info.BelongParameter = paramter.ID;
                info.BelongRobotActivity = paramInfo.OwnerRobot.RelatedActivity.InstanceID;
                variables.Add(info);
                return info;
            }
            return null;
        }

        /// <summary>
        /// Checks the input list before the response list, so one click shows at most one message.
        /// Close still passes through RevDriver_Closing, which can cancel it.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.RevVariables.Count == 0)
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(LanguagePackage), "Assembly_Messages_InputCantEmpty"));
                return;
            }

            if (this.RevResponses.Count == 0)
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(LanguagePackage), "Assembly_Messages_OutputCantEmpty"));
                return;
            }

            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Flips each variable in both lists: Output becomes Input, and any other direction, Input
        /// included, becomes Output. Each grid is refreshed once its list has been flipped.
        /// </summary>
        private void ReverseAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (OptVariableInfo variable in this.RevVariables)
            {
                if (variable.IoDirection == IoDirection.Output)
                {
                    variable.IoDirection = IoDirection.Input;
                }
                else
                {
                    variable.IoDirection = IoDirection.Output;
                }
            }
            this.RevVariableGrid.Items.Refresh();

            foreach (OptVariableInfo variable in this.RevResponses)
            {
                if (variable.IoDirection == IoDirection.Output)
                {
                    variable.IoDirection = IoDirection.Input;
                }
                else
                {
                    variable.IoDirection = IoDirection.Output;
                }
            }
            this.RevResponseGrid.Items.Refresh();
        }

        /// <summary>
        /// Clears both lists first, so entries added by dropping or edited by hand are lost. Unlike
        /// AddParameter, there is no check for duplicate names here.
        /// </summary>
        private void AutoMapping_Click(object sender, RoutedEventArgs e)
        {
            this.RevVariables.Clear();
            this.RevResponses.Clear();
            foreach (Parameter parameter in ParametersToolbox.Parameters)
            {


                OptVariableInfo info = new OptVariableInfo();
                info.Name = parameter.Name;
                try
                {
                    info.StartValue = Convert.ToDouble(parameter.DefaultValue);
                }
                catch
                {
                    info.StartValue = 0;
                }
                info.BelongParameter = parameter.ID;
                // When a parameter has no "OwnerRobot" entry, BelongRobotActivity keeps the
                // default value it got from the OptVariableInfo constructor.
                if (parameter.AddtionData.ContainsKey("OwnerRobot"))
                {
                    RobotInfo robotInfo = parameter.AddtionData["OwnerRobot"] as RobotInfo;
                    info.BelongRobotActivity = robotInfo.RelatedActivity.InstanceID;
                }

                // In parameters become discrete inputs and Out parameters become outputs; a
                // parameter with any other direction is built but added to neither list.
                if (parameter.Direction == ParameterDirection.In)
                {
                    info.Category = VariableCategory.Discrete;
                    info.IoDirection = IoDirection.Input;
                    this.RevVariables.Add(info);
                }
                else if (parameter.Direction == ParameterDirection.Out)
                {
                    info.Category = VariableCategory.Response;
                    info.IoDirection = IoDirection.Output;
                    this.RevResponses.Add(info);
                }


            }
            this.RevVariableGrid.Items.Refresh();
            this.RevResponseGrid.Items.Refresh();
            this.InvalidateArrange();
        }

        /// <summary>
        /// Opens the help file from the application's base directory through the shell's default
        /// handler; nothing happens when the file is missing.
        /// </summary>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MDOHELP.chm");
            if (File.Exists(file))
            {
                Process.Start(file);
            }
        }


    }
}

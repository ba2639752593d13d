/*
 * Lets the user choose the input parameters and output responses for a QEM run and edit each
 * input's distribution settings. Inputs and responses are picked by dragging parameter collections
 * from the toolbox onto two grids, or by auto-mapping every toolbox parameter by its direction.
 * The constructor gives each window fresh collections and wires drag and drop, then Loaded copies
 * Robots into the toolbox and hides the side panels outside design mode. Selecting a variable row
 * fills the text boxes, and the lost-focus handlers parse them back into that variable. OK
 * requires both lists to be non-empty, and Closing cancels while either grid reports a validation
 * error.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Welvarix.FrameBase.Service;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.FrameBase.Localization;
using System.IO;
using System.Xml.Serialization;
using Welvarix.Controls;
using System.Windows.Input;
using Welvarix.Controls.Utlity;
using Microsoft.Win32;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.ToolBase.OpenLogic.Extensions.Language;
using Newtonsoft.Json;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// QEMDriver.xaml 的交互逻辑
    /// </summary>
    public partial class QemDriver : Window
    {
        #region Dependency properties

        /// <summary>
        /// This default collection instance is created once; the constructor gives each QemDriver
        /// its own. The same applies to QemResponses.
        /// </summary>
        public static readonly DependencyProperty QemVariablesProperty =
            DependencyProperty.Register("QemVariables", typeof(OptVariableInfoCollection), typeof(QemDriver), new UIPropertyMetadata(new OptVariableInfoCollection()));
        public static readonly DependencyProperty QemResponsesProperty =
            DependencyProperty.Register("QemResponses", typeof(OptVariableInfoCollection), typeof(QemDriver), new UIPropertyMetadata(new OptVariableInfoCollection()));
        /// <summary>
        /// SetGuiElementsState compares this window-level value against the four strings "Normal",
        /// "Unifrnd", "Lognrnd" and "Wblrnd". Any other value leaves the panel visibility as it
        /// was.
        /// </summary>
        public static readonly DependencyProperty DistributionTypeProperty =
            DependencyProperty.Register("DistributionType", typeof(string), typeof(QemDriver), new UIPropertyMetadata("Normal"));
        /// <summary>
        /// Defaults to 0; nothing in this class reads or writes it.
        /// </summary>
        public static readonly DependencyProperty QemRunTimesProperty =
            DependencyProperty.Register("QemRunTimes", typeof(int), typeof(QemDriver), new UIPropertyMetadata(0));
        /// <summary>
        /// Read only once, in QemDriver_Loaded, so it must be set before the window is shown. False
        /// collapses the left and middle panels.
        /// </summary>
        public static readonly DependencyProperty IsDesignModeProperty =
            DependencyProperty.Register("IsDesignMode", typeof(bool), typeof(QemDriver), new UIPropertyMetadata(true));
        /// <summary>
        /// Stays false until a variable row is first selected; this class sets it to true but never
        /// back to false.
        /// </summary>
        public static readonly DependencyProperty IsParameterSelectedProperty =
            DependencyProperty.Register("IsParameterSelected", typeof(bool), typeof(QemDriver), new UIPropertyMetadata(false));


        #endregion

        /// <summary>
        /// Parameters selected by user for Qem
        /// </summary>
        public OptVariableInfoCollection QemVariables
        {
            get { return (OptVariableInfoCollection)GetValue(QemVariablesProperty); }
            set { SetValue(QemVariablesProperty, value); }
        }
        /// <summary>
        /// Responses selected by user for Qem
        /// </summary>
        public OptVariableInfoCollection QemResponses
        {
            get { return (OptVariableInfoCollection)GetValue(QemResponsesProperty); }
            set { SetValue(QemResponsesProperty, value); }
        }
        /// <summary>
        /// Dependency property
        /// </summary>
        public string DistributionType
        {
            get { return (string)GetValue(DistributionTypeProperty); }
            set { SetValue(DistributionTypeProperty, value); }
        }
        /// <summary>
        /// Dependency property
        /// </summary>
        public int QemRunTimes
        {
            get { return (int)GetValue(QemRunTimesProperty); }
            set { SetValue(QemRunTimesProperty, value); }
        }
        /// <summary>
        /// Dependency property
        /// </summary>
        public bool IsDesignMode
        {
            get { return (bool)GetValue(IsDesignModeProperty); }
            set { SetValue(IsDesignModeProperty, value); }
        }
        public bool IsParameterSelected
        {
            get { return (bool)GetValue(IsParameterSelectedProperty); }
            set { SetValue(IsParameterSelectedProperty, value); }
        }

        /// <summary>
        /// The variable row that the distribution text boxes and the combo box edit. It stays null
        /// until a row is selected in the variable grid, and every writer checks for null first.
        /// </summary>
        private OptVariableInfo selectedParameter;

        public OptVariableInfo SelectedParameter
        {
            get { return selectedParameter; }
            set { selectedParameter = value; }
        }

        /// <summary>
        /// Callers fill this collection before showing the window, because Loaded copies its items
        /// into the toolbox only once; robots added later do not reach the toolbox.
        /// </summary>
        private RobotInfoCollection robots;

        public RobotInfoCollection Robots
        {
            get { return robots; }
            private set { robots = value; }
        }
        /// <summary>
        /// Makes the grid-error message appear only on the first blocked close. Later attempts are
        /// still cancelled, but silently.
        /// </summary>
        private bool hasClosed = false;
        public QemDriver()
        {
            InitializeComponent();
            // Replaces the shared default collections from the metadata, so variables added in one
            // dialog do not appear in another.
            QemVariables = new OptVariableInfoCollection();
            QemResponses = new OptVariableInfoCollection();
            Robots = new RobotInfoCollection();
            QemVariableGrid.DragOver += new DragEventHandler(DataGrid_DragOver);
            QemResponseGrid.DragOver += new DragEventHandler(DataGrid_DragOver);
            QemVariableGrid.Drop += new DragEventHandler(DataGrid_Drop);
            QemResponseGrid.Drop += new DragEventHandler(DataGrid_Drop);
            this.Loaded += new RoutedEventHandler(QemDriver_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(QemDriver_Closing);
        }

        /// <summary>
        /// Also runs when OkButton_Click calls Close, so a grid with a validation error blocks OK
        /// as well. The response grid is checked only if the variable grid has no error.
        /// </summary>
        void QemDriver_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool hasError = false;
            if (!hasError)
                hasError = QemVariableGrid.HasError();
            if (!hasError)
                hasError = QemResponseGrid.HasError();
            if (hasError)
            {
                e.Cancel = true;
                if (!hasClosed)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "OptimizationDriver_Message_DataGridHasError"));
                    hasClosed = true;
                }
            }
        }

       
        /// <summary>
        /// Copies the robots first, then applies the design-mode panels, then calls
        /// SetGuiElementsState. Its IsLoaded guard has made every earlier call do nothing, so this
        /// is the first call that changes panel visibility.
        /// </summary>
        void QemDriver_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var item in Robots)
            {
                ParametersToolbox.Robots.Add(item);
            }
            if (!IsDesignMode)
            {
                LeftPanel.Visibility = Visibility.Collapsed;
                MiddlePanel.Visibility = Visibility.Collapsed;
            }
            SetGuiElementsState();
        }

        /// <summary>
        /// Only ParameterInfoCollection payloads are accepted; anything else is refused (the no-drop
        /// cursor).
        /// </summary>
        void DataGrid_DragOver(object sender, DragEventArgs e)
        {
          
            // When the payload does carry a ParameterInfoCollection, the effects are left
            // untouched, so the drop is allowed.
            IDataObject data = e.Data;
            if (!(data != null && data.GetDataPresent(typeof(ParameterInfoCollection))))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each dragged parameter goes into the collection that matches the target grid. A
        /// parameter whose name is already in that collection is skipped, and the category is set
        /// only on newly added rows: Input for the variable grid, Output for the response grid.
        /// </summary>
        void DataGrid_Drop(object sender, DragEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            var paramsInfo = (e.Data.GetData(typeof(ParameterInfoCollection))) as ParameterInfoCollection;
            foreach (var paramInfo in paramsInfo)
            {
                if (grid == QemVariableGrid)
                {
                    OptVariableInfo variable = AddParameter(QemVariables, paramInfo);
                    if (variable != null)
                    {
                        variable.Category = VariableCategory.Input;
                    }
                }
                else if (grid == QemResponseGrid)
                {
                    OptVariableInfo variable = AddParameter(QemResponses, paramInfo);
                    if (variable != null)
                    {
                        variable.Category = VariableCategory.Output;
                    }

                }

            }

            // The items are already in the collection at this point, so even when the grid is
            // still editing and Refresh fails, the new rows exist; only the display is stale and
            // the user is told about it.
            try
            {
                // The pending edit must be committed first, because refreshing a grid while a row
                // is in edit mode throws.
                grid.CommitEdit();//must Commit the editing status,or you will get exception that the collection has been edit and can be refreshed
                grid.Items.Refresh();
            }
            catch
            {
                WelvarixMessageBoxs.Show(LocalizationHelper
                    .GetString(typeof(Package), "OptimizationDriver_Message_DataGridIsEditing"));
            }
            this.InvalidateArrange();
        }

        OptVariableInfo AddParameter(OptVariableInfoCollection variables, ParameterInfo paramInfo)
        {
            Parameter parameter = paramInfo.Parameter;
            if (variables[parameter.Name] == null)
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
                // Unlike AutoMapping_Click, this path requires OwnerRobot and its RelatedActivity
                // to be present on every dropped item.
                info.BelongRobotActivity = paramInfo.OwnerRobot.RelatedActivity.InstanceID;
                variables.Add(info);
                return info;
            }
            return null;
        }

        /// <summary>
        /// Checks inputs before responses, so with both lists empty only the input message is
        /// shown. Setting DialogResult before Close lets the caller of ShowDialog see true, and
        /// Closing can still cancel it.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (QemVariables.Count == 0)
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "Assembly_Messages_InputCantEmpty"));
                return;
            }
            if (QemResponses.Count == 0)
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "Assembly_Messages_OutputCantEmpty"));
                return;
            }
            DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// Writes the combo's choice onto the selected variable only. SetGuiElementsState, however,
        /// reads the window's own DistributionType property, so the panels follow that property
        /// rather than the combo.
        /// </summary>
        private void DistributionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedParameter != null)
                SelectedParameter.DistributionType = ComboDistributionType.SelectedItem.ToString();
            SetGuiElementsState();
        }

        /// <summary>
        /// Clearing the selection leaves SelectedParameter null, so later edits in the text boxes
        /// are ignored. SelectedParameter is assigned before the combo's SelectedItem is set, so if
        /// that assignment raises DistributionType_SelectionChanged, the value is written back to
        /// this same variable and not to the previous one.
        /// </summary>
        private void QemVariableGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedParameter = QemVariableGrid.SelectedItem as OptVariableInfo;
            if (SelectedParameter == null)
                return;
            IsParameterSelected = true;
            // The numbers are shown with ToString in the current culture, and the lost-focus
            // handlers read them back with double.Parse in the same culture.
            ComboDistributionType.SelectedItem = SelectedParameter.DistributionType;
            TextMean.Text = SelectedParameter.Mean.ToString();
            TextStdDev.Text = SelectedParameter.StdDev.ToString();
            TextMin.Text = SelectedParameter.Min.ToString();
            TextMax.Text = SelectedParameter.Max.ToString();
            TextScale.Text = SelectedParameter.Scale.ToString();
            TextShape.Text = SelectedParameter.Shape.ToString();
        }

        /// <summary>
        /// Each of the four recognised types shows two parameter panels and one picture: Normal
        /// shows mean and standard deviation, Unifrnd shows min and max, Lognrnd shows mean and
        /// standard deviation with the log-normal picture, and Wblrnd shows scale and shape. Before
        /// Loaded, the method returns without doing anything.
        /// </summary>
        private void SetGuiElementsState()
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (DistributionType == "Normal")
            {
                MeanPanel.Visibility = System.Windows.Visibility.Visible;
                StdDevPanel.Visibility = System.Windows.Visibility.Visible;

                MaxPanel.Visibility = System.Windows.Visibility.Collapsed;
                MinPanel.Visibility = System.Windows.Visibility.Collapsed;
                ScalePanel.Visibility = System.Windows.Visibility.Collapsed;
                ShapePanel.Visibility = System.Windows.Visibility.Collapsed;
                ImageNormal.Visibility = System.Windows.Visibility.Visible;
                ImageUniform.Visibility = System.Windows.Visibility.Collapsed;
                ImageLogNormal.Visibility = System.Windows.Visibility.Collapsed;
                ImageWeibull.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (DistributionType == "Unifrnd")
            {
                MeanPanel.Visibility = System.Windows.Visibility.Collapsed;
                StdDevPanel.Visibility = System.Windows.Visibility.Collapsed;

                MaxPanel.Visibility = System.Windows.Visibility.Visible;
                MinPanel.Visibility = System.Windows.Visibility.Visible;
                ScalePanel.Visibility = System.Windows.Visibility.Collapsed;
                ShapePanel.Visibility = System.Windows.Visibility.Collapsed;
                ImageNormal.Visibility = System.Windows.Visibility.Collapsed;
                ImageUniform.Visibility = System.Windows.Visibility.Visible;
                ImageLogNormal.Visibility = System.Windows.Visibility.Collapsed;
                ImageWeibull.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (DistributionType == "Lognrnd")
            {
                MeanPanel.Visibility = System.Windows.Visibility.Visible;
                StdDevPanel.Visibility = System.Windows.Visibility.Visible;
                MaxPanel.Visibility = System.Windows.Visibility.Collapsed;
                MinPanel.Visibility = System.Windows.Visibility.Collapsed;
                ScalePanel.Visibility = System.Windows.Visibility.Collapsed;
                ShapePanel.Visibility = System.Windows.Visibility.Collapsed;
                ImageNormal.Visibility = System.Windows.Visibility.Collapsed;
                ImageUniform.Visibility = System.Windows.Visibility.Collapsed;
                ImageLogNormal.Visibility = System.Windows.Visibility.Visible;
                ImageWeibull.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (DistributionType == "Wblrnd")
            {
                MeanPanel.Visibility = System.Windows.Visibility.Collapsed;
                StdDevPanel.Visibility = System.Windows.Visibility.Collapsed;
                MaxPanel.Visibility = System.Windows.Visibility.Collapsed;
                MinPanel.Visibility = System.Windows.Visibility.Collapsed;
                ScalePanel.Visibility = System.Windows.Visibility.Visible;
                ShapePanel.Visibility = System.Windows.Visibility.Visible;
                ImageNormal.Visibility = System.Windows.Visibility.Collapsed;
                ImageUniform.Visibility = System.Windows.Visibility.Collapsed;
                ImageLogNormal.Visibility = System.Windows.Visibility.Collapsed;
                ImageWeibull.Visibility = System.Windows.Visibility.Visible;
            }
            this.InvalidateVisual();
        }

        /// <summary>
        /// The text is parsed with double.Parse in the current culture. Empty or non-numeric text,
        /// such as "abc", throws; the exception message is shown and both the box and the variable
        /// are reset to 0. Nothing is written when no row is selected. The handlers for the other
        /// five boxes follow the same pattern.
        /// </summary>
        private void TextMean_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedParameter != null)
            {
                try
                {
                    SelectedParameter.Mean = double.Parse(TextMean.Text);
                }
                catch (Exception ex)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                    TextMean.Text = "0";
                    SelectedParameter.Mean = 0.0;
                }
            }
        }

        /// <summary>
        /// Same parse-or-reset rule as the mean box, applied to StdDev.
        /// </summary>
        private void TextStdDev_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedParameter != null)
            {
                try
                {
                    SelectedParameter.StdDev = double.Parse(TextStdDev.Text);
                }
                catch (Exception ex)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                    TextStdDev.Text = "0";
                    SelectedParameter.StdDev = 0.0;
                }
            }
        }

        /// <summary>
        /// Same parse-or-reset rule, applied to Min; it is not checked against Max.
        /// </summary>
        private void TextMin_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedParameter != null)
            {
                try
                {
                    SelectedParameter.Min = double.Parse(TextMin.Text);
                }
                catch (Exception ex)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                    TextMin.Text = "0";
                    SelectedParameter.Min = 0.0;
                }
            }
        }

        /// <summary>
        /// Same parse-or-reset rule, applied to Max; it is not checked against Min.
        /// </summary>
        private void TextMax_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedParameter != null)
            {
                try
                {
                    SelectedParameter.Max = double.Parse(TextMax.Text);
                }
                catch (Exception ex)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                    TextMax.Text = "0";
                    SelectedParameter.Max = 0.0;
                }
            }
        }

        /// <summary>
        /// Same parse-or-reset rule, applied to Scale.
        /// </summary>
        private void TextScale_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedParameter != null)
            {
                try
                {
                    SelectedParameter.Scale = double.Parse(TextScale.Text);
                }
                catch (Exception ex)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                    TextScale.Text = "0";
                    SelectedParameter.Scale = 0.0;
                }
            }
        }

        /// <summary>
        /// Same parse-or-reset rule, applied to Shape.
        /// </summary>
        private void TextShape_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedParameter != null)
            {
                try
                {
                    SelectedParameter.Shape = double.Parse(TextShape.Text);
                }
                catch (Exception ex)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                    TextShape.Text = "0";
                    SelectedParameter.Shape = 0.0;
                }
            }
        }

        /// <summary>
        /// Replaces both lists with a mapping of every toolbox parameter: In parameters become
        /// inputs and Out parameters become responses. Parameters with any other direction are
        /// built but dropped. Unlike a drop, there is no check for duplicate names, and rows added
        /// earlier by hand are lost.
        /// </summary>
        private void AutoMapping_Click(object sender, RoutedEventArgs e)
        {
            QemVariables.Clear();
            QemResponses.Clear();

            foreach (var param in ParametersToolbox.Parameters)
            {
                OptVariableInfo info = new OptVariableInfo();
                info.Name = param.Name;
                try
                {
                    info.StartValue = Convert.ToDouble(param.DefaultValue);
                }
                catch
                {
                    info.StartValue = 0;
                }
                info.BelongParameter = param.ID;

                // The owning robot is optional here. Without the "OwnerRobot" entry,
                // BelongRobotActivity keeps whatever value a new OptVariableInfo starts with.
                if (param.AddtionData.ContainsKey("OwnerRobot"))
                {
                    RobotInfo robotInfo = param.AddtionData["OwnerRobot"] as RobotInfo;
                    info.BelongRobotActivity = robotInfo.RelatedActivity.InstanceID;
                }
                if (param.Direction == ParameterDirection.In)
                {
                    info.Category = VariableCategory.Input;
                    QemVariables.Add(info);
                }
                else if (param.Direction == ParameterDirection.Out)
                {
                    info.Category = VariableCategory.Output;
                    QemResponses.Add(info);
                }
            }
            // The grids are refreshed without CommitEdit, unlike in DataGrid_Drop.
            QemVariableGrid.Items.Refresh();
            QemResponseGrid.Items.Refresh();
            this.InvalidateArrange();
        }
        /// <summary>
        /// Looks for MDOHELP.chm in the application's base directory and opens it through the shell
        /// with its associated viewer. If the file is missing, nothing happens and no message is
        /// shown.
        /// </summary>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            string toolbasePath = AppDomain.CurrentDomain.BaseDirectory;

            var helpFilePath = Path.Combine(toolbasePath, "MDOHELP.chm");

            if (File.Exists(helpFilePath))
            {
                System.Diagnostics.Process.Start(helpFilePath);
            }
        }
    }
}

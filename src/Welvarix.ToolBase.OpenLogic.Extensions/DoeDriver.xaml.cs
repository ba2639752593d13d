/*
 * Runs a modal WPF dialog with two tabs. One is a design-of-experiments page held by the doeCore
 * element. The other is an approximation page held by approCore and ApproDataGrid. Most public
 * properties store nothing here and read or write those two elements, so callers configure the
 * dialog through them. Setting ResultFile, directly or through the open and save buttons, reloads
 * an XML-serialized DataTable and splits its rows into input and response lists. CurrentPage is
 * set by tab changes and decides which page the OK checks and the closing checks use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welvarix.ToolBase.OpenLogic.SDK;
using Microsoft.Win32;
using Welvarix.ToolBase.OpenLogic.Extensions;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.FrameBase.Localization;
using Welvarix.Controls;
using System.Diagnostics;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{

    public partial class DoeDriver : Window
    {
        /// <summary>
        /// Becomes true once the grid-error message has been shown. Later close attempts that still
        /// find errors are cancelled without showing the message again.
        /// </summary>
        private bool hasClosed = false;
        /// <summary>
        /// SetGuiElementsState compares this only with "Kriging". Any other value, including this
        /// default, shows the net-layer panel instead of the variable grid.
        /// </summary>
        public static readonly DependencyProperty ApproAlgorithmProperty = DependencyProperty.Register("ApproAlgorithm", typeof(string), typeof(DoeDriver), new UIPropertyMetadata("NeuralNetwork"));
        public string ApproAlgorithm
        {
            get { return (string)GetValue(ApproAlgorithmProperty); }
            set { SetValue(ApproAlgorithmProperty, value); }
        }
        /// <summary>
        /// The metadata default is one collection object shared by every DoeDriver. The constructor
        /// gives each window its own, so rows added in one window do not show up in another.
        /// </summary>
        public static readonly DependencyProperty ApproVariablesProperty = DependencyProperty.Register("ApproVariables", typeof(OptVariableInfoCollection), typeof(DoeDriver), new UIPropertyMetadata(new OptVariableInfoCollection()));
        public OptVariableInfoCollection ApproVariables
        {
            get { return (OptVariableInfoCollection)GetValue(ApproVariablesProperty); }
            set { SetValue(ApproVariablesProperty, value); }
        }
        public static readonly DependencyProperty ApproModelNameProperty = DependencyProperty.Register("ApproModelName", typeof(string), typeof(DoeDriver), new UIPropertyMetadata(string.Empty));
        public string ApproModelName
        {
            get { return (string)GetValue(ApproModelNameProperty); }
            set { SetValue(ApproModelNameProperty, value); }
        }


        public static readonly DependencyProperty ApproNetLayerProperty = DependencyProperty.Register("ApproNetLayer", typeof(double), typeof(DoeDriver), new UIPropertyMetadata(10.0));
        public double ApproNetLayer
        {
            get { return (double)GetValue(ApproNetLayerProperty); }
            set { SetValue(ApproNetLayerProperty, value); }
        }


        /// <summary>
        /// WPF raises the changed callback only when the value actually differs, so choosing the
        /// same path again does not reload the grid.
        /// </summary>
        public static readonly DependencyProperty ResultFileProperty = DependencyProperty.Register("ResultFile", typeof(string), typeof(DoeDriver), new UIPropertyMetadata(string.Empty, ResultFilePropertyChangedCallback));
        public string ResultFile
        {
            get { return (string)GetValue(ResultFileProperty); }
            set { SetValue(ResultFileProperty, value); }
        }
        private static void ResultFilePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoeDriver driver = d as DoeDriver;
            driver.InitializeApproDataGrid();
        }

        /// <summary>
        /// Read only in the Loaded handler, so changing it after the window has loaded does not
        /// change which panels are shown.
        /// </summary>
        public static readonly DependencyProperty IsDesignModeProperty = DependencyProperty.Register("IsDesignMode", typeof(bool), typeof(DoeDriver), new UIPropertyMetadata(true));
        public bool IsDesignMode
        {
            get { return (bool)GetValue(IsDesignModeProperty); }
            set { SetValue(IsDesignModeProperty, value); }
        }

        /// <summary>
        /// This and the Doe* properties below pass straight through to doeCore. They work only
        /// after InitializeComponent has created that element.
        /// </summary>
        public DataTable DataFileTable
        {
            get
            {
                return doeCore.DataFileTable;
            }
            set
            {
                doeCore.DataFileTable = value;
            }
        }
        public RobotInfoCollection Robots { get; private set; }

        public OptVariableInfoCollection DoeVariables
        {
            get { return doeCore.DoeVariables; }
            set { doeCore.DoeVariables = value; }
        }

        public OptVariableInfoCollection DoeResponses
        {
            get { return doeCore.DoeResponses; }
            set { doeCore.DoeResponses = value; }
        }

        public string DoeAlgorithm
        {
            get { return doeCore.Algorithm; }
            set { doeCore.Algorithm = value; }
        }

        public int DoeRunTimes
        {
            get { return doeCore.RunTimes; }
            set { doeCore.RunTimes = value; }
        }

        public string DoeModel
        {
            get { return doeCore.Model; }
            set { doeCore.Model = value; }
        }

        public string DoeSubalgorithm
        {
            get { return doeCore.Subalgorithm; }
            set { doeCore.Subalgorithm = value; }
        }

        /// <summary>
        /// The ErrorAnalysis* properties pass through to approCore. InitializeApproDataGrid fills
        /// their variable and response lists from the result file.
        /// </summary>
        public OptVariableInfoCollection ErrorAnalysisVariables
        {
            get { return approCore.DoeVariables; }
            set { approCore.DoeVariables = value; }
        }

        public OptVariableInfoCollection ErrorAnalysisResponses
        {
            get { return approCore.DoeResponses; }
            set { approCore.DoeResponses = value; }
        }

        public string ErrorAnalysisAlgorithm
        {
            get { return approCore.Algorithm; }
            set { approCore.Algorithm = value; }
        }

        public int ErrorAnalysisRunTimes
        {
            get { return approCore.RunTimes; }
            set { approCore.RunTimes = value; }
        }

        public string ErrorAnalysisModel
        {
            get { return approCore.Model; }
            set { approCore.Model = value; }
        }

        public string ErrorAnalysisSubalgorithm
        {
            get { return approCore.Subalgorithm; }
            set { approCore.Subalgorithm = value; }
        }

        /// <summary>
        /// Stays null until the tab selection first changes. The closing handler and OkButton_Click
        /// treat any value other than "Doe", including null, as the approximation page.
        /// </summary>
        public string CurrentPage { get; private set; }
        public DoeDriver()
        {
            InitializeComponent();

            this.ApproVariables = new OptVariableInfoCollection();
            this.Robots = new RobotInfoCollection();

            this.Loaded += DoeDriver_Loaded;
            this.MainTab.SelectionChanged += MainTab_SelectionChanged;
            this.Closing += DoeDriver_Closing;

        }

        /// <summary>
        /// Checks only the page that is active. Setting DialogResult in OkButton_Click also raises
        /// Closing, so grid errors block the OK button as well as the window's close box.
        /// </summary>
        private void DoeDriver_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool hasError = false;
            if (CurrentPage == "Doe")
                hasError = doeCore.HasError();
            else
                hasError = approCore.HasError();
            if (hasError)
            {
                e.Cancel = true;
                if (!hasClosed)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "OptimizationDriver_Message_DataGridHasError"));
                    hasClosed = true;
                }
            }
        }

        private void MainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // SelectionChanged is a routed event, so selection changes in controls inside the tabs
            // also reach this handler. Reading MainTab.SelectedItem keeps the result tied to the
            // tab itself.
            TabItem tab = this.MainTab.SelectedItem as TabItem;
            if (tab == null)
                return;

            // Only the tab named "ApproTab" counts as the approximation page. AutoMapping stays
            // enabled only on the other page, because it fills doeCore's lists.
            if (tab.Name == "ApproTab")
            {
                this.CurrentPage = "Appro";
                this.AutoMapping.IsEnabled = false;
            }
            else
            {
                this.CurrentPage = "Doe";
                this.AutoMapping.IsEnabled = true;
            }
        }

        /// <summary>
        /// Clears all three lists first, so a missing or unreadable file leaves them empty. Column
        /// 0 holds the name and column 1 a flag that Convert.ToBoolean must accept. For example,
        /// rows ("x1", true) and ("y", false) give ApproVariables [x1], ErrorAnalysisVariables [x1]
        /// and ErrorAnalysisResponses [y].
        /// </summary>
        private void InitializeApproDataGrid()
        {
            ApproVariables.Clear();
            ErrorAnalysisVariables.Clear();
            ErrorAnalysisResponses.Clear();
            // Also returns while ApproDataGrid is still null, which leaves only the cleared lists.
            if (this.ApproDataGrid == null || !File.Exists(ResultFile))
                return;
            // The "as" cast turns any deserialized object that is not a DataTable into null, which
            // the next check handles.
            DataTable table = Extension.XmlDeserializer(ResultFile, typeof(DataTable)) as DataTable;
            if (table == null)
                return;
            this.ApproDataGrid.DataContext = table.DefaultView;
            foreach (DataRow row in table.Rows)
            {
                OptVariableInfo variable = new OptVariableInfo() { Name = row[0].ToString() };
                if (Convert.ToBoolean(row[1]))
                {
                    // A second object is created so the ApproVariables list and approCore's list
                    // never hold the same instance.
                    OptVariableInfo errorAnalysisVariable = new OptVariableInfo() { Name = row[0].ToString() };
                    ApproVariables.Add(variable);
                    this.approCore.DoeVariables.Add(errorAnalysisVariable);
                }
                else
                {
                    this.approCore.DoeResponses.Add(variable);
                }
            }
            // Refreshes the grid and approCore so both redraw from the rebuilt lists.
            this.ApproDataGrid.Items.Refresh();
            this.approCore.Refresh();
        }

        void DoeDriver_Loaded(object sender, RoutedEventArgs e)
        {
            // Robots is copied once, at load time, so robots added to the collection later do not
            // reach the toolbox.
            foreach (var item in this.Robots)
            {
                this.ParametersToolbox.Robots.Add(item);
            }
            if (!this.IsDesignMode)
            {
                this.LeftPanel.Visibility = Visibility.Collapsed;
                this.MiddlePanel.Visibility = Visibility.Collapsed;
            }
            // All three branches make the same call. The grid is rebuilt when the file has input
            // names and either input list is empty, or has output names and the response list is
            // empty.
            if (File.Exists(ResultFile))
            {
                DataTable table = Extension.XmlDeserializer(ResultFile, typeof(DataTable)) as DataTable;
                if (table != null)
                {
                    CalculationEntity entity = CalculationEntity.From(table);
                    string[] inputNames = entity.GetInputNames();
                    string[] outputNames = entity.GetOutputNames();
                    if (inputNames != null && inputNames.Count() > 0 && ApproVariables.Count == 0)
                    {
                        InitializeApproDataGrid();
                    }
                    else if (inputNames != null && inputNames.Count() > 0 && ErrorAnalysisVariables.Count == 0)
                    {
                        InitializeApproDataGrid();
                    }
                    else if (outputNames != null && outputNames.Count() > 0 && ErrorAnalysisResponses.Count == 0)
                    {
                        InitializeApproDataGrid();
                    }
                }
            }
            // Runs last so the algorithm-dependent visibility applies after any grid rebuild.
            SetGuiElementsState();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. The active page's lists or grid come
        /// first, then the result path. The path must be non-empty and its directory must exist,
        /// but the file itself need not exist.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == "Doe")
            {
                if (DoeVariables.Count == 0)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_InputCantEmpty"));
                    return;
                }
                if (DoeResponses.Count == 0)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_OutputCantEmpty"));
                    return;
                }
            }
            else
            {
                if (this.ApproDataGrid.Items.Count == 0)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_DoeDataCantEmpty"));
                    return;
                }
                if (ErrorAnalysisVariables.Count == 0)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_InputCantEmpty"));
                    return;
                }
                if (ErrorAnalysisResponses.Count == 0)
                {
                    WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_OutputCantEmpty"));
                    return;
                }
            }
            if (string.IsNullOrEmpty(this.ResultFile))
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_ResultFileCantEmpty"));
                return;
            }
            // A bare name such as "a.xml" has an empty directory part. Directory.Exists returns
            // false for it, so this message is shown.
            if (!Directory.Exists(Path.GetDirectoryName(this.ResultFile)))
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Language.Package), "Assembly_Messages_ResultFileCantLocation"));
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void ApproAlgorithmCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetGuiElementsState();
        }

        /// <summary>
        /// Returns while ApproVariableGrid is still null. "Kriging" shows the variable grid and
        /// hides the net-layer panel; any other value does the reverse.
        /// </summary>
        private void SetGuiElementsState()
        {
            if (this.ApproVariableGrid == null)
                return;
            if (this.ApproAlgorithm == "Kriging")
            {
                this.ApproVariableGrid.Visibility = Visibility.Visible;
                this.NetLayerPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.ApproVariableGrid.Visibility = Visibility.Collapsed;
                this.NetLayerPanel.Visibility = Visibility.Visible;
            }
        }

        private void SaveResultFileButton_Click(object sender, RoutedEventArgs e)
        {
            // AddExtension with DefaultExt "xml" appends .xml when the typed name has no
            // extension.
            SaveFileDialog fileDialog = new SaveFileDialog()
            {
                Title = LocalizationHelper.GetString(typeof(Language.Package), "DoeDriver_SaveFileDialog_Header"),
                AddExtension = true,
                DefaultExt = "xml",
                Filter = LocalizationHelper.GetString(typeof(Language.Package), "DoeDriver_FileDialog_Filter"),
            };
            var isOk = fileDialog.ShowDialog();
            // A null result is not true, so only a confirmed dialog changes ResultFile.
            if (isOk == true)
            {
                // Assigning the path raises the reload callback. A path that does not exist yet
                // leaves the approximation lists cleared.
                this.ResultFile = fileDialog.FileName;
            }
        }

        private void OpenResultFileButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Title = LocalizationHelper.GetString(typeof(Language.Package), "DoeDriver_OpenFileDialog_Header"),
                DefaultExt = "xml",
                Filter = LocalizationHelper.GetString(typeof(Language.Package), "DoeDriver_FileDialog_Filter"),
            };
            var isOk = fileDialog.ShowDialog();
            if (isOk == true)
            {
                // A newly chosen existing file is loaded into the approximation grid through the
                // ResultFile callback.
                this.ResultFile = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Rebuilds doeCore's inputs and responses from the toolbox parameters, replacing any
        /// earlier entries. A default value that cannot be converted, such as "abc", gives a start
        /// value of 0.
        /// </summary>
        private void AutoMapping_Click(object sender, RoutedEventArgs e)
        {
            this.doeCore.DoeVariables.Clear();
            this.doeCore.DoeResponses.Clear();
            foreach (var item in this.ParametersToolbox.Parameters)
            {
                OptVariableInfo info = new OptVariableInfo()
                {
                    Name = item.Name,
                };
                try
                {
                    info.StartValue = Convert.ToDouble(item.DefaultValue);
                }
                catch
                {
                    info.StartValue = 0;
                }
                info.BelongParameter = item.ID;
                // When a parameter carries an "OwnerRobot" entry, the variable records that
                // robot's activity instance ID.
                if (item.AddtionData.ContainsKey("OwnerRobot"))
                {
                    var robotInfo = item.AddtionData["OwnerRobot"] as RobotInfo;
                    info.BelongRobotActivity = robotInfo.RelatedActivity.InstanceID;
                }
                // Input parameters become axis variables and output parameters become responses.
                // Parameters with any other direction are skipped.
                if (item.Direction == Welvarix.FrameBase.Service.ParameterDirection.Input)
                {
                    info.Category = VariableCategory.Axis;
                    this.doeCore.DoeVariables.Add(info);
                }
                else if (item.Direction == Welvarix.FrameBase.Service.ParameterDirection.Output)
                {
                    info.Category = VariableCategory.Output;
                    this.doeCore.DoeResponses.Add(info);
                }
            }
            // Redraws the three doeCore grids and re-arranges both doeCore and the window so the
            // rebuilt lists appear.
            this.doeCore.DataFileVariableGrid.Items.Refresh();
            this.doeCore.DoeVariableGrid.Items.Refresh();
            this.doeCore.DoeResponseGrid.Items.Refresh();
            this.doeCore.InvalidateArrange();
            this.InvalidateArrange();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help file from the application base directory through its shell
            // association. Nothing happens when the file is absent.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MDOHELP.chm");
            if (File.Exists(path))
            {
                Process.Start(path);
            }
        }
    }
}

/*
 * Hosts a WPF control for setting up a design of experiments. It offers an algorithm choice,
 * collects design variables and responses by dragging parameters onto grids, and imports numeric
 * text files. On Loaded, InitAlgorithmCombo fills the algorithm list and SetGuiElementsState shows
 * the panels that suit the chosen algorithm. Each later change of selection stores the new
 * Algorithm and applies the panels again. Imported data always lands in the single DataFileTable,
 * which is cleared and refilled in place and then bound to DataFileDataGrid. SetGuiElementsState
 * does nothing until the control is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Welvarix.Controls;
using Welvarix.Controls.Utlity;
using Welvarix.FrameBase.Localization;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// Interaction logic for DoeCore.xaml
    /// </summary>
    public partial class DoeCore : UserControl
    {
        #region Dependency properties & private members
        /// <summary>
        /// Defaults to "DataFile". SetGuiElementsState compares this value by exact string against
        /// the combo entries, so a value matching none of them leaves every panel as it was.
        /// </summary>
        public static readonly DependencyProperty AlgorithmProperty = DependencyProperty.Register(
            "Algorithm",
            typeof(string),
            typeof(DoeCore),
            new UIPropertyMetadata("DataFile"));
        public string Algorithm
        {
            get { return (string)GetValue(AlgorithmProperty); }
            set { SetValue(AlgorithmProperty, value); }
        }

        public static readonly DependencyProperty RunTimesProperty = DependencyProperty.Register(
            "RunTimes",
            typeof(int),
            typeof(DoeCore),
            new UIPropertyMetadata(0));
        public int RunTimes
        {
            get { return (int)GetValue(RunTimesProperty); }
            set { SetValue(RunTimesProperty, value); }
        }

        /// <summary>
        /// Defaults to "linear". Its panel is shown only for the two D-Optimal algorithms.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model",
            typeof(string),
            typeof(DoeCore),
            new UIPropertyMetadata("linear"));
        public string Model
        {
            get { return (string)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Defaults to "circumscribed". Its panel is shown only for CentralCompositeDesigns.
        /// </summary>
        public static readonly DependencyProperty SubalgorithmProperty = DependencyProperty.Register(
            "Subalgorithm",
            typeof(string),
            typeof(DoeCore),
            new UIPropertyMetadata("circumscribed"));
        public string Subalgorithm
        {
            get { return (string)GetValue(SubalgorithmProperty); }
            set { SetValue(SubalgorithmProperty, value); }
        }

        /// <summary>
        /// The collection in this metadata default is a single instance shared by every DoeCore
        /// that never sets the property. The constructor therefore assigns each control its own
        /// collection.
        /// </summary>
        public static readonly DependencyProperty DoeVariablesProperty = DependencyProperty.Register("DoeVariables",
                                                                                            typeof(OptVariableInfoCollection),
                                                                                            typeof(DoeCore),
                                                                                            new UIPropertyMetadata(new OptVariableInfoCollection()));
        public OptVariableInfoCollection DoeVariables
        {
            get { return (OptVariableInfoCollection)GetValue(DoeVariablesProperty); }
            set { SetValue(DoeVariablesProperty, value); }
        }

        public static readonly DependencyProperty DoeResponsesProperty = DependencyProperty.Register("DoeResponses",
                                                                                            typeof(OptVariableInfoCollection),
                                                                                            typeof(DoeCore),
                                                                                            new UIPropertyMetadata(new OptVariableInfoCollection()));
        public OptVariableInfoCollection DoeResponses
        {
            get { return (OptVariableInfoCollection)GetValue(DoeResponsesProperty); }
            set { SetValue(DoeResponsesProperty, value); }
        }

        public static readonly DependencyProperty IsDesignModeProperty = DependencyProperty.Register(
            "IsDesignMode",
            typeof(bool),
            typeof(DoeCore),
            new UIPropertyMetadata(true));
        public bool IsDesignMode
        {
            get { return (bool)GetValue(IsDesignModeProperty); }
            set { SetValue(IsDesignModeProperty, value); }
        }

        /// <summary>
        /// When false, InitAlgorithmCombo leaves "DataFile" out of the list and moves a stored
        /// "DataFile" choice to the first remaining entry.
        /// </summary>
        public static readonly DependencyProperty IsEnableDataFileImportProperty = DependencyProperty.Register(
            "IsEnableDataFileImport",
            typeof(bool),
            typeof(DoeCore),
            new UIPropertyMetadata(true));
        public bool IsEnableDataFileImport
        {
            get { return (bool)GetValue(IsEnableDataFileImportProperty); }
            set { SetValue(IsEnableDataFileImportProperty, value); }
        }

        /// <summary>
        /// This is the one table bound to DataFileDataGrid. Both FillDataGrid overloads clear and
        /// refill it rather than replacing it.
        /// </summary>
        DataTable _dataFileTable;
        public DataTable DataFileTable
        {
            get { return _dataFileTable; }
            set { _dataFileTable = value; }
        }
        #endregion

        #region Constructors
        public DoeCore()
        {
            InitializeComponent();

            // These replace the shared metadata defaults, so drops on one control do not add to
            // another control's lists.
            this.DoeVariables = new OptVariableInfoCollection();
            this.DoeResponses = new OptVariableInfoCollection();
            this.DataFileTable = new DataTable();

            // Panel setup waits for Loaded because SetGuiElementsState returns early while the
            // control is not yet loaded.
            this.Loaded += new RoutedEventHandler(DoeCore_Loaded);

            // All three grids share one pair of handlers. DataGrid_Drop tells the grids apart by
            // comparing the sender.
            DataFileVariableGrid.DragOver += new DragEventHandler(DataGrid_DragOver);
            DoeVariableGrid.DragOver += new DragEventHandler(DataGrid_DragOver);
            DoeResponseGrid.DragOver += new DragEventHandler(DataGrid_DragOver);

            DataFileVariableGrid.Drop += new DragEventHandler(DataGrid_Drop);
            DoeVariableGrid.Drop += new DragEventHandler(DataGrid_Drop);
            DoeResponseGrid.Drop += new DragEventHandler(DataGrid_Drop);
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Checks the grids in order and stops at the first one that reports an error. It returns
        /// false only when all three pass.
        /// </summary>
        public bool HasError()
        {
            bool result = false;
            if (!result) result = DataFileVariableGrid.HasError();
            if (!result) result = DoeVariableGrid.HasError();
            if (!result) result = DoeResponseGrid.HasError();

            return result;
        }

        /// <summary>
        /// Only the two DOE grids are refreshed. The data file grid is rebound through FillDataGrid
        /// instead.
        /// </summary>
        public void Refresh()
        {
            this.DoeVariableGrid.Items.Refresh();
            this.DoeResponseGrid.Items.Refresh();
        }
        #endregion

        #region Events
        /// <summary>
        /// Drops on DataFileVariableGrid or DoeVariableGrid add to DoeVariables as Design, and
        /// drops on DoeResponseGrid add to DoeResponses as Response. A parameter whose name is
        /// already in the target collection is skipped. For example, dropping A and B when A is
        /// already present adds only B.
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            ParameterInfoCollection infos = e.Data.GetData(typeof(ParameterInfoCollection)) as ParameterInfoCollection;
            foreach (ParameterInfo info in infos)
            {
                if (dataGrid == DataFileVariableGrid || dataGrid == DoeVariableGrid)
                {
                    OptVariableInfo variableInfo = this.AddParameter(this.DoeVariables, info);
                    if (variableInfo != null)
                    {
                        variableInfo.Category = VariableCategory.Design;
                    }
                }
                else if (dataGrid == DoeResponseGrid)
                {
                    OptVariableInfo variableInfo = this.AddParameter(this.DoeResponses, info);
                    if (variableInfo != null)
                    {
                        variableInfo.Category = VariableCategory.Response;
                    }
                }
            }

            // If the grid cannot commit or refresh, for example while a cell is still being
            // edited, a message is shown. The entries added above stay in the collection.
            try
            {
                dataGrid.CommitEdit();
                dataGrid.Items.Refresh();
            }
            catch
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(ToolBase.OpenLogic.Extensions.Language.Package), "OptimizationDriver_Message_DataGridIsEditing"));
            }
            // Forces a new layout pass after the grid contents change.
            this.InvalidateArrange();
        }

        /// <summary>
        /// Without this handler the grids use the default drag effect. With it, any payload that is
        /// not a ParameterInfoCollection is refused: the drag shows the no-drop cursor.
        /// </summary>
        private void DataGrid_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data == null || !e.Data.GetDataPresent(typeof(ParameterInfoCollection)))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns the new entry, or null when the name is already in the collection, which is the
        /// case the caller uses to skip duplicates. The start value comes from the parameter's
        /// default. A default that does not convert falls back to 0, so "2.5" gives 2.5 and "abc"
        /// gives 0.
        /// </summary>
        private OptVariableInfo AddParameter(OptVariableInfoCollection variables, ParameterInfo paramInfo)
        {
            Parameter parameter = paramInfo.Parameter;
            if (variables[parameter.Name] == null)
            {
                OptVariableInfo variableInfo = new OptVariableInfo();
                variableInfo.Name = parameter.Name;
                try
                {
                    variableInfo.StartValue = Convert.ToDouble(parameter.DefaultValue);
                }
                catch
                {
                    variableInfo.StartValue = 0;
                }
                variableInfo.BelongParameter = parameter.ID;
                // Requires the owning robot's RelatedActivity to be an OpenLogicElementActivity.
                // The cast throws for any other type.
                variableInfo.BelongRobotActivity = ((OpenLogicElementActivity)paramInfo.OwnerRobot.RelatedActivity).InstanceID;
                variables.Add(variableInfo);

                return variableInfo;
            }
            return null;
        }

        /// <summary>
        /// The combo is filled first, so Algorithm has been settled before the panels are chosen
        /// from it.
        /// </summary>
        private void DoeCore_Loaded(object sender, RoutedEventArgs e)
        {
            this.InitAlgorithmCombo();
            this.SetGuiElementsState();
        }

        /// <summary>
        /// Algorithm changes only when an item is selected. A selection that becomes null, as when
        /// InitAlgorithmCombo clears the items, keeps the previous value, and the panels are still
        /// reapplied.
        /// </summary>
        private void AlgorithmCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.AlgorithmCombo.SelectedItem != null)
            {
                this.Algorithm = AlgorithmCombo.SelectedItem.ToString();
            }
            this.SetGuiElementsState();
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Rebuilds the list each time the control loads, so a change to IsEnableDataFileImport
        /// takes effect on the next load. With import disabled and Algorithm "DataFile", index 0
        /// selects "D-Optimal Designs-I". Otherwise the stored Algorithm is selected by value.
        /// </summary>
        private void InitAlgorithmCombo()
        {
            this.AlgorithmCombo.Items.Clear();
            if (this.IsEnableDataFileImport)
            {
                this.AlgorithmCombo.Items.Add("DataFile");
            }

            this.AlgorithmCombo.Items.Add("D-Optimal Designs-I");
            this.AlgorithmCombo.Items.Add("D-Optimal Designs-II");
            this.AlgorithmCombo.Items.Add("Box-Behnken design");
            this.AlgorithmCombo.Items.Add("RandSample");
            this.AlgorithmCombo.Items.Add("FullFactorialDesigns");
            this.AlgorithmCombo.Items.Add("CentralCompositeDesigns");
            this.AlgorithmCombo.Items.Add("LatinHypercubeDesigns");

            if (!this.IsEnableDataFileImport && this.Algorithm == "DataFile")
            {
                this.AlgorithmCombo.SelectedIndex = 0;
            }
            else
            {
                this.AlgorithmCombo.SelectedItem = this.Algorithm;
            }
        }

        /// <summary>
        /// Each branch sets the visibility of the three option panels, the two grid areas and the
        /// level column for one algorithm name. Only the "DataFile" branch also rebinds imported
        /// data.
        /// </summary>
        private void SetGuiElementsState()
        {
            if (!this.IsLoaded) return;

            // 依照Algorithm setup UI
            if (this.Algorithm == "DataFile")
            {
                this.RuntimesPanel.Visibility = Visibility.Collapsed;
                this.ModelPanel.Visibility = Visibility.Collapsed;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Visible;
                this.OtherGrid.Visibility = Visibility.Collapsed;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
                // Passes DataFileTable itself, so the table overload skips copying and only
                // rebinds the grid.
                this.FillDataGrid(this.DataFileDataGrid, DataFileTable);
            }
            else if (this.Algorithm == "D-Optimal Designs-I")
            {
                this.RuntimesPanel.Visibility = Visibility.Visible;
                this.ModelPanel.Visibility = Visibility.Visible;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
                this.LabRuntimes.Text = LocalizationHelper.GetString(typeof(Language.Package),
                                                                "DoeCore_RuntimesTextBlock_Text");// "Runtimes";
            }
            else if (this.Algorithm == "D-Optimal Designs-II")
            {
                this.RuntimesPanel.Visibility = Visibility.Visible;
                this.ModelPanel.Visibility = Visibility.Visible;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
                this.LabRuntimes.Text = LocalizationHelper.GetString(typeof(Language.Package),
                                                                "DoeCore_RuntimesTextBlock_Text");// "Runtimes";
            }
            else if (this.Algorithm == "Box-Behnken design")
            {
                this.RuntimesPanel.Visibility = Visibility.Collapsed;
                this.ModelPanel.Visibility = Visibility.Collapsed;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
            }
            else if (this.Algorithm == "RandSample")
            {
                this.RuntimesPanel.Visibility = Visibility.Visible;
                this.ModelPanel.Visibility = Visibility.Collapsed;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
                this.LabRuntimes.Text = LocalizationHelper.GetString(typeof(Language.Package),
                                                                "DoeCore_RuntimesTextBlock_Text");// "Runtimes";
            }
            else if (this.Algorithm == "FullFactorialDesigns")
            {
                this.RuntimesPanel.Visibility = Visibility.Collapsed;
                this.ModelPanel.Visibility = Visibility.Collapsed;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                // FullFactorialDesigns is the only algorithm that shows the level column on the
                // variable grid.
                this.DoeVariableLevelColumn.Visibility = Visibility.Visible;
            }
            else if (this.Algorithm == "CentralCompositeDesigns")
            {
                this.RuntimesPanel.Visibility = Visibility.Collapsed;
                this.ModelPanel.Visibility = Visibility.Collapsed;
                this.SubalgorithmPanel.Visibility = Visibility.Visible;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
            }
            else if (this.Algorithm == "LatinHypercubeDesigns")
            {
                this.RuntimesPanel.Visibility = Visibility.Visible;
                this.ModelPanel.Visibility = Visibility.Collapsed;
                this.SubalgorithmPanel.Visibility = Visibility.Collapsed;

                this.DataFileGrid.Visibility = Visibility.Collapsed;
                this.OtherGrid.Visibility = Visibility.Visible;
                this.DoeVariableLevelColumn.Visibility = Visibility.Collapsed;
                // LatinHypercubeDesigns shows the same runtimes panel but relabels it with the
                // levels text.
                this.LabRuntimes.Text = LocalizationHelper.GetString(typeof(Language.Package),
                                                                "DoeCore_LevelTextBlock_Text");// "Levels";
            }
        }

        /// <summary>
        /// Builds DataFileTable from parsed text rows. It has one column per field of the longest
        /// row, named "1" to "n". Every cell holds a double, and a field that is missing or not
        /// numeric becomes 0. For example, rows "1 2 3" and "4 x" give three columns and the rows
        /// 1,2,3 and 4,0,0.
        /// </summary>
        private void FillDataGrid(DataGrid dataGrid, List<StringCollection> data)
        {
            dataGrid.Columns.Clear();
            dataGrid.DataContext = null;

            int maxColumn = this.GetMaxColumn(data);
            // A new double array starts with every element at 0. That default is what fills the
            // cells WriteDoubleArray cannot parse.
            double[,] dataArray = new double[data.Count, this.GetMaxColumn(data)];
            this.InitDoubleArray(dataArray);
            this.WriteDoubleArray(dataArray, data);

            this.DataFileTable.Columns.Clear();
            this.DataFileTable.Rows.Clear();

            // Column names are 1-based, while the cell loop below indexes columns from 0.
            for (int i = 1; i <= maxColumn; i++)
            {
                this.DataFileTable.Columns.Add(i.ToString());
            }

            for (int row = 0; row < data.Count; row++)
            {
                DataRow tableRow = this.DataFileTable.Rows.Add();
                for (int column = 0; column < maxColumn; column++)
                {
                    tableRow[column] = dataArray[row, column];
                }
            }

            // The DataContext is cleared above and set again here, so the grid picks up the
            // rebuilt columns.
            dataGrid.DataContext = this.DataFileTable;
        }

        /// <summary>
        /// Copies an outside table into DataFileTable, renaming its columns "1" to "n", and keeps
        /// the cell values as they are. When the argument already is DataFileTable, the copy is
        /// skipped, because clearing first would empty the source table before it was read.
        /// </summary>
        private void FillDataGrid(DataGrid dataGrid, DataTable table)
        {
            dataGrid.Columns.Clear();
            dataGrid.DataContext = null;

            if (DataFileTable != table)
            {
                this.DataFileTable.Columns.Clear();
                this.DataFileTable.Rows.Clear();

                int columnCount = table.Columns.Count;
                for (int i = 1; i <= columnCount; i++)
                {
                    this.DataFileTable.Columns.Add(i.ToString());
                }

                for (int row = 0; row < table.Rows.Count; row++)
                {
                    DataRow tableRow = this.DataFileTable.Rows.Add();
                    for (int column = 0; column < columnCount; column++)
                    {
                        tableRow[column] = table.Rows[row][column];
                    }
                }
            }

            dataGrid.DataContext = this.DataFileTable;
        }

        /// <summary>
        /// Returns the length of the longest row, or 0 for an empty list or one made only of blank
        /// lines.
        /// </summary>
        private int GetMaxColumn(List<StringCollection> data)
        {
            int maxColumnCount = 0;
            foreach (StringCollection line in data)
            {
                if (maxColumnCount < line.Count) maxColumnCount = line.Count;
            }
            return maxColumnCount;
        }

        private void InitDoubleArray(double[,] array)
        {
            int rowCount = array.GetUpperBound(0);
            int columnCount = array.GetUpperBound(1);
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    array[rowCount, columnCount] = 0;
                }
            }
        }

        /// <summary>
        /// GetUpperBound gives the last valid index, so these loops include it. Any parse failure
        /// or short row throws inside the try and leaves that cell unchanged. Parsing uses the
        /// current culture.
        /// </summary>
        private void WriteDoubleArray(double[,] array, List<StringCollection> data)
        {
            int rowCount = array.GetUpperBound(0);
            int columnCount = array.GetUpperBound(1);
            for (int i = 0; i <= rowCount; i++)
            {
                for (int j = 0; j <= columnCount; j++)
                {
                    try
                    {
                        array[i, j] = Double.Parse(data[i][j]);
                    }
                    catch { }
                }
            }
        }
        #endregion

        /// <summary>
        /// Only .txt files are offered. Importing rebuilds the grid but does not change Algorithm.
        /// </summary>
        private void ImportOutDataButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "All Supported|*.txt";
            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                List<StringCollection> list = this.ReadDataFile(dialog.FileName);
                this.FillDataGrid(this.DataFileDataGrid, list);
            }
        }

        /// <summary>
        /// Returns an empty list when the file does not exist. Each line is split on tabs and
        /// spaces with empty pieces dropped, so "1\t 2  3" gives "1","2","3". A blank line still
        /// yields an empty row, which FillDataGrid turns into a row of zeros.
        /// </summary>
        private List<StringCollection> ReadDataFile(string path)
        {
            List<StringCollection> list = new List<StringCollection>();

            if (System.IO.File.Exists(path))
            {
                string[] lines = System.IO.File.ReadAllLines(path);
                foreach (string line in lines)
                {
                    string tabToSpace = line.Replace("\t", " ");
                    string[] splitLine = tabToSpace.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries);
                    StringCollection fillLine = new StringCollection();
                    foreach (string s in splitLine)
                    {
                        fillLine.Add(s);
                    }
                    list.Add(fillLine);
                }
            }

            return list;
        }

    }
}

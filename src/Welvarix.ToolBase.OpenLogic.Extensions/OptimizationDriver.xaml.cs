/*
 * A WPF dialog where the user sets up an optimization run: parameters dragged from the toolbox
 * onto three grids become design, constraint or objective variables, and the user then picks a
 * solver and confirms. Dependency properties hold the variable collections and solver settings so
 * the XAML can bind to them, while Robots and Options are plain fields the caller fills before
 * showing the window. Control states depend on the chosen solver and are applied on load and on
 * each solver change; every state helper does nothing until the window is loaded. OK assigns each
 * variable a category and validates bounds and solver choice, and Closing can still cancel if any
 * grid row has a validation error.
 */
namespace Welvarix.ToolBase.OpenLogic.Extensions {
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using Welvarix.ToolBase.OpenLogic.SDK;
	using Welvarix.Controls;
    using Welvarix.FrameBase.Localization;
    using Welvarix.FrameBase.Service;
	
	public partial class OptimizationDriver : Window {
		/// <summary>
		/// The three collection properties are the lists the grids show; OkButton_Click later sets
		/// each item's Category according to which of them it is in.
		/// </summary>
		public static readonly DependencyProperty DesignVariablesProperty =
			DependencyProperty.Register("DesignVariables",
			typeof(OptVariableInfoCollection),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(new OptVariableInfoCollection()));

		public static readonly DependencyProperty ConstraintVariablesProperty =
			DependencyProperty.Register("ConstraintVariables",
			typeof(OptVariableInfoCollection),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(new OptVariableInfoCollection()));

		public static readonly DependencyProperty ObjectiveFunctionVariablesProperty =
			DependencyProperty.Register("ObjectiveFunctionVariables",
			typeof(OptVariableInfoCollection),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(new OptVariableInfoCollection()));

		/// <summary>
		/// SetGuiElementsState reads this value to decide which controls are enabled or visible.
		/// </summary>
		public static readonly DependencyProperty SolverProperty =
			DependencyProperty.Register("Solver",
			typeof(Solver),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(Solver.FMINCON));

		public static readonly DependencyProperty HybridFunctionProperty =
			DependencyProperty.Register("HybridFunction",
			typeof(HybridFunction),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(HybridFunction.Not_Use));

		/// <summary>
		/// These two values are only editable when the solver is GA, and even then the
		/// number-of-variables box is disabled again.
		/// </summary>
		public static readonly DependencyProperty NumberOfVariablesProperty =
			DependencyProperty.Register("NumberOfVariables",
			typeof(int),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(0));

		public static readonly DependencyProperty PopulationSizeProperty =
			DependencyProperty.Register("PopulationSize",
			typeof(int),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(0));

		/// <summary>
		/// When false, the Loaded handler collapses the left and middle panels.
		/// </summary>
		public static readonly DependencyProperty IsDesignModeProperty =
			DependencyProperty.Register("IsDesignMode",
			typeof(bool),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(true));

		public static readonly DependencyProperty IsAllowDeleteDesignVariableProperty =
			DependencyProperty.Register("IsAllowDeleteDesignVariable",
			typeof(bool),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(true));

		public static readonly DependencyProperty IsAllowDeleteConstraintVariableProperty =
			DependencyProperty.Register("IsAllowDeleteConstraintVariable",
			typeof(bool),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(true));

		public static readonly DependencyProperty IsAllowDeleteObjectiveVariableProperty =
			DependencyProperty.Register("IsAllowDeleteObjectiveVariable",
			typeof(bool),
			typeof(OptimizationDriver),
			new UIPropertyMetadata(true));

		public OptVariableInfoCollection DesignVariables {
			get { return (OptVariableInfoCollection)GetValue(DesignVariablesProperty); }
			set { SetValue(DesignVariablesProperty, value); }
		}

		public OptVariableInfoCollection ConstraintVariables {
			get { return (OptVariableInfoCollection)GetValue(ConstraintVariablesProperty); }
			set { SetValue(ConstraintVariablesProperty, value); }
		}

		public OptVariableInfoCollection ObjectiveFunctionVariables {
			get { return (OptVariableInfoCollection)GetValue(ObjectiveFunctionVariablesProperty); }
			set { SetValue(ObjectiveFunctionVariablesProperty, value); }
		}

		public Solver Solver {
			get { return (Solver)GetValue(SolverProperty); }
			set { SetValue(SolverProperty, value); }
		}

		public HybridFunction HybridFunction {
			get { return (HybridFunction)GetValue(HybridFunctionProperty); }
			set { SetValue(HybridFunctionProperty, value); }
		}

		public int NumberOfVariables {
			get { return (int)GetValue(NumberOfVariablesProperty); }
			set { SetValue(NumberOfVariablesProperty, value); }
		}

		public int PopulationSize {
			get { return (int)GetValue(PopulationSizeProperty); }
			set { SetValue(PopulationSizeProperty, value); }
		}

		public bool IsDesignMode {
			get { return (bool)GetValue(IsDesignModeProperty); }
			set { SetValue(IsDesignModeProperty, value); }
		}

		public bool IsAllowDeleteDesignVariable {
			get { return (bool)GetValue(IsAllowDeleteDesignVariableProperty); }
			set { SetValue(IsAllowDeleteDesignVariableProperty, value); }
		}

		public bool IsAllowDeleteConstraintVariable {
			get { return (bool)GetValue(IsAllowDeleteConstraintVariableProperty); }
			set { SetValue(IsAllowDeleteConstraintVariableProperty, value); }
		}

		public bool IsAllowDeleteObjectiveVariable {
			get { return (bool)GetValue(IsAllowDeleteObjectiveVariableProperty); }
			set { SetValue(IsAllowDeleteObjectiveVariableProperty, value); }
		}

		/// <summary>
		/// The setter is private, so callers add robots to this existing collection; it must be
		/// filled before the window loads, because the Loaded handler copies it into the toolbox
		/// once.
		/// </summary>
		private RobotInfoCollection robots;
		public RobotInfoCollection Robots {
			get { return this.robots; }
			private set { this.robots = value; }
		}
		
		/// <summary>
		/// Holds numeric settings under fixed keys ("N", "pm", "BLX_ZPF" and others) that
		/// OptionButton_Click passes to and from the options dialog; a NaN "pm" means no value has
		/// been chosen yet.
		/// </summary>
		private NsgarTwoDictionary options;
		public NsgarTwoDictionary Options {
			get { return this.options; }
			set { this.options = value; }
		}
		
		/// <summary>
		/// Makes the grid-error message appear only on the first blocked close; later close
		/// attempts with errors are still cancelled, but silently.
		/// </summary>
		bool hasClosed = false;
		public OptimizationDriver() {
			InitializeComponent();

			// Replaces the shared default collections from the metadata, so variables added in one
			// dialog do not appear in another.
			this.DesignVariables = new OptVariableInfoCollection();
			this.ConstraintVariables = new OptVariableInfoCollection();
			this.ObjectiveFunctionVariables = new OptVariableInfoCollection();
			this.Robots = new RobotInfoCollection();
			this.Options = new NsgarTwoDictionary();
			this.Closing += this.OptimizationDriver_Closing;
			this.Loaded += this.OptimizationDriver_Loaded;
			// A static event keeps a reference to this window, so the handler is removed both when
			// closing and when the abort handler runs.
			RuntimeStateHelper.WorkflowAborted += this.RuntimeStateHelper_WorkflowAborted;

			// DataGrid.
			this.DesignVariableGrid.DragOver += this.DataGrid_DragOver;
			this.ConstraintVariableGrid.DragOver += this.DataGrid_DragOver;
			this.ObjectiveFunctionVariableGrid.DragOver += this.DataGrid_DragOver;

			this.DesignVariableGrid.Drop += this.DataGrid_Drop;
			this.ConstraintVariableGrid.Drop += this.DataGrid_Drop;
			this.ObjectiveFunctionVariableGrid.Drop += this.DataGrid_Drop;
		}

		void OptimizationDriver_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Removed on every close attempt, including attempts cancelled just below.
			RuntimeStateHelper.WorkflowAborted -= this.RuntimeStateHelper_WorkflowAborted;
			if (this.DataGridHasError(this.DesignVariableGrid)
				||this.DataGridHasError(this.ConstraintVariableGrid)
				||this.DataGridHasError(this.ObjectiveFunctionVariableGrid)) {
				e.Cancel = true;
				if (!this.hasClosed) {
					WelvarixMessageBoxs.Show(
						LocalizationHelper.GetString(
							typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package),
							"OptimizationDriver_Message_DataGridHasError"));
					this.hasClosed = true;
				}
			}
		}

		/// <summary>
		/// When the workflow aborts, the window detaches itself and lets the helper close it.
		/// </summary>
		private void RuntimeStateHelper_WorkflowAborted(object sender, EventArgs e) {
			RuntimeStateHelper.WorkflowAborted -= this.RuntimeStateHelper_WorkflowAborted;
			RuntimeStateHelper.CloseWindow(this);
		}
		
		/// <summary>
		/// Returns true at the first generated row whose Validation.HasError is set, and false for
		/// a null grid or when no row has an error. ContainerFromIndex returns null for rows that
		/// have no container yet, so UpdateLayout is forced once and the lookup retried; rows that
		/// are still null are skipped.
		/// </summary>
		private bool DataGridHasError(DataGrid dataGrid) {
			bool hasError = false;
			if (dataGrid == null)
				return false;

			for (int i = 0; i < dataGrid.Items.Count; ++i) {
				DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
				if (row == null) {
					dataGrid.UpdateLayout();
					row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
				}

				if (row != null) {
					hasError = (bool)row.GetValue(Validation.HasErrorProperty);
					if (hasError)
						return hasError;
				}
			}
			return false;
		}

		// Summary:
		//     Occurs while an object is dragged over the drop target.
		private void DataGrid_DragOver(object sender, DragEventArgs e) {
			IDataObject iDataObject = e.Data;
			// Only a ParameterInfoCollection payload is accepted. Anything else sets the effect to
			// None, so the drag shows the no-drop cursor over the grid.
			if (iDataObject == null
				|| !iDataObject.GetDataPresent(typeof(ParameterInfoCollection))) {
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Each dropped parameter goes to the collection that matches the grid it was dropped on.
		/// AddParameter ignores names that are already present, so dropping the same parameter
		/// twice adds it only once.
		/// </summary>
		private void DataGrid_Drop(object sender, DragEventArgs e) {
			DataGrid grid = sender as DataGrid;
			ParameterInfoCollection parameters = e.Data.GetData(typeof(ParameterInfoCollection)) as ParameterInfoCollection;
			foreach (var paramInfo in parameters) {
				if (grid == DesignVariableGrid) {
					this.AddParameter(this.DesignVariables, paramInfo);
				} else if (grid == this.ConstraintVariableGrid) {
					this.AddParameter(this.ConstraintVariables, paramInfo);
				} else if (grid == this.ObjectiveFunctionVariableGrid) {
					this.AddParameter(this.ObjectiveFunctionVariables, paramInfo);
				}
			}
			// Any exception from committing or refreshing the grid is shown as the "grid is
			// editing" message instead of being thrown further.
			try {
				grid.CommitEdit();
				grid.Items.Refresh();
			} catch {
				WelvarixMessageBoxs.Show((LocalizationHelper.GetString(
					typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package),
					 "OptimizationDriver_Message_DataGridIsEditing")));
			}
			this.InvalidateArrange();
		}

		void OptimizationDriver_Loaded(object sender, RoutedEventArgs e) {
			// Runs once the window is loaded, so robots added to Robots after this point never
			// reach the toolbox.
			foreach (RobotInfo info in this.Robots) {
				this.ParametersToolbox.Robots.Add(info);
            }
			if(!this.IsDesignMode) {
				LeftPanel.Visibility = Visibility.Collapsed;
				MiddlePanel.Visibility = Visibility.Collapsed;
			}
			// Earlier calls to the state helpers did nothing because the window was not yet
			// loaded; this call applies the state for the current solver.
			this.SetGuiElementsState();
		}
		
		/// <summary>
		/// Creates a variable only when the collection has no entry with the parameter's name. The
		/// start value comes from the parameter's default: "3.5" gives 3.5, and text that cannot be
		/// converted, such as "abc", gives 0. The variable records the owning parameter ID and the
		/// instance ID of the owner robot's activity.
		/// </summary>
		private void AddParameter(OptVariableInfoCollection variables, ParameterInfo paramInfo) {
			Parameter param = paramInfo.Parameter;
			
			if (variables[param.Name] == null) {
				OptVariableInfo variableInfo = new OptVariableInfo();
				variableInfo.Name = param.Name;
				try {
					variableInfo.StartValue = Convert.ToDouble(param.DefaultValue);
				} catch {
					variableInfo.StartValue = 0;
				}
				variableInfo.BelongParameter = param.ID;
				variableInfo.BelongRobotActivity = paramInfo.OwnerRobot.RelatedActivity.InstanceID;
				variables.Add(variableInfo);
			}
		}
		
		/// <summary>
		/// The checks run in this order: at least one design variable, at least one objective
		/// variable, category and bounds for each variable, then the multi-objective solver check.
		/// Any failure shows a message and leaves the dialog open.
		/// </summary>
		void OkButton_Click(object sender, RoutedEventArgs e) {
			if (this.DesignVariables.Count == 0) {
				WelvarixMessageBoxs.Show(LocalizationHelper.GetString(
					typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package),
					"Assembly_Messages_InputCantEmpty"));
				return;
			}

			if (this.ObjectiveFunctionVariables.Count == 0) {
				WelvarixMessageBoxs.Show(LocalizationHelper.GetString(
					typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package),
					"Assembly_Messages_OutputCantEmpty"));
				return;
			}

			foreach (OptVariableInfo variable in this.DesignVariables) {
				variable.Category = VariableCategory.DesignVariables;
			}
			foreach (OptVariableInfo variable in this.ObjectiveFunctionVariables) {
				variable.Category = VariableCategory.OutputVariables;
			}
			foreach (OptVariableInfo variable in this.ConstraintVariables) {
				// Equal bounds make the variable a GetVariables entry, and a larger upper bound
				// makes it a constraint. For example, bounds 2/2 give GetVariables, 1/5 give
				// ConstraintVaraibles, and 5/1 stop with a message that begins with the variable's
				// name.
				if (variable.LowBound == variable.UpperBound) {
					variable.Category = VariableCategory.GetVariables;
				} else if (variable.UpperBound > variable.LowBound) {
					variable.Category = VariableCategory.ConstraintVaraibles;
				} else {
					WelvarixMessageBoxs.Show(variable.Name +
						LocalizationHelper.GetString(
							typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package),
							"OptimizationDriver_Message_LowBoundBigThanUpperBound"));
					return;
				}
			}
			
			// More than one objective is accepted only with FGOALATTAIN or NSGAREAL; the empty
			// branch lets those solvers through.
			if (this.ObjectiveFunctionVariables.Count > 1) {
				if (this.Solver == Solver.FGOALATTAIN || this.Solver == Solver.NSGAREAL)
				{
					
				} else {
					WelvarixMessageBoxs.Show(LocalizationHelper.GetString(
						typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package),
						"OptimizationDriver_Message_SolverError"));
					return;
				}
			}
			
			// Close still raises Closing, which can cancel even after DialogResult is set if a
			// grid row has a validation error.
			this.DialogResult = true;
			this.Close();
		}
		
		void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			this.SetGuiElementsState();
		}
		
		/// <summary>
		/// Only GA enables the hybrid-function and population controls. FMINUNC and FMINIMAX
		/// disable the constraint group, and NSGAREAL hides the start-value column and shows the
		/// Option button. A solver outside these branches leaves every control as it was.
		/// </summary>
		private void SetGuiElementsState() {
			if (this.Solver == Solver.FMINCON) {
				this.DisablePartGui();
				this.EnableContraintGroup();
				this.VisibleStartValueColumn();
				this.HideOptionButton();
			} else if (this.Solver == Solver.FGOALATTAIN) {
				this.DisablePartGui();
				this.EnableContraintGroup();
				this.VisibleStartValueColumn();
				this.HideOptionButton();
			} else if (this.Solver == Solver.FMINUNC) {
				this.DisablePartGui();
				this.DisableContraintGroup();
				this.VisibleStartValueColumn();
				this.HideOptionButton();
			} else if (this.Solver == Solver.FSOLVE) {
				this.DisablePartGui();
				this.EnableContraintGroup();
				this.VisibleStartValueColumn();
				this.HideOptionButton();
			} else if (this.Solver == Solver.FMINIMAX) {
				this.DisablePartGui();
				this.DisableContraintGroup();
				this.VisibleStartValueColumn();
				this.HideOptionButton();
			} else if (this.Solver == Solver.GA) {
				this.EnablePartGui();
				this.EnableContraintGroup();
				this.VisibleStartValueColumn();
				this.HideOptionButton();
				// EnablePartGui has just enabled the number-of-variables controls, so they are
				// disabled again here for GA.
				if(this.IsLoaded) {
				    this.LabNumberOfVariables.IsEnabled = false;
				    this.TextNumberOfVariables.IsEnabled = false;
				}
			} else if(this.Solver == Solver.NSGAREAL){
				this.DisablePartGui();
				this.EnableContraintGroup();
				this.CollapseStartValueColumn();
				this.ShowOptionButton();
			}
		}
		
		/// <summary>
		/// All of the enable, disable, show and hide helpers below check IsLoaded, because the
		/// named XAML elements are only changed after loading.
		/// </summary>
		private void DisablePartGui() {
			if (this.IsLoaded) {
				this.LabHybridFunction.IsEnabled = false;
				this.ComboHybridFunction.IsEnabled = false;
				this.LabNumberOfVariables.IsEnabled = false;
				this.TextNumberOfVariables.IsEnabled = false;
				this.LabPopulationSize.IsEnabled = false;
				this.TextPopulationSize.IsEnabled = false;
			}
		}
		
		private void EnablePartGui() {
			if (this.IsLoaded) {
				this.LabHybridFunction.IsEnabled = true;
				this.ComboHybridFunction.IsEnabled = true;
				this.LabNumberOfVariables.IsEnabled = true;
				this.TextNumberOfVariables.IsEnabled = true;
				this.LabPopulationSize.IsEnabled = true;
				this.TextPopulationSize.IsEnabled = true;
			}
		}
		
		private void DisableContraintGroup() {
			if (this.IsLoaded) {
				this.GroupConstraint.IsEnabled = false;
			}
		}
		
		private void EnableContraintGroup() {
			if (this.IsLoaded) {
				this.GroupConstraint.IsEnabled = true;
			}
		}
		
		private void CollapseStartValueColumn() {
			if (this.IsLoaded) {
				this.ColumnStartValue.Visibility = Visibility.Collapsed;
			}
		}
		
		private void VisibleStartValueColumn() {
			if (this.IsLoaded) {
				this.ColumnStartValue.Visibility = Visibility.Visible;
			}
		}
		
		private void HideOptionButton() {
			if (this.IsLoaded) {
				this.OptionButton.Visibility = Visibility.Collapsed;
			}
		}
		
		private void ShowOptionButton() {
			if (this.IsLoaded) {
				this.OptionButton.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Copies the stored options into the options dialog and writes the values back only when
		/// that dialog returns true; cancelling leaves Options unchanged.
		/// </summary>
		private void OptionButton_Click(object sender, RoutedEventArgs e) {
			OptOptions options = new OptOptions();
            options.N = this.Options["N"];
            options.generation = this.Options["generation"];
            options.pc = this.Options["pc"];
            options.ncmin = this.Options["ncmin"];
            options.ncmax = this.Options["ncmax"];
            options.nmmin = this.Options["nmmin"];
            options.nmmax = this.Options["nmmax"];
            options.oferror = this.Options["oferror"];
            options.cferror = this.Options["cferror"];
            options.xerror = this.Options["xerror"];
            // An unset "pm" defaults to 1 divided by the number of design variables, for example 4
            // variables give 0.25, or to 1.0 when there are none. Once the dialog is confirmed,
            // the chosen value is stored, so this default is not worked out again.
            if (this.DesignVariables.Count > 0 && double.IsNaN(this.Options["pm"])) {
				options.pm = 1.0 / this.DesignVariables.Count;
            } else if(double.IsNaN(this.Options["pm"])) {
            	options.pm = 1.0;
            } else {
            	options.pm = this.Options["pm"];
            }
            // The two flags are stored as numbers and shown as text: 0 becomes "No"/"Off", and any
            // other value becomes "Yes"/"On".
            if (this.Options["BLX_ZPF"] == 0) {
            	options.BLX_ZPF = "No";
            } else {
            	options.BLX_ZPF = "Yes";
            }
            if (this.Options["spc"] == 0) {
            	options.spc = "Off";
            } else {
            	options.spc = "On";
            }
            
            if(!(options.ShowDialog() == true)) {
            	return;
            }
			
			this.Options["N"] = options.N;
			this.Options["generation"] = options.generation;
			this.Options["pc"] = options.pc;
			this.Options["ncmin"] = options.ncmin;
			this.Options["ncmax"] = options.ncmax;
			this.Options["nmmin"] = options.nmmin;
			this.Options["nmmax"] = options.nmmax;
			this.Options["oferror"] = options.oferror;
			this.Options["cferror"] = options.cferror;
			this.Options["xerror"] = options.xerror;
			this.Options["pm"] = options.pm;
			
			// Any text other than exactly "Yes" (or "On" below) is stored as 0.
			if (options.BLX_ZPF == "Yes") {
				this.Options["BLX_ZPF"] = 1;
			} else {
				this.Options["BLX_ZPF"] = 0;
			}
			
			if (options.spc == "On") {
				this.Options["spc"] = 1;
			} else {
				this.Options["spc"] = 0;
			}
		}

		/// <summary>
		/// Replaces all design variables with one variable for each Input parameter in the toolbox.
		/// Unlike AddParameter, it does not check for duplicate names. BelongRobotActivity is set
		/// only when the parameter carries an "OwnerRobot" entry. The constraint and objective
		/// collections are left unchanged, but all three grids are refreshed.
		/// </summary>
		private void AutoMapping_Click(object sender, RoutedEventArgs e) {
			this.DesignVariables.Clear();
			foreach (Parameter param in this.ParametersToolbox.Parameters) {
				if (param.Direction == ParameterDirection.Input) {
					OptVariableInfo variable = new OptVariableInfo();
					variable.Name = param.Name;
					try {
						variable.StartValue = Convert.ToDouble(param.DefaultValue);
					} catch {
						variable.StartValue = 0;
					}
					variable.BelongParameter = param.ID;
					if (param.AddtionData.ContainsKey("OwnerRobot")) {
						var robotInfo = param.AddtionData["OwnerRobot"] as RobotInfo;
						variable.BelongRobotActivity = robotInfo.RelatedActivity.InstanceID;
					}
					this.DesignVariables.Add(variable);
				}
			}
			this.DesignVariableGrid.Items.Refresh();
			this.ConstraintVariableGrid.Items.Refresh();
			this.ObjectiveFunctionVariableGrid.Items.Refresh();
			this.DesignVariableGrid.InvalidateArrange();
			this.InvalidateArrange();
		}

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // The help file is looked for in the application's base directory, and nothing happens
            // when it is missing.
            string HelpFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MDOHELP.chm");
            if (File.Exists(HelpFilePath)){
                Process.Start(HelpFilePath);
            }
        }
	}
}

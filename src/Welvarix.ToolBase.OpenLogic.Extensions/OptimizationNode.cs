/*
 * A WPF control for one optimization controller node. It holds the settings of four driver modes,
 * lets the user pick a mode with four toggle buttons, and edits that mode in a matching modal
 * dialog. It also moves the settings into XML and into the workflow controller. DriverCore is the
 * shared state that decides which set of properties Variables, Save, Open, GetWorkflow and the
 * toggles act on. Open has to run before the template is applied, because OnApplyTemplate restores
 * the driver node, the calculators container and the checked toggle from PersistencedElement and
 * DriverCore. Save writes the active mode's settings plus a flattened Variables list, which Open
 * later splits back by category.
 */
namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Xml.Linq;
    using Welvarix.ToolBase.OpenLogic.SDK;
    using Welvarix.Controls;
    using Welvarix.FrameBase.Service;
    using Welvarix.FrameBase.Localization;
    using Welvarix.Data;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// The optimization node.
    /// </summary>
    public class OptimizationNode : Control, IOpenLogicPresentation, IPersistence
    {
        #region Static Constructor
        /// <summary>
        /// Initializes static members of the <see cref="OptimizationNode"/> class.
        /// </summary>
        static OptimizationNode()
        {
            // Points the default style key at this type so WPF looks up the template keyed by
            // OptimizationNode. OnApplyTemplate relies on that template to supply every PART_
            // child it looks up by name.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OptimizationNode), new FrameworkPropertyMetadata(typeof(OptimizationNode)));
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationNode"/> class.
        /// </summary>
        public OptimizationNode()
        {
            // A new node starts in the optimization mode. A node opened from XML that has no
            // DriverCore element keeps this mode, and RestoreDriverCore then shows the Opt toggle
            // checked.
            DriverCore = DriverCore.Driver_Optimization;
            // These collection properties have private setters, so outside code can change their
            // contents but cannot swap the instances. Inside the class, Open replaces
            // ApproVariables and the two error-analysis collections with deserialized ones.
            OptDesignVariables = new OptVariableInfoCollection();
            OptConstraintVariables = new OptVariableInfoCollection();
            OptObjectiveFunctionVariables = new OptVariableInfoCollection();
            Solver = Solver.Sqp;
            HybridFunction = HybridFunction.None;
            NumberOfVariables = 0;
            PopulationSize = 0;
            // OptOptions starts as an empty dictionary rather than null, because Save and
            // GetWorkflow read its Keys and Values directly when the optimization mode is active.
            OptOptions = new NsgarTwoDictionary();
            DoeVariables = new OptVariableInfoCollection();
            DoeResponses = new OptVariableInfoCollection();
            // The DoE and error-analysis strings are defaults that are passed verbatim to
            // DoeDriver, the controller and the saved XML. This class compares none of them, so
            // their meaning lies with the dialog and the controller.
            DoeAlgorithm = "DataFile";
            DoeRunTimes = 0;
            DoeModel = "linear";
            DoeSubalgorithm = "circumscribed";
            // An empty table, so that Save and GetWorkflow can pass DataFileTable through
            // ConvertHelper.TableToArray even before the DoE dialog has ever been accepted.
            DataFileTable = new DataTable();
            ApproVariables = new OptVariableInfoCollection();
            ApproAlgorithm = "NeuralNetwork";
            ErrorAnalysisVariables = new OptVariableInfoCollection();
            ErrorAnalysisResponses = new OptVariableInfoCollection();
            ErrorAnalysisAlgorithm = "D-Optimal Designs-I";
            ErrorAnalysisRunTimes = 0;
            ErrorAnalysisModel = "linear";
            ErrorAnalysisSubalgorithm = "circumscribed";
            QemVariables = new OptVariableInfoCollection();
            QemResponses = new OptVariableInfoCollection();
            QemRunTimes = 0;
            RevVariables = new OptVariableInfoCollection();
            RevResponses = new OptVariableInfoCollection();
            // Child-node tweaks wait for Loaded because the template parts they touch are only
            // reachable after the control is in the tree and its template has been applied.
            this.Loaded += new RoutedEventHandler(OptimizationNode_Loaded);
        }

        /// <summary>
        /// Handles the Loaded event of the OptimizationNode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OptimizationNode_Loaded(object sender, RoutedEventArgs e)
        {
            // Applying this control's own template first assigns controlViewNode, driverNode and
            // container through OnApplyTemplate. Applying each child's template next creates the
            // CloseButton, ExpanderButton and MiniBar parts that the following lines change.
            this.ApplyTemplate();
            controlViewNode.ApplyTemplate();
            driverNode.ApplyTemplate();
            container.ApplyTemplate();
            controlViewNode.CloseButton.Visibility = Visibility.Collapsed;
            // CornerRadius takes topLeft, topRight, bottomRight and bottomLeft in that order. So
            // (0, 0, 4, 4) rounds only the two lower corners of the expander button, by 4 each.
            controlViewNode.ExpanderButton.CornerRadius = new CornerRadius(0, 0, 4, 4);
            driverNode.MiniBar.Visibility = Visibility.Collapsed;
        } 
        #endregion

        #region Fields
        /// <summary>
        /// The opt button.
        /// </summary>
        private ToggleButton optButton;

        /// <summary>
        /// The doe button.
        /// </summary>
        private ToggleButton doeButton;

        /// <summary>
        /// The qemButton button.
        /// </summary>
        private ToggleButton qemButton;

        /// <summary>
        /// The revButton button.
        /// </summary>
        private ToggleButton revButton;

        /// <summary>
        /// The resultButton button.
        /// </summary>
        private Button resultButton;

        /// <summary>
        /// The driver button.
        /// </summary>
        private OptimizationDriverNode driverButton;

        /// <summary> 
        /// The control view node.
        /// </summary> 
        private ControlViewNode controlViewNode;

        /// <summary> 
        /// The driver node.
        /// </summary> 
        private ControlViewNode driverNode;

        /// <summary> 
        /// The container.
        /// </summary> 
        private ControllerContainer container; 

        /// <summary>
        /// The variables.
        /// </summary>
        private OptVariableInfoCollection variables = new OptVariableInfoCollection();
        #endregion

        #region Optimization Diver

        /// <summary>
        /// Get or set opt design variables.
        /// </summary>
        public OptVariableInfoCollection OptDesignVariables { get; private set; }

        /// <summary>
        /// Gets or sets the opt constraint variables.
        /// </summary>
        /// <value>The opt constraint variables.</value>
        public OptVariableInfoCollection OptConstraintVariables { get; private set; }

        /// <summary>
        /// Gets or sets the opt objective function variables.
        /// </summary>
        /// <value>The opt objective function variables.</value>
        public OptVariableInfoCollection OptObjectiveFunctionVariables { get; private set; }


        /// <summary>
        /// Gets the variables.
        /// </summary>
        /// <value>The variables.</value>
        public OptVariableInfoCollection Variables
        {
            // Rebuilds the one shared variables list on every read from the collections of the
            // active DriverCore, and sets each item's Category along the way. Save serializes this
            // list and Open routes items back by that Category. Because the same field is cleared
            // and refilled, a reference from an earlier read changes on the next read. The
            // Category assignment lands on the very objects held in the source collections.
            get
            {
                // Clearing first stops items from an earlier read, or from a mode that was active
                // before, from staying in the returned list.
                variables.Clear();
                if (DriverCore == DriverCore.Driver_Optimization)
                {
                    foreach (var v in OptDesignVariables)
                    {
                        v.Category = VariableCategory.Design;
                        variables.Add(v);
                    }
                    foreach (var v in OptConstraintVariables)
                    {
                        // A constraint whose two bounds are equal counts as an equality, and any
                        // other constraint as an inequality. LowBound 5 and UpperBound 5 gives
                        // Equality; LowBound 0 and UpperBound 10 gives Inequality. Open puts both
                        // categories back into OptConstraintVariables, and the next read derives
                        // the category again from the bounds.
                        if (v.LowBound == v.UpperBound)
                        {
                            v.Category = VariableCategory.Equality;
                        }
                        else
                        {
                            v.Category = VariableCategory.Inequality;
                        }
                        variables.Add(v);
                    }
                    // Objective-function items come last, after design and constraint items. That
                    // is the order in which they appear in the saved Variables element.
                    foreach (var v in OptObjectiveFunctionVariables)
                    {
                        v.Category = VariableCategory.Objective;
                        variables.Add(v);
                    }
                }
                else if (DriverCore == DriverCore.Driver_DesignOfExperiments)
                {
                    // Design of experiments contributes only DoeVariables as Design and
                    // DoeResponses as Response. The Appro and ErrorAnalysis collections stay out
                    // of this list, and Save writes them as separate serialized elements.
                    foreach (var v in DoeVariables)
                    {
                        v.Category = VariableCategory.Design;
                        variables.Add(v);
                    }
                    foreach (var v in DoeResponses)
                    {
                        v.Category = VariableCategory.Response;
                        variables.Add(v);
                    }
                }
                else if (DriverCore == DriverCore.Driver_QuadraticErrorMap)
                {
                    // The quadratic error map mode uses the same Design and Response split as
                    // design of experiments, with its own collections. Open relies on these two
                    // categories to route the items back.
                    foreach (var v in QemVariables)
                    {
                        v.Category = VariableCategory.Design;
                        variables.Add(v);
                    }
                    foreach (var v in QemResponses)
                    {
                        v.Category = VariableCategory.Response;
                        variables.Add(v);
                    }
                }
                else if (DriverCore == DriverCore.Driver_ReverseCalculate)
                {
                    // The reverse-calculate mode also tags its items Design and Response. These
                    // categories are the only place where its variables are saved, since Save
                    // writes no other element for this mode.
                    foreach (var v in RevVariables)
                    {
                        v.Category = VariableCategory.Design;
                        variables.Add(v);
                    }
                    foreach (var v in RevResponses)
                    {
                        v.Category = VariableCategory.Response;
                        variables.Add(v);
                    }
                }
                // When DriverCore matches none of the four branches, the cleared list comes back
                // empty.
                return variables;
            }
        }

        /// <summary>
        /// Gets or sets the solver.
        /// </summary>
        /// <value>The solver.</value>
        public Solver Solver { get; set; }

        /// <summary>
        /// Gets or sets the hybrid function.
        /// </summary>
        /// <value>The hybrid function.</value>
        public HybridFunction HybridFunction { get; set; }

        /// <summary>
        /// Gets or sets the number of variables.
        /// </summary>
        /// <value>The number of variables.</value>
        public int NumberOfVariables { get; set; }

        /// <summary>
        /// Gets or sets the size of the population.
        /// </summary>
        /// <value>The size of the population.</value>
        public int PopulationSize { get; set; }

        /// <summary>
        /// Gets or sets the driver core.
        /// </summary>
        /// <value>The driver core.</value>
        public DriverCore DriverCore { get; set; }


        /// <summary>
        /// Gets or sets the opt options.
        /// </summary>
        /// <value>The opt options.</value>
        public NsgarTwoDictionary OptOptions { get; set; }

        #endregion

        #region Design of Experiments Driver

        /// <summary>
        /// Gets or sets the doe variables.
        /// </summary>
        /// <value>The doe variables.</value>
        public OptVariableInfoCollection DoeVariables { get; private set; }

        /// <summary>
        /// Gets or sets the doe responses.
        /// </summary>
        /// <value>The doe responses.</value>
        public OptVariableInfoCollection DoeResponses { get; private set; }

        /// <summary>
        /// Gets or sets the doe algorithm.
        /// </summary>
        /// <value>The doe algorithm.</value>
        public string DoeAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the doe run times.
        /// </summary>
        /// <value>The doe run times.</value>
        public int DoeRunTimes { get; set; }

        /// <summary>
        /// Gets or sets the doe model.
        /// </summary>
        /// <value>The doe model.</value>
        public string DoeModel { get; set; }

        /// <summary>
        /// Gets or sets the doe subalgorithm.
        /// </summary>
        /// <value>The doe subalgorithm.</value>
        public string DoeSubalgorithm { get; set; }

        /// <summary>
        /// Gets or sets the data file table.
        /// </summary>
        /// <value>The data file table.</value>
        public DataTable DataFileTable { get; set; }

        /// <summary>
        /// Gets or sets the result file.
        /// </summary>
        /// <value>The result file.</value>
        public string ResultFile { get; set; }

        /// <summary>
        /// Gets or sets the appro variables.
        /// </summary>
        /// <value>The appro variables.</value>
        public OptVariableInfoCollection ApproVariables { get; private set; }

        /// <summary>
        /// Gets or sets the appro algorithm.
        /// </summary>
        /// <value>The appro algorithm.</value>
        public string ApproAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the name of the appro model.
        /// </summary>
        /// <value>
        /// The name of the appro model.
        /// </value>
        public string ApproModelName { get; set; }

        /// <summary>
        /// Gets or sets the appro net layer.
        /// </summary>
        /// <value>
        /// The appro net layer.
        /// </value>
        public double ApproNetLayer { get; set; }

        /// <summary>
        /// Gets or sets the error analysis variables.
        /// </summary>
        /// <value>The error analysis variables.</value>
        public OptVariableInfoCollection ErrorAnalysisVariables { get; private set; }

        /// <summary>
        /// Gets or sets the error analysis responses.
        /// </summary>
        /// <value>The error analysis responses.</value>
        public OptVariableInfoCollection ErrorAnalysisResponses { get; private set; }

        /// <summary>
        /// Gets or sets the error analysis algorithm.
        /// </summary>
        /// <value>The error analysis algorithm.</value>
        public string ErrorAnalysisAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the error analysis run times.
        /// </summary>
        /// <value>The error analysis run times.</value>
        public int ErrorAnalysisRunTimes { get; set; }

        /// <summary>
        /// Gets or sets the error analysis model.
        /// </summary>
        /// <value>The error analysis model.</value>
        public string ErrorAnalysisModel { get; set; }

        /// <summary>
        /// Gets or sets the error analysis subalgorithm.
        /// </summary>
        /// <value>The error analysis subalgorithm.</value>
        public string ErrorAnalysisSubalgorithm { get; set; }
        #endregion

        #region qem Driver

        /// <summary>
        /// Gets or sets the qem variables.
        /// </summary>
        /// <value>The qem variables.</value>
        public OptVariableInfoCollection QemVariables { get; private set; }

        /// <summary>
        /// Gets or sets the qem responses.
        /// </summary>
        /// <value>The qem responses.</value>
        public OptVariableInfoCollection QemResponses { get; private set; }

        /// <summary>
        /// Gets or sets the qem run times.
        /// </summary>
        /// <value>The qem run times.</value>
        public int QemRunTimes { get; set; }
        #endregion

        #region rev Driver

        /// <summary>
        /// Gets or sets the rev variables.
        /// </summary>
        /// <value>The rev variables.</value>
        public OptVariableInfoCollection RevVariables { get; private set; }

        /// <summary>
        /// Gets or sets the rev responses.
        /// </summary>
        /// <value>The rev responses.</value>
        public OptVariableInfoCollection RevResponses { get; private set; }
        #endregion

        #region Overrides
        /// <summary>
        /// When overridden in a derived class, is invoked whenever 
        /// application code or internal processes (such as a rebuilding layout pass) 
        /// call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI element 
        /// displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Looks up the template parts, wires the four mode toggles, then registers and
            // restores the node. The order matters: the toolbox entry needs driverNode and
            // RelatedController, RestoreDriverNode and RestoreCalculators read the
            // PersistencedElement that Open stored, and RestoreDriverCore needs all four toggle
            // fields. Both driverButton and the content of the restored driver node end up calling
            // driverButton_Click.
            base.OnApplyTemplate();

            // Get references to key template children...
            optButton = Template.FindName("PART_OptButton", this) as ToggleButton;
            // FindName returns null for a missing part, and the as casts return null for a part of
            // the wrong type. The Click hookups and restore steps use these fields without checks,
            // so the template must supply each PART_ name with the expected control type.
            doeButton = Template.FindName("PART_DoeButton", this) as ToggleButton;
            qemButton = Template.FindName("PART_QemButton", this) as ToggleButton;
            revButton = Template.FindName("PART_RevButton", this) as ToggleButton;
            resultButton = Template.FindName("PART_ResultButton", this) as Button;
            driverButton = Template.FindName("PART_DriverButton", this) as OptimizationDriverNode;
            controlViewNode = Template.FindName("PART_ControlViewNode", this) as ControlViewNode;
            container = Template.FindName("PART_Container", this) as ControllerContainer;
            driverNode = Template.FindName("PART_DriverNode", this) as ControlViewNode;

            // Set the click event...
            optButton.Click += new RoutedEventHandler(this.ToggleButton_Checked);
            // All four toggles share one handler, which tells them apart by reference comparison
            // with these fields. The handler is wired to Click, so clicking the already checked
            // toggle first unchecks it and then the handler checks it again. The group therefore
            // behaves like radio buttons.
            doeButton.Click += new RoutedEventHandler(this.ToggleButton_Checked);
            qemButton.Click += new RoutedEventHandler(this.ToggleButton_Checked);
            revButton.Click += new RoutedEventHandler(this.ToggleButton_Checked);
           
            // Display driverNode name...
            driverNode.Description = "";
           
            // Adding into toolbox...
            AddToDataViewInternalToolbox();

            // Restore driver node...
            RestoreDriverNode();

            // Restore calculators...
            RestoreCalculators();

            // Restore driver core...
            RestoreDriverCore();

            // Bind driver button click event...
            driverButton.Click += new RoutedEventHandler(driverButton_Click);

            // Bind result button click event...
            resultButton.Click += new RoutedEventHandler(resultButton_Click);

        }

        /// <summary>
        /// Handles the Click event of the resultButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void resultButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes the controller's InstanceID as text, together with the active mode, to
            // PostProcessHelper.ShowResult. Open restores InstanceID from the saved XML, so a
            // reopened node asks for results under the same identifier it was saved with.
            PostProcessHelper.ShowResult(RelatedController.InstanceID.ToString(), DriverCore);
        }

        /// <summary>
        /// Adds to data view internal toolbox.
        /// </summary>
        private void AddToDataViewInternalToolbox()
        {
            // Registers this node in the data view's internal toolbox under driverNode, with a
            // proxy that points back to this node. BeforeRemove builds a RobotInfo with the same
            // OwnerNode and RelatedActivity to take the entry out again.
            RobotInfo robotInfo = new RobotInfo()
            {
                OwnerNode = driverNode,
                RelatedActivity = RelatedController,
                Proxy = new OptimizationProxy() { OptimizationNode = this }
            };
            DataViewHelper.InternalToolbox.AddItem(robotInfo);
        }
      
        /// <summary>
        /// Restores the calculators.
        /// </summary>
        private void RestoreCalculators()
        {
            // Only a node restored through Open has a PersistencedElement. For such a node, the
            // first child under Calculators, which Save wrote from container.Save(), reopens the
            // container. The saved XML must then hold a Calculators element with at least one
            // child, since First() throws InvalidOperationException on an empty sequence.
            if ((container != null) && (PersistencedElement != null))
                container.Open(PersistencedElement.Element("Calculators").Elements().First());
        }

        /// <summary>
        /// Restores the driver node.
        /// </summary>
        private void RestoreDriverNode()
        {
            // Reopens the driver node from the first child of the saved DriverNode element. The
            // restored content must be an OptimizationDriverNode that implements
            // IOpenLogicPresentation. It receives this node's controller, a new proxy pointing
            // back here and the same click handler as driverButton, so clicking either one opens
            // the dialog for the active mode.
            if ((driverNode != null) && (PersistencedElement != null))
            {
                driverNode.Open(PersistencedElement.Element("DriverNode").Elements().First());

                (driverNode.Content as IOpenLogicPresentation).RelatedController = RelatedController;
                (driverNode.Content as IOpenLogicPresentation).Proxy = new OptimizationProxy() { OptimizationNode = this };
                (driverNode.Content as OptimizationDriverNode).Click += new RoutedEventHandler(driverButton_Click);
            }
        }

        /// <summary>
        /// Restores the driver core.
        /// </summary>
        private void RestoreDriverCore()
        {
            // Mirrors the DriverCore value restored by Open onto the toggles so that exactly one
            // matching toggle is checked, the same states a click produces in
            // ToggleButton_Checked. A DriverCore outside the four modes leaves the toggles as the
            // template set them.
            if (DriverCore == DriverCore.Driver_Optimization)
            {
                optButton.IsChecked = true;
                doeButton.IsChecked = false;
                qemButton.IsChecked = false;
                revButton.IsChecked = false;
            }
            else if (DriverCore == DriverCore.Driver_DesignOfExperiments)
            {
                optButton.IsChecked = false;
                doeButton.IsChecked = true;
                qemButton.IsChecked = false;
                revButton.IsChecked = false;
            }
            else if (DriverCore == DriverCore.Driver_QuadraticErrorMap)
            {
                optButton.IsChecked = false;
                doeButton.IsChecked = false;
                qemButton.IsChecked = true;
                revButton.IsChecked = false;
            }
            else if (DriverCore == DriverCore.Driver_ReverseCalculate)
            {
                optButton.IsChecked = false;
                doeButton.IsChecked = false;
                qemButton.IsChecked = false;
                revButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the driverButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void driverButton_Click(object sender, RoutedEventArgs e)
        {
            // Picks the dialog by which toggle is checked rather than by reading DriverCore.
            // ToggleButton_Checked and RestoreDriverCore each set the toggles to match DriverCore.
            // When no toggle is checked, a localized not-supported message is shown instead of a
            // dialog.
            if (optButton.IsChecked == true)
            {
                this.SetOptimizationOptions();
            }
            else if (doeButton.IsChecked == true)
            {
                this.SetDoeOptions();
            }
            else if (qemButton.IsChecked == true)
            {
                this.SetQemOption();
            }
            else if (revButton.IsChecked == true)
            {
                this.SetRevOptions();
            }
            else
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Welvarix.ToolBase.OpenLogic.Extensions.Language.Package), "OptimizationNode_Message_NotSupport"));
            }

        }

        /// <summary>
        /// Sets the optimization options.
        /// </summary>
        private void SetOptimizationOptions()
        {
            // Loads the node's optimization settings into a new OptimizationDriver dialog, lists
            // the container's calculators as robots, and shows the dialog modally. The dialog's
            // values are written back only when ShowDialog returns true. On cancel, none of this
            // node's properties is assigned.
            OptimizationDriver driver = new OptimizationDriver();
            // GhostReferenceTo runs from the node's collections into the dialog's here. After
            // acceptance it runs in the reverse direction, from the dialog's collections into the
            // node's.
            OptDesignVariables.GhostReferenceTo(driver.DesignVariables);
            OptConstraintVariables.GhostReferenceTo(driver.ConstraintVariables);
            OptObjectiveFunctionVariables.GhostReferenceTo(driver.ObjectiveFunctionVariables);
            driver.NumberOfVariables = NumberOfVariables;
            driver.HybridFunction = HybridFunction;
            driver.PopulationSize = PopulationSize;
            driver.Solver = Solver;
            driver.Options = OptOptions;
            // Every element in container.Elements must implement IOpenLogicPresentation, or the
            // foreach cast throws InvalidCastException. It must also be a FrameworkElement, so
            // that Parent can be read. OwnerNode is that parent when it is a ControlViewNode and
            // null otherwise.
            foreach (IOpenLogicPresentation robot in container.Elements)
            {
                RobotInfo robotInfo = new RobotInfo();
                robotInfo.Proxy = robot.Proxy;
                robotInfo.RelatedActivity = robot.RelatedController;
                robotInfo.OwnerNode = (robot as FrameworkElement).Parent as ControlViewNode;
                driver.Robots.Add(robotInfo);
            }
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (driver.ShowDialog() == true)
            {
                driver.DesignVariables.GhostReferenceTo(OptDesignVariables);
                driver.ConstraintVariables.GhostReferenceTo(OptConstraintVariables);
                driver.ObjectiveFunctionVariables.GhostReferenceTo(OptObjectiveFunctionVariables);
                HybridFunction = driver.HybridFunction;
                NumberOfVariables = driver.NumberOfVariables;
                PopulationSize = driver.PopulationSize;
                Solver = driver.Solver;
                // This takes over the dialog's dictionary reference as the node's OptOptions. Save
                // and GetWorkflow then flatten whatever keys and values that dictionary holds.
                OptOptions = driver.Options;
            }
        }

        /// <summary>
        /// Sets the doe options.
        /// </summary>
        private void SetDoeOptions()
        {
            // The DoE dialog edits three groups at once: the experiment design itself, the
            // approximation settings and the error-analysis settings. All three go in before
            // ShowDialog and all three come back only on acceptance, which keeps the node's groups
            // consistent with one another.
            DoeDriver driver = new DoeDriver();
            DoeVariables.GhostReferenceTo(driver.DoeVariables);
            DoeResponses.GhostReferenceTo(driver.DoeResponses);
            driver.DoeAlgorithm = DoeAlgorithm;
            driver.DoeRunTimes = DoeRunTimes;
            driver.DoeModel = DoeModel;
            driver.DoeSubalgorithm = DoeSubalgorithm;
            driver.DataFileTable = DataFileTable;
            driver.ResultFile = ResultFile;

            // The approximation group shares the DoE dialog. ApproVariables goes through
            // GhostReferenceTo like the DoE collections, while algorithm, model name and net layer
            // are plain value assignments.
            ApproVariables.GhostReferenceTo(driver.ApproVariables);
            driver.ApproAlgorithm = ApproAlgorithm;
            driver.ApproModelName = ApproModelName;
            driver.ApproNetLayer = ApproNetLayer;

            // The error-analysis group has its own variables, responses and run settings, separate
            // from the DoE ones even though the default model and subalgorithm strings are the
            // same.
            ErrorAnalysisVariables.GhostReferenceTo(driver.ErrorAnalysisVariables);
            ErrorAnalysisResponses.GhostReferenceTo(driver.ErrorAnalysisResponses);
            driver.ErrorAnalysisAlgorithm = ErrorAnalysisAlgorithm;
            driver.ErrorAnalysisRunTimes = ErrorAnalysisRunTimes;
            driver.ErrorAnalysisModel = ErrorAnalysisModel;
            driver.ErrorAnalysisSubalgorithm = ErrorAnalysisSubalgorithm;
            // The calculators are listed as robots in the same way as for the optimization dialog,
            // with the same requirements on each container element.
            foreach (IOpenLogicPresentation robot in container.Elements)
            {
                RobotInfo robotInfo = new RobotInfo();
                robotInfo.Proxy = robot.Proxy;
                robotInfo.RelatedActivity = robot.RelatedController;
                robotInfo.OwnerNode = (robot as FrameworkElement).Parent as ControlViewNode;
                driver.Robots.Add(robotInfo);
            }

            // On acceptance the three groups are read back in the same order they were loaded, so
            // every field that was handed to the dialog is replaced by the dialog's value.
            if (driver.ShowDialog() == true)
            {
                driver.DoeVariables.GhostReferenceTo(DoeVariables);
                driver.DoeResponses.GhostReferenceTo(DoeResponses);
                DoeAlgorithm = driver.DoeAlgorithm;
                DoeRunTimes = driver.DoeRunTimes;
                DoeModel = driver.DoeModel;
                DoeSubalgorithm = driver.DoeSubalgorithm;
                DataFileTable = driver.DataFileTable;
                ResultFile = driver.ResultFile;

                driver.ApproVariables.GhostReferenceTo(ApproVariables);
                ApproAlgorithm = driver.ApproAlgorithm;
                ApproModelName = driver.ApproModelName;
                ApproNetLayer = driver.ApproNetLayer;

                driver.ErrorAnalysisVariables.GhostReferenceTo(ErrorAnalysisVariables);
                driver.ErrorAnalysisResponses.GhostReferenceTo(ErrorAnalysisResponses);
                ErrorAnalysisAlgorithm = driver.ErrorAnalysisAlgorithm;
                ErrorAnalysisRunTimes = driver.ErrorAnalysisRunTimes;
                ErrorAnalysisModel = driver.ErrorAnalysisModel;
                ErrorAnalysisSubalgorithm = driver.ErrorAnalysisSubalgorithm;
            }
        }

        /// <summary>
        /// Sets the qem option.
        /// </summary>
        private void SetQemOption()
        {
            // The QEM dialog carries only variables, responses and a run count, and it follows the
            // same load, show and accept-only write-back pattern as the other modes.
            QemDriver driver = new QemDriver();
            QemVariables.GhostReferenceTo(driver.QemVariables);
            QemResponses.GhostReferenceTo(driver.QemResponses);
            driver.QemRunTimes = QemRunTimes;
            foreach (IOpenLogicPresentation robot in container.Elements)
            {
                RobotInfo robotInfo = new RobotInfo();
                robotInfo.Proxy = robot.Proxy;
                robotInfo.RelatedActivity = robot.RelatedController;
                robotInfo.OwnerNode = (robot as FrameworkElement).Parent as ControlViewNode;
                driver.Robots.Add(robotInfo);
            }
            // Only a true dialog result writes back. The run count is the only scalar setting this
            // mode keeps, and Save stores it as QemRunTimes.
            if (driver.ShowDialog() == true)
            {
                driver.QemVariables.GhostReferenceTo(QemVariables);
                driver.QemResponses.GhostReferenceTo(QemResponses);
                QemRunTimes = driver.QemRunTimes;
            }
        }

        /// <summary>
        /// Sets the REV options.
        /// </summary>
        private void SetRevOptions()
        {
            // The reverse-calculate dialog has no scalar settings: only its variables and
            // responses go in, and only those come back on acceptance.
            RevDriver driver = new RevDriver();
            RevVariables.GhostReferenceTo(driver.RevVariables);
            RevResponses.GhostReferenceTo(driver.RevResponses);
            foreach (IOpenLogicPresentation robot in container.Elements)
            {
                RobotInfo robotInfo = new RobotInfo();
                robotInfo.Proxy = robot.Proxy;
                robotInfo.RelatedActivity = robot.RelatedController;
                robotInfo.OwnerNode = (robot as FrameworkElement).Parent as ControlViewNode;
                driver.Robots.Add(robotInfo);
            }
            if (driver.ShowDialog() == true)
            {
                driver.RevVariables.GhostReferenceTo(RevVariables);
                driver.RevResponses.GhostReferenceTo(RevResponses);
            }
        }

        /// <summary>
        /// Handles the Checked event of the ToggleButton control.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Sets DriverCore to the mode of the clicked toggle, checks that toggle and unchecks
            // the other three. For example, clicking the DoE toggle while Opt is checked gives
            // Driver_DesignOfExperiments with only doeButton checked. Switching modes keeps every
            // mode's stored settings; DriverCore alone decides which set is used. A sender that is
            // none of the four toggles changes nothing.
            ToggleButton tbutton = sender as ToggleButton;
            if (tbutton == optButton)
            {
                DriverCore = DriverCore.Driver_Optimization;
                optButton.IsChecked = true;
                doeButton.IsChecked = false;
                qemButton.IsChecked = false;
                revButton.IsChecked = false;
            }
            else if (tbutton == doeButton)
            {
                DriverCore = DriverCore.Driver_DesignOfExperiments;
                optButton.IsChecked = false;
                doeButton.IsChecked = true;
                qemButton.IsChecked = false;
                revButton.IsChecked = false;
            }
            else if (tbutton == qemButton)
            {
                DriverCore = DriverCore.Driver_QuadraticErrorMap;
                optButton.IsChecked = false;
                doeButton.IsChecked = false;
                qemButton.IsChecked = true;
                revButton.IsChecked = false;
            }
            else if (tbutton == revButton)
            {
                DriverCore = DriverCore.Driver_ReverseCalculate;
                optButton.IsChecked = false;
                doeButton.IsChecked = false;
                qemButton.IsChecked = false;
                revButton.IsChecked = true;
            }
        }
        #endregion

        #region Implement IOpenLogicPresentation

        /// <summary>
        /// Gets or sets the related controller.
        /// </summary>
        /// <value>The related controller.</value>
        public OpenLogicControllerBaseActivity RelatedController { get; set; }

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>The proxy.</value>
        public IRobotProxy Proxy { get; set; }

        /// <summary>
        /// Gets or sets the controller node info.
        /// </summary>
        /// <value>The controller node info.</value>
        public ControllerNodeInfo ControllerNodeInfo { get; set; }
        #endregion

        #region Implement IPersistence

        /// <summary>
        /// Gets or sets the persistenced element.
        /// </summary>
        /// <value>The persistenced element.</value>
        public XElement PersistencedElement { get; set; }

        /// <summary>
        /// Befores the remove.
        /// </summary>
        /// <returns></returns>
        public bool BeforeRemove()
        {
            // Builds a RobotInfo with the same OwnerNode and RelatedActivity that
            // AddToDataViewInternalToolbox registered, plus a new proxy pointing at this node.
            // That RobotInfo is passed to both the toolbox and the data view so the node is
            // removed from each.
            RobotInfo robotInfo = new RobotInfo()
            {
                OwnerNode = driverNode,
                RelatedActivity = RelatedController,
                Proxy = new OptimizationProxy() { OptimizationNode = this }
            };
            DataViewHelper.InternalToolbox.RemoveItem(robotInfo);
            DataViewHelper.DataView.RemoveNode(robotInfo);
            // Always returns true, after both removals have run.
            return true;
        }

        /// <summary>
        /// Gets the workflow.
        /// </summary>
        /// <returns></returns>
        public OpenLogicControllerBaseActivity GetWorkflow()
        {
            // Copies the active mode's settings onto the related controller and stores the
            // container's workflow XAML as its sub-workflow. RelatedController must be an
            // OptimizationController; otherwise the as cast yields null and the next line throws
            // NullReferenceException. Only the branch matching DriverCore runs, so settings of
            // inactive modes are not pushed. The returned object is the same controller that
            // RelatedController holds.
            OptimizationController controller = RelatedController as OptimizationController;
            controller.DriverCore = DriverCore;
            controller.SubWorkflowXaml = container.GetWorkflowXaml();
            if (DriverCore == DriverCore.Driver_Optimization)
            {
                OptDesignVariables.GhostReferenceTo(controller.OptDesignVariables);
                OptConstraintVariables.GhostReferenceTo(controller.OptConstraintVariables);
                OptObjectiveFunctionVariables.GhostReferenceTo(controller.OptObjectiveFunctionVariables);
                controller.HybridFunction = HybridFunction;
                controller.NumberOfVariables = NumberOfVariables;
                controller.PopulationSize = PopulationSize;
                controller.Solver = Solver;
                // The options dictionary travels as two separate strings, one of keys and one of
                // values, in the same flattened form Save writes into the XML. Open pairs them
                // again by position.
                controller.OptOptionKeys = ConvertHelper.ArrayToString(OptOptions.Keys.ToArray());
                controller.OptOptionValues = ConvertHelper.ArrayToString(OptOptions.Values.ToArray());
            }
            if (DriverCore == DriverCore.Driver_DesignOfExperiments)
            {
                DoeVariables.GhostReferenceTo(controller.DoeVariables);
                DoeResponses.GhostReferenceTo(controller.DoeResponses);
                controller.DoeAlgorithm = DoeAlgorithm;
                controller.DoeRunTimes = DoeRunTimes;
                controller.DoeModel = DoeModel;
                controller.DoeSubalgorithm = DoeSubalgorithm;
                // The table is flattened through the same TableToArray and ArrayToString steps
                // that Save uses, so the controller receives the text that would appear in the
                // saved DataFileTable element.
                controller.DataFileTable = ConvertHelper.ArrayToString(ConvertHelper.TableToArray(DataFileTable));
                controller.ResultFile = ResultFile;

                ApproVariables.GhostReferenceTo(controller.ApproVariables);
                controller.ApproAlgorithm = ApproAlgorithm;
                controller.ApproModelName = ApproModelName;
                controller.ApproNetLayer = ApproNetLayer;

                ErrorAnalysisVariables.GhostReferenceTo(controller.ErrorAnalysisVariables);
                ErrorAnalysisResponses.GhostReferenceTo(controller.ErrorAnalysisResponses);
                controller.ErrorAnalysisAlgorithm = ErrorAnalysisAlgorithm;
                controller.ErrorAnalysisRunTimes = ErrorAnalysisRunTimes;
                controller.ErrorAnalysisModel = ErrorAnalysisModel;
                controller.ErrorAnalysisSubalgorithm = ErrorAnalysisSubalgorithm;
            }
            if (DriverCore == DriverCore.Driver_QuadraticErrorMap)
            {
                QemVariables.GhostReferenceTo(controller.QemVariables);
                QemResponses.GhostReferenceTo(controller.QemResponses);
                controller.QemRunTimes = QemRunTimes;
            }
            if (DriverCore == DriverCore.Driver_ReverseCalculate)
            {
                // The reverse-calculate mode pushes only its two collections, matching the lack of
                // scalar settings in its dialog and in Save.
                RevVariables.GhostReferenceTo(controller.RevVariables);
                RevResponses.GhostReferenceTo(controller.RevResponses);
            }
            return controller;
        }

        /// <summary>
        /// save the element and return the element's' xml text which will be
        /// set to element's PersistencedElement
        /// This method should be override and the derived class could create different layout
        /// of its xml text
        /// </summary>
        /// <remarks>Note that PersistencedElement should be a copy of element's xml text,
        /// any modification to PersistencedElement won't impact the data inside element, and will
        /// impact the next open(if it is be inserted into parent's children) or CurrentValue will
        /// return null, so before reopen, please clear its' PersistencedElement first</remarks>
        /// <returns>return element's xml text</returns>
        public virtual XElement Save()
        {
            // Builds an OptimizationNode element. It holds the four class identifiers Open needs
            // to recreate the controller, the InstanceID and DriverCore, then only the active
            // mode's settings, then the flattened Variables list and the nested XML of the
            // calculators container and the driver node. ControllerNodeInfo and RelatedController
            // must be set, which Open does.
            XElement element = new XElement("OptimizationNode");
            element.Add(new XAttribute("ControllerClassAssembly", ControllerNodeInfo.ControllerClassAssembly));
            element.Add(new XAttribute("ControllerClass", ControllerNodeInfo.ControllerClass));
            element.Add(new XAttribute("GuiClassAssembly", ControllerNodeInfo.GuiClassAssembly));
            element.Add(new XAttribute("GuiClass", ControllerNodeInfo.GuiClass));
            element.Add(new XElement("InstanceID", RelatedController.InstanceID.ToString()));
            // An enum given as XElement content is written as its name, for example
            // Driver_Optimization. Open turns that name back into the value with Enum.Parse, and
            // it does the same for Solver and HybridFunction.
            element.Add(new XElement("DriverCore", this.DriverCore));
            if (this.DriverCore == DriverCore.Driver_Optimization)
            {
                element.Add(new XElement("Solver", this.Solver));
                element.Add(new XElement("HybridFunction", this.HybridFunction));
                // Integers are written as their text form, and Open reads them back with
                // int.Parse.
                element.Add(new XElement("NumberOfVariables", NumberOfVariables));
                element.Add(new XElement("PopulationSize", PopulationSize));
                XElement optOptions = new XElement("OptOptions");
                // Keys and values are stored as two strings, and Open pairs keys[i] with
                // values[i]. Keys A and B with values 1.0 and 2.0 reopen as A to 1.0 and B to 2.0,
                // so both strings must hold the same number of entries in matching order.
                optOptions.Add(new XElement("Keys", ConvertHelper.ArrayToString(OptOptions.Keys.ToArray())));
                optOptions.Add(new XElement("Values", ConvertHelper.ArrayToString(OptOptions.Values.ToArray())));
                element.Add(optOptions);
            }
            if (this.DriverCore == DriverCore.Driver_DesignOfExperiments)
            {
                // The DoE settings use the unprefixed names Algorithm, RunTimes, Model and
                // Subalgorithm. Open reads them back under exactly these names, so renaming one
                // side breaks the round trip.
                element.Add(new XElement("Algorithm", DoeAlgorithm));
                element.Add(new XElement("RunTimes", DoeRunTimes));
                element.Add(new XElement("Model", DoeModel));
                element.Add(new XElement("Subalgorithm", DoeSubalgorithm));
                // The data table is flattened to an array and then to one string. Open reverses
                // this with StringToArray and ArrayToTable.
                var array = ConvertHelper.TableToArray(DataFileTable);
                string data = ConvertHelper.ArrayToString(array);
                element.Add(new XElement("DataFileTable", data));
                element.Add(new XElement("ResultFile", ResultFile));

                element.Add(new XElement("ApproAlgorithm", ApproAlgorithm));
                element.Add(new XElement("ApproModelName", ApproModelName));
                element.Add(new XElement("ApproNetLayer", ApproNetLayer));

                element.Add(new XElement("ErrorAnalysisAlgorithm", ErrorAnalysisAlgorithm));
                element.Add(new XElement("ErrorAnalysisRunTimes", ErrorAnalysisRunTimes));
                element.Add(new XElement("ErrorAnalysisModel", ErrorAnalysisModel));
                element.Add(new XElement("ErrorAnalysisSubalgorithm", ErrorAnalysisSubalgorithm));

                // ApproVariables and the two error-analysis collections are serialized to XML text
                // and stored as an element's string value, so they appear escaped in the saved
                // document. Open reads each Value and deserializes it with the same serializer
                // type. DoeVariables and DoeResponses are not written here because they travel in
                // the Variables element under the Design and Response categories.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptVariableInfoCollection));
                using (StringWriter writter = new StringWriter())
                {
                    xmlSerializer.Serialize(writter, ApproVariables);
                    element.Add(new XElement("ApproVariables", writter.ToString()));
                }
                using (StringWriter writter = new StringWriter())
                {
                    xmlSerializer.Serialize(writter, ErrorAnalysisVariables);
                    element.Add(new XElement("ErrorAnalysisVariables", writter.ToString()));
                }
                using (StringWriter writter = new StringWriter())
                {
                    xmlSerializer.Serialize(writter, ErrorAnalysisResponses);
                    element.Add(new XElement("ErrorAnalysisResponses", writter.ToString()));
                }
            }
            // The QEM mode saves only its run count here, and the reverse-calculate mode saves
            // nothing of its own. The variables of both modes are kept only through the Variables
            // element below.
            if (this.DriverCore == DriverCore.Driver_QuadraticErrorMap)
            {
                element.Add(new XElement("QemRunTimes", QemRunTimes));
            }
            // Every mode writes Variables. Reading the property at this point recomputes each
            // item's Category, for example Equality versus Inequality from the current bounds,
            // before serializing.
            XmlSerializer variablesSerializer = new XmlSerializer(typeof(OptVariableInfoCollection));
            using (StringWriter writter = new StringWriter())
            {
                variablesSerializer.Serialize(writter, Variables);
                element.Add(new XElement("Variables", writter.ToString()));
            }
            // Calculators and DriverNode wrap the children's own saves. RestoreCalculators and
            // RestoreDriverNode read back the first child of each wrapper.
            element.Add(new XElement("Calculators", container.Save()));
            element.Add(new XElement("DriverNode", driverNode.Save()));
            return element;
        }


        /// <summary>
        /// open the element with the specified xml element that is in fact the element's PersistencedElement
        /// element's' current value will also be set based on PersistencedElement
        /// </summary>
        /// <param name="xElement"> xml element that is usually element's PersistencedElement</param>
        /// <returns> the element itself</returns>
        public virtual object Open(XElement xElement)
        {
            // Keeps the element for the restore steps in OnApplyTemplate, rebuilds
            // ControllerNodeInfo, and creates the controller through AssemblyHelper.GetInstance.
            // Attribute returns null for a missing name, so all four class attributes are required
            // before .Value can be read.
            PersistencedElement = xElement;
            ControllerNodeInfo = new ControllerNodeInfo();
            ControllerNodeInfo.ControllerClassAssembly = xElement.Attribute("ControllerClassAssembly").Value;
            ControllerNodeInfo.ControllerClass = xElement.Attribute("ControllerClass").Value;
            ControllerNodeInfo.GuiClassAssembly = xElement.Attribute("GuiClassAssembly").Value;
            ControllerNodeInfo.GuiClass = xElement.Attribute("GuiClass").Value;
            RelatedController = AssemblyHelper.GetInstance(ControllerNodeInfo.ControllerClassAssembly, ControllerNodeInfo.ControllerClass) as OpenLogicControllerBaseActivity;
            // Restoring the saved InstanceID keeps the controller's identity across save and
            // reopen. resultButton_Click and the workflow both use that identity.
            if (xElement.Element("InstanceID") != null)
            {
                RelatedController.InstanceID = Guid.Parse(xElement.Element("InstanceID").Value);
            }
            // Without a DriverCore element the current mode stays, which for a new node is
            // Driver_Optimization. Enum.Parse throws ArgumentException for a name that is not a
            // DriverCore member.
            if (xElement.Element("DriverCore") != null)
            {
                DriverCore = (DriverCore)Enum.Parse(typeof(DriverCore), xElement.Element("DriverCore").Value);
            }
            // Each mode-specific element is read only when present, so a missing one keeps the
            // value the constructor set, such as Solver.Sqp or PopulationSize 0.
            if (DriverCore == DriverCore.Driver_Optimization)
            {
                if (xElement.Element("Solver") != null)
                {
                    Solver = (Solver)Enum.Parse(typeof(Solver), xElement.Element("Solver").Value);
                }
                if (xElement.Element("HybridFunction") != null)
                {
                    HybridFunction = (HybridFunction)Enum.Parse(typeof(HybridFunction), xElement.Element("HybridFunction").Value);
                }
                if (xElement.Element("NumberOfVariables") != null)
                {
                    NumberOfVariables = int.Parse(xElement.Element("NumberOfVariables").Value);
                }
                if (xElement.Element("PopulationSize") != null)
                {
                    PopulationSize = int.Parse(xElement.Element("PopulationSize").Value);
                }
                if (xElement.Element("OptOptions") != null)
                {
                    XElement optOptions = xElement.Element("OptOptions");
                    // The saved Keys and Values strings are split back into arrays. The loop runs
                    // over the key count, so the values array needs at least that many entries.
                    string[] keys = ConvertHelper.StringToStringArray(optOptions.Element("Keys").Value);
                    double[] values = ConvertHelper.StringToDoubleArray(optOptions.Element("Values").Value);
                    // Clearing first means the restored options replace the dictionary's contents
                    // instead of being added to them.
                    OptOptions.Clear();
                    for (int i = 0; i < keys.Count(); i++)
                    {
                        OptOptions.Add(keys[i], values[i]);
                    }
                }
            }
            if (DriverCore == DriverCore.Driver_DesignOfExperiments)
            {
                if (xElement.Element("Algorithm") != null)
                {
                    DoeAlgorithm = xElement.Element("Algorithm").Value;
                }
                if (xElement.Element("RunTimes") != null)
                {
                    DoeRunTimes = int.Parse(xElement.Element("RunTimes").Value);
                }
                if (xElement.Element("Model") != null)
                {
                    DoeModel = xElement.Element("Model").Value;
                }
                if (xElement.Element("Subalgorithm") != null)
                {
                    DoeSubalgorithm = xElement.Element("Subalgorithm").Value;
                }
                if (xElement.Element("DataFileTable") != null)
                {
                    string data = xElement.Element("DataFileTable").Value;
                    // Reverses Save's flattening: the string is turned back into an array, and the
                    // array into a DataTable that replaces the current one.
                    DataFileTable = ConvertHelper.ArrayToTable(ConvertHelper.StringToArray(data));
                }
                if (xElement.Element("ResultFile") != null)
                {
                    ResultFile = xElement.Element("ResultFile").Value;
                }

                if (xElement.Element("ApproAlgorithm") != null)
                {
                    ApproAlgorithm = xElement.Element("ApproAlgorithm").Value;
                }
                if (xElement.Element("ApproModelName") != null)
                {
                    ApproModelName = xElement.Element("ApproModelName").Value;
                }
                if (xElement.Element("ApproNetLayer") != null)
                {
                    ApproNetLayer = Convert.ToDouble(xElement.Element("ApproNetLayer").Value);
                }

                if (xElement.Element("ErrorAnalysisAlgorithm") != null)
                {
                    ErrorAnalysisAlgorithm = xElement.Element("ErrorAnalysisAlgorithm").Value;
                }
                if (xElement.Element("ErrorAnalysisRunTimes") != null)
                {
                    ErrorAnalysisRunTimes = int.Parse(xElement.Element("ErrorAnalysisRunTimes").Value);
                }
                if (xElement.Element("ErrorAnalysisModel") != null)
                {
                    ErrorAnalysisModel = xElement.Element("ErrorAnalysisModel").Value;
                }
                if (xElement.Element("ErrorAnalysisSubalgorithm") != null)
                {
                    ErrorAnalysisSubalgorithm = xElement.Element("ErrorAnalysisSubalgorithm").Value;
                }

                // Each of these elements holds XML text written by Save. Deserializing it replaces
                // the whole collection instance through the private setter instead of adding
                // items. The as cast yields null if the result is not an
                // OptVariableInfoCollection.
                if (xElement.Element("ApproVariables") != null)
                {
                    XElement approVariables = xElement.Element("ApproVariables");
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptVariableInfoCollection));
                    using (StringReader reader = new StringReader(approVariables.Value))
                    {
                        ApproVariables = xmlSerializer.Deserialize(reader) as OptVariableInfoCollection;
                    }
                }
                if (xElement.Element("ErrorAnalysisVariables") != null)
                {
                    XElement errorAnalysisVariables = xElement.Element("ErrorAnalysisVariables");
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptVariableInfoCollection));
                    using (StringReader reader = new StringReader(errorAnalysisVariables.Value))
                    {
                        ErrorAnalysisVariables = xmlSerializer.Deserialize(reader) as OptVariableInfoCollection;
                    }
                }
                if (xElement.Element("ErrorAnalysisResponses") != null)
                {
                    XElement errorAnalysisResponses = xElement.Element("ErrorAnalysisResponses");
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptVariableInfoCollection));
                    using (StringReader reader = new StringReader(errorAnalysisResponses.Value))
                    {
                        ErrorAnalysisResponses = xmlSerializer.Deserialize(reader) as OptVariableInfoCollection;
                    }
                }
            }
            // The QEM mode restores only its run count here. Its variables and responses come from
            // the Variables element below.
            if (DriverCore == DriverCore.Driver_QuadraticErrorMap)
            {
                if (xElement.Element("QemRunTimes") != null)
                {
                    QemRunTimes = int.Parse(xElement.Element("QemRunTimes").Value);
                }
            }

            // The Variables element is read without a presence check, so it must exist. Its items
            // are routed by the Category that the Variables getter set during Save, and they are
            // appended to whatever the active mode's collections already hold. Items whose
            // category does not fit the mode are skipped.
            XElement variables = xElement.Element("Variables");
            XmlSerializer variablesSerializer = new XmlSerializer(typeof(OptVariableInfoCollection));
            using (StringReader reader = new StringReader(variables.Value))
            {
                OptVariableInfoCollection optVariables = variablesSerializer.Deserialize(reader) as OptVariableInfoCollection;
                if (DriverCore == DriverCore.Driver_Optimization)
                {
                    foreach (var v in optVariables)
                    {
                        if (v.Category == VariableCategory.Design)
                        {
                            OptDesignVariables.Add(v);
                        }
                        else if (v.Category == VariableCategory.Inequality || v.Category == VariableCategory.Equality)
                        {
                            OptConstraintVariables.Add(v);
                        }
                        else if (v.Category == VariableCategory.Objective)
                        {
                            OptObjectiveFunctionVariables.Add(v);
                        }
                    }
                }
                else if (DriverCore == DriverCore.Driver_DesignOfExperiments)
                {
                    foreach (var v in optVariables)
                    {
                        if (v.Category == VariableCategory.Design)
                        {
                            DoeVariables.Add(v);
                        }
                        else if (v.Category == VariableCategory.Response)
                        {
                            DoeResponses.Add(v);
                        }
                    }
                }
                else if (DriverCore == DriverCore.Driver_QuadraticErrorMap)
                {
                    foreach (var v in optVariables)
                    {
                        if (v.Category == VariableCategory.Design)
                        {
                            QemVariables.Add(v);
                        }
                        else if (v.Category == VariableCategory.Response)
                        {
                            QemResponses.Add(v);
                        }
                    }
                }
                else if (DriverCore == DriverCore.Driver_ReverseCalculate)
                {
                    foreach (var v in optVariables)
                    {
                        if (v.Category == VariableCategory.Design)
                        {
                            RevVariables.Add(v);
                        }
                        else if (v.Category == VariableCategory.Response)
                        {
                            RevResponses.Add(v);
                        }
                    }
                }
            }

            // Returns the node itself, now holding the restored settings. The driver node and the
            // calculators are restored later, when OnApplyTemplate runs.
            return this;
        }
        #endregion
    }
}

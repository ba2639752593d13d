/*
 * Runs a workflow activity that first opens a parameter dialog on its own STA thread, then caches
 * the chosen variables and their robot mappings, and then runs one of four MATLAB-backed engines:
 * optimization, design of experiments with an optional surrogate model and error analysis, Qem, or
 * reverse calculation. Every engine call receives the variables as JSON, the sub workflow XAML and
 * the workflow and instance ids. Results are read back afterwards from a shared table keyed by
 * workflow instance id, not from the call's return value. DriverCore decides which property group
 * the dialog edits, which collections are cached and serialized, and which execute path runs. The
 * activity context, the bound arrays and the last DOE table are fields shared by these steps, so
 * Execute must run first to set the context.
 */
using System;
using System.Activities;
using System.Activities.Statements;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Markup;

using Welvarix.Controls;
using Welvarix.FrameBase.Localization;
using Welvarix.FrameBase.RobotProxy.TransactionEntity;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.Runtime.GRCConsoleParser;
using Welvarix.ToolBase.OpenLogic.Extensions.Language;
using Welvarix.ToolBase.OpenLogic.SDK;

using MathWorks.MATLAB.NET.Arrays;
using MatlabOptInterop;

using Newtonsoft.Json;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// Holds one property group per engine. During a run only the groups tied to DriverCore are
    /// read or written; in Doe mode that also covers the Appro and ErrorAnalysis groups. The other
    /// groups keep their values.
    /// </summary>
    public class OptimizationController : OpenLogicControllerBaseActivity
    {
        #region 成员

        /// <summary>
        /// Hosts the parameter dialog. A new thread is created for each call to MofifyParameters
        /// and joined before the run continues.
        /// </summary>
        Thread mofifyParametersThread;
        /// <summary>
        /// Set at the start of Execute and read by every later step for the workflow instance id,
        /// so none of the other methods may run before Execute has stored it.
        /// </summary>
        NativeActivityContext context;
        AutoResetEvent autoEvent = new AutoResetEvent(false);
        /// <summary>
        /// True when the user chose to combine a new DOE result with the table read from
        /// ResultFile. Only ModifyDoeParameters sets it, once per dialog.
        /// </summary>
        bool IsMergeLastResult = false;
        /// <summary>
        /// Latest DOE result table. It is loaded from ResultFile for merging, replaced after each
        /// DOE pass, and read by the surrogate builders. Null means no earlier table is kept for
        /// the next pass.
        /// </summary>
        DataTable doeLastResult = null;
        /// <summary>
        /// Written on the dialog thread when the user cancels or confirms, and read by the workflow
        /// thread after Join. Join orders the write before the read.
        /// </summary>
        bool isCancelExecute = false;

        /// <summary>
        /// MATLAB interop drivers. Each one is created on first use and then reused for later
        /// passes and later steps of the same activity instance.
        /// </summary>
        MatlabOptInterop.Opt optDriver;
        MatlabOptInterop.Doe doeDriver;
        MatlabOptInterop.Qem qemDriver;
        ReverseCalculateMethod.ReCal revDriver;

        MatlabOptInterop.Rsm approDriver;

        /// <summary>
        /// Shared by the solver and design methods. ExecuteOpt, the DOE loop and ErrorAnalysis each
        /// overwrite these arrays before calling a driver, so the step that ran last decides what
        /// the next driver call receives.
        /// </summary>
        double[] startValue;
        double[] lowBound;
        double[] upperBound;
        int[] level;

        #endregion

        #region 属性

        #region ToolBase

        /// <summary>
        /// Gets or sets the activities.
        /// </summary>
        /// <value>The activities.</value>
        public Collection<Activity> Activities { get; private set; }

        /// <summary>
        /// Gets or sets the sub work flow XAML.
        /// </summary>
        /// <value>The sub work flow XAML.</value>
        public string SubWorkflowXaml { get; set; }

        /// <summary>
        /// Selects the engine. The constructor defaults it to Optimization, and every dispatch in
        /// this class branches on it.
        /// </summary>
        public DriverCore DriverCore { get; set; }

        #endregion

        #region OptProperties

        public OptVariableInfoCollection OptDesignVariables { get; private set; }

        public OptVariableInfoCollection OptConstraintVariables { get; private set; }

        public OptVariableInfoCollection OptObjectiveFunctionVariables { get; private set; }

        public Solver Solver { get; set; }

        public HybridFunction HybridFunction { get; set; }

        public int NumberOfVariables { get; set; }

        public int PopulationSize { get; set; }

        /// <summary>
        /// Option names and values kept as two parallel strings. Once ConvertHelper has split both,
        /// entry i of the keys pairs with entry i of the values.
        /// </summary>
        public string OptOptionKeys { get; set; }

        public string OptOptionValues { get; set; }

        #endregion

        #region DoeProperties

        public OptVariableInfoCollection DoeVariables { get; private set; }

        public OptVariableInfoCollection DoeResponses { get; private set; }

        public string DoeAlgorithm { get; set; }

        public int DoeRunTimes { get; set; }

        public string DoeModel { get; set; }

        public string DoeSubalgorithm { get; set; }

        /// <summary>
        /// Data-file design in string form. It becomes a table for the dialog and a two-dimensional
        /// array for the datafile design call.
        /// </summary>
        public string DataFileTable { get; set; }

        /// <summary>
        /// XML file that keeps the DOE table between passes and between runs. It is deleted and
        /// rewritten after each DOE pass.
        /// </summary>
        public string ResultFile { get; set; }

        #endregion

        #region ApproProperties

        public OptVariableInfoCollection ApproVariables { get; private set; }

        public string ApproAlgorithm { get; set; }

        public string ApproModelName { get; set; }

        /// <summary>
        /// Passed to the neural network builder as a one-element double array.
        /// </summary>
        public double ApproNetLayer { get; set; }

        #endregion

        #region ErrorAnalysis

        public OptVariableInfoCollection ErrorAnalysisVariables { get; private set; }

        public OptVariableInfoCollection ErrorAnalysisResponses { get; private set; }

        public string ErrorAnalysisAlgorithm { get; set; }

        public int ErrorAnalysisRunTimes { get; set; }

        public string ErrorAnalysisModel { get; set; }

        public string ErrorAnalysisSubalgorithm { get; set; }

        /// <summary>
        /// Page the DOE dialog showed when it closed with OK. The DOE loop in Excute repeats while
        /// this equals "Doe".
        /// </summary>
        public string CurrentPage { get; private set; }

        #endregion

        #region Qem

        public OptVariableInfoCollection QemVariables { get; private set; }

        public OptVariableInfoCollection QemResponses { get; private set; }

        public int QemRunTimes { get; set; }

        #endregion

        #region Rev

        public OptVariableInfoCollection RevVariables { get; private set; }

        public OptVariableInfoCollection RevResponses { get; private set; }

        #endregion

        #endregion

        #region 初始化

        /// <summary>
        /// Starts in Optimization mode with fmincon and fminsearch, zero counts, empty option
        /// strings and empty variable collections, so none of the collections is null before the
        /// first dialog.
        /// </summary>
        public OptimizationController()
        {
            SubWorkflowXaml = string.Empty;
            DriverCore = Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Optimization;
            Activities = new Collection<Activity>();
            OptDesignVariables = new OptVariableInfoCollection();
            OptConstraintVariables = new OptVariableInfoCollection();
            OptObjectiveFunctionVariables = new OptVariableInfoCollection();
            Solver = Welvarix.ToolBase.OpenLogic.Extensions.Solver.fmincon;
            HybridFunction = Welvarix.ToolBase.OpenLogic.Extensions.HybridFunction.fminsearch;
            NumberOfVariables = 0;
            PopulationSize = 0;
            OptOptionKeys = string.Empty;
            OptOptionValues = string.Empty;
            DoeVariables = new OptVariableInfoCollection();
            DoeResponses = new OptVariableInfoCollection();
            ApproVariables = new OptVariableInfoCollection();
            ErrorAnalysisVariables = new OptVariableInfoCollection();
            ErrorAnalysisResponses = new OptVariableInfoCollection();
            QemVariables = new OptVariableInfoCollection();
            QemResponses = new OptVariableInfoCollection();
            RevVariables = new OptVariableInfoCollection();
            RevResponses = new OptVariableInfoCollection();
        }

        #endregion

        #region 方法

        /// <summary>
        /// Runs the chosen engine between two calls that set the MDO state flag for this workflow
        /// and instance, first to true and then to false. Any exception from the run is caught and
        /// shown with its stack trace instead of faulting the workflow.
        /// </summary>
        protected override void Execute(NativeActivityContext context)
        {
            base.Execute(context);
            // Stored before Excute because every later step reads the workflow instance id from
            // this field.
            this.context = context;
            try
            {
                StateManager.SetMdoState(context.WorkflowInstanceId, InstanceID, true);
                Excute();
            }
            catch (Exception ex)
            {
                WelvarixMessageBoxs.Show(ex.Message + "\n" + ex.StackTrace);
            }
            // Reached on success and on failure alike, because the catch above does not rethrow.
            StateManager.SetMdoState(context.WorkflowInstanceId, InstanceID, false);
        }

        /// <summary>
        /// Adds the controller activities that sit directly inside the sub workflow. If the XAML
        /// does not produce a Sequence, only the base list is returned, and controllers nested
        /// deeper in other containers are not searched.
        /// </summary>
        public override List<OpenLogicControllerBaseActivity> GetChildrenActivity()
        {
            List<OpenLogicControllerBaseActivity> childrenActivities = base.GetChildrenActivity();

            Activity activityObject = WorkflowService.XamlToActivity(SubWorkflowXaml);
            if (activityObject is Sequence)
            {
                Sequence subworkflow = activityObject as Sequence;
                foreach (Activity activity in subworkflow.Activities)
                {
                    if (activity is OpenLogicControllerBaseActivity)
                    {
                        childrenActivities.Add(activity as OpenLogicControllerBaseActivity);
                    }
                }
            }

            return childrenActivities;
        }

        #region Main

        /// <summary>
        /// Executes this instances.
        /// </summary>
        void Excute()
        {
            // The dialog runs before anything is cached, so cancelling it leaves the cache and all
            // properties as they were.
            MofifyParameters();
            if (isCancelExecute == true)
                return;

            // Caching runs after the dialog, so the stored parameter values and robot mappings
            // reflect the edited variables.
            CacheParameters();

            if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Optimization)
            {
                ExecuteOpt();
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Doe)
            {
                // Each pass runs one design and then reopens the dialog. The loop ends when the
                // user leaves the Doe page or cancels, and only leaving the page goes on to
                // ExecuteAppro. Example: run, stay on Doe, run again, then switch page gives two
                // designs followed by the surrogate. If the first dialog already closed on another
                // page, the loop runs zero times.
                while (CurrentPage == "Doe")
                {
                    // Levels and bounds are reread on every pass because the dialog at the end of
                    // the previous pass may have changed DoeVariables.
                    level = DoeVariables.GetLevels();
                    lowBound = DoeVariables.GetLowBounds();
                    upperBound = DoeVariables.GetUpperBounds();

                    CalculationEntity resultEntity = ExecuteDoe();
                    // Null means no table entry was found. GetCalculationResult has already shown
                    // a message, and returning here leaves ResultFile untouched.
                    if (resultEntity == null)
                        return;

                    // Deleting does not lose the previous table, because ModifyDoeParameters has
                    // already loaded it into doeLastResult when merging was chosen.
                    if (File.Exists(ResultFile))
                    {
                        File.Delete(ResultFile);
                    }

                    //The new doe result is combined into the chart of the previous doe results 
                    if (IsMergeLastResult == true)
                    {
                        // Folds the new result into the table loaded from the file, and the
                        // returned table replaces doeLastResult.
                        doeLastResult = resultEntity.CombineToTatable(doeLastResult);
                    }

                    // Reached when merging was declined, because ModifyDoeParameters then set the
                    // table to null, so the new result alone becomes the stored table. Trace: the
                    // file exists, the user answers No, doeLastResult is null, and only the new
                    // table is written.
                    if (doeLastResult == null)
                    {
                        doeLastResult = resultEntity.ToDataTable();
                    }

                    // The table is written back before it is shown, so the merge prompt of the
                    // next pass offers this combined table.
                    doeLastResult.XmlSerializer(ResultFile);

                    SaveAndShowResult(CalculationEntity.From(doeLastResult));
                    // Called before the dialog reopens, so the lookup in the following pass reads
                    // only results produced after this point.
                    CalculationHelper.ClearCaclulationResults();

                    MofifyParameters();
                    if (isCancelExecute == true)
                        return;
                }

                // Only reached when the loop ends by leaving the Doe page; a cancel returns before
                // this line.
                ExecuteAppro();
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Qem)
            {
                ExecuteQem();
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Rev)
            {
                ExecuteRev();
            }

            CalculationHelper.ClearCaclulationResults();
        }



        /// <summary>
        /// Builds a surrogate model from the latest DOE table, registers it as a dynamic robot,
        /// evaluates it on a fresh error-analysis design, and saves the inputs with their true and
        /// predicted responses. A failure at any step shows a message or returns without saving.
        /// </summary>
        void ExecuteAppro()
        {
            // No model name means no surrogate is wanted, so the DOE run ends here.
            if (string.IsNullOrEmpty(ApproModelName))
                return;

            if (approDriver == null)
            {
                approDriver = new Rsm();
            }

            // Null when the DOE loop ran no pass in this execution. The table is then read from
            // the file an earlier run wrote.
            if (doeLastResult == null)
            {
                doeLastResult = ResultFile.XmlDeserializer(typeof(DataTable)) as DataTable;
            }
            CalculationEntity currentInstanceResult = CalculationEntity.From(doeLastResult);

            string[] outData = null;
            // Any algorithm other than exactly "Kriging" goes to the neural network builder.
            if (ApproAlgorithm == "Kriging")
            {
                outData = CreateRSMKriging();
            }
            else 
            {
                outData = CreateRSMNeuralNetwork();
            }

            if (outData == null)
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "OptimaizationController_Messages_ApproCreateFail"));
                return;
            }

            // Registration happens only after both model files exist, since outData is null
            // otherwise.
            if (!DynamicCreateRobot(currentInstanceResult, outData))
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "OptimaizationController_Messages_ApproCreateFail"));
                return;
            }

            // ErrorAnalysis overwrites level, lowBound and upperBound with the error-analysis
            // variables' values, so the DOE bounds are gone after this call.
            CalculationEntity errorAnalysisResult = ErrorAnalysis();
            if (errorAnalysisResult == null)
                return;

            List<object> outputValues = new List<object>();
            // Entry 0 is copied from the true results as it is, and the loop starts at row 1 of
            // DesignValues. This keeps outputValues aligned by index with
            // errorAnalysisResult.DesignValues.
            outputValues.Add(errorAnalysisResult.ResultValues[0]);
            for (int i = 1; i < errorAnalysisResult.DesignValues.Count; i++)
            {
                object output = null;
                // Each design row must be a double[]; the cast throws otherwise, and Execute's
                // catch reports it.
                double[] variableData = (double[])errorAnalysisResult.DesignValues[i];
                if (ApproAlgorithm == "Kriging")
                {
                    MWArray[] mwarrays = (MWArray[])UsingRSMKriging(variableData);
                    // The first returned array holds the prediction and must convert to a
                    // two-dimensional double array. It is flattened row by row: a 2 by 3 result
                    // [[a,b,c],[d,e,f]] becomes [a,b,c,d,e,f].
                    double[,] data2d = (double[,])mwarrays[0].ToArray();
                    int m = data2d.GetLength(0);
                    int n = data2d.GetLength(1);
                    double[] data = new double[m * n];
                    int index = 0;
                    for (int j = 0; j < m; j++)
                    {
                        for (int k = 0; k < n; k++)
                        {
                            data[index++] = data2d[j, k];
                        }
                    }
                    output = data;
                }
                else
                {
                    // Same row-by-row flattening as the Kriging branch, applied to the neural
                    // network prediction.
                    MWArray[] mwarrays = (MWArray[])UsingRSMNeuralNetwork(variableData);
                    double[,] data2d = (double[,])mwarrays[0].ToArray();
                    int m = data2d.GetLength(0);
                    int n = data2d.GetLength(1);
                    double[] data = new double[m * n];
                    int index = 0;
                    for (int j = 0; j < m; j++)
                    {
                        for (int k = 0; k < n; k++)
                        {
                            data[index++] = data2d[j, k];
                        }
                    }
                    output = data;
                }
                outputValues.Add(output);
            }

            // The folder is created on demand under the common application data folder.
            string folderPath = Path.Combine(SpecialFolder.CommonApplicationData, "DataFile");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // The file name is the instance id followed by "Approximate", not by DriverCore, which
            // is Doe on this path.
            string path = Path.Combine(folderPath, this.InstanceID.ToString() + Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Approximate.ToString());
            SaveResultToMatDll.SaveResult save = new SaveResultToMatDll.SaveResult();
            // Saves the training inputs and responses, the error-analysis inputs, their true
            // responses and the predicted responses together for the post processor.
            save.SaveForAppro(path, currentInstanceResult.DesignValues, currentInstanceResult.ResultValues, errorAnalysisResult.DesignValues, errorAnalysisResult.ResultValues, outputValues);
            PostProcessHelper.ShowResult(InstanceID.ToString(), DriverCore.Approximate);
        }

        /// <summary>
        /// Executes the optimization.
        /// </summary>
        void ExecuteOpt()
        {
            // Created once and reused. Start values and bounds are read from OptDesignVariables
            // just before the solver is dispatched.
            if (optDriver == null)
            {
                optDriver = new Opt();
            }

            startValue = OptDesignVariables.GetStartValues();
            lowBound = OptDesignVariables.GetLowBounds();
            upperBound = OptDesignVariables.GetUpperBounds();

            // A Solver value with no branch calls no driver. SaveAndShowResult still runs, and
            // GetCalculationResult then shows a message unless the table already holds an entry.
            if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.fmincon)
            {
                mfmincon();
            }
            else if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.fminimax)
            {
                mfminimax();
            }
            else if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.fminunc)
            {
                mfminunc();
            }
            else if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.HybridOpt)
            {
                mhybridopt();
            }
            else if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.PatternSearch)
            {
                mpatternsearch();
            }
            else if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.SimulanneaLbnd)
            {
                msimulannealbnd();
            }
            else if (Solver == Welvarix.ToolBase.OpenLogic.Extensions.Solver.NsgaTwo)
            {
                nsgaTwo();
            }
            // The result comes from the shared table, not from the solver's return value.
            SaveAndShowResult(GetCalculationResult());
        }

        /// <summary>
        /// Executes the doe.
        /// </summary>
        CalculationEntity ExecuteDoe()
        {
            if (doeDriver == null)
            {
                doeDriver = new Doe();
            }

            // Matching is by substring, and order matters: "D-Optimal Designs-II" also contains
            // "D-Optimal Designs-I", so the first D-optimal test excludes it. Example: "D-Optimal
            // Designs-II" fails that test and reaches doptimalmrowexch. An algorithm that matches
            // no branch runs nothing, and only the table lookup follows. A null DoeAlgorithm
            // throws here, and Execute's catch reports it.
            if (DoeAlgorithm.Contains("DataFile"))
            {
                datafile();
            }
            else if (DoeAlgorithm.Contains("D-Optimal Designs-I") && !DoeAlgorithm.Contains("D-Optimal Designs-II"))
            {
                doptimalmcordexh();
            }
            else if (DoeAlgorithm.Contains("D-Optimal Designs-II"))
            {
                doptimalmrowexch();
            }
            else if (DoeAlgorithm.Contains("Box-Behnken design"))
            {
                mmbbdesign();
            }
            else if (DoeAlgorithm.Contains("RandSample"))
            {
                randsample();
            }
            else if (DoeAlgorithm.Contains("FullFactorialDesigns"))
            {
                mmfullfact();
            }
            else if (DoeAlgorithm.Contains("CentralCompositeDesigns"))
            {
                mmccdesign();
            }
            else if (DoeAlgorithm.Contains("LatinHypercubeDesign"))
            {
                mmlhsdesign();
            }

            return GetCalculationResult();
        }

        /// <summary>
        /// Sends each Qem variable's distribution style and distribution parameters to the MATLAB
        /// Qem calculator, then saves and shows the result found in the shared table.
        /// </summary>
        void ExecuteQem()
        {
            if (qemDriver == null)
            {
                qemDriver = new Qem();
            }

            string[] myStringType = QemVariables.GetStrDisStyle();
            double[,] inputDisVar = QemVariables.GetInputDisVar();

            // MATLAB cell arrays index from 1, so cell i receives myStringType[i - 1]; three
            // styles fill cells 1 to 3.
            MWCellArray passCellString = new MWCellArray(new int[] { myStringType.Count() });
            for (int i = 1; i <= myStringType.Count(); i++)
            {
                passCellString[i] = myStringType[i - 1];
            }

            try
            {
                // The first argument is the number of outputs requested from the compiled MATLAB
                // function, following the MWArray calling convention.
                qemDriver.QemCalculator(3, passCellString, inputDisVar, QemRunTimes, GetSerializedVariables(),
                                        SubWorkflowXaml, context.WorkflowInstanceId.ToString(), InstanceID.ToString());
            }
            catch (Exception ex)
            {
                // The message is suppressed while the workflow is aborting. Either way the return
                // skips saving results.
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
                return;
            }

            SaveAndShowResult(GetCalculationResult());
        }

        /// <summary>
        /// Packs the reverse-calculation variables and responses into a MATLAB cell array, runs the
        /// reverse calculation, and saves the first returned cell array as a .mat file before
        /// showing it.
        /// </summary>
        void ExecuteRev()
        {
            if (revDriver == null)
            {
                revDriver = new ReverseCalculateMethod.ReCal();
            }

            // One row per variable and response, with four columns: name, "in" or "out", goal
            // value, and lower-case direction. Example: two variables and one response give a 3 by
            // 4 array with the response in row 3.
            MWCellArray variableCellArray = new MWCellArray(RevVariables.Count + RevResponses.Count, 4);
            int i = 1;
            foreach (var variable in RevVariables)
            {
                variableCellArray[i, 1] = variable.Name;
                variableCellArray[i, 2] = "in";
                // A goal of NaN or positive infinity is sent as the text "null". Negative infinity
                // is sent as a number.
                if (double.IsPositiveInfinity(variable.GoalValue) || double.IsNaN(variable.GoalValue))
                {
                    variableCellArray[i, 3] = "null";
                }
                else
                {
                    variableCellArray[i, 3] = variable.GoalValue;
                }
                variableCellArray[i, 4] = variable.IoDirection.ToString().ToLower();
                i++;
            }

            // Responses start right after the variables; i already holds this value when the loop
            // above ends.
            i = RevVariables.Count + 1;
            foreach (var variable in RevResponses)
            {
                variableCellArray[i, 1] = variable.Name;
                variableCellArray[i, 2] = "out";
                if (double.IsNaN(variable.GoalValue) || double.IsPositiveInfinity(variable.GoalValue))
                {
                    variableCellArray[i, 3] = "null";
                }
                else
                {
                    variableCellArray[i, 3] = variable.GoalValue;
                }
                variableCellArray[i, 4] = variable.IoDirection.ToString().ToLower();
                i++;
            }

            MWArray[] result = null;
            try
            {
                result = revDriver.ReverseCalculate(3, variableCellArray, GetSerializedVariables(),
                                        SubWorkflowXaml, context.WorkflowInstanceId.ToString(), InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
                return;
            }

            // Saving happens only when the call returns normally with a non-null array. result[0]
            // is cast with as, so it must be a cell array to reach Save as one.
            if (result != null)
            {
                string folderPath = Path.Combine(SpecialFolder.CommonApplicationData, "DataFile");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                string path = Path.Combine(folderPath, this.InstanceID.ToString() + DriverCore.ToString());
                SaveResultToMatDll.SaveResult save = new SaveResultToMatDll.SaveResult();
                // Unlike SaveAndShowResult, this path appends ".mat" to the file name.
                save.Save(path + ".mat", result[0] as MWCellArray);

                PostProcessHelper.ShowResult(InstanceID.ToString(), this.DriverCore);
            }
        }

        #endregion

        #region Mofify Parameters

        /// <summary>
        /// Shows the dialog on a new single-threaded apartment thread, as UI dialogs require, and
        /// blocks the workflow thread until it closes. Join also makes the dialog's writes to
        /// properties and to isCancelExecute visible to the caller.
        /// </summary>
        void MofifyParameters()
        {
            mofifyParametersThread = new Thread(StaMofifyParameters);
            mofifyParametersThread.SetApartmentState(ApartmentState.STA);
            mofifyParametersThread.Start();
            mofifyParametersThread.Join();
        }

        void StaMofifyParameters()
        {
            // Picks the dialog that matches DriverCore. An unmatched value shows no dialog and
            // leaves isCancelExecute as it was.
            if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Optimization)
            {
                MofifyOptParameters();
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Doe)
            {
                ModifyDoeParameters();
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Qem)
            {
                ModifyQemParameters();
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Rev)
            {
                ModifyRevParameters();
            }
            Thread.CurrentThread.Interrupt();
        }

        /// <summary>
        /// Copies the current optimization settings into a run-mode dialog and, on OK, copies the
        /// edits back. On cancel only isCancelExecute changes.
        /// </summary>
        void MofifyOptParameters()
        {
            OptimizationDriver optDriver = new OptimizationDriver();
            optDriver.IsDesignMode = false;
            // The current collections go to the dialog, and on OK the dialog's collections come
            // back the same way.
            OptDesignVariables.GhostReferenceTo(optDriver.DesignVariables);
            OptConstraintVariables.GhostReferenceTo(optDriver.ConstraintVariables);
            OptObjectiveFunctionVariables.GhostReferenceTo(optDriver.ObjectiveFunctionVariables);
            optDriver.NumberOfVariables = NumberOfVariables;
            optDriver.HybridFunction = HybridFunction;
            optDriver.PopulationSize = PopulationSize;
            optDriver.Solver = Solver;
            // Keys and values are parallel lists. The values list must have at least as many
            // entries as the keys, or the loop throws.
            string[] optionKeys = ConvertHelper.StringToStringArray(OptOptionKeys);
            double[] optionValues = ConvertHelper.StringToDoubleArray(OptOptionValues);
            for (int i = 0; i < optionKeys.Length; i++)
            {
                optDriver.Options[optionKeys[i]] = optionValues[i];
            }

            if (optDriver.ShowDialog() == true)
            {
                optDriver.DesignVariables.GhostReferenceTo(OptDesignVariables);
                optDriver.ConstraintVariables.GhostReferenceTo(OptConstraintVariables);
                optDriver.ObjectiveFunctionVariables.GhostReferenceTo(OptObjectiveFunctionVariables);
                HybridFunction = optDriver.HybridFunction;
                NumberOfVariables = optDriver.NumberOfVariables;
                PopulationSize = optDriver.PopulationSize;
                Solver = optDriver.Solver;
                // Keys and values are both written from the same Options collection, so the two
                // strings stay in step for the next run and for nsgaTwo.
                OptOptionKeys = ConvertHelper.ArrayToString(optDriver.Options.Keys.ToArray());
                OptOptionValues = ConvertHelper.ArrayToString(optDriver.Options.Values.ToArray());
                isCancelExecute = false;
            }
            else
            {
                isCancelExecute = true;
            }
        }

        /// <summary>
        /// Loads the DOE, surrogate and error-analysis settings into one dialog. On OK it copies
        /// all of them back, together with the page the dialog ended on.
        /// </summary>
        void ModifyDoeParameters()
        {
            DoeDriver doeDriver = new DoeDriver();
            doeDriver.IsDesignMode = false;
            DoeVariables.GhostReferenceTo(doeDriver.DoeVariables);
            DoeResponses.GhostReferenceTo(doeDriver.DoeResponses);
            doeDriver.DoeAlgorithm = DoeAlgorithm;
            doeDriver.DoeRunTimes = DoeRunTimes;
            doeDriver.DoeModel = DoeModel;
            doeDriver.DoeSubalgorithm = DoeSubalgorithm;
            // The stored string becomes an array and then a table for the dialog; the reverse
            // conversion runs on OK.
            doeDriver.DataFileTable = ConvertHelper.ArrayToTable(ConvertHelper.StringToArray(DataFileTable));
            doeDriver.ResultFile = ResultFile;

            ApproVariables.GhostReferenceTo(doeDriver.ApproVariables);
            doeDriver.ApproAlgorithm = ApproAlgorithm;
            doeDriver.ApproNetLayer = ApproNetLayer;
            doeDriver.ApproModelName = ApproModelName;

            ErrorAnalysisVariables.GhostReferenceTo(doeDriver.ErrorAnalysisVariables);
            ErrorAnalysisResponses.GhostReferenceTo(doeDriver.ErrorAnalysisResponses);
            doeDriver.ErrorAnalysisAlgorithm = ErrorAnalysisAlgorithm;
            doeDriver.ErrorAnalysisRunTimes = ErrorAnalysisRunTimes;
            doeDriver.ErrorAnalysisModel = ErrorAnalysisModel;
            doeDriver.ErrorAnalysisSubalgorithm = ErrorAnalysisSubalgorithm;
            
            if (doeDriver.ShowDialog() == true)
            {
                doeDriver.DoeVariables.GhostReferenceTo(DoeVariables);
                doeDriver.DoeResponses.GhostReferenceTo(DoeResponses);
                DoeAlgorithm = doeDriver.DoeAlgorithm;
                DoeRunTimes = doeDriver.DoeRunTimes;
                DoeModel = doeDriver.DoeModel;
                DoeSubalgorithm = doeDriver.DoeSubalgorithm;
                DataFileTable = ConvertHelper.ArrayToString(ConvertHelper.TableToArray(doeDriver.DataFileTable));
                ResultFile = doeDriver.ResultFile;

                doeDriver.ApproVariables.GhostReferenceTo(ApproVariables);
                ApproModelName = doeDriver.ApproModelName;
                ApproAlgorithm = doeDriver.ApproAlgorithm;
                ApproNetLayer = doeDriver.ApproNetLayer;

                doeDriver.ErrorAnalysisVariables.GhostReferenceTo(ErrorAnalysisVariables);
                doeDriver.ErrorAnalysisResponses.GhostReferenceTo(ErrorAnalysisResponses);
                ErrorAnalysisAlgorithm = doeDriver.ErrorAnalysisAlgorithm;
                ErrorAnalysisRunTimes = doeDriver.ErrorAnalysisRunTimes;
                ErrorAnalysisModel = doeDriver.ErrorAnalysisModel;
                ErrorAnalysisSubalgorithm = doeDriver.ErrorAnalysisSubalgorithm;
                CurrentPage = doeDriver.CurrentPage;
                // The merge prompt appears only when a previous result file exists and the dialog
                // closed on the Doe page. Yes keeps the loaded table for merging. No, or no file,
                // clears it, so the next pass stores only its own result.
                if (File.Exists(ResultFile) && CurrentPage == "Doe")
                {
                    doeLastResult = ResultFile.XmlDeserializer(typeof(DataTable)) as DataTable;
                    if (WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "OptimizationController_Message_MergeLastResult"), "OpenLogic", Controls.WelvarixMessageBoxButton.YesNo) == WelvarixMessageBoxResult.Yes)
                    {
                        IsMergeLastResult = true;
                    }
                    else
                    {
                        IsMergeLastResult = false;
                        doeLastResult = null;
                    }
                }
                else 
                {
                    IsMergeLastResult = false;
                    doeLastResult = null;
                }
                // Cleared on OK because the field keeps its value between the repeated dialog
                // calls of the DOE loop.
                isCancelExecute = false;
            }
            else
            {
                isCancelExecute = true;
            }
        }

        /// <summary>
        /// Edits the Qem variables, responses and run count; a cancel leaves all three as they
        /// were.
        /// </summary>
        void ModifyQemParameters()
        {
            QemDriver qemDriver = new QemDriver();
            qemDriver.IsDesignMode = false;
            QemVariables.GhostReferenceTo(qemDriver.QemVariables);
            QemResponses.GhostReferenceTo(qemDriver.QemResponses);
            qemDriver.QemRunTimes = QemRunTimes;

            if (qemDriver.ShowDialog() == true)
            {
                qemDriver.QemVariables.GhostReferenceTo(QemVariables);
                qemDriver.QemResponses.GhostReferenceTo(QemResponses);
                QemRunTimes = qemDriver.QemRunTimes;
                isCancelExecute = false;
            }
            else
            {
                isCancelExecute = true;
            }
        }

        /// <summary>
        /// Edits only the reverse-calculation variables and responses; no run count is involved.
        /// </summary>
        void ModifyRevParameters()
        {
            RevDriver revDriver = new RevDriver();
            revDriver.IsDesignMode = false;
            RevVariables.GhostReferenceTo(revDriver.RevVariables);
            RevResponses.GhostReferenceTo(revDriver.RevResponses);

            if (revDriver.ShowDialog() == true)
            {
                revDriver.RevVariables.GhostReferenceTo(RevVariables);
                revDriver.RevResponses.GhostReferenceTo(RevResponses);
                isCancelExecute = false;
            }
            else
            {
                isCancelExecute = true;
            }
        }

        #endregion

        #region Caches

        /// <summary>
        /// Stores a value for every variable of the current mode in the cached Parameters object of
        /// this workflow and instance. A Parameter is added the first time an ID is seen and
        /// updated afterwards. Each variable also gets a robot mapping through GenerateMapping. The
        /// whole object is written back once, at the end.
        /// </summary>
        void CacheParameters()
        {
            string instanceId = this.InstanceID.ToString();
            string mdoInstanceId = context.WorkflowInstanceId.ToString();
            // The key joins two constant prefixes with the workflow instance id and this
            // activity's id as given by ToString, without lower-casing.
            string parametersKey = WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + mdoInstanceId + instanceId;
            Parameters parameters = WelvarixMemcached.GetValue<Parameters>(parametersKey);
            if (parameters == null)
            {
                parameters = new Parameters();
            }
            if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Optimization)
            {
                foreach (var variable in OptDesignVariables)
                {
                    // Lookup is by variable ID, and null means the variable has no cached
                    // parameter yet. A new entry uses the ID's text as its Name.
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.StartValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }

                    GenerateMapping(variable);
                }

                foreach (var variable in OptConstraintVariables)
                {
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.StartValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }
                    GenerateMapping(variable);
                }

                foreach (var variable in OptObjectiveFunctionVariables)
                {
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.StartValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }
                    GenerateMapping(variable);
                }
            }


            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Doe)
            {
                foreach (var variable in DoeVariables)
                {
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.StartValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }
                    GenerateMapping(variable);
                }
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Qem)
            {
                foreach (var variable in QemVariables)
                {
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.StartValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }
                    GenerateMapping(variable);
                }
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Rev)
            {
                foreach (var variable in RevVariables)
                {
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.GoalValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }
                    GenerateMapping(variable);
                }
                foreach (var variable in RevResponses)
                {
                    var parameter = parameters[variable.ID] as Parameter;
                    if (parameter == null)
                    {
                        parameter = new Parameter();
                        parameter.Name = variable.ID.ToString();
                        parameter.ID = variable.ID;
                        parameter.Value = variable.GoalValue;
                        parameters.Add(parameter);
                    }
                    else
                    {
                        parameter.Value = variable.StartValue;
                    }
                    GenerateMapping(variable);
                }
            }
            bool result = WelvarixMemcached.SetValue(parametersKey, parameters);
        }

        /// <summary>
        /// Adds a mapping from this activity's variable to the parameter of the robot the variable
        /// belongs to. The key is built from lower-cased ids. An existing mapping for the same
        /// variable.ID is left unchanged, so rerunning never creates duplicates. A new mapping gets a
        /// fresh Guid as both its ID and its Name.
        /// </summary>
        private void GenerateMapping(OptVariableInfo variable)
        {
            // Mappings are cached per owning robot, so variables that belong to different robots
            // land in different RobotMappings objects.
            string robotMappingsKey = WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotMappings + this.context.WorkflowInstanceId.ToString().ToLower() + variable.BelongRobotActivity.ToString().ToLower();
            RobotMappings robotMappings = WelvarixMemcached.GetValue<RobotMappings>(robotMappingsKey);
            if (robotMappings == null)
            {
                robotMappings = new RobotMappings();
            }

            RobotMapping robotMapping = robotMappings[variable.ID] as RobotMapping;
            if (robotMapping == null)
            {
                robotMapping = new RobotMapping();
                robotMapping.ID = Guid.NewGuid();
                robotMapping.Name = robotMapping.ID.ToString();
                // Maps from this activity's instance and variable to the owning robot's activity
                // and parameter.
                robotMapping.MappingFromKey = this.InstanceID.ToString();
                robotMapping.MappingFromValue = variable.ID.ToString();
                robotMapping.MappingToKey = variable.BelongRobotActivity.ToString();
                robotMapping.MappingToValue = variable.BelongParameter.ToString();
                robotMappings.Add(robotMapping);
            }

            // Written back on every call, also when the mapping already existed.
            WelvarixMemcached.SetValue(robotMappingsKey, robotMappings);
        }

        #endregion

        #region Result

        /// <summary>
        /// Looks up the entity the run left in the shared results table under this workflow
        /// instance id. A missing or null entry shows an error message and returns null, which
        /// every caller treats as no result.
        /// </summary>
        CalculationEntity GetCalculationResult()
        {
            CalculationEntity currentInstanceResult = null;
            if (!CalculationHelper.CaclulationResults.TryGetValue(context.WorkflowInstanceId, out currentInstanceResult) || currentInstanceResult == null)
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "OptimizationController_MessageBox_CalculateError"));
                return null;
            }
            return currentInstanceResult;
        }

        /// <summary>
        /// Writes design and result values to DataFile under the common application data folder,
        /// creating the folder if needed, then opens the post processor for this instance and mode.
        /// A null entity does nothing.
        /// </summary>
        void SaveAndShowResult(CalculationEntity currentInstanceResult)
        {
            if (currentInstanceResult == null)
                return;

            string folderPath = Path.Combine(SpecialFolder.CommonApplicationData, "DataFile");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // The name is the instance id followed by the mode name, with no extension; in Doe
            // mode it ends in "Doe".
            string filePath = this.InstanceID.ToString() + DriverCore.ToString();
            string path = Path.Combine(folderPath, filePath);
            SaveResultToMatDll.SaveResult save = new SaveResultToMatDll.SaveResult();
            save.Save(path, currentInstanceResult.DesignValues, currentInstanceResult.ResultValues);

            PostProcessHelper.ShowResult(InstanceID.ToString(), DriverCore);
        }

        #endregion

        #region 变量转JSON

        /// <summary>
        /// Gets the serialized variables.
        /// </summary>
        string GetSerializedVariables()
        {
            // Merges the current mode's collections into one, in the order shown, and returns it
            // as JSON. A mode with no branch yields an empty collection. In Doe mode this is
            // DoeVariables and DoeResponses, also for the error-analysis calls.
            OptVariableInfoCollection variableInfoCollection = new OptVariableInfoCollection();
            if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Optimization)
            {
                OptDesignVariables.CopyReferenceTo(variableInfoCollection);
                OptConstraintVariables.CopyReferenceTo(variableInfoCollection);
                OptObjectiveFunctionVariables.CopyReferenceTo(variableInfoCollection);
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Doe)
            {
                DoeVariables.CopyReferenceTo(variableInfoCollection);
                DoeResponses.CopyReferenceTo(variableInfoCollection);
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Qem)
            {
                QemVariables.CopyReferenceTo(variableInfoCollection);
                QemResponses.CopyReferenceTo(variableInfoCollection);
            }
            else if (DriverCore == Welvarix.ToolBase.OpenLogic.Extensions.DriverCore.Rev)
            {
                RevVariables.CopyReferenceTo(variableInfoCollection);
                RevResponses.CopyReferenceTo(variableInfoCollection);
            }
            return JsonConvert.SerializeObject(variableInfoCollection);
        }

        #endregion

        #region Opt

        #region fmincon
        /// <summary>
        /// Gradient based solver to  Finds the minimum of a problem specified by
        /// min  F(x)  such that    C(x) <= 0
        ///  x                      Ceq(x) = 0
        ///                             A*x <= b
        ///                           Aeq*x = beq
        ///                            Lb <= x <= Ub
        /// where x,b,beq,Lb, and Ub are vectors, A and Aeq are matrices, C(x),
        /// Ceq(x), and F(x) are functions that return vectors, and F(x) is a
        /// function that returns a scalar. F(x), C(x), and Ceq(x) can be nonlinear
        /// functions.
        /// </summary>
        void mfmincon()
        {
            try
            {
                // Requests six outputs. Results reach the caller through the shared table read by
                // GetCalculationResult. Exceptions end here after an optional message, so
                // ExecuteOpt still goes on to save and show whatever the table holds.
                MWArray[] result = optDriver.mfmincon(6, startValue, lowBound, upperBound,
                   GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region fminimax
        /// <summary>
        /// Finds a minimax solution to a typically nonlinear problem specified by:
        /// min { max{Fi(x)} } such that  C(x) <= 0
        ///  x   i                        Ceq(x) = 0
        ///                                 A*x <= b
        ///                               Aeq*x = beq
        ///                                Lb <= x <= Ub
        /// where x, b, beq, Lb, and Ub are vectors, A and Aeq are matrices, C(x),
        /// Ceq(x), and F(x) are functions that return vectors, and Fi(x) returns a
        /// scalar. F(x), C(x), or Ceq(x) can be nonlinear functions
        /// </summary>
        void mfminimax()
        {
            try
            {
                // Same argument list and error handling as fmincon, with six outputs requested.
                MWArray[] result = optDriver.mfminimax(6, startValue, lowBound, upperBound,
                  GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region fminunc

        /// <summary>
        /// Attempts to find a minimum of a scalar function of several variables, starting at an initial estimate
        /// </summary>
        void mfminunc()
        {
            try
            {
                // Only start values are passed, with no bounds, and five outputs are requested.
                MWArray[] result = optDriver.mfminunc(5, startValue,
                   GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region hybridopt

        /// <summary>
        /// Finds the minimum of a problem specified by   min F(x) subject to  lb <= x <= ub
        /// </summary>
        void mhybridopt()
        {
            try
            {
                // The variable count comes from OptDesignVariables.Count rather than the
                // NumberOfVariables property. The hybrid function is passed by its enum name, for
                // example "fminsearch".
                MWArray[] result = optDriver.mhybridopt(6, OptDesignVariables.Count, lowBound, upperBound, PopulationSize,
                    HybridFunction.ToString(), GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region patternsearch

        /// <summary>
        /// Pattern search is a derivative-free optimization method for problems that can have discontinuities
        /// </summary>
        void mpatternsearch()
        {
            try
            {
                // Takes start values and both bounds, with six outputs requested.
                MWArray[] result = optDriver.mpatternsearch(6, startValue, lowBound, upperBound,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region simulannealbnd

        /// <summary>
        /// Unconstrained optimization using simulated annealing
        /// </summary>
        void msimulannealbnd()
        {
            try
            {
                // Five outputs are requested; otherwise the arguments are the same as for pattern
                // search.
                MWArray[] result = optDriver.msimulannealbnd(5, startValue, lowBound, upperBound,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion

        #region NsgsTwo
        /// <summary>
        /// NSGA-II of multi-objective optimization
        /// </summary>
        void nsgaTwo()
        {
            try
            {
                // The cell array has 13 rows of option name and value. At least 13 keys and values
                // are needed; fewer throw an IndexOutOfRangeException, which the catch below
                // reports.
                MWCellArray cellOption = new MWCellArray(13, 2);
                string[] optionKeys = ConvertHelper.StringToStringArray(OptOptionKeys);
                double[] optionValues = ConvertHelper.StringToDoubleArray(OptOptionValues);

                // The first eleven options are passed as numbers, with key i going into row i + 1
                // because cell arrays index from 1.
                for (int i = 0; i < 11; i++)
                {
                    cellOption[i + 1, 1] = optionKeys[i];
                    cellOption[i + 1, 2] = optionValues[i];
                }
                // Option 12 becomes the text "n" when its value is 0 and "y" otherwise. Option 13
                // becomes "off" or "on" the same way. Example: values 0 and 1 give "n" and "on".
                if (optionValues[11] == 0)
                {
                    cellOption[12, 1] = optionKeys[11];
                    cellOption[12, 2] = "n";
                }
                else
                {
                    cellOption[12, 1] = optionKeys[11];
                    cellOption[12, 2] = "y";
                }
                if (optionValues[12] == 0)
                {
                    cellOption[13, 1] = optionKeys[12];
                    cellOption[13, 2] = "off";
                }
                else
                {
                    cellOption[13, 1] = optionKeys[12];
                    cellOption[13, 2] = "on";
                }

                // Only the bound arrays are passed, with no start values, and three outputs are
                // requested.
                MWArray[] outputValue = optDriver.memo(3, this.lowBound, this.upperBound, cellOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }

        }
        #endregion

        #endregion

        #region Doe

        #region datafile
        /// <summary>
        /// User inputted DOE file
        /// </summary>
        void datafile()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // The design rows come from the stored DataFileTable string instead of from
                // bounds.
                double[,] dataFile = ConvertHelper.StringToArray(DataFileTable);
                doeDriver.datafile(3, dataFile, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion

        #region doptimalmcordexh
        /// <summary>
        /// D-Optimal Designs-Coordinate exchange algorithm
        /// </summary>
        void doptimalmcordexh()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // The factor count comes from DoeVariables, and the bounds come from the fields
                // set in the DOE loop.
                int numFactors = DoeVariables.Count;
                string model = DoeModel;
                int runTimes = DoeRunTimes;
                doeDriver.doptimalmcordexh(3, lowBound, upperBound, numFactors, runTimes, model, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region doptimalmrowexch
        /// <summary>
        /// D-Optimal Designs-Row exchange algorithm
        /// </summary>
        void doptimalmrowexch()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Same inputs as the coordinate-exchange call, sent to the row-exchange entry
                // point.
                int numFactors = DoeVariables.Count;
                string model = DoeModel;
                int runTimes = DoeRunTimes;
                doeDriver.doptimalmrowexch(3, lowBound, upperBound, numFactors, runTimes, model, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion
        #region mmbbdesign
        /// <summary>
        /// Box-Behnken design (BBD)
        /// </summary>
        void mmbbdesign()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Passes bounds and the factor count, with no run count.
                int numFactors = DoeVariables.Count;
                doeDriver.mmbbdesign(3, lowBound, upperBound, numFactors, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region randsample
        /// <summary>
        /// Random sampling with or without replacement
        /// </summary>
        void randsample()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Passes bounds and the run count, with no factor count.
                int runTimes = DoeRunTimes;
                doeDriver.randsample(3, lowBound, upperBound, runTimes, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region mmfullfact
        /// <summary>
        /// Full-Factorial Designs
        /// </summary>
        void mmfullfact()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Uses the per-variable levels read in the DOE loop instead of a run count.
                doeDriver.mmfullfact(3, lowBound, upperBound, level, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion
        #region mmccdesign
        /// <summary>
        /// Central composite designs (CCD)
        /// </summary>
        void mmccdesign()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                int numberOfFactors = DoeVariables.Count;
                // The subalgorithm chosen in the dialog is passed through unchanged.
                string subAlgorithm = DoeSubalgorithm;
                doeDriver.mmccdesign(3, lowBound, upperBound, numberOfFactors, subAlgorithm, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion
        #region mmlhsdesign
        /// <summary>
        /// Latin hypercube sampling
        /// </summary>
        void mmlhsdesign()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                int numberOfFactors = DoeVariables.Count;
                int samples = DoeRunTimes;
                // The sample count comes before the factor count here, unlike the order in the
                // D-optimal calls.
                doeDriver.mmlhsdesign(3, lowBound, upperBound, samples, numberOfFactors, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion

        #region DynamicRobotHelper
        /// <summary>
        /// Registers the surrogate as a new robot. An ApproController carrying the current
        /// surrogate settings is serialized to XAML as the robot's logic, and one double-array
        /// parameter is declared per DOE input and output name. Returns false only when an argument
        /// is null; otherwise it returns true once the helper call returns.
        /// </summary>
        bool DynamicCreateRobot(CalculationEntity doeValue, string[] bodies)
        {
            if (doeValue == null ||
                bodies == null)
                return false;
            

            string modelName = ApproModelName;
            ApproController approController = new ApproController();
            approController.ApproAlgorithm = ApproAlgorithm;
            approController.ApproModelName = ApproModelName;
            approController.ApproNetLayer = ApproNetLayer;
            ApproVariables.GhostReferenceTo(approController.ApproVariables);
            // A new id on each call, so the embedded controller never shares this activity's id.
            approController.InstanceID = Guid.NewGuid();

            Dictionary<string, string> dynamicRobotAttributeMaps = new Dictionary<string, string>();
            dynamicRobotAttributeMaps.Add("RobotType", "ScriptType");
            dynamicRobotAttributeMaps.Add("TargetHost", "Matlab");
            dynamicRobotAttributeMaps.Add("RobotLogic", WorkflowService.ActivityToXaml(approController));
            dynamicRobotAttributeMaps.Add("RobotActivityType", "ApproRobot");
            dynamicRobotAttributeMaps.Add("RobotTargetHosts", "");

            // Holds both directions in one collection: Direction marks each entry as In or Out,
            // and every entry starts with value 0 and type DoubleArray.
            Parameters inputParameters = new Parameters();
            string[] inputNames = doeValue.GetInputNames();
            string[] outputNames = doeValue.GetOutputNames();
            if (inputNames != null)
            {
                foreach (var item in inputNames)
                {
                    Parameter parameter = new Parameter();
                    parameter.Direction = Welvarix.FrameBase.Service.ParameterDirection.In;
                    parameter.ID = Guid.NewGuid();
                    parameter.Name = item;
                    parameter.Value = 0;
                    parameter.DataType = DataTypes.DoubleArray.ToString();

                    inputParameters.Add(parameter);
                }
            }

            if (outputNames != null)
            {
                foreach (var item in outputNames)
                {
                    Parameter parameter = new Parameter();
                    parameter.Direction = Welvarix.FrameBase.Service.ParameterDirection.Out;
                    parameter.ID = Guid.NewGuid();
                    parameter.Name = item;
                    parameter.Value = 0;
                    parameter.DataType = DataTypes.DoubleArray.ToString();

                    inputParameters.Add(parameter);
                }
            }

            // bodies holds the model file and data file paths built by the create methods.
            GRCActivityHelper.DynamicCreateRobot(modelName, dynamicRobotAttributeMaps, inputParameters, bodies);
            return true;
        }

        /// <summary>
        /// Trains a Kriging model on the latest DOE table in the DynamicRobotCache temp folder.
        /// Returns the model file path and its data file path, or null when either file is missing
        /// after the call.
        /// </summary>
        string[] CreateRSMKriging()
        {
            string dynamicRobotCachePath = Path.Combine(SpecialFolder.Temp, "DynamicRobotCache");
            if (!Directory.Exists(dynamicRobotCachePath))
            {
                Directory.CreateDirectory(dynamicRobotCachePath);
            }
            string filePath = Path.Combine(dynamicRobotCachePath, ApproModelName);
            CalculationEntity doeValue = CalculationEntity.From(doeLastResult);
            int option = 1;
            MWNumericArray xNumericArray = doeValue.GetDesVariable();
            MWNumericArray yNumericArray = doeValue.GetResVariable();
            MWCharArray pathCharArray = filePath;
            MWNumericArray lbNumericArray = ApproVariables.GetLowBounds();
            MWNumericArray ubNumericArray = ApproVariables.GetUpperBounds();
            MWNumericArray strtNumericArray = ApproVariables.GetStartValues();
            // Bounds and start values come from ApproVariables and are passed in the order lower,
            // start, upper.
            approDriver.CreateRSMKriging(option, xNumericArray, yNumericArray, pathCharArray, lbNumericArray, strtNumericArray, ubNumericArray);
            // Both files must exist for success. For model "M1" the checks look for M1.mat and
            // M1DataFile.mat in the cache folder.
            string dataFilePath = Path.Combine(dynamicRobotCachePath, ApproModelName + "DataFile.mat");
            filePath = filePath + ".mat";

            if (File.Exists(filePath) && File.Exists(dataFilePath))
            {
                return new string[] { filePath, dataFilePath };
            }
            return null;
        }

        /// <summary>
        /// Same flow as the Kriging builder, but trains a radial basis network whose node count is
        /// ApproNetLayer.
        /// </summary>
        string[] CreateRSMNeuralNetwork()
        {
            string dynamicRobotCachePath = Path.Combine(SpecialFolder.Temp, "DynamicRobotCache");
            if (!Directory.Exists(dynamicRobotCachePath))
            {
                Directory.CreateDirectory(dynamicRobotCachePath);
            }
            string filePath = Path.Combine(dynamicRobotCachePath, ApproModelName);
            CalculationEntity doeValue = CalculationEntity.From(doeLastResult);
            int option = 1;
            MWNumericArray xNumericArray = doeValue.GetDesVariable();
            MWNumericArray yNumericArray = doeValue.GetResVariable();
            MWCharArray pathCharArray = filePath;
            // The node count is sent as a one-element array. ApproNetLayer is a double, so no
            // rounding happens here.
            MWNumericArray nodeNumericArray = new double[] { ApproNetLayer };
            approDriver.CreateRSMRBF(option, xNumericArray, yNumericArray, nodeNumericArray, pathCharArray);
            string dataFilePath = Path.Combine(dynamicRobotCachePath, ApproModelName + "DataFile.mat");
            filePath = filePath + ".mat";

            if (File.Exists(filePath) && File.Exists(dataFilePath))
            {
                return new string[] { filePath, dataFilePath };
            }
            return null;
        }

        /// <summary>
        /// Evaluates the saved Kriging model at one design row, reading the model's .mat file from
        /// the cache folder. The MATLAB output array is returned as object, and ExecuteAppro casts
        /// it back.
        /// </summary>
        object UsingRSMKriging(double[] variableData)
        {
            string dynamicRobotCachePath = Path.Combine(SpecialFolder.Temp, "DynamicRobotCache");
            string path = Path.Combine(dynamicRobotCachePath, ApproModelName + ".mat");
            int option = 2;
            MWNumericArray xNumericArray = variableData;
            MWCharArray pathCharArray = path;
            return approDriver.UsingRSMKriging(option, xNumericArray, pathCharArray);
        }

        /// <summary>
        /// Evaluates the saved radial basis model in the same way, from the same file name.
        /// </summary>
        object UsingRSMNeuralNetwork(double[] variableData)
        {
            string dynamicRobotCachePath = Path.Combine(SpecialFolder.Temp, "DynamicRobotCache");
            string path = Path.Combine(dynamicRobotCachePath, ApproModelName + ".mat");
            int option = 2;
            MWNumericArray xNumericArray = variableData;
            MWCharArray pathCharArray = path;
            return approDriver.UsingRSMRBF(option, xNumericArray, pathCharArray);
        }
        #endregion

        #region Error Analysis

        /// <summary>
        /// Runs a second design over the error-analysis variables to produce test points for the
        /// surrogate. It overwrites the level and bound fields and reuses or creates the Doe
        /// driver. Unlike ExecuteDoe there is no DataFile branch, but the same substring order rule
        /// applies to the two D-optimal names.
        /// </summary>
        CalculationEntity ErrorAnalysis()
        {
            level = ErrorAnalysisVariables.GetLevels();
            lowBound = ErrorAnalysisVariables.GetLowBounds();
            upperBound = ErrorAnalysisVariables.GetUpperBounds();

            if (doeDriver == null)
            {
                doeDriver = new Doe();
            }

            if (ErrorAnalysisAlgorithm.Contains("D-Optimal Designs-I") && !ErrorAnalysisAlgorithm.Contains("D-Optimal Designs-II"))
            {
                doptimalmcordexh_error();
            }
            else if (ErrorAnalysisAlgorithm.Contains("D-Optimal Designs-II"))
            {
                doptimalmrowexch_error();
            }
            else if (ErrorAnalysisAlgorithm.Contains("Box-Behnken design"))
            {
                mmbbdesign_error();
            }
            else if (ErrorAnalysisAlgorithm.Contains("RandSample"))
            {
                randsample_error();
            }
            else if (ErrorAnalysisAlgorithm.Contains("FullFactorialDesigns"))
            {
                mmfullfact_error();
            }
            else if (ErrorAnalysisAlgorithm.Contains("CentralCompositeDesigns"))
            {
                mmccdesign_error();
            }
            else if (ErrorAnalysisAlgorithm.Contains("LatinHypercubeDesign"))
            {
                mmlhsdesign_error();
            }

            // Reads the result that the design left in the shared table, or null with a message.
            return GetCalculationResult();
        }

        #region doptimalmcordexh_error
        /// <summary>
        /// D-Optimal Designs-Coordinate exchange algorithm
        /// </summary>
        void doptimalmcordexh_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Same as doptimalmcordexh, but uses the error-analysis count, model and run count
                // and the driver's error entry point.
                int numFactors = ErrorAnalysisVariables.Count;
                string model = ErrorAnalysisModel;
                int runTimes = ErrorAnalysisRunTimes;
                doeDriver.doptimalmcordexh_error(3, lowBound, upperBound, numFactors, runTimes, model, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region doptimalmrowexch_error
        /// <summary>
        /// D-Optimal Designs-Row exchange algorithm
        /// </summary>
        void doptimalmrowexch_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Same as doptimalmrowexch, with the error-analysis inputs.
                int numFactors = ErrorAnalysisVariables.Count;
                string model = ErrorAnalysisModel;
                int runTimes = ErrorAnalysisRunTimes;
                doeDriver.doptimalmrowexch_error(3, lowBound, upperBound, numFactors, runTimes, model, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion
        #region mmbbdesign_error
        /// <summary>
        /// Box-Behnken design (BBD)
        /// </summary>
        void mmbbdesign_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Factor count from ErrorAnalysisVariables, with no run count.
                int numFactors = ErrorAnalysisVariables.Count;
                doeDriver.mmbbdesign_error(3, lowBound, upperBound, numFactors, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region randsample_error
        /// <summary>
        /// Random sampling with or without replacement
        /// </summary>
        void randsample_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Run count from ErrorAnalysisRunTimes, with no factor count.
                int runTimes = ErrorAnalysisRunTimes;
                doeDriver.randsample_error(3, lowBound, upperBound, runTimes, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }

        #endregion
        #region mmfullfact_error
        /// <summary>
        /// Full-Factorial Designs
        /// </summary>
        void mmfullfact_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                // Uses the levels ErrorAnalysis read from ErrorAnalysisVariables.
                doeDriver.mmfullfact_error(3, lowBound, upperBound, level, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion
        #region mmccdesign_error
        /// <summary>
        /// Central composite designs (CCD)
        /// </summary>
        void mmccdesign_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                int numberOfFactors = ErrorAnalysisVariables.Count;
                // Passes the error-analysis subalgorithm unchanged.
                string subAlgorithm = ErrorAnalysisSubalgorithm;
                doeDriver.mmccdesign_error(3, lowBound, upperBound, numberOfFactors, subAlgorithm, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion
        #region mmlhsdesign_error
        /// <summary>
        /// Latin hypercube sampling
        /// </summary>
        void mmlhsdesign_error()
        {
            try
            {
                string algorithm = "nothing";
                string saveOption = "nothing";
                int numberOfFactors = ErrorAnalysisVariables.Count;
                // The sample count comes before the factor count, as in mmlhsdesign.
                int samples = ErrorAnalysisRunTimes;
                doeDriver.mmlhsdesign_error(3, lowBound, upperBound, samples, numberOfFactors, algorithm, saveOption,
                    GetSerializedVariables(), SubWorkflowXaml, this.context.WorkflowInstanceId.ToString(), this.InstanceID.ToString());
            }
            catch (Exception ex)
            {
                if (!RuntimeStateHelper.AbortWorkflow)
                {
                    WelvarixMessageBoxs.Show(ex.Message);
                }
            }
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}

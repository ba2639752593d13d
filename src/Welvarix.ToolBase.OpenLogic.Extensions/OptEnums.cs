namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// The modes of the optimization block. The node and the controller name the same mode
    /// differently; each pair shares one value.
    /// </summary>
    public enum DriverCore
    {
        Optimization = 0,
        Driver_Optimization = 0,
        Doe = 1,
        Driver_DesignOfExperiments = 1,
        Qem = 2,
        Driver_QuadraticErrorMap = 2,
        Rev = 3,
        Driver_ReverseCalculate = 3,
        Approximate = 4
    }

    /// <summary>
    /// The solvers; the dialog, the node and the controller name the same solver differently.
    /// </summary>
    public enum Solver
    {
        FMINCON = 0,
        fmincon = 0,
        Sqp = 0,
        FMINUNC = 1,
        fminunc = 1,
        FMINIMAX = 2,
        fminimax = 2,
        GA = 3,
        HybridOpt = 3,
        NSGAREAL = 4,
        NsgaTwo = 4,
        PatternSearch = 5,
        SimulanneaLbnd = 6,
        FGOALATTAIN = 7,
        FSOLVE = 8
    }

    public enum HybridFunction
    {
        Not_Use = 0,
        None = 0,
        fminsearch = 1
    }

    /// <summary>
    /// The lists a variable belongs to; each group holds the names the dialogs give the same list.
    /// </summary>
    public enum VariableCategory
    {
        Design = 0,
        DesignVariables = 0,
        Axis = 0,
        Input = 0,
        Discrete = 0,
        Inequality = 1,
        ConstraintVaraibles = 1,
        Equality = 2,
        GetVariables = 2,
        Objective = 3,
        OutputVariables = 3,
        Response = 4,
        Output = 4
    }

    public enum IoDirection
    {
        Input,
        Output
    }
}

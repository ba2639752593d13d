/*
 * WCF contract with three operations. One compiles a script and its external files and returns the
 * built assembly bytes through an out parameter. The other two run a function from such an
 * assembly or through the engine, taking and returning Parameters.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.MatlabWcfContract
{
    /// <summary>
    /// The known-type attributes register Parameter and Parameters with the serializer for the
    /// operations of this contract.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(Parameter))]
    [ServiceKnownType(typeof(Parameters))]
    public interface IMatlabService
    {
        [OperationContract]
        string MatlabServiceCompiler(byte[] matlabScriptFileBytes, Dictionary<string, byte[]> matlabExternalFileBytes, string classname, string scriptname, out byte[] scriptFileDll);

        [OperationContract]
        Parameters ExecuteMatlabFunctionFDll(byte[] matlabFileBytes, string matlabClassName, string functionName, Parameters matlabMWArrayInputParaInfo);

        [OperationContract]
        Parameters ExecuteMatlabFunctionFEngine(byte[] matlabFileBytes, Dictionary<string, byte[]> matlabExtFileBytes, string matlabFileName, Parameters matlabMWArrayInputParaInfo);
    }
}

/*
 * Takes MATLAB script bytes from callers and either compiles them into a .NET component with the
 * mcc command, runs them directly in a MATLAB automation engine, or loads and invokes a compiled
 * component by reflection. Every path first writes the incoming bytes under the folders from
 * MatlabSpecialFolder and checks each built path with EnsurePathInFolder. One hidden MLAppClass is
 * created lazily and shared by all instances. _lockPad guards its creation, the content-named DLL
 * writes and each whole engine run. Failures are caught and given to the exception manager rather
 * than rethrown, so callers get a default result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Welvarix.BizBase.MatlabRobotProxy;
using Welvarix.BizBase.MatlabWcfContract;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.Logging;
using Welvarix.FrameBase.Service;
using MathWorks.MATLAB.NET.Arrays;
using MLApp;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
namespace Welvarix.BizBase.MatlabWcfServices
{
    public class MatlabService : IMatlabService
    {
        #region Get Execute Matlab Engine
        /// <summary>
        /// One lock object serves three jobs: creating the engine, writing content-named DLLs, and
        /// running engine requests one at a time.
        /// </summary>
        private static readonly object _lockPad = new object();
        /// <summary>
        /// The process-wide engine, created once by GetMatlabEngine and never replaced.
        /// </summary>
        private static MLAppClass _Instance = null;
        /// <summary>
        /// Per-instance copy of the shared engine reference, filled on first use by either compile
        /// or engine execution.
        /// </summary>
        private MLAppClass m_Matlab = null;
        protected static IExceptionManager ExceptionManager;
        protected static ILogManager LogManager;
        protected static IWelvarixContainer Container = WelvarixContextManager.GetContext().Container;
        /// <summary>
        /// The managers are stored in static fields, so each new instance reassigns them for all
        /// instances.
        /// </summary>
        public MatlabService()
        {
            ExceptionManager = Container.Resolve<IExceptionManager>("exception.exceptionmanager");
            LogManager = Container.Resolve<ILogManager>("logging.logmanager");
    }
        #endregion

        #region IMatlabService Members

        /// <summary>
        /// Writes the script into a fresh folder and the external files into the shared external
        /// folder, then runs mcc so the DLL lands in that same folder. For example, classname "Add"
        /// and scriptname "addNumber.m" give the folder &lt;Scripts&gt;\Add&lt;guid&gt;, the file
        /// addNumber.m and the component MatlabAdd.dll, whose bytes are returned through
        /// scriptFileDll.
        /// </summary>
        public string MatlabServiceCompiler(byte[] matlabScriptFileBytes, Dictionary<string, byte[]> matlabExternalFileBytes, string classname, string scriptname, out byte[] scriptFileDll)
        {
            // Starts empty, so callers get a zero-length array when the class name is empty, the
            // compile throws or no DLL appears.
            scriptFileDll = new byte[0];
            if (string.IsNullOrEmpty(classname))
                return string.Empty;

            string info = string.Empty;
            try
            {
                //Get the matlab directory
                string matlabscriptdir = MatlabSpecialFolder.MatlabExecuteScriptsFolder;
                string matlabscriptdlldir = MatlabSpecialFolder.MatlabExecuteScriptsFolder;
                string materialExtDir = MatlabSpecialFolder.MatlabExecuteExternalFolder;
                string guid = System.Guid.NewGuid().ToString();
                // Only a trailing ".m" is cut: "addNumber.m" and "addNumber" both give
                // "addNumber", and ".m" is added back for the file and for mcc.
                string newclassname = scriptname.EndsWith(".m") ? scriptname.Substring(0, scriptname.Length - 2) : scriptname;
                string scriptfullname = newclassname + ".m";

                // The GUID suffix gives every compile its own folder, so repeated compiles of one
                // class never share output.
                string scriptfilename = classname + guid;
                string fullfoldname = matlabscriptdlldir + "\\" + scriptfilename;
                // Both checks run before anything is written. A classname or scriptname that
                // climbs out with ".." or a separator throws UnauthorizedAccessException, which
                // the catch below handles.
                EnsurePathInFolder(matlabscriptdlldir, fullfoldname);
                string fulloutname = fullfoldname + "\\" + newclassname + ".m";
                EnsurePathInFolder(fullfoldname, fulloutname);
                if (!Directory.Exists(fullfoldname))
                {
                    Directory.CreateDirectory(fullfoldname);
                }
                File.WriteAllBytes(fulloutname, matlabScriptFileBytes);

                // External files share one folder, and WriteExternalFile keeps an existing file,
                // so the first upload of a name is used by all later requests.
                foreach (KeyValuePair<string, byte[]> v in matlabExternalFileBytes)
                {
                    string externalFileName = v.Key;
                    byte[] externalFileBytes = v.Value;
                    WriteExternalFile(externalFileName, externalFileBytes);
                }
                // The namespace and class of the component are both "Matlab" + classname. The
                // script folder is also the output folder, and the external folder goes on the
                // path so the script's helpers resolve.
                info = MatlabServiceCompiler("Matlab" + classname, "Matlab" + classname, scriptfullname, fullfoldname, fullfoldname, materialExtDir);

                // mcc output text is returned in info either way; the DLL bytes are read only if
                // the file was produced.
                if (File.Exists(fullfoldname + "\\" + "Matlab" + classname + ".dll"))
                {
                    scriptFileDll = File.ReadAllBytes(fullfoldname + "\\" + "Matlab" + classname + ".dll");
                }
                LogManager.Writer.Write(string.Format("MatlabServiceCompiler:{0}:{1}", "MatlabService:\n\n", "Welvarix.BizBase.MatlabWcfServices:" + info));
            }
            catch (System.Exception ex)
            {
                // The error is processed with IsContinueRouting cleared and not rethrown, so info
                // still carries the mcc output if the failure came after compiling.
                ExceptionManager.IsContinueRouting = false;
                ExceptionManager.ProcessException(ex);
            }

            return info;
        }

        /// <summary>
        /// Builds and runs the mcc command shown above, escaping each value for a single-quoted
        /// MATLAB string. It returns the engine's command-window text.
        /// </summary>
        private string MatlabServiceCompiler(string namespacename, string classname, string scriptname, string scriptpath, string dllpath, string refpath)
        {
            if (string.IsNullOrEmpty(classname))
                return string.Empty;

            //mcc -W 'dotnet:test200907261640,addNumberClass,0.0,private' -d 'E:\matlab2010mcc' -T 'link:lib' -v 'class{addNumberClass:E:\matlab2010m\addNumber.m}'
            string compilestring = "mcc -W 'dotnet:" + EscapeMatlabString(namespacename) + "," + EscapeMatlabString(classname) + ",0.0,private' -d '" + EscapeMatlabString(dllpath) + "' -T 'link:lib' -v 'class{" + EscapeMatlabString(classname) + ":" + EscapeMatlabString(scriptpath) + "\\" + EscapeMatlabString(scriptname) + "}'";
            // The engine is fetched lazily and cached here too, so compiling does not depend on an
            // earlier engine run.
            if (m_Matlab == null)
            {
                m_Matlab = GetMatlabEngine();
                if (m_Matlab == null)
                    return string.Empty;
            }
            // addpath changes the shared engine's search path, and the change persists for later
            // requests.
            m_Matlab.Execute("addpath('" + EscapeMatlabString(refpath) + "');");
            return m_Matlab.Execute(compilestring);
        }

        /// <summary>
        /// MATLAB embeds a quote in a single-quoted string by doubling it, so "it's" becomes
        /// "it''s". Null passes through as null.
        /// </summary>
        private static string EscapeMatlabString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only a letter followed by letters, digits or underscores, so the result can be
        /// spliced into a command as an identifier. "a1_b" passes, while "1a", "a-b" and "x;y"
        /// throw ArgumentException.
        /// </summary>
        private static string EnsureMatlabName(string name)
        {
            if (!Regex.IsMatch(name, "^[A-Za-z][A-Za-z0-9_]*$"))
                throw new ArgumentException("The name is not a MATLAB name: " + name);
            return name;
        }

        /// <summary>
        /// Both paths are made absolute with ".." resolved. The base gets exactly one trailing
        /// separator, so "C:\Scripts" does not accept "C:\ScriptsOld\x". Case is ignored in the
        /// comparison.
        /// </summary>
        private static void EnsurePathInFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("The path is outside of the expected folder: " + path);
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the engine exists, and the
        /// inner test stops two threads that both passed the outer test from each creating one.
        /// Visible = 0 keeps the MATLAB window hidden.
        /// </summary>
        private MLAppClass GetMatlabEngine()
        {
            if (_Instance == null)
            {
                lock (_lockPad)
                {
                    if (_Instance == null)
                    {
                        _Instance = new MLAppClass();
                        _Instance.Visible = 0;
                    }
                }
            }
            return _Instance;
        }

        /// <summary>
        /// Stores the component bytes and loads them, creates the first type whose name contains
        /// matlabClassName, then invokes functionName with the converted MWArray inputs. The
        /// outputs are written back into the caller's own Parameters, and that object is returned.
        /// </summary>
        [ServiceKnownType(typeof(FrameBase.Service.Parameter))]
        [ServiceKnownType(typeof(FrameBase.Service.Parameters))]
        public FrameBase.Service.Parameters ExecuteMatlabFunctionFDll(byte[] matlabFileBytes, string matlabClassName, string functionName, FrameBase.Service.Parameters matlabMWArrayInputParaInfo)
        {
            Parameters res = new Parameters();
            try
            {
                // The file is named by its content, so the same component is written and loaded once.
                Guid guid = new Guid(SHA256.Create().ComputeHash(matlabFileBytes).Take(16).ToArray());
                string fileName = MatlabSpecialFolder.MatlabExecuteScriptsFolder + "\\" + matlabClassName + guid.ToString() + ".dll";
                EnsurePathInFolder(MatlabSpecialFolder.MatlabExecuteScriptsFolder, fileName);
                // Checking and writing under the lock stops two requests with the same bytes from
                // writing the same file at once.
                lock (_lockPad)
                {
                    if (!File.Exists(fileName))
                        System.IO.File.WriteAllBytes(fileName, matlabFileBytes);
                }

                Assembly assembly = Assembly.LoadFrom(fileName);
                Type[] types = assembly.GetTypes();
                Type assemblyType = null;
                // The first type in the assembly's order whose name contains the class name,
                // ignoring case, is chosen. If none matches, assemblyType stays null and
                // CreateInstance throws, which the catch handles.
                foreach (Type type in types)
                {
                    if (type.Name.ToLower().IndexOf(matlabClassName.ToLower()) < 0)
                        continue;
                    assemblyType = type;
                    break;
                }

                // Inputs are converted in two steps: first to MatlabParameters, then to MWArray
                // values plus their Types.
                MatlabParameters inputParaInfo = MatlabParameterConverter.ConverterParametersToMatlab(matlabMWArrayInputParaInfo);
                MatlabMWArray matlabMWArrayInput = MatlabParameterConverter.ConverterMatlabParametersToMWArray(inputParaInfo);

                object obj = Activator.CreateInstance(assemblyType);

                // The Type array selects the overload by its exact signature. With no match
                // methodInfo is null and the next line throws.
                MethodInfo methodInfo = obj.GetType().GetMethod(functionName, matlabMWArrayInput.MatlabMWArrayParaInputTypeInfo);
                MWArray[] outputParaInfo = (MWArray[])methodInfo.Invoke(obj, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, matlabMWArrayInput.MatlabMWArrayInputParaInfo, null);

                // The outputs go into the caller's matlabMWArrayInputParaInfo, so the returned
                // object is the same one the caller passed in.
                MatlabParameterConverter.ConverterOutputMWArrayToMatlabParameters(matlabMWArrayInputParaInfo, matlabMWArrayInput, outputParaInfo);
                res = matlabMWArrayInputParaInfo;
                LogManager.Writer.Write(string.Format("ExecuteMatlabFunctionFDll:{0}:{1}", methodInfo.Name, "Welvarix.BizBase.MatlabWcfServices:" + MatlabParameterConverter.FormatParameterToLog(res)));
            }
            catch (System.Exception ex)
            {
                ExceptionManager.IsContinueRouting = false;
                ExceptionManager.ProcessException(ex);
            }
            return res;
        }
        /// <summary>
        /// Runs an .m script in the shared engine. For inputs a,b, outputs c,d and "addNumber.m",
        /// it executes "[c,d]=addNumber(a,b)" and then reads c and d back into the caller's
        /// Parameters.
        /// </summary>
        [ServiceKnownType(typeof(FrameBase.Service.Parameter))]
        [ServiceKnownType(typeof(FrameBase.Service.Parameters))]
        public FrameBase.Service.Parameters ExecuteMatlabFunctionFEngine(byte[] matlabFileBytes, Dictionary<string, byte[]> matlabExtFileBytes, string matlabFileName, FrameBase.Service.Parameters matlabMWArrayInputParaInfo)
        {
            if (m_Matlab == null)
            {
                m_Matlab = GetMatlabEngine();
                if (m_Matlab == null)
                    return new Parameters();
            }

            // res stays empty on failure. The lock below spans the try and its catch, so an error
            // is fully processed before the next request gets the engine.
            Parameters res = new Parameters();
            // One request at a time: the engine and its base workspace are shared by all requests.
            lock (_lockPad)
            try
            {
                //First write the material file to the special directory
                foreach (KeyValuePair<string, byte[]> v in matlabExtFileBytes)
                {
                    string matlabExternalFileName = v.Key;
                    byte[] matlabExternalFileBytes = v.Value;
                    WriteExternalFile(matlabExternalFileName, matlabExternalFileBytes);
                }
                //Write the script file to the special folder
                string matlabScriptFolder = WriteMatlabScriptFile(matlabFileName, matlabFileBytes);

                //New out the extermal and script folder
                string info = string.Empty;
                string externalDir = MatlabSpecialFolder.MatlabExecuteExternalFolder;
                // addpath puts folders at the top of the path, so the script folder added second
                // is searched before the external folder. Folders from earlier runs stay on the
                // path.
                m_Matlab.Execute("addpath('" + EscapeMatlabString(externalDir) + "');");
                m_Matlab.Execute("addpath('" + EscapeMatlabString(matlabScriptFolder) + "');");

                string execMatlabFunString = string.Empty;
                // The call built below refers to inputs only by name, so the engine-aware
                // converter must leave their values in the workspace under those names.
                MatlabMWArray matlabMWArrayInput = SetInputParametersInfo(matlabMWArrayInputParaInfo, m_Matlab);
                // Every ".m" is removed, not only the suffix. EnsureMatlabName then rejects any
                // result that is not a plain identifier.
                string scriptName = matlabFileName.Replace(".m", "");
                StringBuilder matlabFunString = new StringBuilder();
                // "=" + name + "(" + names with commas, then the trailing comma is trimmed and ")"
                // added. Inputs a,b give "=addNumber(a,b)"; no inputs give "=addNumber()".
                matlabFunString.Append("=");
                matlabFunString.Append(EnsureMatlabName(scriptName));
                matlabFunString.Append("(");
                foreach (var item in matlabMWArrayInput.InputputParaInfos)
                {
                    MatlabParameter paraItem = (MatlabParameter)item;
                    matlabFunString.Append(EnsureMatlabName(paraItem.Name));
                    matlabFunString.Append(",");
                }
                string inputString = matlabFunString.ToString().TrimEnd(",".ToCharArray());
                string tempString = inputString + ")";

                // Outputs c,d give "[c,d", which becomes "[c,d]" once joined below; with no
                // outputs the call becomes "[]=addNumber(...)".
                StringBuilder outputParaString = new StringBuilder();
                outputParaString.Append("[");
                foreach (var item in matlabMWArrayInput.OutputParaInfos)
                {
                    MatlabParameter paraItem = (MatlabParameter)item;
                    outputParaString.Append(EnsureMatlabName(paraItem.Name));
                    outputParaString.Append(",");
                }
                string outputString = outputParaString.ToString().TrimEnd(",".ToCharArray());
                execMatlabFunString = outputString + "]" + tempString;
                info = m_Matlab.Execute(execMatlabFunString);

                // Output values are read back from the engine by name into the caller's own
                // Parameters, which are then returned.
                MatlabParameterConverter.ConverterOutputMatlabEngToParameters(matlabMWArrayInputParaInfo, matlabMWArrayInput, m_Matlab);
                res = matlabMWArrayInputParaInfo;
                LogManager.Writer.Write(string.Format("ExecuteMatlabFunctionFEngine:{0}:{1}", info, "Welvarix.BizBase.MatlabWcfServices:" + MatlabParameterConverter.FormatParameterToLog(res)));
            }
            catch (System.Exception ex)
            {
                ExceptionManager.IsContinueRouting = false;
                ExceptionManager.ProcessException(ex);
            }
            
            return res;
        }

        /// <summary>
        /// Same two-step conversion as the DLL path, but the engine overload also involves the
        /// engine itself.
        /// </summary>
        private MatlabMWArray SetInputParametersInfo(Parameters inputParameters, MLAppClass matlab)
        {
            MatlabParameters inputParaInfo = MatlabParameterConverter.ConverterParametersToMatlab(inputParameters);
            return MatlabParameterConverter.ConverterMatlabParametersToMWArray(inputParaInfo, matlab);
        }

        /// <summary>
        /// "addNumber.m" is written as &lt;Scripts&gt;\addNumber&lt;guid&gt;\addNumber.m, and the
        /// folder is returned for addpath.
        /// </summary>
        private string WriteMatlabScriptFile(string matlabFileName, byte[] matlabFileBytes)
        {
            //Get the matlab script directory
            string matlabscriptdir = MatlabSpecialFolder.MatlabExecuteScriptsFolder;
            //Make a guid
            string guid = Guid.NewGuid().ToString();
            //new matlabscript name
            string newscriptname = matlabFileName;
            if ((matlabFileName.LastIndexOf(".m")) >= 0)
            {
                newscriptname = matlabFileName.Replace(".m", "");
            }
            string scriptfullname = newscriptname + ".m";

            string newfoldername = newscriptname + guid;
            string fullfoldname = matlabscriptdir + "\\" + newfoldername;
            EnsurePathInFolder(matlabscriptdir, fullfoldname);
            string fulloutname = fullfoldname + "\\" + newscriptname + ".m";
            EnsurePathInFolder(fullfoldname, fulloutname);
            if (!System.IO.Directory.Exists(fullfoldname))
            {
                System.IO.Directory.CreateDirectory(fullfoldname);
            }
            System.IO.File.WriteAllBytes(fulloutname, matlabFileBytes);
            return fullfoldname;
        }

        private void WriteExternalFile(string matlabExternalFileName, byte[] matlabExternalFileBytes)
        {
            // Zero-length files are skipped, and an existing file is never overwritten.
            if (matlabExternalFileBytes.Length > 0)
            {
                //Get the this matlab extern directory
                string matlabExternalDir = MatlabSpecialFolder.MatlabExecuteExternalFolder;
                string fullMatlabExternalDir = matlabExternalDir + "\\" + matlabExternalFileName;
                EnsurePathInFolder(matlabExternalDir, fullMatlabExternalDir);
                //create file and write bytes to it
                if (!File.Exists(fullMatlabExternalDir))
                {
                    File.WriteAllBytes(fullMatlabExternalDir, matlabExternalFileBytes);
                }
            }
        }
        #endregion
    }
}

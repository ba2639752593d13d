/*
 * Produces a per-run copy of a robot's main script body and records where it was written. The body
 * file is chosen among the .apdl, .txt and .mac bodies, read as UTF-8, and each parameter's ID
 * text is replaced with its value or default. The result is written to the workflow's output
 * directory under a name with the instance ID appended, and its path is added to the shared list
 * that later steps read. Execute here returns null, so subclasses supply the actual run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Welvarix.FrameBase.Service;
using Welvarix.BizBase.Simulation.SimulationExecuter;

namespace Welvarix.BizBase.Driver.AnsysImplement
{
    public class AnsysBaseRobotParser : BaseRobotParser
    {
        public AnsysBaseRobotParser()
            : base()
        {
        }

        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams)
        {
            // The assistant params are positional: [0] is the instance ID, [1] the workflow ID and
            // [2] the list that collects written script paths.
            string instanceID = assistantParams[0].ToString();
            string wfid = assistantParams[1].ToString();
            List<string> listPath = assistantParams[2] as List<string>;
            GenerateScript(robotProxy, parameters, listPath, instanceID, wfid);
            // The same list object, now holding the new path, is stored back into the slot that
            // the caller's Execute later reads.
            assistantParams[2] = listPath;
            return true;
        }

        private void GenerateScript(IRobotProxy robotProxy, Parameters parameters, List<string> listPath, string instanceID, string wfid)
        {
            RobotBody mainScriptFileRobotBody = GetMainScriptFileRobotBody(robotProxy);
            string bodyDir = CurrentWorkDir(robotProxy, "Bodies");
            string fileName = mainScriptFileRobotBody.Name;
            string ext = FileUtils.SplitFileExtension(Path.Combine(bodyDir, fileName))[1];
            // Replace drops every occurrence of the extension text from the name, for example
            // "model.apdl" becomes "model" and, with instance "42", later "model42.apdl".
            if (((fileName.LastIndexOf(ext) >= 0)))
            {
                fileName = fileName.Replace(ext, string.Empty);
            }
            string newFileName = fileName + instanceID;

            string workOutDir = CurrentWorkOutputDir(robotProxy, wfid);

            // The parts are joined by plain concatenation, so workOutDir must already end with a
            // directory separator.
            string fullFileName = workOutDir + newFileName + ext;

            // read in the content of the file
            string conntentPath = bodyDir + mainScriptFileRobotBody.Name;

            string fileContent = File.ReadAllText(conntentPath, Encoding.UTF8);

            ReplaceMainScriptString(parameters, fullFileName, fileContent, listPath);
        }

        /// <summary>
        /// replace the key value with data
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="fullFileName"></param>
        /// <param name="FileContent"></param>
        /// <param name="listPath"></param>
        private void ReplaceMainScriptString(Parameters parameters, string fullFileName, string FileContent, List<string> listPath)
        {
            string fileContent = FileContent;

            // Replacements run in parameter order over the growing text, so text inserted for an
            // earlier parameter can be matched again by a later parameter's ID.
            foreach (Parameter pram in parameters)
            {
                // A null Value and an empty-string Value are both treated as absent, and the
                // DefaultValue is inserted instead.
                if (pram.Value == null)
                {
                    fileContent = fileContent.Replace(pram.ID.ToString(), pram.DefaultValue.ToString());
                }
                else
                {
                    // Every time check pram is "" or not
                    if (pram.Value.ToString() != "")
                    {
                        fileContent = fileContent.Replace(pram.ID.ToString(), pram.Value.ToString());
                    }
                    else
                    {
                        fileContent = fileContent.Replace(pram.ID.ToString(), pram.DefaultValue.ToString());
                    }
                }

            }

            // Writing replaces any existing file of that name, so a rerun with the same instance
            // ID overwrites the earlier script.
            File.WriteAllText(fullFileName, fileContent, Encoding.UTF8);
            listPath.Add(fullFileName);
        }

        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam)
        {
            return null;
        }


        /// <summary>
        /// Subclasses can override this to pick the main body by other extensions; only these three
        /// are offered to GetExtFileRobotBody here.
        /// </summary>
        protected virtual RobotBody GetMainScriptFileRobotBody(IRobotProxy robotProxy)
        {
            return GetExtFileRobotBody(robotProxy, ".apdl", ".txt", ".mac");
        }
    }
}

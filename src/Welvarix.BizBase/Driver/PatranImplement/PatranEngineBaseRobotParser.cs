/*
 * Parser base for Patran runs that lays out a run's files under the Bodies subfolder of the robot
 * content folder. WriteRobotDataFile copies the .db body to a per-run file and generates a per-run
 * copy of the main PCL script with parameter values substituted. It then lists the remaining body
 * files, all in the shared path list. That order, database path first, generated script second,
 * other files after, is what the derived parsers' Execute methods read by index. Both main-script
 * lookups find the script through the "Main-MacroScript" marker body the driver adds.
 */
using System;

using System.Collections.Generic;



using System.IO;

using Welvarix.FrameBase.Service;



namespace Welvarix.BizBase.Driver.PatranImplement

{
    public class PatranEngineBaseRobotParser : BaseRobotParser

    {

        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Welvarix.FrameBase.Service.Parameters parameters, params object[] assistantParams)

        {

            // Index 0 is the instance ID and index 1 the path list, matching what the driver's
            // GetAssistantParams returns.
            string instanceID = assistantParams[0].ToString();



            //将DefDB添加到list列表中

            List<string> listPath = assistantParams[1] as List<string>;

            // Stays empty when no .db body exists, yet is still added below so the generated
            // script keeps index 1.
            string fileName = "";



            //提取DefDB

            string[] strDBFileExt = new string[] { ".db" };





            RobotBody robotBody = this.GetExtFileRobotBody(robotProxy, strDBFileExt);



            if (null != robotBody)

            {

                string strFileName = robotBody.Name;



                string dbName = strFileName;

                if (strFileName.LastIndexOf(".db") >= 0)

                {

                    dbName = strFileName.Replace(".db", string.Empty);

                }

                // Example: body "wing.db" with instance ID "abc" is written as Bodies\wingabc.db.
                string strInstenceFileName = dbName + instanceID;

                fileName = this.CurrentWorkDir(robotProxy) + "\\Bodies\\" + strInstenceFileName + ".db";

                var fileContent = this.GetRobotBodyObjectByRobotBody(robotProxy, robotBody) as byte[];

                //将提取的Defdb写入文件

                File.WriteAllBytes(fileName, fileContent);

            }



            //将defdb路径添加到主脚本中

            listPath.Add(fileName);



            //生成脚本文件

            this.GenerateScript(robotProxy, parameters, listPath, instanceID);



            //将macro脚本中其他文件(例如函数脚本等相关依赖文件)的路径添加到列表中

            this.GetAssistParameterFileRobotFile(robotProxy, listPath);



            return true;

        }



        private void GenerateScript(IRobotProxy robotProxy, Welvarix.FrameBase.Service.Parameters parameters, List<string> listPath, string instanceID)

        {

            // The template is read under the main script body's original name and written back
            // with the instance ID inserted before .pcl, e.g. model.pcl becomes modelabc.pcl.
            RobotBody robotBody = GetAssistParameterFileRobotBody(robotProxy);

            string filePathName = this.CurrentWorkDir(robotProxy) + "\\Bodies\\";



            string pclName = robotBody.Name;

            if (pclName.LastIndexOf(".pcl") >= 0)

            {

                pclName = pclName.Replace(".pcl", string.Empty);

            }

            string instancePclName = pclName + instanceID;



            string tmpPclFileName = filePathName + instancePclName + ".pcl";

            string oldPclName = filePathName + robotBody.Name;

            string fileContent = File.ReadAllText(oldPclName);



            this.ReplaceMainPclString(parameters, tmpPclFileName, fileContent, listPath);



        }





        /// <summary>
        /// Replacements run in parameter order over the whole text, so every occurrence of each ID
        /// is swapped, and a later ID can match text inserted by an earlier parameter. A null or
        /// empty Value falls back to DefaultValue.
        /// </summary>
        private void ReplaceMainPclString(Welvarix.FrameBase.Service.Parameters parameters, string fullFileName, string FileContent, List<string> listPath)

        {

            string str = FileContent;

            foreach (Welvarix.FrameBase.Service.Parameter param in parameters)

            {



                if (param.Value == null)

                {

                    str = str.Replace(param.ID.ToString(), param.DefaultValue.ToString());

                    continue;

                }



                if (param.Value.ToString() != "")

                {

                    str = str.Replace(param.ID.ToString(), param.Value.ToString());

                }

                else

                {

                    str = str.Replace(param.ID.ToString(), param.DefaultValue.ToString());

                }

            }

            File.WriteAllText(fullFileName, str);

            // Appended after the database path, so the generated script lands at index 1.
            listPath.Add(fullFileName);

        }

        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Welvarix.FrameBase.Service.Parameters parameters, params object[] assistantParam)

        {

            // Both derived parsers override this to build and run the Patran call; the base only
            // prepares files.
            return null;

        }



        /// <summary>
        /// Two passes: first find the marker body, then the body whose Name is the marker's Name
        /// without the "Main-" prefix. Returns null when either is missing.
        /// </summary>
        protected virtual RobotBody GetAssistParameterFileRobotBody(IRobotProxy robotProxy)

        {

            RobotBodies robotBodies = GetRobotBodiesByRobotProxy(robotProxy);



            RobotBody robotBodyTemp = null;

            foreach (RobotBody robotBody in robotBodies)

            {

                if (robotBody.Path == "Main-MacroScript")

                {

                    robotBodyTemp = robotBody;

                    break;

                }

            }

            if (null != robotBodyTemp)

            {

                RobotBodies robotBodyNames = this.GetRobotBodiesByRobotProxy(robotProxy);

                foreach (RobotBody robotBody in robotBodies)

                {

                    if (robotBodyTemp.Name == "Main-" + robotBody.Name)

                        return robotBody;

                }

            }

            return null;

        }



        protected string CurrentWorkDir(IRobotProxy robotProxy)

        {

            return robotProxy.RobotContentFolder;

        }



        /// <summary>
        /// Adds Bodies paths for every body except the main script source, the marker, and any name
        /// containing .db in any letter case. These are original names, not per-run copies, and
        /// follow the database and generated script in the list.
        /// </summary>
        protected virtual void GetAssistParameterFileRobotFile(IRobotProxy robotProxy, List<string> listPath)

        {



            RobotBodies robotBodies = GetRobotBodiesByRobotProxy(robotProxy);

            string filePathName = CurrentWorkDir(robotProxy) + "\\Bodies\\";



            RobotBody robotBodyTemp = null;

            foreach (RobotBody robotBody in robotBodies)

            {

                if (robotBody.Path == "Main-MacroScript")

                {

                    robotBodyTemp = robotBody;

                    break;

                }

            }



            if (null != robotBodyTemp)

            {

                RobotBodies robotBodyNames = this.GetRobotBodiesByRobotProxy(robotProxy);

                foreach (RobotBody robotBody in robotBodies)

                {

                    if (robotBodyTemp.Name == "Main-" + robotBody.Name || robotBody.Path == "Main-MacroScript" || (robotBody.Name.ToLower()).LastIndexOf(".db") >= 0)

                    {

                        continue;

                    }

                    var fileName = Path.Combine(filePathName, robotBody.Name);

                    listPath.Add(fileName);

                }

            }



        }

    }

}

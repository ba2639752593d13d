/*
 * Supplies the cache folders the MATLAB service writes into: MatlabExecuteCache under
 * SpecialFolder.Temp, with MatlabExecuteScripts and MatlabExecuteExternal inside it. Each getter
 * creates its folder if it is missing, so callers can write straight into the returned path.
 */
using System.IO;
using Welvarix.FrameBase.Utility.Generic;

namespace Welvarix.BizBase.MatlabWcfServices
{
    internal class MatlabSpecialFolder : SpecialFolder
    {
        private static string MatlabExecute = "MatlabExecuteCache";
        private static string MatlabExecuteScripts = "MatlabExecuteScripts";
        private static string MatlabExecuteExternal = "MatlabExecuteExternal";

        public static string MatlabExecuteFolder
        {
            get
            {
                var temp = SpecialFolder.Temp;
                var matlabexecutedir = Path.Combine(temp, MatlabExecute);
                // Checked on every read, so a folder deleted while the service runs is recreated
                // on the next access.
                if (!Directory.Exists(matlabexecutedir))
                {
                    Directory.CreateDirectory(matlabexecutedir);
                }
                return matlabexecutedir;
            }
        }

        public static string MatlabExecuteScriptsFolder
        {
            get
            {
                // Going through MatlabExecuteFolder first ensures the parent exists before the
                // child is created.
                var matlabexecutedir = MatlabExecuteFolder;
                var matlabexecutescriptdir = Path.Combine(matlabexecutedir, MatlabExecuteScripts);
                if (!Directory.Exists(matlabexecutescriptdir))
                {
                    Directory.CreateDirectory(matlabexecutescriptdir);
                }
                return matlabexecutescriptdir;
            }
        }

        public static string MatlabExecuteExternalFolder
        {
            get
            {
                var matlabexecutedir = MatlabExecuteFolder;
                var matlabexecutedependdir = Path.Combine(matlabexecutedir, MatlabExecuteExternal);
                if (!Directory.Exists(matlabexecutedependdir))
                {
                    Directory.CreateDirectory(matlabexecutedependdir);
                }
                return matlabexecutedependdir;
            }
        }

    }
}

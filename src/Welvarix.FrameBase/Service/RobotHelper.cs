using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Welvarix.FrameBase.RobotProxy;
using Welvarix.FrameBase.RobotProxy.TransactionEntity;
using Welvarix.FrameBase.Utility;

namespace Welvarix.FrameBase.Service
{
    /// <summary>
    /// Opens robots: a .bot package (unpacked to the temporary robot folder) or any other file,
    /// which becomes a robot with that file as its one body.
    /// </summary>
    public static class RobotHelper
    {
        /// <summary>
        /// Null when the file is missing or cannot be read.
        /// </summary>
        public static IRobotProxy GetRobotProxy(string filePath)
        {
            try
            {
                if (!File.Exists(filePath)) return null;
                if (!string.Equals(Path.GetExtension(filePath), RobotManifest.PackageExtension, StringComparison.OrdinalIgnoreCase))
                {
                    DefaultRobotProxy document = new DefaultRobotProxy(Path.GetDirectoryName(Path.GetFullPath(filePath)));
                    document.SetManifest(RobotManifest.ForDocument(filePath));
                    return document;
                }
                string folder = RobotManifest.Unpack(filePath);
                DefaultRobotProxy proxy = RobotManifest.CreateProxy(folder);
                proxy.SetContentFolder(folder);
                return proxy;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The package in the GRC folder with that robot ID, else the Office document there (as the toolbox lists it) with that ID, or null.
        /// </summary>
        public static IRobotProxy GetRobotProxy(Guid robotId)
        {
            if (!Directory.Exists(Compass.GRC)) return null;
            string file = Directory.GetFiles(Compass.GRC, "*" + RobotManifest.PackageExtension).FirstOrDefault(f => RobotManifest.ReadRobotID(f) == robotId);
            if (file != null) return GetRobotProxy(file);
            return Directory.GetFiles(Compass.GRC, "*.docx").Concat(Directory.GetFiles(Compass.GRC, "*.xlsx")).Select(GetRobotProxy)
                .FirstOrDefault(p => p != null && p.GetRobotID() == robotId);
        }
    }

    /// <summary>
    /// The parameters the form designer edits.
    /// </summary>
    public static class ParametersHelper
    {
        public static Parameters Current { get; private set; }

        public static Parameters GetRobotParameters(string path)
        {
            IRobotProxy proxy = RobotHelper.GetRobotProxy(path);
            Parameters parameters = proxy == null ? null : JsonConvert.DeserializeObject<Parameters>(proxy.GetParameters());
            return parameters ?? new Parameters();
        }

        public static void SetParameters(Parameters parameters)
        {
            Current = parameters;
        }
    }
}

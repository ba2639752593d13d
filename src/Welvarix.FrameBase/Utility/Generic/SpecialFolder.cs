/*
 * Gives the Welvarix subfolder of the temp or common application data folder, creating it on each
 * read so callers can write into it at once.
 */
using System;
using System.IO;

namespace Welvarix.FrameBase.Utility.Generic
{
    /// <summary>
    /// Welvarix folders below the system folders, created when read.
    /// </summary>
    public class SpecialFolder
    {
        /// <summary>
        /// A protected constructor: the class has only static members, and subclasses can still
        /// derive from it.
        /// </summary>
        protected SpecialFolder()
        {
        }

        public static string Temp
        {
            get { return Create(Path.GetTempPath()); }
        }

        public static string CommonApplicationData
        {
            get { return Create(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)); }
        }

        private static string Create(string systemFolder)
        {
            string folder = Path.Combine(systemFolder, "Welvarix");
            // CreateDirectory does nothing when the folder exists, so each read succeeds either
            // way, and each read touches the file system.
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Welvarix.FrameBase.Config.File.Ini;
using Welvarix.FrameBase.Utility.Generic;

namespace Welvarix.FrameBase.Utility
{
    /// <summary>
    /// Folders named by Config\Welvarix.config.
    /// </summary>
    public static class Compass
    {
        /// <summary>
        /// The robot packages folder (GRC element, relative to the program; default GRC).
        /// </summary>
        public static string GRC
        {
            get
            {
                string grc = ConfigFile.Read("GRC");
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, grc.Length == 0 ? "GRC" : grc);
            }
        }

        /// <summary>
        /// The image cache folder (ImageCacheDir element; default ImageCache in the temporary
        /// folder), created when read; empty when it cannot be created.
        /// </summary>
        public static string WelvarixImageCacheDir
        {
            get
            {
                try
                {
                    string dir = ConfigFile.Read("ImageCacheDir");
                    dir = dir.Length == 0 ? Path.Combine(SpecialFolder.Temp, "ImageCache") : dir;
                    Directory.CreateDirectory(dir);
                    return dir;
                }
                catch (System.Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Creates the folder when missing; with clear set, an existing folder is emptied first.
        /// </summary>
        public static void CreateFileFolder(string path, bool clear)
        {
            if (clear && Directory.Exists(path)) Directory.Delete(path, true);
            Directory.CreateDirectory(path);
        }
    }

    public static class WelvarixConfigManager
    {
        /// <summary>
        /// WorkDir element; default Welvarix in My Documents.
        /// </summary>
        public static string GetWorkDir()
        {
            string dir = ConfigFile.Read("WorkDir");
            return dir.Length == 0 ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Welvarix") : dir;
        }

        public static bool SetHistoryWorkDir(string historyPath)
        {
            try
            {
                ConfigFile.Write("HistoryWorkDir", historyPath);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool GetIsEnableMSOffice()
        {
            bool enabled;
            return bool.TryParse(ConfigFile.Read("IsEnableMSOffice"), out enabled) && enabled;
        }

        /// <summary>
        /// Creates the folder when missing; true when it exists afterwards.
        /// </summary>
        public static bool IsCreateDir(string dir)
        {
            Directory.CreateDirectory(dir);
            return Directory.Exists(dir);
        }

        public static Encoding GetTargetEncoding(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return GetEncoding(stream, Encoding.UTF8);
            }
        }

        /// <summary>
        /// The encoding the stream's byte order mark names, else defaultEncoding.
        /// </summary>
        public static Encoding GetEncoding(FileStream stream, Encoding defaultEncoding)
        {
            long position = stream.Position;
            byte[] bom = new byte[3];
            stream.Position = 0;
            int count = stream.Read(bom, 0, 3);
            stream.Position = position;
            if (count >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF) return Encoding.UTF8;
            if (count >= 2 && bom[0] == 0xFF && bom[1] == 0xFE) return Encoding.Unicode;
            if (count >= 2 && bom[0] == 0xFE && bom[1] == 0xFF) return Encoding.BigEndianUnicode;
            return defaultEncoding;
        }

        /// <summary>
        /// StandardControls element: the form designer controls to show (Name to Text).
        /// </summary>
        public static Dictionary<string, string> GetStandardControlNameList()
        {
            XElement controls = ConfigFile.Load().Element("StandardControls");
            return controls == null ? new Dictionary<string, string>()
                : controls.Elements("Control").ToDictionary(c => (string)c.Attribute("Name"), c => (string)c.Attribute("Text") ?? (string)c.Attribute("Name"));
        }
    }
}

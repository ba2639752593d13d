/*
 * Stores flat settings as child elements of the root in one XML file beside the program; every
 * Read and Write reloads the whole file.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Welvarix.FrameBase.Config.File.Ini
{
    /// <summary>
    /// Config\Welvarix.config beside the program (root WelvarixConfig); a missing file or element
    /// reads as empty.
    /// </summary>
    internal static class ConfigFile
    {
        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Welvarix.config"); }
        }

        public static XElement Load()
        {
            try
            {
                return XDocument.Load(FilePath).Root;
            }
            catch (System.Exception)
            {
                // A missing or unparsable file yields an empty root, so a later Write saves a file
                // holding only the new element.
                return new XElement("WelvarixConfig");
            }
        }

        public static string Read(string name)
        {
            return ((string)Load().Element(name) ?? string.Empty).Trim();
        }

        public static void Write(string name, string value)
        {
            XElement root = Load();
            root.SetElementValue(name, value);
            // Creates the Config folder on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            root.Save(FilePath);
        }
    }
}

/*
 * Reads, unpacks and writes robot packages. ReadRobotID parses the RobotID from the ZIP's manifest
 * without extracting, and Unpack extracts the package into a temp folder named by that ID when the
 * copy there is missing or stale. CreateProxy builds the proxy type the manifest names.
 * ForDocument builds an in-memory manifest that makes a single file look like a robot, and Write
 * assembles a manifest plus Logic.xaml and body entries into a new package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.FrameBase.Utility.Shell;

namespace Welvarix.FrameBase.RobotProxy.TransactionEntity
{
    /// <summary>
    /// The robot package (.bot): a ZIP holding Manifest.xml and the robot's files, unpacked once to
    /// the temporary Robots\&lt;RobotID&gt; folder.
    /// </summary>
    internal static class RobotManifest
    {
        public const string PackageExtension = ".bot";
        private const string ManifestName = "Manifest.xml";

        public static Guid ReadRobotID(string packageFile)
        {
            try
            {
                // Any failure returns Guid.Empty, such as a missing entry, bad XML, or a missing
                // or unparsable RobotID.
                XDocument manifest = XDocument.Parse(Encoding.UTF8.GetString(ZipFolder.ReadEntry(packageFile, ManifestName)));
                return Guid.Parse((string)manifest.Root.Element("RobotID"));
            }
            catch (System.Exception)
            {
                return Guid.Empty;
            }
        }

        public static string Unpack(string packageFile)
        {
            string folder = Path.Combine(SpecialFolder.Temp, "Robots", ReadRobotID(packageFile).ToString());
            string manifest = Path.Combine(folder, ManifestName);
            // Extracts again only when there is no manifest yet or the package was written after
            // it. A package saved after the last extraction is unpacked afresh; otherwise the
            // cached folder is reused.
            if (!File.Exists(manifest) || File.GetLastWriteTimeUtc(manifest) < File.GetLastWriteTimeUtc(packageFile))
            {
                ZipFolder.Extract(packageFile, folder);
            }
            return folder;
        }

        /// <summary>
        /// The proxy class the manifest names (ProxyAssembly, ProxyClass), else DefaultRobotProxy.
        /// </summary>
        public static DefaultRobotProxy CreateProxy(string folder)
        {
            XElement root = XDocument.Load(Path.Combine(folder, ManifestName)).Root;
            string className = (string)root.Element("ProxyClass");
            // The returned proxy is built with the parameterless constructor and so has no content
            // folder; its manifest reads as empty until SetContentFolder or SetManifest is called.
            if (string.IsNullOrEmpty(className)) return new DefaultRobotProxy();
            string assemblyName = (string)root.Element("ProxyAssembly");
            string assemblyFile = Path.Combine(folder, assemblyName);
            // A ProxyAssembly file inside the package folder is loaded by path; otherwise the name
            // without its extension is loaded by identity. GetType with true throws when the class
            // is not found.
            Assembly assembly = File.Exists(assemblyFile) ? Assembly.LoadFrom(assemblyFile) : Assembly.Load(Path.GetFileNameWithoutExtension(assemblyName));
            return (DefaultRobotProxy)Activator.CreateInstance(assembly.GetType(className, true));
        }

        /// <summary>
        /// A document as a robot: named after the file, which is its one (linked) body.
        /// </summary>
        public static XmlDocument ForDocument(string file)
        {
            string fullPath = Path.GetFullPath(file);
            // The RobotID is the MD5 hash of the lower-cased full path taken as a Guid, so the
            // same file always gets the same ID whatever its case. The body ID is new on each
            // call.
            XElement root = new XElement("Robot",
                new XElement("RobotID", new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(fullPath.ToLowerInvariant())))),
                new XElement("RobotName", Path.GetFileNameWithoutExtension(file)),
                new XElement("Bodies", new XElement("BodyItem",
                    new XElement("ID", Guid.NewGuid()),
                    new XElement("Name", Path.GetFileName(file)),
                    new XElement("Path", Path.GetDirectoryName(fullPath)),
                    new XElement("IsEntityFileLink", true))));
            XmlDocument document = new XmlDocument();
            document.LoadXml(root.ToString());
            return document;
        }

        /// <summary>
        /// Writes a package: attributes RobotType, RobotActivityType, TargetHost, RobotTargetHosts
        /// go to the manifest, RobotLogic to Logic.xaml, the body files to Bodies.
        /// </summary>
        public static void Write(string packageFile, string name, Dictionary<string, string> attributes, Parameters parameters, string[] bodyFiles)
        {
            // Missing attributes still produce their element, left empty.
            Func<string, XElement> attribute = key => new XElement(key, attributes != null && attributes.ContainsKey(key) ? attributes[key] : string.Empty);
            string[] files = bodyFiles ?? new string[0];
            // Parameter elements mirror what DefaultRobotProxy.GetParameters reads back. The
            // default value written is DefaultValue, or Value when that is null, formatted by
            // DataConvert for the parameter's data type.
            XElement root = new XElement("Robot",
                new XElement("RobotID", Guid.NewGuid()),
                new XElement("RobotName", name),
                new XElement("RobotDescription", string.Empty),
                attribute("RobotType"), attribute("RobotActivityType"), attribute("TargetHost"), attribute("RobotTargetHosts"),
                new XElement("Parameters", (parameters ?? new Parameters()).Select(p => new XElement("ParameterItem",
                    new XElement("ParameterID", p.ID),
                    new XElement("ParameterName", p.Name),
                    new XElement("ParameterDirection", p.Direction),
                    new XElement("AccessMode", p.AccessMode.ToString()),
                    new XElement("ParameterDataType", p.DataType),
                    new XElement("ParameterDefaultValue", DataConvert.ToString(p.DefaultValue ?? p.Value, DataConvert.ToDataTypes(p.DataType))),
                    new XElement("ParameterDesc", p.Description)))),
                new XElement("Bodies", files.Select(f => new XElement("BodyItem",
                    new XElement("ID", Guid.NewGuid()),
                    new XElement("Name", Path.GetFileName(f)),
                    new XElement("Path", string.Empty),
                    new XElement("Description", string.Empty),
                    new XElement("IsEntityFileLink", false)))));
            Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
            entries[ManifestName] = Encoding.UTF8.GetBytes(root.ToString());
            // Logic.xaml is written only when RobotLogic is present and non-empty.
            if (attributes != null && !string.IsNullOrEmpty(attributes.ContainsKey("RobotLogic") ? attributes["RobotLogic"] : null))
            {
                entries["Logic.xaml"] = Encoding.UTF8.GetBytes(attributes["RobotLogic"]);
            }
            foreach (string file in files)
            {
                // Entries are keyed by file name, so two body files with the same name leave one
                // entry holding the later file's bytes.
                entries["Bodies/" + Path.GetFileName(file)] = File.ReadAllBytes(file);
            }
            ZipFolder.Create(packageFile, entries);
        }
    }
}

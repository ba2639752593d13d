/*
 * Loads the program's Config\CommonProcessConfig.config on first use and answers lookups from it.
 * Host entries under Hosts/Host are chosen by their Version attribute, and settings under
 * Settings/Setting are chosen by Key. For a host that is found, missing attributes come back as
 * empty strings rather than null.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Welvarix.BizBase.Driver.CommonProcessConfig
{
    /// <summary>
    /// Reads Config\CommonProcessConfig.config beside the program once: the settings and the host programs by version.
    /// A relative FullPath is taken from the program's folder.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// Lazy reads the file once, on the first lookup, so a missing or malformed file throws
        /// from whichever call first reads Value, not when the type loads.
        /// </summary>
        private static readonly Lazy<XElement> m_Config = new Lazy<XElement>(() =>
            XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CommonProcessConfig.config")));

        public static SoftWareHostEntity GetHostEntity(string version)
        {
            // The first Host whose Version equals the argument exactly (ordinal, case-sensitive)
            // wins; no match returns null.
            XElement host = m_Config.Value.Elements("Hosts").Elements("Host").FirstOrDefault(h => (string)h.Attribute("Version") == version);
            if (host == null)
                return null;
            Func<string, string> value = name => (string)host.Attribute(name) ?? string.Empty;
            return new SoftWareHostEntity()
            {
                ProcessName = value("ProcessName"),
                SoftWareKey = value("SoftWareKey"),
                DefaultRootKey = value("DefaultRootKey"),
                InstallDir = value("InstallDir"),
                FullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value("FullPath")),
                StartupPath = value("StartupPath"),
                StartupName = value("StartupName"),
                StartArguments = value("StartArguments"),
                StartupSleepTime = value("StartupSleepTime")
            };
        }

        public static bool KeyExists(string key)
        {
            // A Setting with this Key counts as present even without a Value attribute, while
            // GetSettingValue gives "" for it just as for a missing key.
            return GetSetting(key) != null;
        }

        /// <summary>
        /// The value of the setting, or "" when there is none.
        /// </summary>
        public static string GetSettingValue(string key)
        {
            XElement setting = GetSetting(key);
            return setting == null ? string.Empty : (string)setting.Attribute("Value") ?? string.Empty;
        }

        private static XElement GetSetting(string key)
        {
            // If a key appears more than once, the first Setting in document order is used.
            return m_Config.Value.Elements("Settings").Elements("Setting").FirstOrDefault(s => (string)s.Attribute("Key") == key);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Xml.Linq;

namespace Welvarix.Core
{
    /// <summary>
    /// Strings and images of the registered resources, in the current language.
    /// </summary>
    public static class ResourceService
    {
        private static readonly List<ResourceManager> strings = new List<ResourceManager>();
        private static readonly List<ResourceManager> images = new List<ResourceManager>();

        internal static event EventHandler LanguageChanged;

        public static void RegisterNeutralStrings(ResourceManager manager)
        {
            lock (strings) strings.Add(manager);
        }

        public static void RegisterNeutralImages(ResourceManager manager)
        {
            lock (images) images.Add(manager);
        }

        /// <summary>
        /// The string of the key; "" when no registered resource has it.
        /// </summary>
        public static string GetString(string key)
        {
            lock (strings)
            {
                foreach (ResourceManager manager in strings)
                {
                    try
                    {
                        string value = manager.GetString(key, CultureInfo.CurrentUICulture);
                        if (value != null) return value;
                    }
                    catch (MissingManifestResourceException)
                    {
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The culture name of the user interface, e.g. zh-CN.
        /// </summary>
        public static string Language
        {
            get { return CultureInfo.CurrentUICulture.Name; }
            set
            {
                CultureInfo culture = CultureInfo.GetCultureInfo(value ?? string.Empty);
                Thread.CurrentThread.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                LanguageChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }

    public static class FileUtility
    {
        private static string applicationRootPath = AppDomain.CurrentDomain.BaseDirectory;

        public static string ApplicationRootPath
        {
            get { return applicationRootPath; }
            set { applicationRootPath = value; }
        }
    }

    /// <summary>
    /// Starts the core services of an application.
    /// </summary>
    public class CoreStartup
    {
        public CoreStartup(string applicationName)
        {
            PropertiesName = applicationName;
        }

        /// <summary>
        /// Name of the saved properties file (&lt;ApplicationRootPath&gt;\&lt;PropertiesName&gt;.xml).
        /// </summary>
        public string PropertiesName { get; set; }

        /// <summary>
        /// Applies the saved language (element Language of the properties file), if any.
        /// </summary>
        public void StartCoreServices()
        {
            try
            {
                string file = Path.Combine(FileUtility.ApplicationRootPath, PropertiesName + ".xml");
                if (!File.Exists(file)) return;
                string language = (string)XDocument.Load(file).Root.Element("Language");
                if (!string.IsNullOrEmpty(language)) ResourceService.Language = language;
            }
            catch (System.Exception)
            {
            }
        }
    }
}

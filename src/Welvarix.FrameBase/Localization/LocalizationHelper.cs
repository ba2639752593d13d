/*
 * Reads localized strings in two ways. GetString looks one string up once through a generated
 * resource class found by reflection. BindingString binds a dependency property to a
 * LocalizedString source, which re-reads the string for the current UI culture whenever
 * ResourceService raises LanguageChanged. Both fall back to the key itself.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using Welvarix.Core;

namespace Welvarix.FrameBase.Localization
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// The string of a resource class (a generated Package class, public or internal); the key
        /// itself when missing.
        /// </summary>
        public static string GetString(Type resourceClass, string key)
        {
            try
            {
                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                // Any failure lands in the catch and returns the key, such as a class without a
                // static ResourceManager (the null property makes this line throw) or missing
                // resources.
                ResourceManager manager = (ResourceManager)resourceClass.GetProperty("ResourceManager", flags).GetValue(null, null);
                PropertyInfo cultureProperty = resourceClass.GetProperty("Culture", flags);
                // The class's Culture wins when set; a missing property or a null value falls back
                // to the current UI culture.
                CultureInfo culture = (cultureProperty == null ? null : (CultureInfo)cultureProperty.GetValue(null, null)) ?? CultureInfo.CurrentUICulture;
                return manager.GetString(key, culture) ?? key;
            }
            catch (System.Exception)
            {
                return key;
            }
        }

        /// <summary>
        /// Binds the property to the string key of resource &lt;assemblyName&gt;.Language.&lt;baseName&gt;;
        /// the text follows ResourceService.Language.
        /// </summary>
        public static void BindingString(this DependencyObject target, DependencyProperty dp, string assemblyName, string baseName, string key)
        {
            // Prefers an already loaded assembly with that simple name. For example, assemblyName
            // Welvarix.Controls and baseName Package give the resource
            // Welvarix.Controls.Language.Package.
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName) ?? Assembly.Load(assemblyName);
            LocalizedString source = new LocalizedString(new ResourceManager(assemblyName + ".Language." + baseName, assembly), key);
            BindingOperations.SetBinding(target, dp, new Binding("Value") { Source = source, Mode = BindingMode.OneWay });
        }

        private class LocalizedString : INotifyPropertyChanged
        {
            private readonly ResourceManager manager;
            private readonly string key;

            public LocalizedString(ResourceManager manager, string key)
            {
                this.manager = manager;
                this.key = key;
                // Raising PropertyChanged for Value makes the one-way binding read Value again
                // under the new culture.
                ResourceService.LanguageChanged += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string Value
            {
                get
                {
                    try
                    {
                        // Always uses CurrentUICulture, never a resource class's Culture property.
                        return manager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
                    }
                    catch (MissingManifestResourceException)
                    {
                        return key;
                    }
                }
            }
        }
    }
}

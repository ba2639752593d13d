/*
 * Gives lazy access to the Package.resx strings of the target file windows. ResourceManager
 * creates one manager over the embedded resources on first use and keeps it. Culture holds an
 * optional override, null by default, which LocalizationHelper.GetString reads in place of the
 * current UI culture.
 */
namespace Welvarix.Controls.TargetFilePopWindows.Language
{
    /// <summary>
    ///   A strongly-typed resource class for the strings of the target file windows (Package.resx).
    /// </summary>
    internal class Package
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Package()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resources name, or lookups throw
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Welvarix.Controls.TargetFilePopWindows.Language.Package", typeof(Package).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}

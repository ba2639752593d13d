/*
 * Holds one converter entry read from the converter config: its Name, a Target assembly path
 * relative to the application base directory, the Type to instantiate, and a DisplayName localized
 * from Name.
 */
using System;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public class MarkedDocumentConverterEntity
    {
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string target;
        public string Target
        {
            get { return target; }
            set { target = value; }
        }

        private string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        private string displayName;
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }
    }
}

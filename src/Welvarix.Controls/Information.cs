/*
 * Holds one entry for the information grid: a description, file, project and location text, an
 * icon and a severity level. The text fields start empty, the icon null and the level Message, so
 * an entry with no icon gets a default one from the grid.
 */
using Welvarix.FrameBase.Service;

using System.Windows.Media;

namespace Welvarix.Controls
{
    public class Information:UniqueObject
    {
        private string _message= string.Empty;
        public string Description { get { return _message; } set { _message = value; } }

        private string _file= string.Empty;
        public string File { get { return _file; } set { _file = value; } }

        private string _project= string.Empty;
        public string Project { get { return _project; } set { _project = value; } }

        private string _location= string.Empty;
        public string Location { get { return _location; } set { _location = value; } }

        private ImageSource _icon= null;
        public ImageSource Icon { get { return _icon; } set { _icon = value; } }

        private InformationLevel level = InformationLevel.Message;
        public InformationLevel Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// Assigns the same defaults the field initializers already give, so a new entry never has
        /// null text.
        /// </summary>
        public Information()
        {
            Description = string.Empty;
            File = string.Empty;
            Project = string.Empty;
            Location = string.Empty;
            Icon = null;
            Level = InformationLevel.Message;
        }
    }

    /// <summary>
    /// The grid subscribes to this type's CollectionChanged to keep its per-level lists in step.
    /// </summary>
    public class InformationCollection : Welvarix.FrameBase.Service.UniqueObjectCollection<Information>
    {
    }
}

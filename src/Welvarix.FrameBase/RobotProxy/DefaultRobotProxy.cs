/*
 * Presents a robot stored as a folder through IRobotProxy. The constructor or SetContentFolder
 * loads Manifest.xml into m_manifestFile, and every getter reads that document afresh. Scalar
 * getters take the text of a root child. List getters turn Parameters, Bodies, Forms, Data and
 * Resources items into objects serialized to JSON, and the single-item getters deserialize that
 * JSON again, look the ID up and read the matching file under the content folder. Missing elements
 * read as empty strings or Guid.Empty, and a proxy without a folder reads as empty throughout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using Welvarix.FrameBase.Resource;
using Welvarix.FrameBase.Service;

namespace Welvarix.FrameBase.RobotProxy
{
    /// <summary>
    /// A robot read from its content folder: Manifest.xml (root Robot) describes it, and the files
    /// sit in Bodies, Forms, Data and Resources, with Logic.xaml and Icon.png beside the manifest.
    /// </summary>
    [Serializable]
    public class DefaultRobotProxy : IRobotProxy
    {
        protected string m_robotContentFolder;
        protected XmlDocument m_manifestFile = new XmlDocument();
        /// <summary>
        /// New for each proxy object, unlike GetRobotID, which comes from the manifest.
        /// </summary>
        private readonly Guid m_robotInstanceID = Guid.NewGuid();

        public DefaultRobotProxy()
        {
            LoadManifest();
        }

        public DefaultRobotProxy(string contentFolder)
        {
            // Must precede LoadManifest, which builds its path from this field. The parameterless
            // constructor leaves it null, so nothing is loaded there.
            m_robotContentFolder = contentFolder;
            LoadManifest();
        }

        /// <summary>
        /// Loads Manifest.xml of the content folder when there is one.
        /// </summary>
        protected virtual void LoadManifest()
        {
            string file = ContentPath("Manifest.xml");
            // A missing manifest leaves the document empty, and every manifest value then reads as
            // empty.
            if (file != null && File.Exists(file)) m_manifestFile.Load(file);
        }

        internal void SetContentFolder(string folder)
        {
            m_robotContentFolder = folder;
            m_manifestFile = new XmlDocument();
            // Unlike LoadManifest, this requires Manifest.xml. XmlDocument.Load throws when the
            // file is missing or malformed, after the folder and an empty document are already
            // set.
            m_manifestFile.Load(ContentPath("Manifest.xml"));
        }

        internal void SetManifest(XmlDocument manifest)
        {
            m_manifestFile = manifest;
        }

        public virtual string RobotContentFolder
        {
            get { return m_robotContentFolder; }
        }

        public virtual string GetRobotName()
        {
            return ManifestValue("RobotName");
        }

        public virtual object GetIcon()
        {
            string file = ContentPath("Icon.png");
            // Without a folder or Icon.png, the shared default icon from FrameBaseResources is
            // returned instead of file bytes.
            return file != null && File.Exists(file) ? File.ReadAllBytes(file) : FrameBaseResources.DefaultRobotIcon;
        }

        public virtual string GetRobotDescription()
        {
            return ManifestValue("RobotDescription");
        }

        public virtual string GetRobotActivityType()
        {
            return ManifestValue("RobotActivityType");
        }

        public virtual string GetRobotType()
        {
            return ManifestValue("RobotType");
        }

        public virtual string GetRobotTargetHost()
        {
            return ManifestValue("TargetHost");
        }

        public virtual Guid GetRobotID()
        {
            Guid id;
            // A missing or malformed RobotID gives Guid.Empty.
            return Guid.TryParse(ManifestValue("RobotID"), out id) ? id : Guid.Empty;
        }

        public virtual Guid GetRobotInstanceID()
        {
            return m_robotInstanceID;
        }

        public virtual string GetLogic()
        {
            string file = ContentPath("Logic.xaml");
            return file != null && File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        public virtual string GetParameters()
        {
            Parameters parameters = new Parameters();
            foreach (XmlElement item in Items("Parameters", "ParameterItem"))
            {
                Parameter parameter = new Parameter();
                parameter.ID = ToGuid(Value(item, "ParameterID"));
                parameter.Name = Value(item, "ParameterName");
                ParameterDirection direction;
                // A missing or unknown direction leaves the enum's default value.
                Enum.TryParse(Value(item, "ParameterDirection"), out direction);
                parameter.Direction = direction;
                string accessMode = Value(item, "AccessMode");
                // An empty AccessMode defaults to 2. Any other text must be an invariant-culture
                // integer, or int.Parse throws.
                parameter.AccessMode = accessMode.Length == 0 ? 2 : int.Parse(accessMode, CultureInfo.InvariantCulture);
                parameter.DataType = Value(item, "ParameterDataType");
                parameter.DefaultValue = Value(item, "ParameterDefaultValue");
                parameter.Description = Value(item, "ParameterDesc");
                parameters.Add(parameter);
            }
            return JsonConvert.SerializeObject(parameters);
        }

        public virtual object GetParameter(string key)
        {
            // Built by round-tripping GetParameters through JSON, then indexed by key on the
            // Parameters collection.
            return JsonConvert.DeserializeObject<Parameters>(GetParameters())[key];
        }

        /// <summary>
        /// The data items and the resources, each as {ID, Name, Path, Type}.
        /// </summary>
        public virtual string GetDataArchitecture()
        {
            return JsonConvert.SerializeObject(DataItems());
        }

        public virtual object GetData(Guid dataID)
        {
            // DataItems covers Data items and then Resources items, so the ID may name either.
            RobotResource item = DataItems()[dataID];
            if (item == null) return null;
            // The folder is chosen by where the ID is declared: an ID found among Data items reads
            // from Data, and any other from Resources. The file is always found by the item's
            // Name, not its Path.
            string file = ContentPath(Items("Data", "DataItem").Any(e => ToGuid(Value(e, "ID")) == dataID) ? "Data" : "Resources", item.Name);
            // File.Exists is false for a null path, so without a content folder this returns null.
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public virtual string GetBodiesArchitecture()
        {
            RobotBodies bodies = new RobotBodies();
            foreach (XmlElement item in Items("Bodies", "BodyItem"))
            {
                bool isLink;
                // Any text other than true or false counts as not a link.
                bool.TryParse(Value(item, "IsEntityFileLink"), out isLink);
                bodies.Add(new RobotBody { ID = ToGuid(Value(item, "ID")), Name = Value(item, "Name"), Path = Value(item, "Path"), Description = Value(item, "Description"), IsEntityFileLink = isLink });
            }
            return JsonConvert.SerializeObject(bodies);
        }

        /// <summary>
        /// The body file's bytes (a linked body is read from its own path), or null.
        /// </summary>
        public virtual object GetBody(Guid bodyID)
        {
            RobotBody body = JsonConvert.DeserializeObject<RobotBodies>(GetBodiesArchitecture())[bodyID];
            if (body == null) return null;
            // A linked body lives outside the package, and Path is its folder: Path C:\docs with
            // Name a.txt reads C:\docs\a.txt. Other bodies read Bodies\Name in the content folder.
            string file = body.IsEntityFileLink ? Path.Combine(body.Path, body.Name) : ContentPath("Bodies", body.Name);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public virtual string GetFormsArchitecture()
        {
            RobotForms forms = new RobotForms();
            foreach (XmlElement item in Items("Forms", "FormItem"))
            {
                forms.Add(new RobotForm { ID = ToGuid(Value(item, "ID")), Name = Value(item, "Name") });
            }
            return JsonConvert.SerializeObject(forms);
        }

        /// <summary>
        /// The form's XAML text, or null.
        /// </summary>
        public virtual object GetForm(Guid formID)
        {
            RobotForm form = JsonConvert.DeserializeObject<RobotForms>(GetFormsArchitecture())[formID];
            if (form == null) return null;
            string file = ContentPath("Forms", form.Name);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        private RobotResources DataItems()
        {
            RobotResources items = new RobotResources();
            foreach (XmlElement item in Items("Data", "DataItem").Concat(Items("Resources", "ResourceItem")))
            {
                items.Add(new RobotResource { ID = ToGuid(Value(item, "ID")), Name = Value(item, "Name"), Path = Value(item, "Path"), Type = Value(item, "Type") });
            }
            return items;
        }

        private string ManifestValue(string name)
        {
            // Looks only at direct children of the root; an empty document gives an empty string.
            return m_manifestFile.DocumentElement == null ? string.Empty : Value(m_manifestFile.DocumentElement, name);
        }

        private IEnumerable<XmlElement> Items(string listName, string itemName)
        {
            XmlElement list = m_manifestFile.DocumentElement == null ? null : m_manifestFile.DocumentElement[listName];
            // Only element children named itemName count; comments, text and other elements in the
            // list are skipped.
            return list == null ? Enumerable.Empty<XmlElement>() : list.ChildNodes.OfType<XmlElement>().Where(e => e.Name == itemName);
        }

        private static string Value(XmlElement element, string name)
        {
            // The indexer returns the first child element with that name, so any later duplicates
            // are ignored.
            XmlElement child = element[name];
            return child == null ? string.Empty : child.InnerText;
        }

        private static Guid ToGuid(string text)
        {
            Guid id;
            return Guid.TryParse(text, out id) ? id : Guid.Empty;
        }

        private string ContentPath(params string[] parts)
        {
            // Null when no folder is set. Otherwise, for example, folder R with parts Forms and
            // f.xaml gives R\Forms\f.xaml.
            return m_robotContentFolder == null ? null : Path.Combine(new[] { m_robotContentFolder }.Concat(parts).ToArray());
        }
    }
}

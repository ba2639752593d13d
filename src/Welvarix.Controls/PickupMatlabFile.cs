/*
 * Backs a templated WPF control that collects a script file, its input and output parameters,
 * grouped external reference files and a robot description. Its public properties read from and
 * write to template parts found in OnApplyTemplate. Until the control is loaded and the part
 * exists, each one returns an empty value or ignores writes. Picking a script rebuilds the
 * parameter list from the names the script selector reports, and picking a tree item shows that
 * item's description. SaveState writes all of this into one XML file, with the reference
 * categories and parameters XML-serialized as text inside elements, and OpenState reads that
 * layout back into the tree, the script selector and the parameter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welvarix.FrameBase.Utility;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Linq;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Localization;


namespace Welvarix.Controls
{
    public class PickupMatlabFile : Control, IPickupParameters
    {
       
        #region 输
        /// <summary>
        /// The guard tests the pickup part, but the value comes from the list box's collection;
        /// before load, or with no pickup part, a new empty collection is returned.
        /// </summary>
        public Parameters Parameters
        {
            get 
            {
                if (IsLoaded && pickupParameters!=null)
                    return partParameterListBox.Parameters;
                return new Parameters();
            }
        }

        /// <summary>
        /// There are no extra parameters; each call returns a new empty dictionary.
        /// </summary>
        public Dictionary<string, object> GetAddtionalParameters()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The source is the script file path, which is an empty string before load.
        /// </summary>
        public object PickupSource
        {
            get
            {
                return ScriptFilePath;
            }
            set
            {
            }
        }

        private string path;
        public string Path
        {
            set
            {
                path = value;
            }
            get
            {
                return path;
            }
        }

        /// <summary>
        /// Paths come in a fixed order: the script path first, then each reference's selected file
        /// in category and reference order. Empty paths are skipped and duplicates are kept. For
        /// example, a script a.m plus references b.m and an empty one gives [a.m, b.m]. Before
        /// load, both sources are empty, so the array is empty.
        /// </summary>
        public string[] GetAddtionalFiles()
        {
            List<string> result = new List<string>();
            if (!string.IsNullOrEmpty(ScriptFilePath))
            {
                result.Add(ScriptFilePath);
            }


            foreach (ExternalReferenceCategory category in ReferenceCategories)
            {
                foreach (ExternalReference item in category.References)
                {
                    if (!string.IsNullOrEmpty(item.SelectedFilePath))
                    {
                        result.Add(item.SelectedFilePath);
                    }
                }
            }

            return result.ToArray();
        }
        #endregion

        #region 属性定义


        /// <summary>
        /// Starts empty and is set only by the tree selection handler.
        /// </summary>
        internal static readonly DependencyProperty ExternalFileDescriptionProperty = 
            DependencyProperty.Register("ExternalFileDescription", typeof(string), typeof(PickupMatlabFile), 
            new UIPropertyMetadata(string.Empty));

        internal string ExternalFileDescription
        {
            get { return (string)GetValue(ExternalFileDescriptionProperty); }
            set { SetValue(ExternalFileDescriptionProperty, value); }
        }

        /// <summary>
        /// The function tree builds this collection on each read. Before load, or with no tree
        /// part, it is empty, so saving an unloaded control writes no categories.
        /// </summary>
        public ExternalReferenceCategoryCollection ReferenceCategories
        {
            get
            {
                if (IsLoaded && functionTree != null)
                    return functionTree.GetCategories();
                return new ExternalReferenceCategoryCollection();
            }
        }

        /// <summary>
        /// Input and output lists come from the pickup part rather than the list box. Both fall
        /// back to new empty collections before load.
        /// </summary>
        public Parameters InputParameters
        {
            get 
            {
                if (IsLoaded && pickupParameters != null)
                    return pickupParameters.GetInputParameters();
                return new Parameters();
            }
        }

        public Parameters OutputParameters
        {
            get 
            {
                if (IsLoaded && pickupParameters != null)
                    return pickupParameters.GetOutputParameters();
                return new Parameters();
            }
        }

        /// <summary>
        /// Before load, or with no script selector part, writes are dropped and reads give an empty
        /// string; the content property below follows the same rule.
        /// </summary>
        public string ScriptFilePath
        {
            get
            {
                if (IsLoaded && selectScriptFile != null)
                {
                    return selectScriptFile.ScriptFilePath;
                }
                return string.Empty ;
            }
            set
            {
                if (IsLoaded && selectScriptFile != null)
                {
                    selectScriptFile.ScriptFilePath = value;
                }
            }
        }

        public string ScriptFileContent
        {
            get
            {
                if (IsLoaded && selectScriptFile!=null)
                {
                    return selectScriptFile.ScriptFileContent;
                }
                return string.Empty;
            }
            set
            {
                if (IsLoaded && selectScriptFile != null)
                {
                    selectScriptFile.ScriptFileContent = value;
                }
            }
        }

        /// <summary>
        /// Maps directly to the template text box's Text, with the same load guard as the script
        /// properties.
        /// </summary>
        public string RobotDescription
        {
            get
            {
                if (IsLoaded && robotDescription != null)
                    return robotDescription.Text;
                return string.Empty;
            }
            set
            {
                if (IsLoaded && robotDescription != null)
                    robotDescription.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// Points the default style key at this type so WPF looks up this control's own theme style
        /// and template.
        /// </summary>
        static PickupMatlabFile()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PickupMatlabFile), new FrameworkPropertyMetadata(typeof(PickupMatlabFile)));

        }


        #region 控件引用
        /// <summary>
        /// Each reference stays null until OnApplyTemplate finds it, which is why the properties
        /// check IsLoaded and null first.
        /// </summary>
        private FunctionTree functionTree = null;
        private PickupParameters pickupParameters = null;
        private SelectScriptFile selectScriptFile = null;
        private TextBox robotDescription = null;
        private GroupBox groupExternalFiles = null;
        private GroupBox groupFileDescription = null;
        private GroupBox groupParameters = null;
        private GroupBox groupScript = null;
        private GroupBox groupRobotDescription = null;
        private ParameterListBox partParameterListBox = null;
        #endregion

        /// <summary>
        /// Every part is looked up by name and cast with "as"; a template missing a group box, the
        /// list box, function tree or script selector makes the wiring below throw.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            functionTree = Template.FindName("PART_FunctionTree", this) as FunctionTree;


            pickupParameters = Template.FindName("PART_PickupParameters", this) as PickupParameters;
            selectScriptFile = Template.FindName("PART_SelectScriptFile", this) as SelectScriptFile;
            robotDescription = Template.FindName("PART_RobotDescription", this) as TextBox;

            groupExternalFiles = Template.FindName("PART_GroupExternalFiles", this) as GroupBox;
            groupFileDescription = Template.FindName("PART_GroupFileDescription", this) as GroupBox;
            groupParameters = Template.FindName("PART_GroupParameters", this) as GroupBox;
            groupScript = Template.FindName("PART_GroupScript", this) as GroupBox;
            groupRobotDescription = Template.FindName("PART_GroupRobotDescription", this) as GroupBox;
            // Header strings are looked up in the assembly that contains Language.Package, under
            // the Package resource set, with one key per group box.
            string assemblyName = typeof(Language.Package).Assembly.GetName().Name;
            LocalizationHelper.BindingString(groupExternalFiles, GroupBox.HeaderProperty, assemblyName, "Package", "PickupMatlabFile_ExternalFilesGroup_Header");
            LocalizationHelper.BindingString(groupFileDescription, GroupBox.HeaderProperty, assemblyName, "Package", "PickupMatlabFile_FileDescriptionGroup_Header");
            LocalizationHelper.BindingString(groupParameters, GroupBox.HeaderProperty, assemblyName, "Package", "PickupMatlabFile_ParametersGroup_Header");
            LocalizationHelper.BindingString(groupScript, GroupBox.HeaderProperty, assemblyName, "Package", "PickupMatlabFile_ScriptGroup_Header");
            LocalizationHelper.BindingString(groupRobotDescription, GroupBox.HeaderProperty, assemblyName, "Package", "PickupMatlabFile_RobotDescriptionGroup_Header");

            // Rows added in the list box reach the pickup part through this event.
            partParameterListBox = Template.FindName("PART_ParameterListBox", this) as ParameterListBox;
            partParameterListBox.ParameterAdded += new ParameterEventHandle(partParameterListBox_ParameterAdded);


            functionTree.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(functionTree_SelectedItemChanged);
            selectScriptFile.ScriptFileSelected += new SelectScriptEventHandle(selectScriptFile_ScriptFileSelected);
        }

        #region 事件
        /// <summary>
        /// A null default, or one whose text is empty, becomes the number 0 before the parameter is
        /// registered with the pickup part. For example, a new row with a blank default is stored
        /// as 0.
        /// </summary>
        private void partParameterListBox_ParameterAdded(object sender, ParameterEventArgs e)
        {
            if (e.Parameter.DefaultValue == null || string.IsNullOrEmpty((e.Parameter.DefaultValue).ToString()))
            {
                e.Parameter.DefaultValue = 0;
            }
            pickupParameters.AddParameter(e.Parameter);
        }

        /// <summary>
        /// Choosing a script throws away every existing parameter and rebuilds the list from the
        /// names the selector reports. Inputs come first, then outputs. For example, inputs [x, y]
        /// and output [z] give three parameters in the order x, y, z. A null name array adds
        /// nothing for that direction.
        /// </summary>
        private void selectScriptFile_ScriptFileSelected(SelectScriptFile sender)
        {
            // The open row edit is canceled before the collection changes, because a DataGrid
            // throws on Items.Refresh while an edit transaction is pending.
            partParameterListBox.CancelEdit(DataGridEditingUnit.Row);
            partParameterListBox.Parameters.Clear();
            pickupParameters.Initialize();

            string[] inputNames = sender.GetInputParameters();
            string[] outputNames = sender.GetOutputParameters();

            if (inputNames != null)
            {
                foreach (string item in inputNames)
                {
                    Parameter newParameter = new Parameter();
                    newParameter.ID = Guid.NewGuid();
                    newParameter.Name = item;
                    // Every parameter taken from a script gets the two-dimensional double array
                    // type and a fresh Guid, whether it is an input or an output.
                    newParameter.DataType = "Double[,]";
                    newParameter.Direction = ParameterDirection.Input;
                    pickupParameters.AddParameter(newParameter);
                    partParameterListBox.Parameters.Add(newParameter);
                }
            }

            if (outputNames != null)
            {
                foreach (string item in outputNames)
                {
                    Parameter newParameter = new Parameter();
                    newParameter.ID = Guid.NewGuid();
                    newParameter.Name = item;
                    newParameter.DataType = "Double[,]";
                    newParameter.Direction = ParameterDirection.Output;
                    pickupParameters.AddParameter(newParameter);
                    partParameterListBox.Parameters.Add(newParameter);
                }
            }
            // Refresh makes the grid read the collection again after it was changed in place.
            partParameterListBox.Items.Refresh();
        }

        /// <summary>
        /// Only a FunctionItem selection updates the description; any other selection leaves the
        /// previous text shown.
        /// </summary>
        private void functionTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (functionTree.SelectedItem is FunctionItem)
            {
                ExternalFileDescription = (functionTree.SelectedItem as FunctionItem).FunctionDescription;
            }
        }
       
        #endregion

        /// <summary>
        /// With DTDs prohibited, a document that contains a DOCTYPE makes reading throw. The null
        /// resolver means no external resources are fetched.
        /// </summary>
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// Returns false when the file cannot be opened or parsed, or when the control is not
        /// loaded yet. Once past the parse, the stored script, description, reference categories
        /// and parameters replace what the control shows.
        /// </summary>
        public bool OpenState(string stateFilePath)
        {
            XElement xElement = null;
            try
            {
                using (XmlReader stateReader = XmlReader.Create(stateFilePath, CreateSafeReaderSettings()))
                {
                    xElement = XElement.Load(stateReader);
                }
            }
            catch
            {
                return false;
            }

            // The file has already been parsed at this point, but when the control is not loaded
            // nothing is applied and the method returns false.
            if (IsLoaded)
            {
                functionTree.Initialize();

                // Element returns null for a missing name, so a file that lacks any of these
                // elements throws here. Only the initial load sits inside the try.
                ScriptFileContent = xElement.Element("ScriptFileContent").Value;
                ScriptFilePath = xElement.Element("ScriptFilePath").Value;
                RobotDescription = xElement.Element("RobotDescription").Value;
                XElement externalReferenceCategoryElement = xElement.Element("ReferenceCategories");

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ExternalReferenceCategoryCollection));
                // The element's text holds a whole serialized collection, so a second reader with
                // the same settings parses it.
                StringReader categoryReader = new StringReader(externalReferenceCategoryElement.Value);
                ExternalReferenceCategoryCollection categorys = xmlSerializer.Deserialize(XmlReader.Create(categoryReader, CreateSafeReaderSettings())) as ExternalReferenceCategoryCollection;
                foreach (ExternalReferenceCategory category in categorys)
                {
                    // Categories are rebuilt through the tree's own methods, from each reference's
                    // signature, selected path and description, instead of being assigned as a
                    // collection.
                    FunctionItem item = functionTree.AddCategory(category.CategoryName);
                    foreach (ExternalReference reference in category.References)
                    {
                        item.AddSubItem(reference.FunctionSignture, reference.SelectedFilePath, reference.FunctionDescription);

                    }
                }


                XElement parametersElement = xElement.Element("Parameters");
                XmlSerializer parametersSerializer = new XmlSerializer(typeof(Parameters));
                StringReader parametersReader = new StringReader(parametersElement.Value);
                Parameters readParameters = parametersSerializer.Deserialize(XmlReader.Create(parametersReader, CreateSafeReaderSettings())) as Parameters;

                // Resets the pickup parameters and the list box, then adds each saved parameter to
                // both.
                pickupParameters.Initialize();
                partParameterListBox.CancelEdit(DataGridEditingUnit.Row);
                partParameterListBox.Parameters.Clear();
                foreach (Parameter item in readParameters)
                {
                    pickupParameters.AddParameter(item);
                    partParameterListBox.Parameters.Add(item);
                }
                partParameterListBox.Items.Refresh();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects every property into one root element; an unloaded control still saves, with
        /// empty strings and empty collections. Returns false only when writing the file fails.
        /// </summary>
        public bool SaveState(string stateFilePath)
        {
            XElement xElement = new XElement("MatlabScriptFile");

            xElement.Add(new XElement("ScriptFileContent", ScriptFileContent));
            xElement.Add(new XElement("ScriptFilePath", ScriptFilePath));
            xElement.Add(new XElement("RobotDescription", RobotDescription));

            XmlSerializer categorySerializer = new XmlSerializer(typeof(ExternalReferenceCategoryCollection));
            // The serialized collection becomes the element's text, so it is escaped on save and
            // read back as a single string by OpenState.
            StringWriter categoryWriter = new StringWriter();
            categorySerializer.Serialize(categoryWriter, ReferenceCategories);
            xElement.Add(new XElement("ReferenceCategories", categoryWriter.ToString()));

            XmlSerializer parametersSerializer = new XmlSerializer(typeof(Parameters));
            StringWriter parametersWriter = new StringWriter();
            parametersSerializer.Serialize(parametersWriter, Parameters);
            xElement.Add(new XElement("Parameters", parametersWriter.ToString()));

            // Only the file write is guarded, so serializer errors reach the caller.
            try
            {
                xElement.Save(stateFilePath);
            }
            catch
            {
                return false;
            }
            return true;
        }


    }


    /// <summary>
    /// Holds one named group of external references. A new instance has an empty name and an empty
    /// reference collection.
    /// </summary>
    public class ExternalReferenceCategory
    {
        private string categoryName;

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        private ExternalReferenceCollection references;

        public ExternalReferenceCollection References
        {
            get { return references; }
            set { references = value; }
        }
        public ExternalReferenceCategory()
        {
            CategoryName = string.Empty;
            References = new ExternalReferenceCollection();
        }

    }
    /// <summary>
    /// Named list type that XmlSerializer uses as the root when categories are saved and loaded.
    /// </summary>
    public class ExternalReferenceCategoryCollection : List<ExternalReferenceCategory>
    {


    }
    /// <summary>
    /// The script selector passes itself as sender, and the handler reads the parameter names from
    /// it.
    /// </summary>
    public delegate void SelectScriptEventHandle(SelectScriptFile sender);
}

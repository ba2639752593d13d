namespace Welvarix.ToolBase.OpenLogic.Core.Language {
    using System;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Package {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Package() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welvarix.ToolBase.OpenLogic.Core.Language.Package", typeof(Package).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Assembly_CancelButton_Content {
            get {
                return ResourceManager.GetString("Assembly_CancelButton_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string Assembly_OKButton_Content {
            get {
                return ResourceManager.GetString("Assembly_OKButton_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logic.
        /// </summary>
        internal static string ControllerGroup_Header {
            get {
                return ResourceManager.GetString("ControllerGroup_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Type.
        /// </summary>
        internal static string DynamicPropertiesDialog_DataTypeColumn_Header {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_DataTypeColumn_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DefaultValue.
        /// </summary>
        internal static string DynamicPropertiesDialog_DefaultValueColumn_Header {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_DefaultValueColumn_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Double click the parameter value to modify&#xd;&#xa;.
        /// </summary>
        internal static string DynamicPropertiesDialog_DynamicsBlock_Text {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_DynamicsBlock_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable.
        /// </summary>
        internal static string DynamicPropertiesDialog_NameColumn_Header {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_NameColumn_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter.
        /// </summary>
        internal static string DynamicPropertiesDialog_ParameterTab_Header {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_ParameterTab_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Editable&#xd;&#xa;.
        /// </summary>
        internal static string DynamicPropertiesDialog_StaticsBlock_Text {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_StaticsBlock_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dynamic Properties.
        /// </summary>
        internal static string DynamicPropertiesDialog_Window_Title {
            get {
                return ResourceManager.GetString("DynamicPropertiesDialog_Window_Title", resourceCulture);
            }
        }
        
        internal static string OpenLogicCore_Propdp_ControlViewHeader {
            get {
                return ResourceManager.GetString("OpenLogicCore_Propdp_ControlViewHeader", resourceCulture);
            }
        }
        
        internal static string OpenLogicCore_Propdp_DataViewHeader {
            get {
                return ResourceManager.GetString("OpenLogicCore_Propdp_DataViewHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Properties.
        /// </summary>
        internal static string SimpleRobot_EditPropertiesMenu_Header {
            get {
                return ResourceManager.GetString("SimpleRobot_EditPropertiesMenu_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        internal static string SimpleRobot_TopMenu_Header {
            get {
                return ResourceManager.GetString("SimpleRobot_TopMenu_Header", resourceCulture);
            }
        }
    }
}

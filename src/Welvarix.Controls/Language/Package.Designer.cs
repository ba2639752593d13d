namespace Welvarix.Controls.Language
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // 此类是自动被 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Package
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Package()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welvarix.Controls.Language.Package", typeof(Package).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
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

        /// <summary>
        ///   查找类似 &quot;浏览&quot; 的本地化字符串。
        /// </summary>
        internal static string Assembly_BrowseButton_Content
        {
            get
            {
                return ResourceManager.GetString("Assembly_BrowseButton_Content", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;取消&quot; 的本地化字符串。
        /// </summary>
        internal static string Assembly_CancelButton_Content
        {
            get
            {
                return ResourceManager.GetString("Assembly_CancelButton_Content", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;确定&quot; 的本地化字符串。
        /// </summary>
        internal static string Assembly_OKButton_Content
        {
            get
            {
                return ResourceManager.GetString("Assembly_OKButton_Content", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;删除&quot; 的本地化字符串。
        /// </summary>
        internal static string FunctionItem_ContextMenu_Delete
        {
            get
            {
                return ResourceManager.GetString("FunctionItem_ContextMenu_Delete", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;更改&quot; 的本地化字符串。
        /// </summary>
        internal static string FunctionItem_ContextMenu_Modify
        {
            get
            {
                return ResourceManager.GetString("FunctionItem_ContextMenu_Modify", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;添加新外部文件...&quot; 的本地化字符串。
        /// </summary>
        internal static string FunctionItem_FileItem_Header
        {
            get
            {
                return ResourceManager.GetString("FunctionItem_FileItem_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;该项已存在&quot; 的本地化字符串。
        /// </summary>
        internal static string FunctionItem_Messages_ItemExist
        {
            get
            {
                return ResourceManager.GetString("FunctionItem_Messages_ItemExist", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;不可为空&quot; 的本地化字符串。
        /// </summary>
        internal static string FunctionItem_Messages_ValueCantEmpty
        {
            get
            {
                return ResourceManager.GetString("FunctionItem_Messages_ValueCantEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;添加类别...&quot; 的本地化字符串。
        /// </summary>
        internal static string FunctionTree_AddCategory_Header
        {
            get
            {
                return ResourceManager.GetString("FunctionTree_AddCategory_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;Excel文件&quot; 的本地化字符串。
        /// </summary>
        internal static string PickupMatlabFile_ExternalFilesGroup_Header
        {
            get
            {
                return ResourceManager.GetString("PickupMatlabFile_ExternalFilesGroup_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;参数&quot; 的本地化字符串。
        /// </summary>
        internal static string PickupMatlabFile_ParametersGroup_Header
        {
            get
            {
                return ResourceManager.GetString("PickupMatlabFile_ParametersGroup_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;脚本&quot; 的本地化字符串。
        /// </summary>
        internal static string PickupMatlabFile_ScriptGroup_Header
        {
            get
            {
                return ResourceManager.GetString("PickupMatlabFile_ScriptGroup_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;Matlab脚本文件:&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_FunctionDescription_Text
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_FunctionDescription_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;函数签名:&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_FunctionSignature_Text
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_FunctionSignature_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;外部文件不存在&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_Messages_FileDontExist
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_Messages_FileDontExist", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;安装脚本时发生错误.&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_Messages_InstallError
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_Messages_InstallError", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;签名不可为空&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_Messages_SigntureEmpty
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_Messages_SigntureEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;脚本文件 | *.m&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_OpenFileDialog_Filter
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_OpenFileDialog_Filter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;选择脚本文件&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_SelectFileBlock_Text
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_SelectFileBlock_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;Select External File&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectExternalFile_Window_Title
        {
            get
            {
                return ResourceManager.GetString("SelectExternalFile_Window_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;脚本文件 | *.m&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectScriptFile_OpenFileDialog_Filter
        {
            get
            {
                return ResourceManager.GetString("SelectScriptFile_OpenFileDialog_Filter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 &quot;Matlab脚本文件&quot; 的本地化字符串。
        /// </summary>
        internal static string SelectScriptFile_SelectFile_Text
        {
            get
            {
                return ResourceManager.GetString("SelectScriptFile_SelectFile_Text", resourceCulture);
            }
        }
    }
}

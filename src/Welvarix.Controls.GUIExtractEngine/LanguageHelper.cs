/*
 * Resolves localized strings for the extract-engine dialogs by building keys under one common
 * prefix and reading them from ResourceService; two labels are read through WelvarixLanguageHelper
 * instead. Each getter does a fresh lookup on every read, and nothing is cached. A few getters
 * catch failures and return a fixed English fallback, while the rest let any lookup error reach
 * the caller. MarkedDocumentConverterManager uses the key-building method to produce converter
 * display names.
 */
using System.Text;
using Welvarix.Core;
using Welvarix.Controls.ResourcesLanguage;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    /// <summary>
    /// Supplies localized UI labels and messages, each looked up by a key under
    /// "Welvarix.Controls.GUIExtractEngineParameters." through ResourceService or
    /// WelvarixLanguageHelper.
    /// </summary>
    public class LanguageHelper
    {
        /// <summary>
        /// These are bare setting names for callers; unlike the getters below, this class neither
        /// prefixes nor looks them up.
        /// </summary>
        public const string TargetHostFileName = "TargetHostFileName";
        public const string TargetHostSrcFilePath = "TargetHostSrcFilePath";
        public const string IsSelectCopyFile = "IsSelectCopyFile";
        public const string TemplateOutputPath = "TemplateOutputPath";
        public const string TargetHostFilePath = "TargetHostFilePath";
        public const string IsTargetHostFileSame = "IsTargetHostFileSame";
        public const string IsTargetHostWindowPop = "IsTargetHostWindowPop";

        /// <summary>
        /// The class holds no state, so creating one per use, as GetAllConverters does, costs only
        /// the lookups themselves.
        /// </summary>
        public LanguageHelper()
        { }

        /// <summary>
        /// Every ResourceService-based getter goes through here and then calls ToString, so a null
        /// from the lookup surfaces as a NullReferenceException in that getter.
        /// </summary>
        private object GetValue(string key)
        {
            return ResourceService.GetString(key);
        }

        public string GetmessageTitle
        {
            get
            {
                // Any exception, including one caused by a null lookup result, yields the fixed
                // caption "MessageTitle".
                try
                {
                    return GetValue("Welvarix.Controls.GUIExtractEngineParameters.MessageBoxTitle").ToString();
                }
                catch
                {
                    return "MessageTitle";
                }
            }
        }

        public string GetmsgSelectPara
        {
            get
            {
                // There is no try here, so a failed or null lookup propagates to the caller, as in
                // the other getters that lack a catch.
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.MsgSelectParameter").ToString();
            }
        }

        public string GetmsgParaNameNotNull
        {
            get
            {
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.MsgParaNameNotNull").ToString();
            }
        }

        public string GetlblSelectInputFile
        {
            get 
            {
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.lblSelectInputFile").ToString();
            }
        }

        public string GetlblSelectOutputFile
        {
            get 
            {
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.lblSelectOutputFile").ToString();
            }
        }

        public string GetMsgImportRepeat
        {
            get 
            {
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.MsgImportRepeat").ToString();
            }
        }

        public string GetlblGetInputFileParameter
        {
            get 
            {
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.lblGetInputFileParameter").ToString();
            }
        }

        public string GetlblGetOutputFileParameter
        {
            get
            {
                return GetValue("Welvarix.Controls.GUIExtractEngineParameters.lblGetOutputFileParameter").ToString();
            }
        }

        public string GetInputFileTitle
        {
            // This follows the same one-line pattern: the prefix plus a fixed key, with no
            // fallback.
            get { return GetValue("Welvarix.Controls.GUIExtractEngineParameters.InputFileTitle").ToString(); }
        }

        public string GetOutputFileTitle
        {
            get { return GetValue("Welvarix.Controls.GUIExtractEngineParameters.OutputFileTitle").ToString(); }
        }

        public string GetMsgSelectText
        {
            get { return GetValue("Welvarix.Controls.GUIExtractEngineParameters.MsgSelectText").ToString(); }
        }

        public string GetlblSelectTargetHost
        {
            get { return GetValue("Welvarix.Controls.GUIExtractEngineParameters.lblSelectTargetHost").ToString(); }
        }

        public string GetSelectParameterTitle
        {
            get { return GetValue("Welvarix.Controls.GUIExtractEngineParameters.SelectParameterTitle").ToString(); }
        }

        /// <summary>
        /// Builds the full key from a short name, for example "Word" becomes
        /// "Welvarix.Controls.GUIExtractEngineParameters.Word"; the converter manager uses this
        /// with converter names.
        /// </summary>
        public string GetGetParameterModel(string key)
        {
            string name = "Welvarix.Controls.GUIExtractEngineParameters." + key;
            // An exception here escapes into GetAllConverters, where it stops the whole converter
            // list from being built.
            return GetValue(name).ToString();
        }

        public string GetlblSelectSupportFile
        {
            get
            {
                // Reads through WelvarixLanguageHelper with a separate section and key rather than
                // through GetValue, so its missing-key behaviour is not the same as the other
                // getters.
                return WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.Controls.GUIExtractEngineParameters","SelectSupportFile");
            }
        }

        public string GetlblSelectHostFile
        {
            get
            {
                // This uses the same section and lookup path as GetlblSelectSupportFile, with the
                // key SelectHostFile.
                return WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.Controls.GUIExtractEngineParameters","SelectHostFile");
            }
        }

        public string GetHostSelectButtonName
        {
            get
            {
                // The value starts empty and is overwritten on both paths; a failed lookup gives
                // the English fallback "Select".
                string value = string.Empty;
                try
                {
                    value = GetValue("Welvarix.Controls.GUIExtractEngineParameters.btnSelect").ToString();
                }
                catch
                {
                    value = "Select";
                }
                return value;
            }
        }

        public string GetHostSelectLabelName
        {
            get
            {
                // This follows the same fallback pattern as GetHostSelectButtonName and returns
                // "Select File:" when the lookup fails.
                string value = string.Empty;
                try
                {
                    value = GetValue("Welvarix.Controls.GUIExtractEngineParameters.lblSelectFile").ToString();
                }
                catch
                {
                    value = "Select File:";
                }
                return value;
            }
        }
    }
}

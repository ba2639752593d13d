/*
 * Keeps a file's original and marked text, its parameters and a text mapping, and fills the marked
 * text by replacing each parameter's placeholder with a value. Placeholders are built by a new
 * WelvarixTxtParamterMapping whose mark text is FTPN, independent of the Mapping property. Both
 * ReplaceMarkedTextToValue overloads rewrite MarkedContent in place, so it must be set before they
 * are called. Each call removes placeholders that later calls can no longer find.
 */
using System.Collections.Generic;
using Namespaces = Welvarix.FrameBase;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    /// <summary>
    /// The output-side document. Its placeholders use the FTPN mark word, and names are added as
    /// given.
    /// </summary>
    public class OutputMarkedDocument : IMarkedDocument
    {
        /// <summary>
        /// Mapping starts as a new empty mapping and is null only if null is assigned.
        /// </summary>
        private Namespaces.Service.WelvarixTxtParamterMapping _mapping = new Namespaces.Service.WelvarixTxtParamterMapping();
        private List<Namespaces.Service.Parameter> param;
        private MarkDocumentType docType;
        private string fileName;
        private string fullPath;
        private string originalContent;
        private string markedContent;
        private string converter;
        public MarkDocumentType DocType
        {
            get
            {
                return docType;
            }
            set
            {
                docType = value;
            }
        }
        public Namespaces.Service.WelvarixTxtParamterMapping Mapping
        {
            get
            {
                return _mapping;
            }
            set
            {
                _mapping = value;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
        public string FullPath
        {
            get
            {
                return fullPath;
            }
            set
            {
                fullPath = value;
            }
        }
        public string OriginalContent
        {
            get
            {
                return originalContent;
            }
            set
            {
                originalContent = value;
            }
        }
        public string MarkedContent
        {
            get
            {
                return markedContent;
            }
            set
            {
                markedContent = value;
            }
        }
        public string Converter
        {
            get
            {
                return converter;
            }
            set
            {
                converter = value;
            }
        }
        /// <summary>
        /// Parameter Collection of the document.
        /// </summary>
        public List<Namespaces.Service.Parameter> Parameters
        {
            get
            {
                if (param == null)
                {
                    param = new List<Namespaces.Service.Parameter>();
                }
                return param;
            }
            // As in the getter, assigning null leaves the field null until the next read creates
            // an empty list.
            set
            {
                if (param == null)
                {
                    param = new List<Namespaces.Service.Parameter>();
                }
                param = value;
            }
        }
        /// <summary>
        /// Appending the parameter to the collection and return its name.
        /// </summary>
        /// <param name="para"></param>
        /// <param name="newParaName"></param>
        public void AppendParameter(Namespaces.Service.Parameter para, out string newParaName)
        {
            // No duplicate check is made; the name returned is the parameter's own name.
            Parameters.Add(para);
            newParaName = para.Name;
        }
        /// <summary>
        /// Produce the mark text of a parameter.
        /// </summary>
        /// <param name="parameterCode"></param>
        /// <returns></returns>
        public string MarkText(string parameterCode)
        {
            // A new mapping is built on every call, so the mark text depends only on the code and
            // FTPN, never on this document's Mapping.
            return new Namespaces.Service.WelvarixTxtParamterMapping() { ParameterMarkText = Namespaces.Utility.WelvarixConstWord.FTPN }.MarkText(parameterCode);
        }
        /// <summary>
        /// Replace the mark text to parameter value by parameter code.
        /// </summary>
        /// <param name="paraCode"></param>
        /// <param name="paraValue"></param>
        public void ReplaceMarkedTextToValue(string paraCode, string paraValue)
        {
            // string.Replace changes every occurrence, so a parameter marked in three places gets
            // the value in all three; a null paraValue removes the placeholders.
            MarkedContent = MarkedContent.Replace(this.MarkText(paraCode), paraValue);
        }
        /// <summary>
        /// Replace the mark text to parameter value by parameter.
        /// </summary>
        /// <param name="para"></param>
        public void ReplaceMarkedTextToValue(Namespaces.Service.Parameter para)
        {
            // A non-empty Value wins; otherwise a non-null DefaultValue is used through ToString;
            // otherwise the placeholder is removed. Example: Value "" with DefaultValue 5 writes
            // 5, and both null erase the mark.
            if (para.Value != null && !string.IsNullOrEmpty(para.Value.ToString()))
                MarkedContent = MarkedContent.Replace(this.MarkText(para.Name), para.Value.ToString());
            else if (para.DefaultValue != null)
                MarkedContent = MarkedContent.Replace(this.MarkText(para.Name), (para.DefaultValue).ToString());
            else
                MarkedContent = MarkedContent.Replace(this.MarkText(para.Name), "");


        }
    }
}

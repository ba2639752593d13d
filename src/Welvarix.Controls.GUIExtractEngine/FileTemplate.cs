/*
 * Holds a marked document in stored form: its type, an ID, a converter name, the original and
 * marked text, and the parameters found in it. The Parameters list is created on first read, so
 * callers can add to it without a null check. AppendParameter adds to that list and hands back the
 * parameter's own name unchanged. The original and marked text are stored as given, with no link
 * kept between them.
 */
using System.Collections.Generic;
using Namespaces = Welvarix.FrameBase;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    /// <summary>
    /// A stored form of a marked document with a string ID. It keeps no mapping or file path.
    /// </summary>
    public class FileTemplate
    {
        private List<Namespaces.Service.Parameter> param;
        private MarkDocumentType docType;
        private string id;
        private string converter;
        private string originalContent;
        private string markedContent;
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
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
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
            set
            {
                // The list created here is replaced at once by value, so assigning null leaves the
                // field null and the next read creates a fresh empty list.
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
            // No duplicate check is made: appending the same parameter twice gives two entries
            // with the same name.
            Parameters.Add(para);
            newParaName = para.Name;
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
    }
}

/*
 * Holds a document's original and marked text together with IDs, an executable, arguments and a
 * lazily created parameter collection. Parameters are appended to that collection, markers are
 * built from parameter codes, and ReplaceParameterToValue swaps every marker for a code in
 * MarkedContent with its value.
 */
using System;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    /// <summary>
    /// A document whose text carries "[WelvarixParameter:code]" markers standing for named
    /// parameters.
    /// </summary>
    public class MarkedDocument
    {
        private Parameters param;
        public Parameters Parameters
        {
            // The getter creates an empty collection on first read, so AppendParameter never adds
            // to null.
            get
            {
                if(param == null)
                {
                    param = new Parameters();
                }
                return param;
            }
            set
            {
                if(param == null)
                {
                    param = new Parameters();
                }
                // Assigning null is accepted, and the next read then replaces it with a fresh
                // empty collection.
                param = value;
            }
        }

        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private int templateId;
        public int TemplateID
        {
            get { return templateId; }
            set { templateId = value; }
        }

        private string originalContent;
        public string OriginalContent
        {
            get { return originalContent; }
            set { originalContent = value; }
        }

        private string markedContent;
        public string MarkedContent
        {
            get { return markedContent; }
            set { markedContent = value; }
        }

        private string exe;
        public string Executable
        {
            get { return exe; }
            set { exe = value; }
        }

        private string args;
        public string Arguments
        {
            get { return args; }
            set { args = value; }
        }

        public void AppendParameter(Parameter para, out string newParaName)
        {
            // Duplicates are not checked, and newParaName is simply the appended parameter's own
            // Name.
            Parameters.Add(para);
            newParaName = para.Name;
        }

        public string MarkTextAsParameter(string parameterCode)
        {
            // For the code "P1" this returns "[WelvarixParameter:P1]".
            return "[WelvarixParameter:" + parameterCode + "]";
        }

        public void ReplaceParameterToValue(string paraCode, string paraValue)
        {
            // String.Replace changes every occurrence of the marker, and a null paraValue removes
            // the marker; this throws if MarkedContent is null.
            this.MarkedContent = this.MarkedContent.Replace(MarkTextAsParameter(paraCode), paraValue);
        }
    }
}

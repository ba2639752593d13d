/*
 * Holds one input document's original text, marked text and parameter list, as filled in by the
 * converters. Converters register parameters through AppendParameter, which keeps names distinct,
 * and write marks made by MarkText into MarkedContent. ReplaceMarkedTextToValue later swaps those
 * marks for parameter values in MarkedContent. The remaining properties only store what they are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Namespaces = Welvarix.FrameBase;
using Welvarix.Controls.GUIExtractEngineLibrary.Converters;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public class InputMarkedDocument : IMarkedDocument
    {
        /// <summary>
        /// Starts as an empty mapping rather than null.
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
                // The list is created on first read, so callers can add to Parameters without
                // setting it.
                if (param == null)
                {
                    param = new List<Namespaces.Service.Parameter>();
                }
                return param;
            }
            set
            {
                // Assigning null is allowed; the next read then starts a fresh empty list.
                if (param == null)
                {
                    param = new List<Namespaces.Service.Parameter>();
                }
                param = value;
            }
        }
        /// <summary>
        /// Appending the parameter to the collection.If the collection already has the 
        /// paraneter,it will rename the new parameter and return the name .
        /// </summary>
        /// <param name="para"></param>
        /// <param name="newParaName"></param>
        public void AppendParameter(Namespaces.Service.Parameter para, out string newParaName)
        {
            // Counts the existing names that start with the new name. With "id" and "id1" present,
            // count starts at 2 and a new "id" becomes "id2"; with only "id", it becomes "id1".
            int count = Parameters.Count(s => s.Name.StartsWith(para.Name));
            if (Parameters.Any(s => s.Name == para.Name))
            {
                while (Parameters.Any(s => s.Name == para.Name + count)) count++;
                para.Name += count.ToString();
                Parameters.Add(para);
                newParaName = para.Name;
            }
            else
            {
                Parameters.Add(para);
                newParaName = para.Name;
            }


        }
        /// <summary>
        /// Produce the mark text of a parameter.
        /// </summary>
        /// <param name="parameterCode"></param>
        /// <returns></returns>
        public string MarkText(string parameterCode)
        {
            // The mark is built the same way the converters built it, so the lookups in
            // ReplaceMarkedTextToValue find the marks they wrote.
            return new Namespaces.Service.WelvarixTxtParamterMapping() { ParameterMarkText = Namespaces.Utility.WelvarixConstWord.FTPV }.MarkText(parameterCode);
        }
        /// <summary>
        /// Replace the mark text to parameter value by parameter code.
        /// </summary>
        /// <param name="paraCode"></param>
        /// <param name="paraValue"></param>
        public void ReplaceMarkedTextToValue(string paraCode, string paraValue)
        {
            // Replaces every occurrence of the mark. MarkedContent must be set first, because
            // Replace on a null string throws.
            MarkedContent = MarkedContent.Replace(this.MarkText(paraCode), paraValue);
        }
        /// <summary>
        /// Replace the mark text to parameter value by parameter.
        /// </summary>
        /// <param name="para"></param>
        public void ReplaceMarkedTextToValue(Namespaces.Service.Parameter para)
        {
            // Value wins when its string form is non-empty, then DefaultValue, then an empty
            // string. Value "" with DefaultValue "5" writes "5", and both null simply remove the
            // mark.
            if (para.Value != null && !string.IsNullOrEmpty(para.Value.ToString()))
                MarkedContent = MarkedContent.Replace(this.MarkText(para.Name), para.Value.ToString());
            else if (para.DefaultValue != null)
                MarkedContent = MarkedContent.Replace(this.MarkText(para.Name), (para.DefaultValue).ToString());
            else
                MarkedContent = MarkedContent.Replace(this.MarkText(para.Name), "");


        }

    }
}

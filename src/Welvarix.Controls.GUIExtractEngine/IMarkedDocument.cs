/*
 * Defines a document of kind In or Out that holds original and marked text, a parameter list and a
 * mapping. It can append parameters, build a marker for a parameter code, and replace markers with
 * their values, either by code and value or by a Parameter.
 */
using System;
using System.Collections.Generic;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public interface IMarkedDocument
    {
        MarkDocumentType DocType { get; set; }

        WelvarixTxtParamterMapping Mapping { get; set; }

        string FileName { get; set; }

        string FullPath { get; set; }

        string OriginalContent { get; set; }

        string MarkedContent { get; set; }
        
        List<Parameter> Parameters { get; set; }

        void AppendParameter(Parameter para, out string newParaName);

        string MarkText(string parameterCode);

        void ReplaceMarkedTextToValue(string paraCode, string paraValue);

        void ReplaceMarkedTextToValue(Parameter para);

        string Converter { get; set; }
    }
}

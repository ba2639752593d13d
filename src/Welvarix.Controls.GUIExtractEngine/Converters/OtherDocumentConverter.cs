using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Welvarix.Controls.GUIExtractEngineLibrary.Converters
{
    /// <summary>
    /// Does no parsing. The whole file becomes the marked content and no parameters are added.
    /// </summary>
    public class OtherDocumentConverter : IMarkedDocumentConverter
    {
        /// <summary>
        /// Convert the file from the file with special keyword marked to the object with 
        /// marked document.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public InputMarkedDocument ConvertToInputMarkedDocument(string filePath)
        {
            InputMarkedDocument doc = new InputMarkedDocument();
            // Both directions read with the gb2312 code page. The key-value converters read their
            // output files with the default encoding instead.
            doc.MarkedContent = File.ReadAllText(filePath, System.Text.Encoding.GetEncoding("gb2312"));
            // The converter is recorded as a fixed short name here, while FileDocumentConverter
            // stores the full type name from GetType().
            doc.Converter = "OtherDocumentConverter";
            doc.DocType = MarkDocumentType.In;
            return doc;
        }

        /// <summary>
        /// Convert the file from the file with special keyword marked to the object with 
        /// marked document.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public OutputMarkedDocument ConvertToOutputMarkedDocument(string filePath)
        {
            OutputMarkedDocument doc = new OutputMarkedDocument();
            doc.MarkedContent = File.ReadAllText(filePath, System.Text.Encoding.GetEncoding("gb2312"));
            doc.Converter = "OtherDocumentConverter";
            doc.DocType = MarkDocumentType.Out;
            return doc;
        }

    }
}

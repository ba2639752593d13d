/*
 * Reads a text file of "key: value" or "key=value" lines and turns it into a marked document with
 * one parameter per such line. Both converters walk the file line by line and copy each raw line
 * into OriginalContent. They hand every key-value line to the document's AppendParameter, which
 * may rename the key, and write the returned name into the marked line. The input form keeps the
 * key and puts a mark in place of the value, while the output form puts the mark in place of the
 * key and keeps the value. Lines without a separator pass through unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Namespaces = Welvarix.FrameBase;

namespace Welvarix.Controls.GUIExtractEngineLibrary.Converters
{
    public class FileDocumentConverter : IMarkedDocumentConverter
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
            // The input side decodes the file as gb2312; the output side further down uses
            // ReadAllLines's default decoding instead.
            string[] txtLines = File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding("gb2312"));
            string[] splitedLine = new string[0];
            if (txtLines.Length > 0)
            {
                StringBuilder newMarkedContent = new StringBuilder();
                StringBuilder originalContent = new StringBuilder();
                string newParameterName = string.Empty;
                string parameterValue = string.Empty;
                foreach (string line in txtLines)
                {
                    char usedPairsIdentifier = new char();
                    // Every line, key-value or not, goes into OriginalContent first. AppendLine
                    // ends each one with Environment.NewLine, so the stored text ends with a line
                    // break even when the file did not.
                    originalContent.AppendLine(line);
                    if (HasKeyValuePairs(line, out usedPairsIdentifier))
                    {
                        splitedLine = line.Split(new[] { usedPairsIdentifier }, 2);
                        // HasKeyValuePairs has already found the separator in this line, so Split
                        // with a limit of 2 yields the text before its first occurrence and
                        // everything after it. A value such as "a=b=c" keeps "b=c" whole.
                        if (splitedLine.Length == 2)
                        {
                            newParameterName = splitedLine[0].Trim();
                            parameterValue = splitedLine[1].Trim();
                            Guid paraID = Guid.NewGuid();
                            // AppendParameter renames the parameter when its name is already
                            // taken. The out value overwrites newParameterName, so the marked line
                            // uses the renamed key.
                            doc.AppendParameter(new Namespaces.Service.Parameter()
                            {
                                ID = paraID,
                                Name = newParameterName,
                                DefaultValue = parameterValue,
                                DataType = Namespaces.Service.ParameterType.GetParameterType(parameterValue),
                                Direction = Namespaces.Service.ParameterDirection.In,
                                IsShowInForm = true
                            }, out newParameterName);
                            // The marked line drops the spacing around the key and the separator,
                            // so " port = 80 " becomes "port=" followed by the mark for "port".
                            newMarkedContent.AppendLine(newParameterName + (usedPairsIdentifier).ToString() + doc.MarkText(newParameterName));
                        }
                    }
                    else
                    {
                        newMarkedContent.AppendLine(line);
                    }
                }
                // These are set only when the file has at least one line. An empty file returns a
                // document with no parameters, null contents and the default DocType.
                doc.DocType = MarkDocumentType.In;
                // Records the converter's full type name, namespace included, rather than a short
                // name.
                doc.Converter = this.GetType().ToString();
                doc.MarkedContent = newMarkedContent.ToString();
                doc.OriginalContent = originalContent.ToString();
            }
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
            // Unlike the input side, this read uses ReadAllLines's default decoding rather than
            // gb2312.
            string[] txtLines = File.ReadAllLines(filePath);
            string[] splitedLine = new string[0];
            if (txtLines.Length > 0)
            {
                StringBuilder newMarkedContent = new StringBuilder();
                StringBuilder originalContent = new StringBuilder();
                string newParameterName = string.Empty;
                string parameterValue = string.Empty;
                foreach (string line in txtLines)
                {
                    char usedPairsIdentifier = new char();
                    originalContent.AppendLine(line);
                    if (HasKeyValuePairs(line, out usedPairsIdentifier))
                    {
                        splitedLine = line.Split(new[] { usedPairsIdentifier }, 2);
                        if (splitedLine.Length == 2)
                        {
                            newParameterName = splitedLine[0].Trim();
                            parameterValue = splitedLine[1].Trim();
                            Guid paraID = Guid.NewGuid();
                            doc.AppendParameter(new Namespaces.Service.Parameter()
                            {
                                ID = paraID,
                                Name = newParameterName,
                                DefaultValue = parameterValue,
                                DataType = Namespaces.Service.ParameterType.GetParameterType(parameterValue),
                                Direction = Namespaces.Service.ParameterDirection.Out,
                                IsShowInForm = true
                            }, out newParameterName);
                            // Here the mark stands for the key and the trimmed value stays, so
                            // "total = 12" becomes the mark for "total" followed by "=12".
                            newMarkedContent.AppendLine(doc.MarkText(newParameterName) + (usedPairsIdentifier).ToString() + parameterValue);
                        }
                    }
                    else
                    {
                        newMarkedContent.AppendLine(line);
                    }
                }

                doc.DocType = MarkDocumentType.Out;
                doc.Converter = this.GetType().ToString();
                doc.MarkedContent = newMarkedContent.ToString();
                doc.OriginalContent = originalContent.ToString();
            }
            return doc;
        }

        /// <summary>
        /// ':' is tried before '=', so a line holding both is split on ':' wherever it falls:
        /// "a=b:c" gives key "a=b" and value "c". When neither is found, pairsIdentifier is left as
        /// '\0'.
        /// </summary>
        private bool HasKeyValuePairs(string str, out char pairsIdentifier)
        {
            #region Judge the kind of Key-Value Document.
            char[] usedPairs = new char[] { ':', '=' };
            bool hasKeyValue = false;
            pairsIdentifier = new char();
            foreach (char aChar in usedPairs)
            {
                if (str.Contains(aChar))
                {
                    hasKeyValue = true;
                    pairsIdentifier = aChar;
                    break;
                }
            }
            #endregion
            return hasKeyValue;
        }

        private string GetParameterType(string value)
        {
            return null;
        }
    }
}

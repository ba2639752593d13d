/*
 * Turns a key-value text file into marked documents, treating the input and output sides
 * differently. The input side replaces each value with a mark while keeping the line's own
 * spacing. The output side leaves the text as it was and records where each value sits in
 * MarkedContent and under which group header it appears. These records go into a mapping keyed by
 * the parameter's ID. Lines without ':' or '=' pass through unchanged, and on the output side each
 * non-empty one becomes the current group name.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Namespaces = Welvarix.FrameBase;

namespace Welvarix.Controls.GUIExtractEngineLibrary.Converters
{
    public class TextDocumentConverter : IMarkedDocumentConverter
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
            // Decoded as gb2312 here, while the output side uses ReadAllLines's default decoding.
            string[] txtLines = File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding("gb2312"));
            string[] splitedLine = new string[0];
            if (txtLines.Length > 0)
            {
                StringBuilder newMarkedContent = new StringBuilder();
                StringBuilder originalContent = new StringBuilder();
                string newParameterName = string.Empty;
                string parameterValue = string.Empty;
                string oldParameterName = string.Empty;
                string oldParameterValue = string.Empty;
                foreach (string line in txtLines)
                {
                    char usedPairsIdentifier = new char();
                    originalContent.AppendLine(line);
                    if (HasKeyValuePairs(line, out usedPairsIdentifier))
                    {
                        splitedLine = line.Split(new[] { usedPairsIdentifier }, 2);
                        // The separator is known to be in the line, so Split with a limit of 2
                        // gives the key text and everything after the first separator.
                        if (splitedLine.Length == 2)
                        {
                            newParameterName = splitedLine[0].Trim();
                            parameterValue = splitedLine[1].Trim();
                            // The untrimmed parts rebuild the line with its original spacing,
                            // while the trimmed ones name the parameter and hold its default
                            // value.
                            oldParameterName = splitedLine[0];
                            oldParameterValue = splitedLine[1];
                            Guid paraID = Guid.NewGuid();
                            // AppendParameter may rename a taken key. The out value overwrites
                            // newParameterName, so the mark uses the stored name while the line
                            // keeps the original key text.
                            doc.AppendParameter(new Namespaces.Service.Parameter()
                            {
                                ID = paraID,
                                Name = newParameterName,
                                DefaultValue = parameterValue,
                                DataType = Namespaces.Service.ParameterType.GetParameterType(parameterValue),
                                Direction = Namespaces.Service.ParameterDirection.In,
                                IsShowInForm = true
                            }, out newParameterName);
                            // Replace swaps every occurrence of the trimmed value inside the
                            // untrimmed part. For " 1 " only the "1" becomes the placeholder and
                            // the spaces stay. An empty value gets the placeholder appended, because
                            // string.Replace with an empty old value throws.
                            newMarkedContent.AppendLine(oldParameterName + (usedPairsIdentifier).ToString() + (parameterValue.Length == 0 ? oldParameterValue + doc.MarkText(newParameterName) : oldParameterValue.Replace(parameterValue, doc.MarkText(newParameterName))));
                        }
                    }
                    else
                    {
                        newMarkedContent.AppendLine(line);
                    }
                }
                // Set only for a non-empty file; an empty one returns a document with null
                // contents.
                doc.DocType = MarkDocumentType.In;
                doc.Converter = "TextDocumentConverter";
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
            // Uses ReadAllLines's default decoding, unlike the input side.
            string[] txtLines = File.ReadAllLines(filePath);
            string[] splitedLine = new string[0];
            if (txtLines.Length > 0)
            {
                StringBuilder newMarkedContent = new StringBuilder();
                StringBuilder originalContent = new StringBuilder();
                string newParameterName = string.Empty;
                string parameterValue = string.Empty;
                string oldParameterName = string.Empty;
                string oldParameterValue = string.Empty;
                // Empty until the first line without a separator, so pairs above any header are
                // recorded with an empty group name.
                string currentGroupName = string.Empty;
                // One mapping collects the value positions for the whole file and is attached to
                // the document after the loop.
                Namespaces.Service.WelvarixTxtParamterMapping mapping = new Namespaces.Service.WelvarixTxtParamterMapping();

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
                            oldParameterName = splitedLine[0];
                            oldParameterValue = splitedLine[1];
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
                            // Rejoining the untrimmed parts with the separator reproduces the line
                            // exactly, because Split cut it at the first separator. No mark is
                            // written, so MarkedContent matches OriginalContent text for text and
                            // values are located by position instead.
                            newMarkedContent.AppendLine(oldParameterName + (usedPairsIdentifier).ToString() + oldParameterValue);
                            // The length of everything appended so far, including this line and
                            // its line break.
                            int startIndex = newMarkedContent.ToString().Length;
                            // This is the untrimmed value length, so leading spaces count. For "a=
                            // 5" the length is 2 and the recorded start points at the space.
                            int paraLength = oldParameterValue.Length;
                            // Steps back over the line break that AppendLine adds. For example,
                            // with 20 characters before the line "a=xyz" and "\r\n", the length
                            // after appending is 27, and 27 - 2 - 3 gives 22, the index of "xyz".
                            int realStartIndex = startIndex - Environment.NewLine.Length - paraLength;
                            // Ties the value's position to the raw key, the raw value and the
                            // group it was found under.
                            Namespaces.Service.WelvarixTxtMarkedHelper helper = new Namespaces.Service.WelvarixTxtMarkedHelper()
                            {
                                StartIndex = realStartIndex,
                                ValueLength = paraLength,
                                StartParameter = oldParameterName,
                                EndParameter = oldParameterValue,
                                GroupName = currentGroupName
                            };
                            // Set to the same value on every key-value line. A file with no such
                            // lines leaves the mapping's Direction as it was constructed.
                            mapping.Direction = Namespaces.Service.ParameterDirection.Out;
                            // Keyed by the same Guid given to the parameter, so a parameter can be
                            // matched to its location in the text.
                            mapping.TxtParameterMapping.Add(paraID, helper);
                        }
                    }
                    else
                    {
                        newMarkedContent.AppendLine(line);
                        // Empty lines leave the group unchanged, but a line of only spaces becomes
                        // a group, and a header seen twice is added to GroupName twice.
                        if (!String.IsNullOrEmpty(line))
                        {
                            currentGroupName = line;
                            mapping.GroupName.Add(currentGroupName);
                        }
                    }
                }
                // Attached only when the file has lines.
                doc.Mapping = mapping;

                doc.DocType = MarkDocumentType.Out;
                doc.Converter = "TextDocumentConverter";
                doc.MarkedContent = newMarkedContent.ToString();
                doc.OriginalContent = originalContent.ToString();
            }
            return doc;
        }
        /// <summary>
        /// Judge whether the way of key-value form is ":" or "=".
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pairsIdentifier"></param>
        /// <returns></returns>
        private bool HasKeyValuePairs(string str, out char pairsIdentifier)
        {
            #region Judge the kind of Key-Value Document.
            // ':' is tried before '=', so "a=b:c" is split on ':' into "a=b" and "c".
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

/*
 * Loads an XML file and turns every text node and attribute value into a parameter, replacing the
 * value in the DOM with its mark. Both public methods load the file with external resolution off,
 * capture the unmarked XML, walk the tree with TravellNodes, then serialize the changed tree,
 * indented, as MarkedContent. TravellNodes names a text parameter after its parent element and an
 * attribute parameter after the attribute. The converter's own AppendParameter adds a number to
 * names already used, so each mark stays distinct. Input and output differ only in the direction
 * given to each parameter and in the document type.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using Welvarix.Controls.GUIExtractEngineLibrary.Converters;
using Namespaces = Welvarix.FrameBase;

namespace Welvarix.Controls.GUIExtractEngineLibrary.Converters
{
    public class XMLDocumentConverter : IMarkedDocumentConverter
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
            // A load error or a missing file is passed on to the caller, as the text converters do.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referred to by the file are not
                // fetched during Load.
                xmlDoc.XmlResolver = null;
                if (File.Exists(filePath))
                {
                    xmlDoc.Load(filePath);
                    if (xmlDoc != null)
                    {
                        // Taken before TravellNodes rewrites the values, so OriginalContent holds
                        // the file's XML unmarked, as one unindented string.
                        doc.OriginalContent = xmlDoc.OuterXml;
                        // The XmlDocument itself is the root of the walk, so it starts at the
                        // document's children, such as the declaration and the root element.
                        TravellNodes(xmlDoc, doc, Namespaces.Service.ParameterDirection.In);
                    }
                }
                else
                {
                    throw new FileNotFoundException("The XML file was not found.", filePath);
                }
                StringWriter strWriter = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(strWriter);
                // Indented output means MarkedContent differs from OriginalContent in layout as
                // well as in the marked values.
                xmlWriter.Formatting = Formatting.Indented;
                xmlDoc.WriteTo(xmlWriter);
                // Pushes the writer's buffered output into the StringWriter before its text is
                // read on the next lines.
                xmlWriter.Flush();
                doc.DocType = MarkDocumentType.In;
                doc.MarkedContent = strWriter.ToString();
                doc.Converter = "XMLDocumentConverter";
            }
            catch (Exception)
            {
                throw;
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
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (File.Exists(filePath))
                {
                    xmlDoc.Load(filePath);
                    if (xmlDoc != null)
                    {
                        doc.OriginalContent = xmlDoc.OuterXml;
                        // Same walk as the input side, with every parameter created as Out.
                        TravellNodes(xmlDoc, doc, Namespaces.Service.ParameterDirection.Out);
                    }
                }
                else
                {
                    throw new FileNotFoundException("The XML file was not found.", filePath);
                }

                StringWriter strWriter = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(strWriter);
                xmlWriter.Formatting = Formatting.Indented;
                xmlDoc.WriteTo(xmlWriter);
                xmlWriter.Flush();
                doc.DocType = MarkDocumentType.Out;
                doc.MarkedContent = strWriter.ToString();
                doc.Converter = "XMLDocumentConverter";
            }
            catch (Exception)
            {
                throw;
            }
            return doc;
        }

        private string GetNodeParameterPath(XmlNode node)
        {
            StringBuilder path = new StringBuilder();
            XmlNode current = node.ParentNode;
            

            while (current != null && current.NodeType != XmlNodeType.Document)
            {
                path.Insert(0, current.Prefix);
                path.Insert(0, ",");
                current = current.ParentNode;
            }
            return path.ToString().Substring(1);
        }

        /// <summary>
        /// Recursively visits every descendant of pNode. Each Text node and each element attribute
        /// is registered as a parameter on markedDocument, and its value in the DOM is replaced by
        /// that parameter's mark.
        /// </summary>
        private void TravellNodes(XmlNode pNode, IMarkedDocument markedDocument, Namespaces.Service.ParameterDirection paraDirect)
        {
            if (pNode.HasChildNodes)
            {
                string currentNodePath = string.Empty;
                foreach (XmlNode node in pNode.ChildNodes)
                {
                    if (node.NodeType != XmlNodeType.Document)
                    {
                        switch (node.NodeType)
                        {
                            case XmlNodeType.Text:
                                // A text node takes its parent element's qualified name, so
                                // <price>9</price> becomes parameter "price". A second <price>
                                // elsewhere finds "price" taken, gets count 1 and becomes
                                // "price1".
                                currentNodePath = node.ParentNode.Name;
                                Guid key = Guid.NewGuid();
                                // The two branches differ only in the Direction given to the
                                // parameter.
                                if (paraDirect == Namespaces.Service.ParameterDirection.Out)
                                {
                                    Namespaces.Service.Parameter parameter = new Namespaces.Service.Parameter()
                                    {
                                        ID = key,
                                        Name = currentNodePath,
                                        DefaultValue = node.Value,
                                        DataType = Namespaces.Service.ParameterType.GetParameterType(node.Value),
                                        Direction = Namespaces.Service.ParameterDirection.Out,
                                        IsShowInForm = true
                                    };
                                    // This goes through the converter's own AppendParameter, which
                                    // renames a taken name for both directions.
                                    // OutputMarkedDocument.AppendParameter never renames.
                                    this.AppendParameter(parameter, out currentNodePath, markedDocument);
                                    // Overwrites the text in the DOM with the mark, which is what
                                    // later ends up in MarkedContent.
                                    node.Value = markedDocument.MarkText(currentNodePath);
                                }
                                else
                                {
                                    Namespaces.Service.Parameter parameter = new Namespaces.Service.Parameter()
                                    {
                                        ID = key,
                                        Name = currentNodePath,
                                        DefaultValue = node.Value,
                                        DataType = Namespaces.Service.ParameterType.GetParameterType(node.Value),
                                        Direction = Namespaces.Service.ParameterDirection.In,
                                        IsShowInForm = true
                                    };
                                    this.AppendParameter(parameter, out currentNodePath, markedDocument);
                                    node.Value = markedDocument.MarkText(currentNodePath);
                                }
                                break;
                            case XmlNodeType.Element:
                                // Each attribute becomes its own parameter named by its qualified
                                // name, with no element path. Same-named attributes on different
                                // elements are therefore told apart only by the numeric suffix.
                                if (node.Attributes.Count > 0)
                                {
                                    foreach (XmlAttribute attribute in node.Attributes)
                                    {
                                        // key was declared in the Text case, and C# scopes it over
                                        // the whole switch block, so it is reused here with a
                                        // fresh Guid.
                                        key = Guid.NewGuid();
                                        if (paraDirect == Namespaces.Service.ParameterDirection.Out)
                                        {
                                            Namespaces.Service.Parameter parameter = new Namespaces.Service.Parameter()
                                            {
                                                ID = key,
                                                Name = attribute.Name,
                                                DefaultValue = attribute.Value,
                                                DataType = Namespaces.Service.ParameterType.GetParameterType(attribute.Value),
                                                Direction = Namespaces.Service.ParameterDirection.Out,
                                                IsShowInForm = true
                                            };
                                            this.AppendParameter(parameter, out currentNodePath, markedDocument);
                                            attribute.Value = markedDocument.MarkText(currentNodePath);
                                        }
                                        else
                                        {
                                            Namespaces.Service.Parameter parameter = new Namespaces.Service.Parameter()
                                            {
                                                ID = key,
                                                Name = attribute.Name,
                                                DefaultValue = attribute.Value,
                                                DataType = Namespaces.Service.ParameterType.GetParameterType(attribute.Value),
                                                Direction = Namespaces.Service.ParameterDirection.In,
                                                IsShowInForm = true
                                            };
                                            this.AppendParameter(parameter, out currentNodePath, markedDocument);
                                            attribute.Value = markedDocument.MarkText(currentNodePath);
                                        }
                                    }
                                }
                                break;

                            // Only Text nodes carry values here; CDATA sections, whitespace and
                            // comments keep their content unmarked.
                            default:
                                break;
                        }

                        // A node's own text or attributes are handled before its children, so
                        // parameters are added, and suffixed, in document order.
                        if (node.HasChildNodes)
                        {
                            this.TravellNodes(node, markedDocument, paraDirect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds para to markedDocument.Parameters, renaming para itself when needed, and returns
        /// the stored name through newParaName for the caller to mark. Because it works through
        /// IMarkedDocument, the same renaming applies to input and output documents.
        /// </summary>
        private void AppendParameter(Namespaces.Service.Parameter para, out string newParaName, IMarkedDocument markedDocument)
        {
            // Only a name already taken is renamed. The suffix starts at the count of existing
            // names that start with it and grows until the new name is free, so with "id" and
            // "idx" present a new "id" becomes "id2", and "i" stays as it is.
            int count = markedDocument.Parameters.Count(s => s.Name.StartsWith(para.Name));
            if (markedDocument.Parameters.Any(s => s.Name == para.Name))
            {
                while (markedDocument.Parameters.Any(s => s.Name == para.Name + count)) count++;
                para.Name += count.ToString();
                markedDocument.Parameters.Add(para);
                newParaName = para.Name;
            }
            else
            {
                markedDocument.Parameters.Add(para);
                newParaName = para.Name;
            }
        }
    }
}

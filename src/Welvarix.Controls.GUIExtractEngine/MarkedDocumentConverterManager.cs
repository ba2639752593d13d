/*
 * Reads converter entries from MarkedDocumentConverter.config in the application base directory
 * and creates converters by name through reflection. GetConverter rereads and relocalizes the
 * whole config on each call, takes the first entry whose Name matches, loads its Target assembly
 * and creates its Type. The result is returned as IMarkedDocumentConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;

namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public class MarkedDocumentConverterManager
    {
        /// <summary>
        /// GetAllConverters assigns this field when entries exist, but neither method reads it
        /// back.
        /// </summary>
        private static IList<MarkedDocumentConverterEntity> allConverters;

        private MarkedDocumentConverterManager()
        {
        }

        public static IMarkedDocumentConverter GetConverter(string converterName)
        {
            MarkedDocumentConverterEntity converterEntity = GetAllConverters().FirstOrDefault(p => p.Name == converterName);
            IMarkedDocumentConverter result = null;
            if (converterEntity != null)
            {
                // Target is appended directly to the base directory, so it must be a path relative
                // to that directory.
                string address = AppDomain.CurrentDomain.BaseDirectory + converterEntity.Target;
                // The result is null if the type is not found or does not implement
                // IMarkedDocumentConverter; it is also null when no name matches.
                result = Assembly.LoadFrom(address).CreateInstance(converterEntity.Type) as IMarkedDocumentConverter;
            }
            return result;
        }

        public static IList<MarkedDocumentConverterEntity> GetAllConverters()
        {
            IList<MarkedDocumentConverterEntity> list = null;
            XmlDocument doc = new XmlDocument();
            // XmlDocument.Load throws if the config file is missing or is not well-formed XML.
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + "/MarkedDocumentConverter.config");

            XmlNodeList nodeList = doc.SelectNodes("/configuration/MarkedDocumentConverters/Converter");
            LanguageHelper language = new LanguageHelper();
            // With no Converter nodes the method returns null rather than an empty list and leaves
            // allConverters unchanged.
            if (nodeList.Count > 0)
            {
                list = new List<MarkedDocumentConverterEntity>();
                foreach (XmlElement node in nodeList)
                {
                    MarkedDocumentConverterEntity item = new MarkedDocumentConverterEntity();
                    // If a Name, Target or Type attribute is absent, GetAttributeNode returns null
                    // and reading Value throws.
                    item.Name = node.GetAttributeNode("Name").Value;
                    item.DisplayName = language.GetGetParameterModel(item.Name);
                    item.Target = node.GetAttributeNode("Target").Value;
                    item.Type = node.GetAttributeNode("Type").Value;
                    list.Add(item);
                }
                allConverters = list;
            }
            return list;
        }
    }
}

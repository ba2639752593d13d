using System;
using System.IO;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// XML files of whole objects (the DOE result table).
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// Null when the file is missing or holds no such object.
        /// </summary>
        public static object XmlDeserializer(this string path, Type type)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    return new System.Xml.Serialization.XmlSerializer(type).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void XmlSerializer(this object value, string path)
        {
            using (FileStream stream = File.Create(path))
            {
                new System.Xml.Serialization.XmlSerializer(value.GetType()).Serialize(stream, value);
            }
        }
    }
}

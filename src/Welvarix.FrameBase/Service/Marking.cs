/*
 * Plain holders for marked documents. A mapping keeps the placeholder prefix, the direction and,
 * per Guid, where a value stood in the text. UniqueObject gives each instance a new Guid, and its
 * collection takes only such objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Welvarix.FrameBase.Service
{
    /// <summary>
    /// Placeholders of a marked document and where its values stood in the text.
    /// </summary>
    public class WelvarixTxtParamterMapping
    {
        /// <summary>
        /// The collections have private setters, so after construction they are never null.
        /// </summary>
        public WelvarixTxtParamterMapping()
        {
            TxtParameterMapping = new Dictionary<Guid, WelvarixTxtMarkedHelper>();
            GroupName = new List<string>();
        }

        public string ParameterMarkText { get; set; }
        public ParameterDirection Direction { get; set; }
        /// <summary>
        /// Each helper records a start index and a value length in the text, plus the markers and
        /// the group around the value.
        /// </summary>
        public Dictionary<Guid, WelvarixTxtMarkedHelper> TxtParameterMapping { get; private set; }
        public List<string> GroupName { get; private set; }

        /// <summary>
        /// The placeholder of a parameter code, e.g. [FTPV:code].
        /// </summary>
        public string MarkText(string code)
        {
            // For example, ParameterMarkText "FTPV" and code "x" give "[FTPV:x]"; a null prefix
            // gives "[:x]".
            return "[" + ParameterMarkText + ":" + code + "]";
        }
    }

    public class WelvarixTxtMarkedHelper
    {
        public int StartIndex { get; set; }
        public int ValueLength { get; set; }
        public string StartParameter { get; set; }
        public string EndParameter { get; set; }
        public string GroupName { get; set; }
    }

    public class UniqueObject
    {
        public UniqueObject()
        {
            // Every construction draws a new Guid; the public setter can replace it afterwards.
            ID = Guid.NewGuid();
        }

        public Guid ID { get; set; }
    }

    /// <summary>
    /// The constraint means every item carries an ID.
    /// </summary>
    public class UniqueObjectCollection<T> : ObservableCollection<T> where T : UniqueObject
    {
    }

    public class DaeObject
    {
    }
}

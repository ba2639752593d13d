using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Welvarix.FrameBase.Service
{
    [Serializable]
    public class WelvarixBaseObject
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A list of named objects that can also be looked up by ID or by name; a missing key gives null.
    /// </summary>
    [Serializable]
    public class WelvarixBaseCollection<T> : List<T> where T : WelvarixBaseObject
    {
        public T this[Guid id]
        {
            get { return Find(item => item != null && item.ID == id); }
        }

        public T this[string key]
        {
            get { return Find(item => item != null && item.Name == key) ?? Find(item => item != null && item.ID.ToString() == key); }
        }
    }

    [Serializable]
    public class Parameter : WelvarixBaseObject
    {
        [NonSerialized]
        private Dictionary<string, object> addtionData;

        public object Value { get; set; }
        public object DefaultValue { get; set; }
        /// <summary>
        /// Stored type name: a <see cref="DataTypes"/> member name such as Double2Darray.
        /// </summary>
        public string DataType { get; set; }
        public ParameterDirection Direction { get; set; }
        public ParameterAccessMode AccessMode { get; set; }
        public string Description { get; set; }
        public string ParameterCode { get; set; }
        public ParameterMode ParameterMode { get; set; }
        public bool IsShowInForm { get; set; }
        public bool IsTemporary { get; set; }
        public string Constraint { get; set; }

        /// <summary>
        /// Run-time extras (for example the owning robot); never persisted.
        /// </summary>
        [XmlIgnore, JsonIgnore, IgnoreDataMember]
        public Dictionary<string, object> AddtionData
        {
            get { return addtionData ?? (addtionData = new Dictionary<string, object>()); }
        }
    }

    [Serializable]
    public class Parameters : WelvarixBaseCollection<Parameter>
    {
    }

    public enum ParameterDirection
    {
        In = 0,
        Out = 1,
        InAndOut = 2,
        [XmlIgnore]
        Input = In,
        [XmlIgnore]
        Output = Out
    }

    /// <summary>
    /// Access mode of a parameter; converts to and from its number (0 in, 1 out, 2 in and out).
    /// </summary>
    [Serializable]
    public struct ParameterAccessMode
    {
        public static readonly ParameterAccessMode In = 0;
        public static readonly ParameterAccessMode Out = 1;

        public int Value;

        public static implicit operator ParameterAccessMode(int value)
        {
            return new ParameterAccessMode { Value = value };
        }

        public static implicit operator int(ParameterAccessMode mode)
        {
            return mode.Value;
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public enum ParameterMode
    {
        Attribute,
        Constant
    }

    /// <summary>
    /// Value types. The member name is the stored name (Parameter.DataType); use DataConvert for
    /// names, since Double3DArray is another name of Double3Darray.
    /// </summary>
    public enum DataTypes
    {
        None,
        Int,
        Double,
        String,
        IntArray,
        DoubleArray,
        StringArray,
        Int2Darray,
        Double2Darray,
        String2Darray,
        Int3Darray,
        Double3Darray,
        String3Darray,
        Double3DArray = Double3Darray
    }

    public interface IUIParametersBindingData
    {
        string UIParameterName { get; set; }
        Guid UITagID { get; set; }
        object DefaultValue { get; set; }
        object Value { get; set; }
        DataTypes DataTypes { get; set; }
    }
}

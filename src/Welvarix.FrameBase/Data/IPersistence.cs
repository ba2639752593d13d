using System.Xml.Linq;

namespace Welvarix.Data
{
    /// <summary>
    /// An object that saves itself to XML and opens from it.
    /// </summary>
    public interface IPersistence
    {
        XElement PersistencedElement { get; set; }
        XElement Save();
        object Open(XElement xElement);
    }
}

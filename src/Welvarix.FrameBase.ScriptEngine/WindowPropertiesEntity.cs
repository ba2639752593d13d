namespace Welvarix.FrameBase.ScriptEngine
{
    /// <summary>
    /// Title and size of a parameter dialog window.
    /// </summary>
    public class WindowPropertiesEntity
    {
        public string Title { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Welvarix.Controls.Primitives
{
    /// <summary>
    /// Holds the namespace that SequenceNode imports; the assembly itself only carries the icons under Resources/PNG.
    /// </summary>
    public static class PrimitivesAssembly
    {
    }
}

/*
 * Defines how a file path is turned into an input or output marked document.
 */
namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public interface IMarkedDocumentConverter
    {
        InputMarkedDocument ConvertToInputMarkedDocument(string filePath);

        OutputMarkedDocument ConvertToOutputMarkedDocument(string filePath);
    }
}

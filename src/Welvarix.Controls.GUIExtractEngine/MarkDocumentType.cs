/*
 * Two-value tag for a marked document's kind, exposed as IMarkedDocument.DocType.
 */
namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public enum MarkDocumentType
    {
        In,
        Out
    }
}

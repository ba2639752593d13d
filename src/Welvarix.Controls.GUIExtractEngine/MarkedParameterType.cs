/*
 * Two marked-parameter kinds: a parameter name or a parameter value.
 */
namespace Welvarix.Controls.GUIExtractEngineLibrary
{
    public enum MarkedParameterType
    {
        WelvarixParameterName,
        WelvarixParameterValue
    }
}

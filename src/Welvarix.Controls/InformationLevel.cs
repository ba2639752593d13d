/*
 * Flag values for an item's severity; Unknown is bit 0x01, not zero.
 */
namespace Welvarix.Controls
{
    [System.Flags]
    public enum InformationLevel
    {
        
        Unknown = 0x01,

        Error = 0x02,

        Warning = 0x04,

        Message = 0x08
    }
}

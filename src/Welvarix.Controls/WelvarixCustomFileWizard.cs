using System.Windows.Controls;

namespace Welvarix.Controls
{
    /// <summary>
    /// The wizard part of PrivoRix; its DataContext is the FileTypeTempleateDataGroupViewModel.
    /// </summary>
    public class WelvarixCustomFileWizard : Control
    {
    }

    public class FileTypeTempleateDataGroupViewModel
    {
    }
}

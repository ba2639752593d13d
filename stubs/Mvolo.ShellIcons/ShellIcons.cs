// Stand-in for the Mvolo.ShellIcons library (Windows shell icons): the icon Windows associates with a file.
using System.Drawing;

namespace Mvolo.ShellIcons
{
    public class ShellIcons
    {
        public static ShellIcon GetIconForFile(string path, bool smallIcon, bool linkOverlay)
        {
            return new ShellIcon(Icon.ExtractAssociatedIcon(path));
        }
    }

    public class ShellIcon
    {
        public ShellIcon(Icon icon)
        {
            Icon = icon;
        }

        public Icon Icon { get; private set; }
    }
}

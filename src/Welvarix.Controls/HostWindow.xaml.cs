/*
 * Modal dialog that shows whatever editor is placed in HostContent and stays above other windows.
 * It reports acceptance by setting DialogResult to true from its OK button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.Controls
{
    /// <summary>
    /// HostWindow.xaml 的交互逻辑
    /// </summary>
        public partial class HostWindow : Window
    {
        public static readonly DependencyProperty HostContentProperty
            = DependencyProperty.Register("HostContent", typeof(object), typeof(HostWindow), new UIPropertyMetadata(0));

        public object HostContent
        {
            get { return GetValue(HostContentProperty); }
            set { SetValue(HostContentProperty, value); }
        }

        public HostWindow()
        {
            InitializeComponent();
            this.Topmost = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            this.DialogResult = true;
        }
    }
}

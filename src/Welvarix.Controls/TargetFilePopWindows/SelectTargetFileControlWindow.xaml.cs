/*
 * A modal dialog that shows any FrameworkElement in its content area, with OK and Cancel buttons.
 * OK sets DialogResult to true and Cancel sets it to false, and ShowDialog hands that value back
 * to the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.Controls.TargetFilePopWindows
{
    /// <summary>
    /// SelectTargetFileControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTargetFileControlWindow : Window
    {
        public SelectTargetFileControlWindow()
        {
            InitializeComponent();
        }

        public SelectTargetFileControlWindow(object ParaControl, string Title = null, int WindowWidth = 0, int WindowHeight = 0)
        {
            InitializeComponent();
            this.ContentElement = ParaControl;
            this.Title = Title;
            this.Width = WindowWidth;
            this.Height = WindowHeight;
        }
        public object ContentElement
        {
            get { return this.ContentContainer.Content; }
            set
            {
                this.ContentContainer.Content = null;
                // A value that is not a FrameworkElement throws InvalidCastException here, after
                // the previous content has already been removed.
                this.ContentContainer.Content = (FrameworkElement)value;
            }
        }
        /// <summary>
        /// 确认
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only valid while the window is open through ShowDialog.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }


    }
}

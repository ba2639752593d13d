/*
 * A reusable file-picker panel with a group box, a label, a button, a text box and a label for the
 * expected file name; the setters let a caller fill in localized captions before the panel is
 * shown. Clicking the button opens a Windows Forms open-file dialog whose filter comes from
 * TargetFilePopWindowHelper.GetTargetFileFilter for the current TargetFileType. A confirmed choice
 * is stored both in the two name arrays and as ';'-terminated text in the text box, and that text
 * is what the helper reads back later.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.Controls.TargetFilePopWindows
{
    /// <summary>
    /// SelectTargetFileControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTargetFileControl : UserControl
    {
        public SelectTargetFileControl()
        {
            InitializeComponent();
            // Defaults to executables, so the dialog filters .exe and .bat files unless the caller
            // sets another type before the button is clicked.
            this.TargetFileType = TargetFileType.ExeceFile;
        }

        public void SetGroupBoxHeaderName(string headerName)
        {
            this.gpInput.Header = headerName;
        }

        public void SetBtnSelectFileName(string selFileName)
        {
            this.btnInPut.Content = selFileName;
        }

        public void SetLblSelectFile(string lblSelectFile)
        {
            this.labelSelect.Content = lblSelectFile;
        }

        public void SetLblTargetHostFileName(string hostFileName)
        {
            this.lblTargetHostFile.Content = hostFileName;
        }



        #region 属性

        /// <summary>
        ///  获取被选择的文件
        /// </summary>
        public string[] SeletedInputFileSafeName
        {
            get { return _SeletedInputFileSafeName; }
            set { _SeletedInputFileSafeName = value; }
        }

        /// <summary>
        ///  获取被选择的文件
        /// </summary>
        public string[] SelectedInputFullFileName
        {
            get { return _SelectedInputFullFileName; }
            set { _SelectedInputFullFileName = value; }
        }


        /// <summary>
        /// 获取文本框中文件路径
        /// </summary>
        public string TbxInputFilePath
        {
            get { return this.tbxInputFilePath.Text; }
            set { this.tbxInputFilePath.Text = value; }
        }

        public TargetFileType TargetFileType
        {
            get { return _TargetFileType; }
            set { _TargetFileType = value; }
        }

        #endregion

        #region 私有变量
        /// <summary>
        /// 获取被选择的文件
        /// </summary>
        string[] _SeletedInputFileSafeName;

        /// <summary>
        ///  获取被选择的文件
        /// </summary>
        string[] _SelectedInputFullFileName;

        TargetFileType _TargetFileType;
        #endregion

        /// <summary>
        /// 选择文件按钮
        /// </summary>
        private void btnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                // The dialog is modal; with Multiselect off, FileNames and SafeFileNames each hold
                // a single entry after OK.
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Multiselect = false;
                ofd.SupportMultiDottedExtensions = true;
                ofd.Filter = TargetFilePopWindowHelper.GetTargetFileFilter(this.TargetFileType);
                System.Windows.Forms.DialogResult result = ofd.ShowDialog();

                // Cancel leaves the previous selection, both arrays and the text box unchanged.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Clearing first stops an earlier selection from being appended to; for
                    // C:\Tools\run.exe the text becomes "C:\Tools\run.exe;".
                    this.tbxInputFilePath.Text = "";
                    //文件名
                    this.SeletedInputFileSafeName = ofd.SafeFileNames;
                    //文件路径名
                    this.SelectedInputFullFileName = ofd.FileNames;
                    foreach (string fileName in SelectedInputFullFileName)
                    {
                        this.tbxInputFilePath.Text += fileName + ";";
                    }
                }
            }
        }


    }
}

/*
 * Lets the user browse for a script file, loads its text and reads the function's input and output
 * parameter names from its header. The browse button's handler stores the path and the UTF-8
 * content in two dependency properties, then raises ScriptFileSelected, so handlers can call
 * GetInputParameters and GetOutputParameters right away. Both parsers take the header from
 * GetScriptHeader, and GetParameters cuts text between two delimiters in the whole content. Until
 * a file is loaded the content is empty, so both parameter getters return null.
 */
namespace Welvarix.Controls
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using System.IO;
    using Welvarix.FrameBase.Localization;
    using Welvarix.Controls.Language;

    /// <summary>
    ///   This class is a select formula file.
    /// </summary>
    public partial class SelectScriptFile : UserControl
    {
        #region Events
        /// <summary>
        ///   This event occur when script file selected.
        /// </summary>
        public event SelectScriptEventHandle ScriptFileSelected;
        #endregion

        #region Property
        /// <summary>
        /// Defaults to an empty string, so parsing before any file is chosen finds no header.
        /// </summary>
        public static readonly DependencyProperty ScriptFilePathProperty =
            DependencyProperty.Register("ScriptFilePath", typeof(string), typeof(SelectScriptFile),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ScriptFileContentProperty =
            DependencyProperty.Register("ScriptFileContent", typeof(string), typeof(SelectScriptFile),
            new UIPropertyMetadata(string.Empty));

        public string ScriptFilePath
        {
            get
            {
                return (string)GetValue(ScriptFilePathProperty);
            }
            set
            {
                SetValue(ScriptFilePathProperty, value);
            }
        }

        public string ScriptFileContent
        {
            get
            {
                return (string)GetValue(ScriptFileContentProperty);
            }
            set
            {
                SetValue(ScriptFileContentProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first because it creates the named XAML elements that the
        /// next two lines fill with localized text.
        /// </summary>
        public SelectScriptFile()
        {
            InitializeComponent();
            SelectMatlabFile.Text = LocalizationHelper.GetString(typeof(Language.Package), "SelectScriptFile_SelectFile_Text");
            BtnBrowse.Content = LocalizationHelper.GetString(typeof(Language.Package), "Assembly_BrowseButton_Content");
        }

        /// <summary>
        ///   Gets the input parameters.
        /// </summary>
        /// <returns>Returns the input parameters.</returns>
        public string[] GetInputParameters()
        {
            // For content "function [a, b] = f(x, y)", the header is that whole line and the text
            // after '=' is " f(x, y)".
            var head = this.GetScriptHeader();
            if (head.Contains("="))
            {
                head = head.Split("=".ToArray())[1];
            }

            if (head.Contains("("))
            {
                // GetParameters searches the whole file content from the start, not the trimmed
                // header, for the first '(' and the first ')'. In the example above this yields
                // "x,y", giving ["x","y"]; names are trimmed and empty ones dropped.
                var parameters = GetParameters("(", ")");
                // Names are trimmed and empty entries dropped, so "x, y" gives ["x","y"] and "()"
                // gives an empty array.
                return parameters.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }
            else 
                return null;
        }

        /// <summary>
        ///   Gets the output parameters.
        /// </summary>
        /// <returns>Returns the output parameters.</returns>
        public string[] GetOutputParameters()
        {
            var head = this.GetScriptHeader();
            // A header without '=' declares no outputs, so null is returned.
            if (head.Contains("="))
            {
                head = head.Split("=".ToArray())[0];
                // For "function [a, b] = f(x)" this leaves "[a, b]"; for "function r = f(x)" it
                // leaves "r".
                head = head.Replace("function", "").Trim();
            }
            else
            {
                return null;
            }

            if (head.Contains("["))
            {
                var parameters = GetParameters("[", "]");
                return parameters.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }
            else
            {
                // A single unbracketed output such as "r" becomes a one-element array ["r"].
                return new string[] { head };
            }
        }

        /// <summary>
        ///   Gets the function parameters.
        /// </summary>
        /// <param name="start">It is start of function parameters.</param>
        /// <param name="end">It is end of function parameters.</param>
        /// <returns>Returns the parameters.</returns>
        private string GetParameters(string start, string end)
        {
            string parameters = string.Empty;

            // Only the first occurrence of each delimiter counts, searched across the full
            // content.
            var beginIndex = ScriptFileContent.IndexOf(start);
            var endIndex = ScriptFileContent.IndexOf(end);

            // When the end delimiter is absent, or does not come after the start, the result stays
            // empty.
            if (endIndex > beginIndex)
            {
                parameters = this.ScriptFileContent.Substring(beginIndex + 1, endIndex - beginIndex - 1);
            }

            return parameters;
        }

        private string GetScriptHeader()
        {
            // Split always yields at least one element, so the header is the first line cut at its
            // first ';'.
            var contents = this.ScriptFileContent.Split(new char[] { '\n' });
            if (contents.Count() > 0)
            {
                var funcs = contents[0].Split(new char[] { ';' });
                if (funcs.Count() > 0)
                {
                    return funcs[0];
                }
            }

            return string.Empty;
        }

        #region Private method
        private void BtnBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = LocalizationHelper.GetString(typeof(Language.Package), "SelectScriptFile_OpenFileDialog_Filter");

            if ((bool)openDialog.ShowDialog())
            {
                // The path is set before the content is read, and both are set before the event
                // fires, so handlers see a consistent pair.
                ScriptFilePath = openDialog.FileName;

                Encoding encoding = Encoding.UTF8;

                var content = File.ReadAllText(ScriptFilePath, encoding);

                ScriptFileContent = content;

                // fire script file selected event.
                if (this.ScriptFileSelected != null)
                {
                    this.ScriptFileSelected(this);
                }
            }
        }
        #endregion
    }
}

/*
 * Modal dialog built in code that asks for a script file, a function signature and a description,
 * and returns them through its three properties. Callers may set them before showing it to prefill
 * the fields. Browse fills the path from an open-file dialog. OK sets DialogResult only when the
 * path names an existing file and the signature has non-blank text; otherwise a localized message
 * shows and the dialog stays open. All visible text comes from Language.Package keys.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Welvarix.FrameBase.Localization;

namespace Welvarix.Controls
{
    /// <summary>
    /// Picks an external script file (*.m) with its function signature and description; OK needs an existing file
    /// and a signature.
    /// </summary>
    public class SelectExternalFile : Window
    {
        private readonly TextBox pathBox = new TextBox { Margin = new Thickness(0, 0, 4, 0) };
        private readonly TextBox signatureBox = new TextBox();
        private readonly TextBox descriptionBox = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 60 };

        public SelectExternalFile()
        {
            Title = GetString("SelectExternalFile_Window_Title");
            Width = 450;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            var browse = new Button { Content = GetString("Assembly_BrowseButton_Content"), Width = 75 };
            browse.Click += browseButton_Click;
            // Browse is docked right and added before the path box, so the path box, the
            // DockPanel's last child, fills the rest of the row.
            DockPanel.SetDock(browse, Dock.Right);
            var pathRow = new DockPanel();
            pathRow.Children.Add(browse);
            pathRow.Children.Add(pathBox);
            var fields = new StackPanel { Margin = new Thickness(8) };
            fields.Children.Add(new TextBlock { Text = GetString("SelectExternalFile_SelectFileBlock_Text") });
            fields.Children.Add(pathRow);
            fields.Children.Add(new TextBlock { Text = GetString("SelectExternalFile_FunctionSignature_Text"), Margin = new Thickness(0, 8, 0, 0) });
            fields.Children.Add(signatureBox);
            fields.Children.Add(new TextBlock { Text = GetString("SelectExternalFile_FunctionDescription_Text"), Margin = new Thickness(0, 8, 0, 0) });
            fields.Children.Add(descriptionBox);
            var panel = new DockPanel();
            // The button row is added before the fields, so the fields, added last, fill whatever
            // space the buttons leave.
            panel.Children.Add(InputBoxDialog.CreateButtons(okButton_Click));
            panel.Children.Add(fields);
            Content = panel;
        }

        public string SelectedFilePath
        {
            get { return pathBox.Text; }
            set { pathBox.Text = value; }
        }

        public string FunctionSignture
        {
            get { return signatureBox.Text; }
            set { signatureBox.Text = value; }
        }

        public string FunctionDescription
        {
            get { return descriptionBox.Text; }
            set { descriptionBox.Text = value; }
        }

        private static string GetString(string key)
        {
            return LocalizationHelper.GetString(typeof(Language.Package), key);
        }

        private void browseButton_Click(object sender, RoutedEventArgs e)
        {
            var openDialog = new OpenFileDialog { Filter = GetString("SelectExternalFile_OpenFileDialog_Filter") };
            // ShowDialog returns bool?, and only true changes the path; cancelling keeps the typed
            // text.
            if (openDialog.ShowDialog() == true)
                SelectedFilePath = openDialog.FileName;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The file is checked first, so with both a missing file and an empty signature only
            // the missing-file message shows; the description is never checked and may be empty.
            if (!File.Exists(SelectedFilePath))
                WelvarixMessageBoxs.Show(GetString("SelectExternalFile_Messages_FileDontExist"));
            else if (string.IsNullOrWhiteSpace(FunctionSignture))
                WelvarixMessageBoxs.Show(GetString("SelectExternalFile_Messages_SigntureEmpty"));
            else
                DialogResult = true;
        }
    }
}

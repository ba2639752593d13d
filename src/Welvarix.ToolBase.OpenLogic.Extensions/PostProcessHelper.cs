/*
 * Finds a saved result file under the common application data folder and shows its text in a
 * read-only, scrolling window. The file is read on the calling thread. The window is then built on
 * the running application's dispatcher or, when there is no application, on a new STA thread that
 * runs its own dispatcher loop.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Welvarix.Controls;
using Welvarix.FrameBase.Localization;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.ToolBase.OpenLogic.Extensions.Language;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// Shows the result file a run of the block saved (DataFile\&lt;instance id&gt;&lt;mode&gt;.mat).
    /// </summary>
    public static class PostProcessHelper
    {
        /// <summary>
        /// Opens a viewer without waiting for it; callable from the workflow thread.
        /// </summary>
        public static void ShowResult(string instanceId, DriverCore mode)
        {
            string path = Path.Combine(SpecialFolder.CommonApplicationData, "DataFile", instanceId + mode);
            // The name without an extension is tried first, then the same name with ".mat" added.
            if (!File.Exists(path))
                path += ".mat";
            if (!File.Exists(path))
            {
                WelvarixMessageBoxs.Show(LocalizationHelper.GetString(typeof(Package), "Assembly_Messages_ResultFileCantLocation"));
                return;
            }
            string text = File.ReadAllText(path);
            Func<Window> show = () =>
            {
                Window window = new Window()
                {
                    Title = Path.GetFileName(path),
                    Width = 800,
                    Height = 500,
                    Content = new TextBox()
                    {
                        Text = text,
                        IsReadOnly = true,
                        FontFamily = new FontFamily("Consolas"),
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                    }
                };
                window.Show();
                return window;
            };
            if (Application.Current != null)
            {
                // BeginInvoke queues the window for the UI thread and returns at once, since a WPF
                // window must be created on a dispatcher thread.
                Application.Current.Dispatcher.BeginInvoke(show);
                return;
            }
            Thread thread = new Thread(() =>
            {
                // Closing the window shuts down this thread's dispatcher, which ends
                // Dispatcher.Run and so the thread; as a background thread it never keeps the
                // process alive.
                show().Closed += (sender, e) => System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
                System.Windows.Threading.Dispatcher.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}

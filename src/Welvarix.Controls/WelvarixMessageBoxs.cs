/*
 * Wraps the WPF MessageBox in this library's own button, image and result enums, marshalling to
 * the application's dispatcher thread when called from another thread.
 */
using System;
using System.Windows;

namespace Welvarix.Controls
{
    public enum WelvarixMessageBoxButton
    {
        OK,
        YesNo
    }

    public enum WelvarixMessageBoxImage
    {
        None,
        Warning
    }

    public enum WelvarixMessageBoxResult
    {
        OK,
        Yes,
        No
    }

    /// <summary>
    /// Modal message box; callable from any thread, it shows on the UI thread of the application when there is one.
    /// </summary>
    public static class WelvarixMessageBoxs
    {
        public static WelvarixMessageBoxResult Show(string message)
        {
            return Show(message, string.Empty, WelvarixMessageBoxButton.OK, WelvarixMessageBoxImage.None);
        }

        public static WelvarixMessageBoxResult Show(string message, string caption, WelvarixMessageBoxButton button)
        {
            return Show(message, caption, button, WelvarixMessageBoxImage.None);
        }

        public static WelvarixMessageBoxResult Show(string message, string caption, WelvarixMessageBoxButton button, WelvarixMessageBoxImage image)
        {
            var app = Application.Current;
            // Off the UI thread, the call is repeated synchronously through Dispatcher.Invoke and
            // its result returned. Without an Application, the box shows on the calling thread.
            if (app != null && !app.Dispatcher.CheckAccess())
                return (WelvarixMessageBoxResult)app.Dispatcher.Invoke(new Func<WelvarixMessageBoxResult>(() => Show(message, caption, button, image)));
            // Any button value other than YesNo shows OK, and any image other than Warning shows
            // none.
            MessageBoxResult result = MessageBox.Show(message, caption,
                button == WelvarixMessageBoxButton.YesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK,
                image == WelvarixMessageBoxImage.Warning ? MessageBoxImage.Warning : MessageBoxImage.None);
            // Yes and No map across; every other result, such as OK or a closed box, becomes OK.
            return result == MessageBoxResult.Yes ? WelvarixMessageBoxResult.Yes
                : result == MessageBoxResult.No ? WelvarixMessageBoxResult.No : WelvarixMessageBoxResult.OK;
        }
    }
}

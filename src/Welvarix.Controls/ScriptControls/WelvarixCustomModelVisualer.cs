using System;
using System.Windows.Controls;

namespace Welvarix.Controls
{
    /// <summary>
    /// Host of a model or chart view inside a parameter form. The form disposes it when its window
    /// closes, which lets the view go.
    /// </summary>
    public class WelvarixCustomModelVisualer : ContentControl, IDisposable
    {
        public void Dispose()
        {
            Content = null;
        }
    }
}

namespace Welvarix.Controls
{
    using System.Windows.Controls;
    using Welvarix.FrameBase.Service;

    /// <summary>
    /// This is a tree view item for select parameters.
    /// </summary>
    public class ParameterTreeViewItem : TreeViewItem
    {
        #region Properties

        /// <summary>
        ///   Get or set the parameter.
        /// </summary>
        public Parameter Parameter { get; set; }

        #endregion
    }
}

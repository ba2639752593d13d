using System.Windows;
using System.Windows.Controls;
using Welvarix.FrameBase.Service;

namespace Welvarix.ToolBase.OpenLogic.Core
{
    /// <summary>
    /// Interaction logic for IfElseSettings.xaml
    /// </summary>
    public partial class IfElseSettings : Window
    {
        #region public property
        /// <summary>
        /// Passes straight through to the ConditionSelector declared in XAML. Set it only after
        /// construction, once InitializeComponent has run.
        /// </summary>
        public ConditionBase SelectedCondition
        {
            get { return ConditionSelector.SelectedCondition; }
            set { ConditionSelector.SelectedCondition = value; }
        }
        /// <summary>
        /// Text shown above the selector through the window binding. It defaults to an empty
        /// string.
        /// </summary>
        public string Notes
        {
            get { return (string)GetValue(NotesProperty); }
            set { SetValue(NotesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Notes.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty NotesProperty =
            DependencyProperty.Register("Notes", typeof(string), typeof(IfElseSettings), new UIPropertyMetadata(string.Empty));
        #endregion

        #region constructor and destructor
        public IfElseSettings()
        {
            InitializeComponent();
        }
        #endregion
    }
}

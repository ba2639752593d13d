/*
 * A WPF control that holds one FileTypeTempleateDataGroupViewModel in a dependency property, so a
 * template or binding can read or replace it, and draws its look from a default style keyed by its
 * own type.
 */
using Welvarix.Controls;
using System.Windows;
using System.Windows.Controls;


namespace Welvarix.Controls
{
    [TemplatePart(Name = "Part_WelvarixCustomFileWizard", Type = typeof(WelvarixCustomFileWizard))]
    public class PrivoRix : Control
    {
        #region Constructor

        static PrivoRix()
        {
            // The default value is one instance made here, so every PrivoRix that never sets the
            // property shares that same view model.
            FileTypeTempleateDataGroupViewModelProperty = DependencyProperty.Register("FileTypeTempleateDataGroupViewModel",
                typeof(FileTypeTempleateDataGroupViewModel), typeof(PrivoRix), new UIPropertyMetadata(new FileTypeTempleateDataGroupViewModel()));

            
            // Makes WPF look up the theme style keyed by PrivoRix, not the one for Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PrivoRix), new FrameworkPropertyMetadata(typeof(PrivoRix)));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only defers to the base, so the Part_WelvarixCustomFileWizard part is not fetched here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


        #endregion

        public FileTypeTempleateDataGroupViewModel FileTypeTempleateDataGroupViewModel
        {
            get { return (FileTypeTempleateDataGroupViewModel)GetValue(FileTypeTempleateDataGroupViewModelProperty); }
            set { SetValue(FileTypeTempleateDataGroupViewModelProperty, value); }
        }

        public static readonly DependencyProperty FileTypeTempleateDataGroupViewModelProperty;
    }
}

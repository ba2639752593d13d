/*
 * Holds a set of numeric and text settings in a WPF dialog, where each value lives in a dependency
 * property so the window's XAML can bind to it and callers can read it after the dialog closes. A
 * caller creates the window, may preset properties, and opens it. The OK button then confirms the
 * dialog. No value is checked or converted here; whatever the bindings or callers store is kept as
 * is.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// OptOptions.xaml 的交互逻辑
    /// </summary>
    public partial class OptOptions : Window
    {
        // DP: N
        #region
        public static readonly DependencyProperty NProperty = DependencyProperty.Register(
    "N", typeof(double), typeof(OptOptions), new UIPropertyMetadata(200.0));

        public double N
        {
            // The value comes from WPF's property store, so it shows the registered default of
            // 200.0 until a binding or caller sets it.
            get { return (double)GetValue(NProperty); }
            // Bindings and XAML call SetValue directly and skip this setter, so any logic added
            // here would not run for edits made in the dialog.
            set { SetValue(NProperty, value);  }
        }
        #endregion
        
        // DP: generation
        #region
        public static readonly DependencyProperty generationProperty = DependencyProperty.Register(
    "generation", typeof(double), typeof(OptOptions), new UIPropertyMetadata(200.0));

        public double generation
        {
            get { return (double)GetValue(generationProperty); }
            set { SetValue(generationProperty, value); }
        }
        #endregion

        // DP: pc
        #region
        public static readonly DependencyProperty pcProperty = DependencyProperty.Register(
    "pc", typeof(double), typeof(OptOptions), new UIPropertyMetadata(0.9));

        public double pc
        {
            // The default is 0.9. Nothing here limits the value to a range.
            get { return (double)GetValue(pcProperty); }
            set { SetValue(pcProperty, value); }
        }
        #endregion
                
        // DP: pm
        #region
        public static readonly DependencyProperty pmProperty = DependencyProperty.Register(
    "pm", typeof(double), typeof(OptOptions), new UIPropertyMetadata(0.0));

        public double pm
        {
            // The default is 0.0, so this reads zero unless it is set.
            get { return (double)GetValue(pmProperty); }
            set { SetValue(pmProperty, value); }
        }
        #endregion
                
        // DP: ncmin
        #region
        public static readonly DependencyProperty ncminProperty = DependencyProperty.Register(
    "ncmin", typeof(double), typeof(OptOptions), new UIPropertyMetadata(10.0));

        public double ncmin
        {
            // This and ncmax both default to 10.0. Nothing here enforces ncmin <= ncmax, so
            // callers must not assume that order.
            get { return (double)GetValue(ncminProperty); }
            set { SetValue(ncminProperty, value); }
        }
        #endregion

        // DP: ncmax
        #region
        public static readonly DependencyProperty ncmaxProperty = DependencyProperty.Register(
    "ncmax", typeof(double), typeof(OptOptions), new UIPropertyMetadata(10.0));

        public double ncmax
        {
            get { return (double)GetValue(ncmaxProperty); }
            set { SetValue(ncmaxProperty, value); }
        }
        #endregion
                
        // DP: nmmin
        #region
        public static readonly DependencyProperty nmminProperty = DependencyProperty.Register(
    "nmmin", typeof(double), typeof(OptOptions), new UIPropertyMetadata(10.0));

        public double nmmin
        {
            // Like ncmin and ncmax, this and nmmax both default to 10.0 and are not checked
            // against each other.
            get { return (double)GetValue(nmminProperty); }
            set { SetValue(nmminProperty, value); }
        }
        #endregion
                
        // DP: nmmax
        #region
        public static readonly DependencyProperty nmmaxProperty = DependencyProperty.Register(
    "nmmax", typeof(double), typeof(OptOptions), new UIPropertyMetadata(10.0));

        public double nmmax
        {
            get { return (double)GetValue(nmmaxProperty); }
            set { SetValue(nmmaxProperty, value); }
        }
        #endregion

        // DP: oferror
        #region
        public static readonly DependencyProperty oferrorProperty = DependencyProperty.Register(
    "oferror", typeof(double), typeof(OptOptions), new UIPropertyMetadata(0.000001));

        public double oferror
        {
            // The default is 0.000001. This and the cferror and xerror properties that follow
            // share that default but are stored independently.
            get { return (double)GetValue(oferrorProperty); }
            set { SetValue(oferrorProperty, value); }
        }
        #endregion

        // DP: cferror
        #region
        public static readonly DependencyProperty cferrorProperty = DependencyProperty.Register(
    "cferror", typeof(double), typeof(OptOptions), new UIPropertyMetadata(0.000001));

        public double cferror
        {
            get { return (double)GetValue(cferrorProperty); }
            set { SetValue(cferrorProperty, value); }
        }
        #endregion

        // DP: xerror
        #region
        public static readonly DependencyProperty xerrorProperty = DependencyProperty.Register(
    "xerror", typeof(double), typeof(OptOptions), new UIPropertyMetadata(0.000001));

        public double xerror
        {
            get { return (double)GetValue(xerrorProperty); }
            set { SetValue(xerrorProperty, value); }
        }
        #endregion

        // DP: BLX_ZPF
        #region
        public static readonly DependencyProperty BLX_ZPFProperty = DependencyProperty.Register(
    "BLX_ZPF", typeof(string), typeof(OptOptions), new UIPropertyMetadata("Yes"));

        public string BLX_ZPF
        {
            // The value is stored as free text with the default "Yes". This class does not
            // restrict it to a fixed set of words.
            get { return (string)GetValue(BLX_ZPFProperty); }
            set { SetValue(BLX_ZPFProperty, value); }
        }
        #endregion

        // DP: spc
        #region
        public static readonly DependencyProperty spcProperty = DependencyProperty.Register(
    "spc", typeof(string), typeof(OptOptions), new UIPropertyMetadata("Off"));

        public string spc
        {
            // The value is stored as text with the default "Off", and nothing here checks it.
            get { return (string)GetValue(spcProperty); }
            set { SetValue(spcProperty, value); }
        }
        #endregion

        public OptOptions()
        {
            // This loads the XAML and its bindings. Until a caller sets the properties, the
            // controls show the registered defaults.
            this.InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only allowed when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException. The value true is what ShowDialog
            // returns to the caller.
            this.DialogResult = true;
            // Setting DialogResult on a modal window already ends it. If the window closes without
            // OK, ShowDialog returns false.
            this.Close();
        }
    }
}

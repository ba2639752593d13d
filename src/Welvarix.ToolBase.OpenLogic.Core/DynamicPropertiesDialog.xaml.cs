/*
 * Dialog window that exposes two Parameters values, static and dynamic, as dependency properties
 * for its XAML to bind. It reports acceptance through the OK button.
 */
using Welvarix.FrameBase.Service;
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.ToolBase.OpenLogic.Core
{
	/// <summary>
	/// Interaction logic for DynamicPropertiesDialog.xaml
	/// </summary>
	public partial class DynamicPropertiesDialog : Window
	{
		#region StaticParameters

		public Parameters StaticParameters
		{
			get
			{
				return (Parameters)GetValue(StaticParametersProperty);
			}
			set
			{
				SetValue(StaticParametersProperty, value);
			}
		}

		/// <summary>
		/// The new Parameters in the metadata is one default instance, shared by every dialog that
		/// never sets this property. The same holds for DynamicParameters.
		/// </summary>
		public static readonly DependencyProperty StaticParametersProperty =
			DependencyProperty.Register("StaticParameters", typeof(Parameters), typeof(DynamicPropertiesDialog),
				new UIPropertyMetadata(new Parameters()));
		#endregion

		#region DynamicParameters

		public Parameters DynamicParameters
		{
			get
			{
				return (Parameters)GetValue(DynamicParametersProperty);
			}
			set
			{
				SetValue(DynamicParametersProperty, value);
			}
		}

		public static readonly DependencyProperty DynamicParametersProperty =
			DependencyProperty.Register("DynamicParameters", typeof(Parameters), typeof(DynamicPropertiesDialog),
				new UIPropertyMetadata(new Parameters()));
		#endregion


		public DynamicPropertiesDialog()
		{
			InitializeComponent();
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window opened with ShowDialog, which then returns
			// true.
			DialogResult = true;
		}
	}
}

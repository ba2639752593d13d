/*
 * Factory for the two toolbox groups. Each call constructs a new group, which builds its items in
 * its constructor.
 */
using Welvarix.ToolBase.OpenGUI.ControlsSDK;

namespace Welvarix.ToolBase.OpenGUI.Controls
{
	public class ToolboxHelper
	{
		public static Welvarix.Controls.ToolBoxGroup GenerateStandardControlGroup()
		{
			return new StandardControlGroup();
		}

		public static Welvarix.Controls.ToolBoxGroup GenerateExtensionControlGroup()
		{
			return new ExtensionControlGroup();
		}
	}
}

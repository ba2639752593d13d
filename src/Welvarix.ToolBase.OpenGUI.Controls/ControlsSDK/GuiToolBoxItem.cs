/*
 * A toolbox entry for one control that carries the control's palette data and the tool that
 * creates it. When something is dropped onto the entry, the creation tool in the drop payload
 * becomes the open document's current designer tool.
 */
using Welvarix.Controls;
using Welvarix.ToolBase.OpenGUI.Core;
using Welvarix.ToolBase.OpenGUI.WpfDesign;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.ToolBase.OpenGUI.ControlsSDK
{
	public class GuiToolBoxItem : ToolBoxItem
	{
		private OpenGuiToolBoxItemData m_OpenGuiToolBoxItemData;

		private CreateComponentTool m_CreateComponentTool;

		public OpenGuiToolBoxItemData OpenGuiToolBoxItemData
		{
			get
			{
				return this.m_OpenGuiToolBoxItemData;
			}
			set
			{
				this.m_OpenGuiToolBoxItemData = value;
			}
		}

		public CreateComponentTool CreateComponentTool
		{
			get
			{
				return this.m_CreateComponentTool;
			}
			set
			{
				this.m_CreateComponentTool = value;
			}
		}

		protected override void OnDrop(DragEventArgs e)
		{
			base.OnDrop(e);
			if (Shell.Instance.CurrentDocument != null)
			{
				// If the payload holds no CreateComponentTool, the as-cast yields null and null
				// becomes the current tool.
				Shell.Instance.CurrentDocument.DesignContext.Services.Tool.CurrentTool = (e.Data.GetData(typeof(CreateComponentTool)) as CreateComponentTool);
			}
		}
    }
}

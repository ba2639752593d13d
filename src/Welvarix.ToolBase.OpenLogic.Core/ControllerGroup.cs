/*
 * Fills a toolbox group with one drag-and-drop item for each controller entry in
 * Config\OpenLogic.config whose IsShowInToolbox is set. Each item carries that entry's
 * ControllerNodeInfo for the drop target. Entries are added in the dictionary's order when the
 * constructor runs, and the header is replaced by a localized TextBlock only once the control has
 * loaded.
 */
using Welvarix.Controls;
using Welvarix.FrameBase.Localization;
using Welvarix.ToolBase.OpenLogic.SDK;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.ToolBase.OpenLogic.Core
{
	public class ControllerGroup : ToolBoxGroup
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the config has already been read
		/// when Initialize walks its entries.
		/// </summary>
		private ControlNodeRegisterHelper helper = new ControlNodeRegisterHelper(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\OpenLogic.config"));

		public ControllerGroup()
		{
			Initialize();
			this.IsExpanded = true;
			this.Loaded += new RoutedEventHandler(ControllerGroup_Loaded);
		}

		private void ControllerGroup_Loaded(object sender, RoutedEventArgs e)
		{
			this.Header = new TextBlock();
			LocalizationHelper.BindingString((TextBlock)this.Header, TextBlock.TextProperty, "Welvarix.ToolBase.OpenLogic.Core", "Package", "ControllerGroup_Header");
		}

		private void Initialize()
		{
			foreach (var pair in helper.RegistedController)
			{
				if (!pair.Value.IsShowInToolbox)
				{
					continue;
				}

				OpenLogicToolBoxItemData data = new OpenLogicToolBoxItemData();
				// Header has not been set yet at this point; it is still the empty default.
				data.GroupHeader = this.Header.ToString();
				data.ElementFilter = ElementCategory.Controller;
				data.ControllerNodeInfo = pair.Value;
				ToolBoxItem item = new ToolBoxItem();
				item.Content = pair.Value.Name;
				item.ToolTip = pair.Value.Description;
				item.Data = data;

				DragEffects effects = new DragEffects();
				effects.Normal = DragDropEffects.Copy;
				DragDropHelper.EnableDragDrop(item, data, effects);
				this.Items.Add(item);
			}
		}
	}
}

/*
 * Builds the Robots toolbox group from the *.bot files in the folder passed in, with one
 * drag-and-drop item for each file whose robot proxy can be loaded. Each item carries the proxy,
 * its name, icon and description, and the config entry named by the robot's activity type. A file
 * that yields no proxy is logged and skipped. Any exception for a file goes to the exception
 * manager, and the loop moves on to the next file.
 */
using Welvarix.Controls;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.Logging;
using Welvarix.FrameBase.Service;
using Welvarix.ToolBase.OpenLogic.SDK;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;

namespace Welvarix.ToolBase.OpenLogic.Core
{
	public class RobotsGroup : ToolBoxGroup
	{
		protected static IExceptionManager ExceptionManager;
		protected static ILogManager LogManager;
		private string grc = string.Empty;
		private ControlNodeRegisterHelper helper = new ControlNodeRegisterHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\OpenLogic.config"));

		public RobotsGroup(string GRC)
		{
			grc = GRC;
			this.IsExpanded = true;
			// These fields are static, so each new group overwrites the managers that every other
			// group uses. They must be set before Initialize runs.
			ExceptionManager = Container.Resolve<IExceptionManager>("exception.exceptionmanager");
			LogManager = Container.Resolve<ILogManager>("logging.logmanager");
			Initialize();

			// This is set after Initialize, so each item's GroupHeader holds the header value from
			// before this line.
			this.Header = "Robots";
		}

		private void Initialize()
		{
			if (!System.IO.Directory.Exists(grc))
			{
				return;
			}
			string[] files = System.IO.Directory.GetFiles(grc, "*.bot");
			foreach (string file in files)
			{
				if (!System.IO.File.Exists(file))
				{
					continue;
				}
				try
				{
					IRobotProxy robotProxy = RobotHelper.GetRobotProxy(file);
					if (robotProxy == null)
					{
						LogManager.Writer.Write(string.Format("{0}:{1}:{2}", "RobotsGroup", "Can't get robot proxy:\n\n", "OpenLogic:" + file));
						continue;
					}

					ToolBoxItem item = new ToolBoxItem();
					item.Content = robotProxy.GetRobotName();
					item.Icon = BytesToImage(robotProxy.GetIcon() as byte[]);
					item.ToolTip = robotProxy.GetRobotDescription();
					string controllerName = robotProxy.GetRobotActivityType();
					// For example, a type of null, "" or "RobotActivity" looks up the
					// "StandardRobot" entry.
					if (string.IsNullOrEmpty(controllerName) || controllerName == "RobotActivity")
					{
						controllerName = "StandardRobot";
					}
					OpenLogicToolBoxItemData data = new OpenLogicToolBoxItemData();
					data.ElementFilter = ElementCategory.Activity;
					data.Proxy = robotProxy;
					data.GroupHeader = Header.ToString();
					data.Title = item.Content.ToString();
					data.Icon = item.Icon;
					// A name that is not a key in the config gives null, and such an item drops
					// nothing.
					data.ControllerNodeInfo = helper.RegistedController[controllerName];
					item.Data = data;
					DragEffects effects = new DragEffects();
					effects.Normal = DragDropEffects.Copy;
					DragDropHelper.EnableDragDrop(item, data, effects);

					this.Items.Add(item);
				}
				catch (System.Exception ex)
				{
					ExceptionManager.IsContinueRouting = false;
					ExceptionManager.ProcessException(ex);
				}
			}
		}

		/// <summary>
		/// A null icon makes the MemoryStream constructor throw; the per-file catch handles it, so
		/// that robot gets no item.
		/// </summary>
		private BitmapImage BytesToImage(byte[] data)
		{
			BitmapImage image = new BitmapImage();
			image.BeginInit();
			image.StreamSource = new System.IO.MemoryStream(data);
			image.EndInit();
			return image;
		}

		protected static IWelvarixContainer Container = WelvarixContextManager.GetContext().Container;
	}
}

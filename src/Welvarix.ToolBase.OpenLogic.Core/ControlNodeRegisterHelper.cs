using Welvarix.FrameBase.Utility.Generic;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.FrameBase.Exception;
using System.Xml.Serialization;
using System.IO;

namespace Welvarix.ToolBase.OpenLogic.Core
{
	public class ControlNodeRegisterHelper
	{
		public SerializableDictionary<string, ControllerNodeInfo> RegistedController { get; private set; }

		private string configFilePath = string.Empty;

		private System.Exception readError = null;

		public ControlNodeRegisterHelper(string configFilePath)
		{
			this.RegistedController = new SerializableDictionary<string, ControllerNodeInfo>();
			this.configFilePath = configFilePath;

			Open();
		}

		/// <summary>
		/// A missing file keeps the empty dictionary; a file that can't be parsed leaves it
		/// empty too, and Save then refuses to overwrite that file.
		/// </summary>
		public void Open()
		{
			if (System.IO.File.Exists(configFilePath))
			{
				var serializer = new XmlSerializer(typeof(SerializableDictionary<string, ControllerNodeInfo>));
				var stream = new System.IO.FileStream(configFilePath, FileMode.OpenOrCreate, System.IO.FileAccess.Read, FileShare.ReadWrite);
				try
				{
					// The "as" cast can give null, which callers such as IsRegisteredController
					// check for.
					this.RegistedController = serializer.Deserialize(stream) as SerializableDictionary<string, ControllerNodeInfo>;
				}
				catch (System.Exception ex)
				{
					readError = ex;
				}
				finally
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// The whole file is written beside the config and then replaces it; a file Open could not
		/// read is kept, and a failed write is thrown on to the caller and leaves the config as it was.
		/// </summary>
		public void Save()
		{
			if (readError != null)
				throw new System.InvalidOperationException(configFilePath + " could not be read, so it is not overwritten: " + readError.Message, readError);
			string tempFilePath = configFilePath + ".tmp";
			TextWriter writer = new StreamWriter(tempFilePath);
			try
			{
				var serializer = new XmlSerializer(typeof(SerializableDictionary<string, ControllerNodeInfo>));
				serializer.Serialize(writer, this.RegistedController);
				writer.Close();
			}
			catch
			{
				writer.Close();
				File.Delete(tempFilePath);
				throw;
			}
			if (File.Exists(configFilePath))
				File.Replace(tempFilePath, configFilePath, null);
			else
				File.Move(tempFilePath, configFilePath);
		}
	}
}

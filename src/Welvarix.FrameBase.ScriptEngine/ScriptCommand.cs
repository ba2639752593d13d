/*
 * Command that runs a script each time it is executed, passing the command parameter to the script
 * under the variable name "parameter".
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;
using Microsoft.Scripting.Hosting;

namespace Welvarix.FrameBase.ScriptEngine
{
	public class ScriptCommand
		: ICommand
	{
		public string Script { get; set; }
		public string Language { get; set; }

		/// <summary>
		/// Always enabled, so CanExecuteChanged is never raised.
		/// </summary>
		public bool CanExecute(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object parameter)
		{
			var variables = new Dictionary<string, object>();
			variables["parameter"] = parameter;

			DLRUtils.Execute(Language, Script, variables);
		}
	}
}

/*
 * Markup extension that hands its script and expression to the script engine when XAML is loaded,
 * then converts the result to the target property's type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Utils;

namespace Welvarix.FrameBase.ScriptEngine
{
	public class ScriptExtension 
		: MarkupExtension
	{
		public string Script { get; set; }
		public string Expression { get; set; }
		public string Language { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			var variables = new Dictionary<string, object>();
			// Gives the script access to the service provider.
			variables["serviceProvider"] = serviceProvider;

			var result = DLRUtils.Evaluate(Language, Script, Expression, variables);

			return MarkupUtils.Coerce(result, serviceProvider);
		}

	}
}

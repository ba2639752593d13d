/*
 * Markup extension that returns a new ScriptValueConvertor carrying its language and its forward
 * and backward script and expression strings unchanged.
 */
using System;
using System.Windows.Markup;
using System.Windows;

namespace Welvarix.FrameBase.ScriptEngine
{
	public class ScriptValueConverterExtension 
		: MarkupExtension
	{

		public string Language { get; set; }
		public string ForwardScript { get; set; }
		public string ForwardExpression { get; set; }
		public string BackwardScript { get; set; }
		public string BackwardExpression { get; set; }

		/// <summary>
		/// Each call builds a fresh instance, and the service provider is ignored.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return new ScriptValueConvertor()
			{
				Language = Language,
				ForwardScript = ForwardScript,
				ForwardExpression = ForwardExpression,
				BackwardScript = BackwardScript,
				BackwardExpression = BackwardExpression,
			};
		}
	}
}

/*
 * Converts a markup extension's computed value to the type of the property it is being assigned
 * to, which it finds through the IProvideValueTarget service.
 */
using System;
using System.Windows.Markup;

namespace Welvarix.FrameBase.ScriptEngine
{
	public static class MarkupUtils
	{
		/// <summary>
		/// Accepts a CLR PropertyInfo or a WPF DependencyProperty; anything else, including null,
		/// throws.
		/// </summary>
		public static Type GetPropertyType(object property)
		{
			var pi = property as System.Reflection.PropertyInfo;
			if (pi != null)
				return pi.PropertyType;
			var dp = property as System.Windows.DependencyProperty;
			if (dp != null)
				return dp.PropertyType;
			throw new System.Exception("Unknown property type");
		}
		public static object Coerce(object value, IServiceProvider serviceProvider)
		{
			var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));

			var propertyType = GetPropertyType(target.TargetProperty);
			if (propertyType != null)
			{
				return Convert.ChangeType(value, propertyType);
			}
			return null;
		}

	}
}

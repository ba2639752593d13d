/*
 * Lets a binding convert through script. Each direction builds a fresh variable set from the
 * converter arguments and hands it, with Language and that direction's script and expression, to
 * DLRUtils.Evaluate. The result of that call is returned as is.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Welvarix.FrameBase.ScriptEngine
{
    /// <summary>
    /// Binding converter whose conversions are script expressions. The scripts see the variables
    /// value, parameter, targetType and culture. Without an expression, Convert passes the value
    /// through and ConvertBack does nothing.
    /// </summary>
    public class ScriptValueConvertor : IValueConverter
    {
        public string Language { get; set; }
        public string ForwardScript { get; set; }
        public string ForwardExpression { get; set; }
        public string BackwardScript { get; set; }
        public string BackwardExpression { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty expression passes the value through untouched, even when the script is set.
            if (string.IsNullOrEmpty(ForwardExpression))
                return value;
            return DLRUtils.Evaluate(Language, ForwardScript, ForwardExpression, Variables(value, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source unchanged, so a converter without a
            // backward expression is one-way in effect.
            if (string.IsNullOrEmpty(BackwardExpression))
                return Binding.DoNothing;
            return DLRUtils.Evaluate(Language, BackwardScript, BackwardExpression, Variables(value, targetType, parameter, culture));
        }

        private static Dictionary<string, object> Variables(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new dictionary is built per call, so scripts never see values from an earlier
            // conversion.
            var variables = new Dictionary<string, object>();
            variables["value"] = value;
            variables["parameter"] = parameter;
            variables["targetType"] = targetType;
            variables["culture"] = culture;
            return variables;
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Welvarix.ToolBase.OpenLogic
{
    /// <summary>
    /// A named condition that If/While controllers test.
    /// </summary>
    [XmlInclude(typeof(ExpressionCondition))]
    public abstract class ConditionBase
    {
        public string Name { get; set; }

        public abstract bool Calculate();
    }

    /// <summary>
    /// A condition given as expression text, evaluated by the FrameBase expression evaluator.
    /// </summary>
    public class ExpressionCondition : ConditionBase
    {
        public string Text { get; set; }

        public override bool Calculate()
        {
            var expression = new Welvarix.FrameBase.Service.Expression { Name = Name, Text = Text };
            return Convert.ToBoolean(expression.GetValue(), CultureInfo.InvariantCulture);
        }
    }

    public class ConditionCollection : ObservableCollection<ConditionBase>
    {
        /// <summary>
        /// The condition of that name; null for an unknown or empty name.
        /// </summary>
        public ConditionBase this[string name]
        {
            get { return string.IsNullOrEmpty(name) ? null : this.FirstOrDefault(c => c.Name == name); }
        }
    }
}

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    public delegate void ConditionEventHandle();

    public static class ConditionHelper
    {
        private static readonly ConditionCollection conditions = new ConditionCollection();

        /// <summary>
        /// The conditions of the open document; refilled in place, never replaced.
        /// </summary>
        public static ConditionCollection Conditions
        {
            get { return conditions; }
        }

        public static event ConditionEventHandle ConditionLoaded;

        /// <summary>
        /// Tells each subscriber on its own, so a node that cannot resolve its condition does not stop the others.
        /// </summary>
        public static void RaiseConditionLoadedEvent()
        {
            if (ConditionLoaded == null) return;
            foreach (ConditionEventHandle handler in ConditionLoaded.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

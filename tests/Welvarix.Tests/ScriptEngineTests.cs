/*
 * Tests ScriptCommand and ScriptExtension with "py" scripts. The command runs its script with the
 * Execute argument bound to the name "parameter". The extension runs Script, then evaluates
 * Expression and returns the result in the type of the target property.
 */
using System.Collections.Generic;
using Welvarix.FrameBase.ScriptEngine;
using Xunit;

namespace Welvarix.Tests
{
    public class ScriptEngineTests
    {
        [Fact]
        public void ScriptCommandRunsItsScriptOnTheParameter()
        {
            var values = new List<object>();
            var command = new ScriptCommand() { Language = "py", Script = "n = 6 * 7\n\nparameter.Add(n)\nparameter.Add('done')" };

            Assert.True(command.CanExecute(null));
            command.Execute(values);

            // 6 * 7 comes back as the int 42, and the blank line in the script does no harm.
            Assert.Equal(new object[] { 42, "done" }, values);
        }

        private class Target { public int Count { get; set; } }

        /// <summary>
        /// GetService returns this object for every service type, so the extension's
        /// IProvideValueTarget lookup finds the int Count property.
        /// </summary>
        private class Services : System.IServiceProvider, System.Windows.Markup.IProvideValueTarget
        {
            public object TargetObject { get { return new Target(); } }
            public object TargetProperty { get { return typeof(Target).GetProperty("Count"); } }
            public object GetService(System.Type serviceType) { return this; }
        }

        [Fact]
        public void ScriptExtensionGivesTheExpressionInTheTargetType()
        {
            var extension = new ScriptExtension() { Language = "py", Script = "x = 20.0", Expression = "x + 22" };
            // The expression gives 42.0 and is converted to the int 42 because Count is an int.
            Assert.Equal(42, extension.ProvideValue(new Services()));
        }
    }
}

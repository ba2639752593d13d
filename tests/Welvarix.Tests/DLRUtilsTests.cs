/*
 * Runs Python through DLRUtils, selected by the language name "py", with host values handed in by
 * name. Execute runs a script for its effects, seen here through a dictionary the script writes
 * into. Evaluate runs a setup script first, then returns the value of an expression that can use
 * what the setup defined.
 */
using System.Collections.Generic;
using Welvarix.FrameBase.ScriptEngine;
using Xunit;

namespace Welvarix.Tests
{
    public class DLRUtilsTests
    {
        [Fact]
        public void ExecuteRunsAScriptOnTheGivenVariables()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // The line endings mix \r\n and \n and include a blank line; the sum 1+2+3 = 6 times
            // factor 2 gives 12.
            string script = "total = 0\r\n\r\nfor v in values:\r\n    total += v\r\nresult['total'] = total * factor\n";
            DLRUtils.Execute("py", script, new Dictionary<string, object> { { "values", new[] { 1, 2, 3 } }, { "factor", 2 }, { "result", result } });
            Assert.Equal(12, result["total"]);
        }

        [Fact]
        public void EvaluateSeesTheEnvironmentScript()
        {
            // The setup imports math and makes r = 1.5 * 2 = 3.0; the expression adds floor(0.7) =
            // 0, giving 3.0.
            object value = DLRUtils.Evaluate("py", "import math\nr = radius * 2", "r + math.floor(offset)", new Dictionary<string, object> { { "radius", 1.5 }, { "offset", 0.7 } });
            Assert.Equal(3.0, System.Convert.ToDouble(value));
        }
    }
}

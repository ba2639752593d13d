using System;
using System.IO;
using System.Linq;
using Welvarix.ToolBase.OpenGUI.Core;
using Xunit;

namespace Welvarix.Tests
{
    public class OpenGuiTests
    {
        [Fact]
        public void ShippedToolboxConfigHasBothGroups()
        {
            GuiToolboxControlRegisterHelper helper = new GuiToolboxControlRegisterHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\OpenGuiToolboxControl.config"));

            Assert.NotNull(helper.AssemblyNodes["StandardControl"].Controls);
            Assert.NotNull(helper.AssemblyNodes["ExtensionControl"].Controls);
        }

        [Fact]
        public void ToolboxConfigKeepsOnlyControlsWhoseTypeLoads()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<OpenGuiToolboxControl>"
                + "<AssemblyNode Name=\"StandardControl\" Assembly=\"mscorlib\"><Control Name=\"Version\" Type=\"System.Version\"/><Control Name=\"None\" Type=\"System.NoSuchControl\"/></AssemblyNode>"
                + "<AssemblyNode Name=\"ExtensionControl\" Assembly=\"No.Such.Assembly\"><Control Name=\"X\" Type=\"No.Such.X\"/></AssemblyNode>"
                + "</OpenGuiToolboxControl>");
            try
            {
                GuiToolboxControlRegisterHelper helper = new GuiToolboxControlRegisterHelper(path);

                GUIControlNode control = helper.AssemblyNodes["StandardControl"].Controls.Single();
                Assert.Equal("Version", control.Name);
                Assert.Equal(typeof(Version), control.Type);
                Assert.Empty(helper.AssemblyNodes["ExtensionControl"].Controls);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

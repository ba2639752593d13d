/*
 * Checks that the OpenGUI toolbox config reader keeps each assembly group but only the controls
 * whose types resolve, and that robot package parameters survive the round trip into grid rows and
 * back. The first test reads the shipped config, then a temp config that names a real type, a
 * missing type and an assembly that cannot load. The second builds a robot package under
 * Compass.GRC, reads it as rows, edits them and converts them back. Each test deletes the file it
 * writes in a finally block.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.Runtime.GRCConsoleParser;
using Welvarix.ToolBase.OpenGUI.Controls;
using Welvarix.ToolBase.OpenGUI.Core;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Controls;
using Xunit;

namespace Welvarix.Tests
{
    public class OpenGuiTests
    {
        [Fact]
        public void ToolboxConfigReadsBothGroupsWithTheControlsThatLoad()
        {
            // Both groups read their node from the shipped config without a check.
            GuiToolboxControlRegisterHelper shipped = new GuiToolboxControlRegisterHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\OpenGuiToolboxControl.config"));
            // Keys are sorted so the check does not depend on dictionary order.
            Assert.Equal(new[] { "ExtensionControl", "StandardControl" }, shipped.AssemblyNodes.Keys.OrderBy(k => k));

            string path = Path.GetTempFileName();
            // System.Version in mscorlib resolves and System.NoSuchControl does not, while
            // ExtensionControl names an assembly that cannot load, so the reader must skip both
            // failures without throwing.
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
                // The group stays in AssemblyNodes even when its assembly fails; only its control
                // list is empty.
                Assert.Empty(helper.AssemblyNodes["ExtensionControl"].Controls);
            }
            finally
            {
                File.Delete(path);
            }
        }
    
        [Fact]
        public void RobotParametersBecomeGridRowsAndGoBack()
        {
            Parameters parameters = new Parameters();
            parameters.Add(new Parameter { ID = Guid.NewGuid(), Name = "Size", DataType = "Double2Darray", DefaultValue = "1,2|3,4" });
            parameters.Add(new Parameter { ID = Guid.NewGuid(), Name = "Count", DataType = "Int", DefaultValue = "3", Direction = ParameterDirection.Out });
            string name = "OpenGuiTests" + Guid.NewGuid().ToString("N");
            // The GUID suffix keeps the package name unique across runs, and DynamicCreateRobot
            // writes it as name.bot in Compass.GRC, the path built next.
            Assert.True(GRCActivityHelper.DynamicCreateRobot(name, null, parameters, null));
            string package = Path.Combine(Compass.GRC, name + ".bot");
            try
            {
                ObservableCollection<GuiParametersBindingItemData> rows = OpenGuiParametersBindingHelper.GetGUIRobotParameters(package);

                Assert.Equal(new[] { "Size", "Count" }, rows.Select(r => r.ParameterName));
                // Rows carry the display spelling "Double[,]" for the stored "Double2Darray", and
                // GetGuiParametersBinding turns it back, as checked below.
                Assert.Equal("Double[,]", rows[0].DataType);
                Assert.Equal("1,2|3,4", rows[0].Value);
                Assert.Equal(ParameterDirection.Out, rows[1].Direction);

                // Count gets a new value while Size is set to a blank; the assertions show that
                // the blank falls back to the default "1,2|3,4" and is not stored as is.
                rows[1].Value = "7";
                rows[0].Value = " ";
                Parameters back = OpenGuiParametersBindingHelper.GetGuiParametersBinding(rows);
                Assert.Equal("Double2Darray", back["Size"].DataType);
                Assert.Equal("1,2|3,4", back["Size"].Value);
                Assert.Equal("7", back["Count"].Value);

                // This call returns nothing that is checked; its result is read from the shared
                // ParametersHelper.Current, where both types are back in their stored spelling.
                OpenGuiParametersBindingHelper.ConverterGuiParametersBinding(rows);
                Assert.Equal(new[] { "Double2Darray", "Int" }, ParametersHelper.Current.Select(p => p.DataType));
            }
            finally
            {
                File.Delete(package);
            }
        }
    }
}

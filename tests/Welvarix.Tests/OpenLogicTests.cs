using System;
using System.IO;
using Welvarix.ToolBase.OpenLogic.Core;
using Welvarix.ToolBase.OpenLogic.SDK;
using Xunit;

namespace Welvarix.Tests
{
    public class OpenLogicTests
    {
        private static readonly string ShippedConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "OpenLogic.config");

        [Fact]
        public void RegistryReadsTheShippedLogicNodes()
        {
            var registry = new ControlNodeRegisterHelper(ShippedConfig).RegistedController;

            Assert.Equal("Welvarix.ToolBase.OpenLogic.Core.StandardRobotController", registry["StandardRobot"].ControllerClass);
            Assert.Equal("Welvarix.ToolBase.OpenLogic.Core.SimpleRobot", registry["MSOfficeDoc"].GuiClass);
            Assert.False(registry["StandardRobot"].IsShowInToolbox);
            foreach (string name in new[] { "IfElse", "While", "Sequence" })
            {
                Assert.Equal("Welvarix.ToolBase.OpenLogic.Core." + name + "Controller", registry[name].ControllerClass);
                Assert.Equal("Welvarix.ToolBase.OpenLogic.Core.dll", registry[name].GuiClassAssembly);
                Assert.True(registry[name].IsShowInToolbox);
                Assert.False(registry[name].IsUnregisterable);
            }
            // The register dialog takes an unknown name for a new entry.
            Assert.Null(registry["NotRegistered"]);
        }

        [Fact]
        public void RegisteredControllerIsSavedShownAndRemovable()
        {
            string file = Path.GetTempFileName();
            File.Copy(ShippedConfig, file, true);
            var helper = new ControlNodeRegisterHelper(file);
            // As ControlNodeRegister adds it: the flags are not set.
            helper.RegistedController.Add("Mine", new ControllerNodeInfo { ID = Guid.NewGuid(), Name = "Mine", ControllerClass = "My.Controller",
                ControllerClassAssembly = "My.dll", GuiClass = "My.Node", GuiClassAssembly = "My.dll" });
            helper.Save();

            var reread = new ControlNodeRegisterHelper(file).RegistedController;
            File.Delete(file);
            Assert.Equal(6, reread.Count);
            Assert.Equal("My.Controller", reread["Mine"].ControllerClass);
            Assert.Equal("My.dll", reread["Mine"].GuiClassAssembly);
            Assert.True(reread["Mine"].IsShowInToolbox);
            Assert.True(reread["Mine"].IsUnregisterable);
        }
    }
}

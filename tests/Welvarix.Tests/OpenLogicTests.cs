/*
 * Tests ControlNodeRegisterHelper, which reads logic controller entries from an OpenLogic config
 * into RegistedController, keyed by name, and writes them back with Save. It also tests
 * RobotHelper.GetRobotProxy, which finds robot packages and Office documents by path or by ID.
 * Tests that save work on a temp copy, or on a temp file, so the shipped config is never changed.
 * The robot test creates its package and document under Compass.GRC and deletes both in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.Runtime.GRCConsoleParser;
using Welvarix.ToolBase.OpenLogic.Core;
using Welvarix.ToolBase.OpenLogic.SDK;
using Xunit;

namespace Welvarix.Tests
{
    public class OpenLogicTests
    {
        /// <summary>
        /// Resolved against the test output directory; every registry test reads it, and the save
        /// test copies it.
        /// </summary>
        private static readonly string ShippedConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "OpenLogic.config");

        [Fact]
        public void RegistryReadsTheShippedLogicNodes()
        {
            var registry = new ControlNodeRegisterHelper(ShippedConfig).RegistedController;

            // StandardRobot is the entry that robot packages use, so it is kept out of the
            // toolbox.
            Assert.Equal("Welvarix.ToolBase.OpenLogic.Core.StandardRobotController", registry["StandardRobot"].ControllerClass);
            Assert.Equal("Welvarix.ToolBase.OpenLogic.Core.SimpleRobot", registry["MSOfficeDoc"].GuiClass);
            Assert.False(registry["StandardRobot"].IsShowInToolbox);
            foreach (string name in new[] { "IfElse", "While", "Sequence" })
            {
                // The three flow nodes follow one naming pattern for the controller class, share
                // one GUI assembly, show in the toolbox and cannot be unregistered.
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
            int registered = helper.RegistedController.Count;
            // As ControlNodeRegister adds it: the flags are not set.
            helper.RegistedController.Add("Mine", new ControllerNodeInfo { ID = Guid.NewGuid(), Name = "Mine", ControllerClass = "My.Controller",
                ControllerClassAssembly = "My.dll", GuiClass = "My.Node", GuiClassAssembly = "My.dll" });
            // Save writes the whole registry, with the added entry, back to the temp copy.
            helper.Save();

            var reread = new ControlNodeRegisterHelper(file).RegistedController;
            File.Delete(file);
            // Eight is the shipped entries plus Mine, so no shipped entry was lost when the file
            // was rewritten.
            Assert.Equal(8, reread.Count);
            Assert.Equal("My.Controller", reread["Mine"].ControllerClass);
            Assert.Equal("My.dll", reread["Mine"].GuiClassAssembly);
            // Both flags were left unset when the entry was added, yet they read back as true
            // after the save and the reread.
            Assert.True(reread["Mine"].IsShowInToolbox);
            Assert.True(reread["Mine"].IsUnregisterable);

            // A config that is not there yet is written new, and nothing is left beside it.
            helper.Save();
            // The file was deleted above, so this Save has to create it from nothing, and the
            // reread still finds all eight entries.
            Assert.Equal(8, new ControlNodeRegisterHelper(file).RegistedController.Count);
            File.Delete(file);
            // After Save, no file with a .tmp suffix is left beside the config.
            Assert.False(File.Exists(file + ".tmp"));
        }

        [Fact]
        public void RegistryKeepsAConfigItCannotRead()
        {
            // A config cut short stays as it is: Save refuses instead of writing the new entry alone.
            string file = Path.GetTempFileName();
            string shipped = File.ReadAllText(ShippedConfig);
            // Half the shipped text is not a complete config, so the helper cannot read the file.
            string cut = shipped.Substring(0, shipped.Length / 2);
            File.WriteAllText(file, cut);
            // The constructor does not throw on the unreadable file; the failure shows up only at
            // Save.
            var helper = new ControlNodeRegisterHelper(file);
            helper.RegistedController.Add("Mine", new ControllerNodeInfo { Name = "Mine" });

            // Save throws instead of overwriting the file, and the check below shows that the
            // truncated text is still there byte for byte.
            Assert.Throws<InvalidOperationException>(() => helper.Save());
            string kept = File.ReadAllText(file);
            File.Delete(file);
            Assert.Equal(cut, kept);
        }

        [Fact]
        public void ToolboxAndRobotNodeFindTheRobotPackage()
        {
            var parameters = new Parameters { new Parameter { ID = Guid.NewGuid(), Name = "Length", DataType = "Double", DefaultValue = 2.5 } };
            var attributes = new Dictionary<string, string> { { "RobotType", "ScriptType" }, { "TargetHost", "Ansys" } };
            // The RobotType and TargetHost attributes are stored in the package and read back from
            // the proxy below.
            Assert.True(GRCActivityHelper.DynamicCreateRobot("OpenLogicTestRobot", attributes, parameters, null));
            string package = Path.Combine(Compass.GRC, "OpenLogicTestRobot.bot");
            string document = Path.Combine(Compass.GRC, "OpenLogicTestDocument.docx");
            // An empty file with a .docx extension is enough for GetRobotProxy to treat it as an
            // Office document.
            File.WriteAllText(document, string.Empty);
            try
            {
                // As RobotsGroup lists it: by file, with an icon, and no activity type (the StandardRobot entry).
                IRobotProxy listed = RobotHelper.GetRobotProxy(package);
                Assert.Equal("OpenLogicTestRobot", listed.GetRobotName());
                // GetIcon returns an object that holds a byte array, which must not be empty.
                Assert.NotEmpty((byte[])listed.GetIcon());
                Assert.Equal(string.Empty, listed.GetRobotActivityType());

                // As SimpleRobot.Open finds it again by its ID, and StandardRobotController picks its driver.
                IRobotProxy reopened = RobotHelper.GetRobotProxy(listed.GetRobotID());
                Assert.Equal("Ansys", reopened.GetRobotTargetHost());
                Assert.Equal("ScriptType", reopened.GetRobotType());
                // GetParameters returns JSON text; it must hold exactly one parameter, with the
                // same ID that was given when the package was created.
                Parameter read = Assert.Single(JsonConvert.DeserializeObject<Parameters>(reopened.GetParameters()));
                Assert.Equal(parameters[0].ID, read.ID);
                // An ID that matches no package gives null instead of an exception.
                Assert.Null(RobotHelper.GetRobotProxy(Guid.NewGuid()));

                // An Office node (MSOfficeGroup lists the document by file) is found again by its ID.
                Guid documentId = RobotHelper.GetRobotProxy(document).GetRobotID();
                // The document's name is its file name without the extension.
                Assert.Equal("OpenLogicTestDocument", RobotHelper.GetRobotProxy(documentId).GetRobotName());
            }
            finally
            {
                File.Delete(package);
                File.Delete(document);
            }
        }
    }
}

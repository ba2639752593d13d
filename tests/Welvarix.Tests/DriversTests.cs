/*
 * Runs the Ansys, Patran and NX drivers end to end on robot packages written to a fresh temp
 * folder for each test, then checks the run state and the files a run leaves behind. Each test
 * builds Manifest.xml and body files through Robot, wraps them with Argument and runs them through
 * Run. Filled copies land under Bodies/<workflow id>, named with the mapping key, while Patran
 * session and watch files go to a shared WelvarixWatch temp folder. NX tests quit the "ugraf"
 * process in finally, and Dispose deletes the test's folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Welvarix.BizBase.Driver;
using Welvarix.BizBase.Driver.AnsysImplement;
using Welvarix.BizBase.Driver.PatranImplement;
using Welvarix.BizBase.Driver.UGImplement;
using Welvarix.BizBase.UGRemotingServices;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.RobotProxy;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.Runtime.GRCConsoleParser;
using Xunit;

namespace Welvarix.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, whatever class they are in, so
    /// these tests never drive the host programs at the same time.
    /// </summary>
    [Collection("HostPrograms")]
    public class DriversTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, key and
        /// workflow id, and runs don't meet each other's files or cache entries.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "WelvarixDrivers", Guid.NewGuid().ToString());
        /// <summary>
        /// This is the mapping key. Runs put it into the names of their filled copies, as in
        /// beam&lt;key&gt;.apdl. It must parse as a Guid where RobotMappingsArgument(m_Wf, new
        /// Guid(m_Key)) is built.
        /// </summary>
        private readonly string m_Key = Guid.NewGuid().ToString();
        /// <summary>
        /// This is the workflow instance id. Outputs go to Bodies/&lt;this id&gt;/ (see Output),
        /// and it is part of every cache key the tests set.
        /// </summary>
        private readonly string m_Wf = Guid.NewGuid().ToString();
        /// <summary>
        /// These are the ids of the Width and Load parameters. Body templates hold the ids as text,
        /// and a run replaces each by its value, so "WIDTH=" + m_Width becomes WIDTH=10.
        /// </summary>
        private readonly Guid m_Width = Guid.NewGuid();
        private readonly Guid m_Load = Guid.NewGuid();

        public DriversTests()
        {
            XmlDocumentParserHelper.IsConsoleMode = true;
            // Robot writes body files straight into Bodies, so the folder must exist first.
            Directory.CreateDirectory(Path.Combine(m_Folder, "Bodies"));
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// A robot package: Manifest.xml with the parameters Width (10) and Load (5), and the bodies (name, text; a null
        /// text is a body without a file, e.g. the Patran marker "Main-x|Main-MacroScript").
        /// </summary>
        private DefaultRobotProxy Robot(string robotType, params string[] bodies)
        {
            XElement items = new XElement("Bodies");
            // Bodies come in (name, text) pairs, hence the step of 2; an odd count would read past
            // the end at bodies[i + 1].
            for (int i = 0; i < bodies.Length; i += 2)
            {
                // A "Name|Path" entry such as "Main-run.pcl|Main-MacroScript" sets both name and
                // path; a plain name leaves Path empty.
                string[] name = bodies[i].Split('|');
                items.Add(new XElement("BodyItem", new XElement("ID", Guid.NewGuid()), new XElement("Name", name[0]), new XElement("Path", name.Length > 1 ? name[1] : "")));
                if (bodies[i + 1] != null)
                    File.WriteAllText(Path.Combine(m_Folder, "Bodies", name[0]), bodies[i + 1]);
            }
            // Every call overwrites Manifest.xml in the same folder. A second Robot call in one
            // test therefore replaces the first package's manifest, while that package's body
            // files stay.
            new XElement("Robot", new XElement("RobotName", "Beam"), new XElement("RobotType", robotType), new XElement("RobotID", Guid.NewGuid()),
                new XElement("Parameters", Parameter(m_Width, "Width", "10"), Parameter(m_Load, "Load", "5")), items).Save(Path.Combine(m_Folder, "Manifest.xml"));
            return new DefaultRobotProxy(m_Folder);
        }

        private static XElement Parameter(Guid id, string name, string value)
        {
            return new XElement("ParameterItem", new XElement("ParameterID", id), new XElement("ParameterName", name), new XElement("ParameterDirection", "In"),
                new XElement("ParameterDataType", "Double"), new XElement("ParameterDefaultValue", value));
        }

        /// <summary>
        /// Each call gets a fresh run state, which the tests read the outcome back from. With null
        /// inputs the runs below still fill the manifest defaults (width = 10), or cached and
        /// mapped values where there are some.
        /// </summary>
        private WelvarixPassArgument Argument(IRobotProxy proxy, Parameters inputs)
        {
            return new WelvarixPassArgument()
            {
                RobotRunStateArgument = new WelvarixRobotRunState(),
                RobotProxy = proxy,
                Mappings = new RobotMappingsArgument() { RobotMappingParentKey = m_Key, WfInstamnceID = m_Wf },
                Inputs = inputs
            };
        }

        /// <summary>
        /// Loads the parser for robotType from the same driver and runs it; the run state lands in
        /// fpa, and the parameters come back.
        /// </summary>
        private static Parameters Run(IBizDriver driver, string robotType, WelvarixPassArgument fpa)
        {
            Parameters outParameters;
            driver.Run(fpa, driver.LoadRobotParser(robotType), out outParameters);
            return outParameters;
        }

        /// <summary>
        /// This is where a run writes its filled copy of a body.
        /// </summary>
        private string Output(string name)
        {
            return Path.Combine(m_Folder, "Bodies", m_Wf, name);
        }

        [Fact]
        public void AnsysScriptRobotFillsTheTemplateAndRunsTheProgram()
        {
            // The template names Width and Load by their ids; Width is then set to 12.5, while
            // Load keeps its default of 5.
            DefaultRobotProxy proxy = Robot("ScriptType", "beam.apdl", "WIDTH=" + m_Width + "\nLOAD=" + m_Load + "\nSOLVE\n");
            Parameters inputs = JsonConvert.DeserializeObject<Parameters>(proxy.GetParameters());
            inputs[m_Width].Value = "12.5";
            WelvarixPassArgument fpa = Argument(proxy, inputs);

            Run(new AnsysBizDriver(), "ScriptType", fpa);

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            // The filled copy takes the body's name with the key inserted before the extension.
            string script = File.ReadAllText(Output("beam" + m_Key + ".apdl"));
            // The run puts "/CLEAR,NOSTART" ahead of the template; in the close flag test below
            // this line is missing.
            Assert.StartsWith("/CLEAR,NOSTART", script);
            // \r is dropped so the check holds whichever line endings the copy was written with.
            Assert.Contains("WIDTH=12.5\nLOAD=5\n", script.Replace("\r", ""));
            // The .out listing beside the script shows the program was started in batch on an
            // input file ("-b -i") and read the filled value.
            string listing = File.ReadAllText(Output("beam" + m_Key + ".out"));
            Assert.Contains("-b -i", listing);
            Assert.Contains("WIDTH=12.5", listing);
        }

        [Fact]
        public void AnsysRunThatTheProgramRejectsEndsInError()
        {
            Guid unknown = Guid.NewGuid();
            // The placeholder is an id the manifest doesn't have, so it stays unfilled in the
            // script; no inputs are passed.
            WelvarixPassArgument fpa = Argument(Robot("ScriptType", "beam.mac", "WIDTH=" + unknown + "\n"), null);

            Run(new AnsysBizDriver(), "ScriptType", fpa);

            Assert.Equal(RobotRunState.ERROR, fpa.RobotRunStateArgument.RobotRunState);
            // The program's own error line is carried into RobotRunException, and the state
            // becomes ERROR.
            Assert.Contains("*** ERROR *** unknown parameter " + unknown, fpa.RobotRunStateArgument.RobotRunException);
        }

        [Fact]
        public void TheCloseFlagTheUserSetReachesTheEngine()
        {
            // A user-added "db_close" flag is set to "0" against its default of "1". It travels as
            // an extra input alongside the manifest parameters.
            Parameter close = new Parameter() { ID = Guid.NewGuid(), Name = "db_close", DataType = "String", Value = "0", DefaultValue = "1" };
            DefaultRobotProxy proxy = Robot("ScriptType", "beam.apdl", "WIDTH=" + m_Width + "\n");
            Parameters inputs = JsonConvert.DeserializeObject<Parameters>(proxy.GetParameters());
            inputs.Add(close);
            WelvarixPassArgument fpa = Argument(proxy, inputs);

            Run(new AnsysBizDriver(), "ScriptType", fpa);

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            // With db_close at 0, the copy is the template alone: it lacks the "/CLEAR,NOSTART"
            // line the first test's run adds, and Width stays at its default of 10.
            Assert.Equal("WIDTH=10\n", File.ReadAllText(Output("beam" + m_Key + ".apdl")));

            // The same flag goes to a Patran macro robot. model.db is the database body, close.pcl
            // is the script, and the file-less marker entry names close.pcl as the main macro.
            proxy = Robot("MacroScriptType", "model.db", "db", "close.pcl", "width = " + m_Width, "Main-close.pcl|Main-MacroScript", null);
            inputs = JsonConvert.DeserializeObject<Parameters>(proxy.GetParameters());
            inputs.Add(close);
            fpa = Argument(proxy, inputs);

            Run(new PatranBizDriver(), "MacroScriptType", fpa);

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            // The run's filled copy is named close<suffix>.pcl; filtering out close.pcl itself
            // leaves exactly that one file.
            string script = Directory.GetFiles(Path.Combine(m_Folder, "Bodies"), "close*.pcl").Single(f => !f.EndsWith("close.pcl"));
            // Its session file ends the call with "0","0"; without the flag, the same place reads
            // "1","1" (see the function robot test).
            Assert.Contains("\",\"0\",\"0\")", File.ReadAllText(Path.Combine(Path.GetTempPath(), "WelvarixWatch", Path.GetFileNameWithoutExtension(script) + ".ses")));
        }

        [Fact]
        public void ParametersAreBoundFromTheRobotTheCacheAndTheMappings()
        {
            string source = Guid.NewGuid().ToString();
            Guid sourceWidth = Guid.NewGuid();
            // These are this robot's own cached parameters, giving Load 7 in place of the
            // manifest's 5.
            WelvarixMemcached.SetValue(WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + m_Wf + m_Key,
                new Parameters() { new Parameter() { ID = m_Load, Value = "7", DefaultValue = "7" } });
            // These are parameters cached for another step of the same workflow, keyed by that
            // step's id.
            WelvarixMemcached.SetValue(WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + m_Wf + source,
                new Parameters() { new Parameter() { ID = sourceWidth, Value = "3", DefaultValue = "3" } });
            // The mappings a block writes for this step, as the robot step reads them.
            WelvarixMemcached.SetValue(WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotMappings + m_Wf + m_Key,
                new RobotMappings() { new RobotMapping() { MappingFromKey = source, MappingFromValue = sourceWidth, MappingToKey = m_Key, MappingToValue = m_Width } });
            WelvarixPassArgument fpa = Argument(Robot("ScriptType", "beam.txt", "W=" + m_Width + " L=" + m_Load), null);
            // The mappings are rebuilt from the workflow id and the key parsed as a Guid,
            // replacing the ones Argument set.
            fpa.Mappings = new RobotMappingsArgument(m_Wf, new Guid(m_Key));

            Parameters outParameters = Run(new AnsysBizDriver(), "ScriptType", fpa);

            // Width comes through the mapping from the other step (3, over the manifest's 10), and
            // Load comes from this step's cache (7, over 5). Both show up in the filled copy.
            Assert.Equal("3", outParameters[m_Width].Value);
            Assert.Equal("7", outParameters[m_Load].Value);
            Assert.Contains("W=3 L=7", File.ReadAllText(Output("beam" + m_Key + ".txt")));
        }

        [Fact]
        public void PatranMacroRobotRunsTheFilledScriptOnItsOwnDatabase()
        {
            // The bodies are the database model.db, the script run.pcl, a helper tools.pcl and the
            // file-less marker that makes run.pcl the main macro.
            WelvarixPassArgument fpa = Argument(Robot("MacroScriptType", "model.db", "db", "run.pcl", "width = " + m_Width, "tools.pcl", "FUNCTION tools()",
                "Main-run.pcl|Main-MacroScript", null), null);

            Run(new PatranBizDriver(), "MacroScriptType", fpa);

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            string script = Directory.GetFiles(Path.Combine(m_Folder, "Bodies"), "run*.pcl").Single(f => !f.EndsWith("run.pcl"));
            // Inputs are null, so Width is filled with its manifest default of 10.
            Assert.Equal("width = 10", File.ReadAllText(script));
            // The copy's name is "run" plus a suffix, and dropping the three letters of "run"
            // leaves the suffix. The database copy model<suffix>.db shares that suffix, so each
            // run works on its own copy of the database.
            string run = Path.GetFileNameWithoutExtension(script).Substring(3);
            Assert.True(File.Exists(Path.Combine(m_Folder, "Bodies", "model" + run + ".db")));
            // The session file, named after the run, loads tools.pcl and runs the filled copy.
            string session = File.ReadAllText(Path.Combine(Path.GetTempPath(), "WelvarixWatch", "run" + run + ".ses"));
            Assert.Contains("tools.pcl", session);
            Assert.Contains("run" + run + ".pcl\",", session);
            // The run's watch file holds "OK".
            Assert.Equal("OK", File.ReadAllText(Path.Combine(Path.GetTempPath(), "WelvarixWatch", "run" + run + ".watch")));
        }

        [Fact]
        public void PatranFunctionRobotCallsTheFunctionOfTheFilledScript()
        {
            // This is a function robot: the script defines beam() and uses Load, which is filled
            // with its default of 5.
            WelvarixPassArgument fpa = Argument(Robot("FunctionScriptType", "model.db", "db", "beam.pcl", "FUNCTION beam()\nload = " + m_Load + "\nEND FUNCTION",
                "Main-beam.pcl|Main-MacroScript", null), null);

            Run(new PatranBizDriver(), "FunctionScriptType", fpa);

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            string script = Directory.GetFiles(Path.Combine(m_Folder, "Bodies"), "beam*.pcl").Single(f => !f.EndsWith("beam.pcl"));
            // The session and watch files are named as the run's script, so two runs of one function keep apart.
            string session = File.ReadAllText(Path.Combine(Path.GetTempPath(), "WelvarixWatch", Path.GetFileNameWithoutExtension(script) + ".ses"));
            // The session calls the function by name, "beam()", rather than running the script as
            // a macro.
            Assert.Contains("\",\"beam()\",\"", session);
            // With no db_close input, the two trailing arguments are "1","1".
            Assert.Contains("\",\"1\",\"1\")", session);
            Assert.Contains("load = 5", File.ReadAllText(script));
        }

        [Fact]
        public void NxScriptRobotHandsTheFilledScriptToNx()
        {
            WelvarixPassArgument fpa = Argument(Robot("ScriptType", "Gear.vb", "Dim width As Double = " + m_Width), null);
            UGBizDriver driver = new UGBizDriver();
            try
            {
                Run(driver, "ScriptType", fpa);
            }
            finally
            {
                // The driver quits in finally so that the NX process doesn't outlive a failing
                // test.
                driver.QuitBizEngine("ugraf");
            }

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            // The filled script is handed over under the copy's name without its extension,
            // Gear<key>, and is also written to the run folder.
            Assert.Equal("Dim width As Double = 10", ScriptExecuter.GetInstance().Scripts["Gear" + m_Key]);
            Assert.Equal("Dim width As Double = 10", File.ReadAllText(Output("Gear" + m_Key + ".vb")));
        }

        [Fact]
        public void NxPartIsRunWithTheParameterValues()
        {
            // The part is written in its text form, one expression a line: Name is a string, and
            // Area is a formula over Width and Load.
            File.WriteAllText(Path.Combine(m_Folder, "Shaft" + m_Key + ".prt"), "Width=1\nLoad=2\nName=\"a\"\nArea=Width*(Load+1)");
            // Width gets 10, Load gets an empty value with a default of 5, and Name gets "b".
            // #PartName# matches no expression, and Area has no value until the run gives it one.
            Parameters parameters = new Parameters() { new Parameter() { Name = "Width", Value = "10" }, new Parameter() { Name = "Load", Value = "", DefaultValue = "5" },
                new Parameter() { Name = "Name", Value = "b" }, new Parameter() { Name = "#PartName#", Value = "x" }, new Parameter() { Name = "Area" } };
            UGBizDriver driver = new UGBizDriver("EntityType");
            object result;
            try
            {
                result = driver.Execute(m_Folder + "\\", m_Folder + "\\Shaft" + m_Key + ".prt", "Shaft", parameters, m_Key, true);
            }
            finally
            {
                driver.QuitBizEngine("ugraf");
            }

            // Execute returns the very list it was given, with its values filled in.
            Assert.Same(parameters, result);
            // The part is saved with the inputs. The empty Load took its default of 5, the string
            // was written back in quotes, Area kept its formula, and no line was added for
            // #PartName#.
            Assert.Equal(new[] { "Width=10", "Load=5", "Name=\"b\"", "Area=Width*(Load+1)" }, File.ReadAllLines(Path.Combine(m_Folder, "Shaft" + m_Key + ".prt")));
            Assert.Equal("5", parameters[1].Value);
            // Area is computed from the new values, 10 * (5 + 1) = 60, and returned as text.
            Assert.Equal("60", parameters[4].Value);
        }

        [Fact]
        public void SaveDocumentCopiesTheFilesIntoTheBodies()
        {
            // The source file sits outside Bodies, so finding it in Bodies shows that SaveDocument
            // copied it.
            File.WriteAllText(Path.Combine(m_Folder, "run.pcl"), "x");

            // Besides the path there is a blank " " entry, which gives no body; the Main option
            // adds the marker entry for run.pcl.
            IList<RobotBody> bodies = new PatranBizDriver("MacroScriptType").SaveDocument(Path.Combine(m_Folder, "Bodies"), new[] { m_Folder + "\\run.pcl", " " },
                new Dictionary<string, object>() { { "Main", "run.pcl" } });

            Assert.Equal(new[] { "run.pcl", "Main-run.pcl" }, bodies.Select(b => b.Name));
            Assert.Equal("Main-MacroScript", bodies[1].Path);
            Assert.Equal("x", File.ReadAllText(Path.Combine(m_Folder, "Bodies", "run.pcl")));
        }

        [Fact]
        public void NxDocumentIsOpenedReadAndSavedAsBody()
        {
            string part = Path.Combine(m_Folder, "Shaft.prt");
            File.WriteAllText(part, "Width=1\nName=\"s\"");
            UGBizDriver driver = new UGBizDriver("EntityType");
            try
            {
                object document;
                Assert.True(driver.OpenDocument(part, out document));
                // With IsFileLink false, the open part is copied into Bodies as its one body.
                IList<RobotBody> bodies = driver.SaveDocument(Path.Combine(m_Folder, "Bodies"), new string[0], new Dictionary<string, object>() { { "IsFileLink", false } });
                Parameters parameters = driver.GetParameters();

                Assert.Equal("Shaft.prt", bodies.Single().Name);
                Assert.True(File.Exists(Path.Combine(m_Folder, "Bodies", "Shaft.prt")));
                // The parameters follow the part's expressions in file order, then "#PartName#"
                // with the part's file name minus its extension.
                Assert.Equal(new[] { "Width", "Name", "#PartName#" }, parameters.Select(p => p.Name));
                // The string expression's value comes without its quotes.
                Assert.Equal("s", parameters[1].Value);
                Assert.Equal("Shaft", parameters[2].Value);
            }
            finally
            {
                driver.QuitBizEngine("ugraf");
            }
        }

        /// <summary>Open the protected steps that the tests below call.</summary>
        private class BodyFileParser : BaseRobotParser
        {
            /// <summary>
            /// These methods expose the base parser's protected steps so the test can call them
            /// directly.
            /// </summary>
            public bool WriteBody(string file, IRobotProxy proxy, RobotBody body, params object[] ids)
            {
                return WriterBodiesFileToRobotCache(file, proxy, body, ids);
            }

            public void RecordFile(string file, IRobotProxy proxy, RobotBody body, params object[] ids)
            {
                WriteRobotFileItem(file, proxy, body, ids);
            }
        }

        private class TemplateDriver : AnsysBizDriver
        {
            public string SaveTemplate(string docPath)
            {
                return SaveScriptTemplateDocument(docPath);
            }
        }

        [Fact]
        public void BodyFilesAreWrittenAndRecordedInTheRunManifests()
        {
            // The robot has one body with text (beam.apdl) and one file-less marker.
            DefaultRobotProxy proxy = Robot("ScriptType", "beam.apdl", "SOLVE", "Main-beam.pcl|Main-MacroScript", null);
            RobotBodies bodies = JsonConvert.DeserializeObject<RobotBodies>(proxy.GetBodiesArchitecture());
            // The file goes to the run folder, which is created here first.
            string file = Output("beam.apdl");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // An input manifest without run records, as a run without earlier steps has.
            WelvarixContextManager.GetContext().AddCurrentCache(WelvarixConstWord.RobotInputFileXml + m_Wf, new RobotInputFileManifest() { RobotRunInfos = null });
            RobotOutputFileManifest manifest = new RobotOutputFileManifest();
            // This is the output manifest the record should go into, cached under the workflow id
            // so the test can inspect it afterwards.
            WelvarixContextManager.GetContext().AddCurrentCache(WelvarixConstWord.RobotOutputFileXml + m_Wf, manifest);
            BodyFileParser parser = new BodyFileParser();

            // WriteBody gives true for a body with a file, writing it to the given path. It gives
            // false for the marker, which has no file, and nothing is written (checked below).
            Assert.True(parser.WriteBody(file, proxy, bodies[0], m_Key, m_Wf));
            Assert.False(parser.WriteBody(Output("beam.pcl"), proxy, bodies[1], m_Key, m_Wf));
            // The written file is already where the record points.
            parser.RecordFile(file, proxy, bodies[0], m_Key, m_Wf);

            Assert.Equal("SOLVE", File.ReadAllText(file));
            Assert.False(File.Exists(Output("beam.pcl")));
            // There is exactly one run record with one file, split into folder and file name.
            RobotFileItem record = manifest.RobotRunInfos.Single().RobotFiles.Single();
            Assert.Equal(Path.GetDirectoryName(file), record.FilePath);
            Assert.Equal("beam.apdl", record.FileName);
        }

        [Fact]
        public void TheNewestWrittenScriptIsSavedAsTemplate()
        {
            // Scripts are looked for in the work dir's scripts folder, which is shared, so the
            // test's files are deleted in finally.
            string scripts = Path.Combine(ConfigManager.GetWorkDir(), "scripts");
            Directory.CreateDirectory(scripts);
            // The names are made unique with the key so they can't clash with other files there.
            string[] names = { "template" + m_Key + "a.txt", "template" + m_Key + "b.txt", "template" + m_Key + "c.txt" };
            // The dates lie far ahead, so these files are newer than any file written now.
            DateTime newest = new DateTime(2100, 1, 1), older = new DateTime(2099, 1, 1);
            try
            {
                foreach (string name in names)
                    File.WriteAllText(Path.Combine(scripts, name), name);
                // a and b were written last, copied together; c was only read last.
                File.SetLastWriteTime(Path.Combine(scripts, names[0]), newest);
                File.SetLastWriteTime(Path.Combine(scripts, names[1]), newest);
                File.SetLastWriteTime(Path.Combine(scripts, names[2]), older);
                File.SetLastAccessTime(Path.Combine(scripts, names[0]), older);
                File.SetLastAccessTime(Path.Combine(scripts, names[1]), older);
                File.SetLastAccessTime(Path.Combine(scripts, names[2]), newest);

                // The newest script is chosen by last write time. a and b tie at 2100, and c's
                // later access time doesn't count, so either of the first two may come back.
                string saved = new TemplateDriver().SaveTemplate(m_Folder);

                Assert.Contains(saved, names.Take(2));
                // The file is copied into the given folder under its name. Each file's text is its
                // own name, so the content shows which one was copied.
                Assert.Equal(saved, File.ReadAllText(Path.Combine(m_Folder, saved)));
            }
            finally
            {
                foreach (string name in names)
                    File.Delete(Path.Combine(scripts, name));
            }
        }

        [Fact]
        public void NxIsStartedAgainAfterItWasQuit()
        {
            string part = Path.Combine(m_Folder, "Shaft.prt");
            File.WriteAllText(part, "Width=1");
            UGBizDriver driver = new UGBizDriver("EntityType");
            object document;
            try
            {
                Assert.True(driver.OpenDocument(part, out document));
                // Quitting ends the NX process; the second open must then start a new one.
                driver.QuitBizEngine("ugraf");
                Assert.True(driver.OpenDocument(part, out document));
                // A "ugraf" process is running again after the second open.
                Assert.NotEmpty(Process.GetProcessesByName("ugraf"));
            }
            finally
            {
                driver.QuitBizEngine("ugraf");
            }
        }
    }
}

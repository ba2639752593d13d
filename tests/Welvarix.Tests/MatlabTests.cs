/*
 * Covers MATLAB execution from robot package to results. RobotHelper opens a .bot zip as a
 * MatlabDefaultRobotProxy. MatlabParameterConverter turns Parameters into MWArray arguments or
 * engine workspace data and turns results back into parameter values. MatlabService runs either an
 * engine script or a compiled component. ScaleParameters supplies the shared set: inputs k, label,
 * v and m map in order onto scale's arguments, and outputs c and d are filled afterwards. Engine
 * tests register functions in the static MLAppClass.Functions and check MLAppClass.Commands. The
 * driver test hosts MatlabService over WCF, and the last test compiles a component at run time.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Text;
using MathWorks.MATLAB.NET.Arrays;
using Microsoft.CSharp;
using MLApp;
using Newtonsoft.Json;
using Welvarix.BizBase.Driver.MatlabImplement;
using Welvarix.BizBase.MatlabRobotProxy;
using Welvarix.BizBase.MatlabWcfServices;
using Welvarix.FrameBase.RobotProxy;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.Runtime.GRCConsoleParser;
using Xunit;

namespace Welvarix.Tests
{
    public class MatlabTests
    {
        /// <summary>
        /// k, label, v and m become arguments in that order; m carries only a DefaultValue, so
        /// conversion must fall back to it.
        /// </summary>
        private static Parameters ScaleParameters()
        {
            // Outputs before and between inputs: each direction is numbered on its own.
            return new Parameters
            {
                new Parameter { ID = Guid.NewGuid(), Name = "c", Direction = ParameterDirection.Out, DataType = "Double2Darray" },
                new Parameter { ID = Guid.NewGuid(), Name = "k", Direction = ParameterDirection.In, DataType = "Double", Value = "2" },
                new Parameter { ID = Guid.NewGuid(), Name = "label", Direction = ParameterDirection.In, DataType = "String", Value = "hi" },
                new Parameter { ID = Guid.NewGuid(), Name = "d", Direction = ParameterDirection.Out, DataType = "StringArray" },
                new Parameter { ID = Guid.NewGuid(), Name = "v", Direction = ParameterDirection.In, DataType = "DoubleArray", Value = "1,2,3" },
                new Parameter { ID = Guid.NewGuid(), Name = "m", Direction = ParameterDirection.In, DataType = "Double[,]", DefaultValue = "1,2|3,4" },
            };
        }

        [Fact]
        public void RobotPackageListsMatlabParametersAndBodies()
        {
            // The .bot package is a zip holding Manifest.xml and one body under Bodies, written to
            // a fresh folder.
            string folder = Path.Combine(Path.GetTempPath(), "MatlabRobot" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            Guid xId = Guid.NewGuid(), bodyId = Guid.NewGuid();
            // x gives Input, a MATLAB type, column 2 and empty AccessMode and row elements; y
            // gives AccessMode 1 and no MATLAB fields.
            string manifest = "<Robot><RobotID>" + Guid.NewGuid() + "</RobotID><RobotName>scale</RobotName><ProxyAssembly>Welvarix.BizBase.dll</ProxyAssembly>"
                + "<ProxyClass>" + typeof(MatlabDefaultRobotProxy).FullName + "</ProxyClass><Parameters>"
                + "<ParameterItem><ParameterID>" + xId + "</ParameterID><ParameterName>x</ParameterName><ParameterDirection>Input</ParameterDirection>"
                + "<AccessMode></AccessMode><ParameterDataType>DoubleArray</ParameterDataType><ParameterDefaultValue>1,2</ParameterDefaultValue><ParameterDesc/>"
                + "<Order>1</Order><MatlabType>" + MatlabParameterConverter.MWNumericArray + "</MatlabType><InputValueColumn>2</InputValueColumn><InputValueRow/></ParameterItem>"
                + "<ParameterItem><ParameterID>" + Guid.NewGuid() + "</ParameterID><ParameterName>y</ParameterName><ParameterDirection>Out</ParameterDirection>"
                + "<AccessMode>1</AccessMode><ParameterDataType>Double</ParameterDataType><ParameterDefaultValue/><ParameterDesc>sum</ParameterDesc></ParameterItem>"
                + "</Parameters><Bodies><BodyItem><ID>" + bodyId + "</ID><Name>scale.m</Name></BodyItem></Bodies></Robot>";
            string package = Path.Combine(folder, "scale.bot");
            using (var zip = new ZipArchive(File.Create(package), ZipArchiveMode.Create))
            {
                foreach (var entry in new Dictionary<string, string> { { "Manifest.xml", manifest }, { "Bodies/scale.m", "function y = scale(x)" } })
                    using (var writer = new StreamWriter(zip.CreateEntry(entry.Key).Open()))
                        writer.Write(entry.Value);
            }

            // The proxy type comes from ProxyClass in the manifest; GetParameters returns JSON
            // that reads back as MatlabParameters.
            var proxy = Assert.IsType<MatlabDefaultRobotProxy>(RobotHelper.GetRobotProxy(package));
            var parameters = JsonConvert.DeserializeObject<MatlabParameters>(proxy.GetParameters());

            var x = parameters["x"];
            Assert.Equal(xId, x.ID);
            Assert.Equal(ParameterDirection.In, x.Direction);
            // x's AccessMode element is empty, yet it reads back as 2.
            Assert.Equal(2, (int)x.AccessMode);
            Assert.Equal(1, x.Order);
            Assert.Equal(MatlabParameterConverter.MWNumericArray, x.MatlabType);
            // x's empty InputValueRow element reads back as 1, while the column keeps its stated
            // 2.
            Assert.Equal(1, x.InputValueRow);
            Assert.Equal(2, x.InputValueColumn);
            // No MATLAB fields: the parameter is listed with their defaults.
            var y = (MatlabParameter)proxy.GetParameter("y");
            Assert.Equal("sum", y.Description);
            // y has no InputValueRow element at all and gets 0, not the 1 that x's empty element
            // gave.
            Assert.Equal(0, y.InputValueRow);
            // GetBody returns a body's bytes by its ID, and null for an unknown ID.
            Assert.Equal("function y = scale(x)", Encoding.UTF8.GetString((byte[])proxy.GetBody(bodyId)));
            Assert.Null(proxy.GetBody(Guid.NewGuid()));
        }

        [Fact]
        public void ConverterBuildsComponentArgumentsAndFormatsResults()
        {
            Parameters parameters = ScaleParameters();
            // Conversion yields a list of argument types and a matching argument array, both led
            // by the output count.
            MatlabMWArray call = MatlabParameterConverter.ConverterMatlabParametersToMWArray(MatlabParameterConverter.ConverterParametersToMatlab(parameters));

            // The leading int is the number of outputs (2, for c and d); the Double becomes a
            // numeric array, the String a cell array, and both array texts numeric arrays.
            Assert.Equal(new[] { typeof(int), typeof(MWNumericArray), typeof(MWCellArray), typeof(MWNumericArray), typeof(MWNumericArray) }, call.MatlabMWArrayParaInputTypeInfo);
            object[] arguments = call.MatlabMWArrayInputParaInfo;
            Assert.Equal(2, arguments[0]);
            Assert.Equal(new double[,] { { 2 } }, ((MWArray)arguments[1]).ToArray());
            // Cell arrays are indexed from 1, as in MATLAB.
            Assert.Equal("hi", ((MWCellArray)arguments[2])[1, 1].ToString());
            // "1,2,3" becomes a 1x3 row, and "1,2|3,4" becomes 2x2 with '|' between rows.
            Assert.Equal(new double[,] { { 1, 2, 3 } }, ((MWArray)arguments[3]).ToArray());
            Assert.Equal(new double[,] { { 1, 2 }, { 3, 4 } }, ((MWArray)arguments[4]).ToArray());

            var labels = new MWCellArray(1, 2);
            labels[1, 1] = "p";
            labels[1, 2] = "q";
            // Results arrive in output order: the numeric array is formatted as "2,4|6,8" into c's
            // Value, and the cell entries are joined as "p,q", which is read from d's
            // DefaultValue.
            MatlabParameterConverter.ConverterOutputMWArrayToMatlabParameters(parameters, call, new MWArray[] { new double[,] { { 2, 4 }, { 6, 8 } }, labels });
            Assert.Equal("2,4|6,8", parameters["c"].Value);
            Assert.Equal("p,q", parameters["d"].DefaultValue);
        }

        [Fact]
        public void TextWithoutValueGoesAsEmptyTextAndTextResultsComeBack()
        {
            Parameters parameters = new Parameters
            {
                new Parameter { ID = Guid.NewGuid(), Name = "note", Direction = ParameterDirection.In, DataType = "String" },
                new Parameter { ID = Guid.NewGuid(), Name = "title", Direction = ParameterDirection.Out, DataType = "String" },
            };
            MLAppClass matlab = new MLAppClass();

            MatlabMWArray call = MatlabParameterConverter.ConverterMatlabParametersToMWArray(MatlabParameterConverter.ConverterParametersToMatlab(parameters));
            // The same parameters are converted twice, once without an engine and once with
            // matlab, which also puts the inputs into its base workspace.
            MatlabMWArray engineCall = MatlabParameterConverter.ConverterMatlabParametersToMWArray(MatlabParameterConverter.ConverterParametersToMatlab(parameters), matlab);
            // The engine gives a text variable back as a string.
            matlab.PutWorkspaceData("title", "base", "Beam");
            // title is read from the base workspace into that parameter's Value.
            MatlabParameterConverter.ConverterOutputMatlabEngToParameters(parameters, engineCall, matlab);

            // note has no Value, so the component argument is a cell holding empty text.
            Assert.Equal("", ((MWCellArray)call.MatlabMWArrayInputParaInfo[1])[1, 1].ToString());
            object note;
            matlab.GetWorkspaceData("note", "base", out note);
            // In the engine the empty note is a 1x1 string array holding "".
            Assert.Equal(new string[,] { { "" } }, note);
            Assert.Equal("Beam", parameters["title"].Value);
        }

        [Fact]
        public void ConcurrentEngineRequestsGetTheirOwnResults()
        {
            MLAppClass.Functions["twice"] = inputs =>
            {
                // The function takes a moment, as a real one does.
                System.Threading.Thread.Sleep(1);
                // inputs[0] arrives as a 1x1 double array, so its single value is doubled.
                return new object[] { new double[,] { { 2 * ((double[,])inputs[0])[0, 0] } } };
            };
            byte[] script = Encoding.UTF8.GetBytes("function y = twice(x)");

            // Eight requests at a time, each with its own x, on one engine.
            object[] results = Enumerable.Range(1, 40).AsParallel().AsOrdered().WithDegreeOfParallelism(8).Select(n =>
            {
                // Each request has its own x = n, so a result mixed up between requests would show
                // as the wrong multiple.
                Parameters parameters = new Parameters
                {
                    new Parameter { ID = Guid.NewGuid(), Name = "x", Direction = ParameterDirection.In, DataType = "Double", Value = n.ToString() },
                    new Parameter { ID = Guid.NewGuid(), Name = "y", Direction = ParameterDirection.Out, DataType = "Double" },
                };
                // Runs twice.m with no extra files and returns y's Value as text.
                return new MatlabService().ExecuteMatlabFunctionFEngine(script, new Dictionary<string, byte[]>(), "twice.m", parameters)["y"].Value;
            }).ToArray();

            // AsOrdered keeps results in the order of n, so result n must be the text of 2n.
            Assert.Equal(Enumerable.Range(1, 40).Select(n => (object)(2 * n).ToString()), results);
        }

        [Fact]
        public void MatlabDriverRunsTheRobotFunctionInTheService()
        {
            // scale reads k and the 2x2 m as double arrays and label as a 1x1 string array; it
            // returns c = k*m and d = label followed by "x".
            MLAppClass.Functions["scale"] = inputs =>
            {
                double k = ((double[,])inputs[0])[0, 0];
                var m = (double[,])inputs[3];
                return new object[] { new double[,] { { k * m[0, 0], k * m[0, 1] }, { k * m[1, 0], k * m[1, 1] } }, new string[,] { { ((string[,])inputs[1])[0, 0], "x" } } };
            };
            // The .m body is found by its extension; the other body goes along as an extra file.
            string folder = Path.Combine(Path.GetTempPath(), "MatlabRobot" + Guid.NewGuid()), table = "table" + Guid.NewGuid() + ".txt";
            Directory.CreateDirectory(Path.Combine(folder, "Bodies"));
            File.WriteAllText(Path.Combine(folder, "Bodies", table), "1 2");
            File.WriteAllText(Path.Combine(folder, "Bodies", "scale.m"), "function [c,d] = scale(k,label,v,m)");
            // The manifest lists the table before scale.m, so the script is chosen by its
            // extension, not by its position.
            File.WriteAllText(Path.Combine(folder, "Manifest.xml"), "<Robot><Bodies><BodyItem><ID>" + Guid.NewGuid() + "</ID><Name>" + table + "</Name></BodyItem>"
                + "<BodyItem><ID>" + Guid.NewGuid() + "</ID><Name>scale.m</Name></BodyItem></Bodies></Robot>");
            XmlDocumentParserHelper.IsConsoleMode = true;
            WelvarixPassArgument fpa = new WelvarixPassArgument
            {
                RobotRunStateArgument = new WelvarixRobotRunState(),
                RobotProxy = new DefaultRobotProxy(folder),
                Mappings = new RobotMappingsArgument { RobotMappingParentKey = Guid.NewGuid().ToString(), WfInstamnceID = Guid.NewGuid().ToString() },
                Inputs = ScaleParameters()
            };
            MatlabBizDriver driver = new MatlabBizDriver();
            Parameters outputs;

            // The service and the driver's client endpoint come from the tests' config (a loopback address).
            using (ServiceHost host = new ServiceHost(typeof(MatlabService)))
            {
                // The host must be open before Run, because the driver calls the service as a
                // client; disposing the host closes it after the run.
                host.Open();
                driver.Run(fpa, driver.LoadRobotParser("ScriptType"), out outputs);
            }

            Assert.Equal(RobotRunState.OK, fpa.RobotRunStateArgument.RobotRunState);
            // The engine receives a call built from the output names and input names, with no
            // spaces.
            Assert.Contains("[c,d]=scale(k,label,v,m)", MLAppClass.Commands);
            // c = 2 × [[1,2],[3,4]] = [[2,4],[6,8]]; d is "hi" followed by "x".
            Assert.Equal("2,4|6,8", outputs["c"].Value);
            Assert.Equal("hi,x", outputs["d"].Value);
            // The extra body is copied into MatlabExecuteExternal under the service cache in the
            // temp folder.
            Assert.True(File.Exists(Path.Combine(SpecialFolder.Temp, "MatlabExecuteCache", "MatlabExecuteExternal", table)));
        }

        [Fact]
        public void CompiledComponentRunsOnTheConvertedArguments()
        {
            // scale takes the output count first and then one MWArray per input; it multiplies m
            // by k and returns label with the output count as text.
            const string source = @"using MathWorks.MATLAB.NET.Arrays;
public class MatlabScaleComponent
{
    public MWArray[] scale(int numArgsOut, MWArray k, MWArray label, MWArray v, MWArray m)
    {
        double factor = ((double[,])k.ToArray())[0, 0];
        double[,] values = (double[,])m.ToArray();
        for (int r = 0; r < 2; r++)
            for (int c = 0; c < 2; c++)
                values[r, c] *= factor;
        MWCellArray text = new MWCellArray(1, 2);
        text[1, 1] = ((MWCellArray)label)[1, 1].ToString();
        text[1, 2] = numArgsOut.ToString();
        return new MWArray[] { values, text };
    }
}";
            // A GUID in the class name keeps each run's component and DLL apart from earlier runs.
            string component = "MatlabScaleComponent" + Guid.NewGuid().ToString("N");
            string dll = Path.Combine(Path.GetTempPath(), component + ".dll");
            // The source references only the assembly that defines MWArray and is compiled to the
            // dll path.
            var options = new CompilerParameters(new[] { typeof(MWArray).Assembly.Location }, dll);
            Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options, source.Replace("MatlabScaleComponent", component)).Errors);

            // Runs the component twice from its bytes, naming the class and the method each time.
            Parameters result = new MatlabService().ExecuteMatlabFunctionFDll(File.ReadAllBytes(dll), component, "scale", ScaleParameters());
            Parameters again = new MatlabService().ExecuteMatlabFunctionFDll(File.ReadAllBytes(dll), component, "scale", ScaleParameters());

            Assert.Equal("2,4|6,8", result["c"].Value);
            // "hi,2" is label followed by numArgsOut, which is 2 for outputs c and d.
            Assert.Equal("hi,2", result["d"].Value);
            Assert.Equal("2,4|6,8", again["c"].Value);
            // The same component is kept in the service's folder once, however often it runs.
            Assert.Single(Directory.GetFiles(Path.Combine(SpecialFolder.Temp, "MatlabExecuteCache"), "*" + component + "*", SearchOption.AllDirectories));
        }
    }
}

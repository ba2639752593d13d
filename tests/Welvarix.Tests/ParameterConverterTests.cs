/*
 * Tests the static ParameterConverter helpers. They turn parameter text into typed values, write
 * parameters as script lines, map type names between the display, stored and engine spellings,
 * convert engine parameter lists in both directions, and flatten arrays into text. Each test calls
 * the helpers directly with literal inputs, and no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Welvarix.BizBase.Driver;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.FrameBase.Service;
using Xunit;

namespace Welvarix.Tests
{
    public class ParameterConverterTests
    {
        [Fact]
        public void TypedValuesComeFromText()
        {
            string type;
            // The unit suffix is dropped, so "12mm" gives the int 12, and the out argument repeats
            // the resolved type name.
            Assert.Equal(12, ParameterConverter.GetValueByParameterType("Int", "12mm", null, out type));
            Assert.Equal("Int", type);
            // A value that is only whitespace falls back to the third argument, so "  " with the
            // default "3.5" gives 3.5.
            Assert.Equal(3.5, ParameterConverter.GetValueByParameterType("Double", "  ", "3.5", out type));
            Assert.Equal("Double", type);
            // A negative value with a unit keeps its sign.
            Assert.Equal(-12, ParameterConverter.GetValueByParameterType("Int", "-12mm", null, out type));
            Assert.Equal(-2.5, ParameterConverter.GetValueByParameterType("Double", "-2.5kg", null, out type));
            // Surrounding double quotes are removed, and the inner space is kept.
            Assert.Equal("a b", ParameterConverter.GetValueByParameterType("String", "\"a b\"", null, out type));
            // For Boolean, text that is not a boolean comes back unchanged instead of failing.
            Assert.Equal("x", ParameterConverter.GetValueByParameterType("Boolean", "x", null, out type));
            Assert.Equal("Boolean", type);
        }

        [Fact]
        public void ScriptLinesQuoteOnlyStringValues()
        {
            StringBuilder script = new StringBuilder();
            // n takes its Value while s has only a DefaultValue, which is then used; the lowercase
            // "int" is accepted.
            ParameterConverter.SetParameter(script, new Parameter { Name = "n", DataType = "int", Value = "5" });
            ParameterConverter.SetParameter(script, new Parameter { Name = "s", DataType = "String", DefaultValue = "ab" });
            // Each parameter becomes a "dim" line and an assignment, each ending in CRLF, and only
            // the String value is quoted.
            Assert.Equal("dim n\r\nn=5\r\ndim s\r\ns=\"ab\"\r\n", script.ToString());
            Assert.Equal("2.5", ParameterConverter.ReplaceParameterValue(new Parameter { DataType = "double", Value = "2.5" }));
            // A Boolean with neither Value nor DefaultValue gives an empty string.
            Assert.Equal("", ParameterConverter.ReplaceParameterValue(new Parameter { DataType = "Boolean" }));
        }

        [Fact]
        public void TypeNamesMapBetweenSpellings()
        {
            // The display spelling maps to the stored one, and a name the converter does not know
            // passes through unchanged.
            Assert.Equal("Double2Darray", ParameterConverter.GetReplaceDataType("Double[,]"));
            Assert.Equal("Custom", ParameterConverter.GetReplaceDataType("Custom"));
            // Matching ignores case, as "double[,]" and "Double3DArray" show, and an unknown name
            // gives DataTypes.None.
            Assert.Equal(DataTypes.Double2Darray, ParameterConverter.DataTypesConvert("double[,]"));
            Assert.Equal(DataTypes.Double3Darray, ParameterConverter.DataTypesConvert("Double3DArray"));
            Assert.Equal(DataTypes.None, ParameterConverter.DataTypesConvert("matrix"));
            // Engine "integer" maps to "Int", while "FLOAT" maps to "String", not to a floating
            // type.
            Assert.Equal("Int", ParameterConverter.ConverterEngineParameterType("integer"));
            Assert.Equal("String", ParameterConverter.ConverterEngineParameterType("FLOAT"));
            // Both "Int" and "int" map to the uppercase engine name "INTEGER".
            Assert.Equal("INTEGER", ParameterConverter.ConverterParameterTypeToEngineParameterType("Int"));
            Assert.Equal("INTEGER", ParameterConverter.ConverterParameterTypeToEngineParameterType("int"));
        }

        [Fact]
        public void EngineParametersBecomeParametersAndBack()
        {
            List<EngineParameter> engine = new List<EngineParameter>
            {
                new EngineParameter { Name = "len", DataType = "REAL", Value = 2.5, AccessMode = ParameterAccessMode.Out, Description = "length" }
            };
            Parameters parameters = ParameterConverter.ConverterEngineParameters(engine);
            Parameter p = parameters["len"];
            // The engine's "REAL" becomes "Real", and Value becomes DefaultValue.
            Assert.Equal("Real", p.DataType);
            Assert.Equal(2.5, p.DefaultValue);
            // The Out access mode arrives as the number 1, and the engine Name is copied into
            // ParameterCode.
            Assert.Equal(1, (int)p.AccessMode);
            Assert.Equal("len", p.ParameterCode);
            Assert.Equal(ParameterMode.Attribute, p.ParameterMode);

            // Converting back keeps the ID given to the parameter above and restores the uppercase
            // "REAL" type.
            EngineParameter back = ParameterConverter.ConverterParametersToEngineParameters(parameters)[0];
            Assert.Equal(p.ID, back.ID);
            Assert.Equal("REAL", back.DataType);
            Assert.Equal(2.5, back.Value);
        }

        [Fact]
        public void ArraysBecomeText()
        {
            // Jagged rows are joined with "|" and items with ","; a null item becomes 0.
            Assert.Equal("1,2|3,0", ParameterConverter.ArrayToString(new object[] { new object[] { 1, 2 }, new object[] { 3, null } }));
            Assert.Equal("a,b,c", ParameterConverter.ArrayToString(new object[] { "a", "b", "c" }));
            // A rectangular two-dimensional array gives the same row and item separators as a
            // jagged one.
            Assert.Equal("1,2,3|4,5,6", ParameterConverter.ArrayToString(new object[,] { { 1, 2, 3 }, { 4, 5, 6 } }));
            object[,] points = { { 1, 2, 0 }, { 3, 4, 0 }, { 5, 6, 1 } };
            // Here "/" comes before the third row instead of "|"; with two columns, as on the next
            // line, the text matches ArrayToString.
            Assert.Equal("1,2,0|3,4,0/5,6,1", ParameterConverter.ArrayFomatTo3DString(points));
            Assert.Equal("1,2|3,4", ParameterConverter.ArrayFomatTo3DString(new object[,] { { 1, 2 }, { 3, 4 } }));
        }
    }
}

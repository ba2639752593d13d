/*
 * Checks three round trips the optimization tools rely on: variable collections through
 * XmlSerializer, option dictionaries and DOE tables through ConvertHelper's text form, and
 * calculation results through a result file on disk. Each test builds data in memory, passes it
 * through a serialize/parse pair and compares what comes back. The culture test switches the
 * thread to de-DE and restores it in a finally block. The result-file test writes to a temporary
 * file and deletes it, then checks that reading the missing file yields null instead of throwing.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Welvarix.ToolBase.OpenLogic.Extensions;
using Xunit;

namespace Welvarix.Tests
{
    public class ExtensionsTests
    {
        /// <summary>
        /// The four categories written here are expected back in order as Design, Inequality,
        /// Equality and Objective, while IDs and UpperBound come back unchanged.
        /// </summary>
        [Fact]
        public void SavedVariablesKeepTheirCategoryGroupsAndDialogsEditCopies()
        {
            // The dialogs tag variables with their own category names; OptimizationNode.Open sorts them by the node's.
            var saved = new OptVariableInfoCollection
            {
                new OptVariableInfo { Name = "x", Category = VariableCategory.DesignVariables, UpperBound = 2 },
                new OptVariableInfo { Name = "g", Category = VariableCategory.ConstraintVaraibles },
                new OptVariableInfo { Name = "h", Category = VariableCategory.GetVariables },
                new OptVariableInfo { Name = "f", Category = VariableCategory.OutputVariables },
            };
            // The round trip runs through XML text held in a StringWriter, so the categories
            // asserted below are those read back, not those set above.
            var serializer = new XmlSerializer(typeof(OptVariableInfoCollection));
            var text = new StringWriter();
            serializer.Serialize(text, saved);
            var opened = (OptVariableInfoCollection)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(new[] { VariableCategory.Design, VariableCategory.Inequality, VariableCategory.Equality, VariableCategory.Objective },
                opened.Select(v => v.Category).ToArray());
            Assert.Equal(saved.Select(v => v.ID), opened.Select(v => v.ID));
            Assert.Equal(2, opened["x"].UpperBound);
            // "f" never sets GoalValue, so the value read back must be NaN; NaN is never equal to
            // itself, which is why IsNaN is used instead of Assert.Equal.
            Assert.True(double.IsNaN(opened["f"].GoalValue));

            // A dialog edits copies: what it changes reaches the node only when copied back.
            var dialog = new OptVariableInfoCollection();
            // After GhostReferenceTo, dialog entries share IDs with opened but hold their own
            // bounds, so raising dialog[0] to 5 leaves opened["x"] at 2.
            opened.GhostReferenceTo(dialog);
            dialog[0].UpperBound = 5;
            Assert.Equal(2, opened["x"].UpperBound);
            Assert.Equal(opened[0].ID, dialog[0].ID);
        }

        [Fact]
        public void BlockSettingsSurviveTheTextTheControllerReads()
        {
            // Keys and values of the default NSGA options each go to text and back on their own,
            // as separate string and double arrays.
            var options = new NsgarTwoDictionary();
            string[] keys = ConvertHelper.StringToStringArray(ConvertHelper.ArrayToString(options.Keys.ToArray()));
            double[] values = ConvertHelper.StringToDoubleArray(ConvertHelper.ArrayToString(options.Values.ToArray()));
            // The NSGA routine takes options 12 and 13 as flags.
            Assert.Equal(new[] { "BLX_ZPF", "spc" }, keys.Skip(11));
            Assert.Equal(options.Values, values);

            // A DOE data table typed in the user's culture reaches the controller as invariant text.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 1.5 as "1,5", which would collide with the comma between columns, so
            // the expected text proves the conversion ignores the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var data = new double[,] { { 1.5, -2 }, { 0.1, 3e10 } };
                string text = ConvertHelper.ArrayToString(ConvertHelper.TableToArray(ConvertHelper.ArrayToTable(data)));
                // Rows are joined by '|' and columns by ','; 3e10 is written out in full as
                // 30000000000, not in exponent form.
                Assert.Equal("1.5,-2|0.1,30000000000", text);
                Assert.Equal(data, ConvertHelper.TableToArray(ConvertHelper.ArrayToTable(ConvertHelper.StringToArray(text))));
                // A null table becomes an empty array, that array becomes text, and the text
                // parses back to a 0 by 0 array.
                Assert.Equal(new double[0, 0], ConvertHelper.StringToArray(ConvertHelper.ArrayToString(ConvertHelper.TableToArray(null))));
            }
            finally
            {
                // Restoring the culture keeps de-DE from leaking into later tests on the same
                // thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DoePassesMergeInTheResultFile()
        {
            // As OptimizationController.Excute: a pass's runs go to the result file, the next pass is merged into
            // what the file holds, and DoeDriver and the surrogate read the file back.
            var first = new CalculationEntity { DesignValues = { new[] { "x" }, new[] { 0.0 }, new[] { 10.0 } }, ResultValues = { new[] { "y" }, new[] { 1.0 }, new[] { 2.0 } } };
            var second = new CalculationEntity { DesignValues = { new[] { "x" }, new[] { 5.0 } }, ResultValues = { new[] { "y" }, new[] { 3.0 } } };
            string resultFile = Path.GetTempFileName();
            try
            {
                // Passing null makes CombineToTatable start a fresh table, so the file holds only
                // the first pass.
                first.CombineToTatable(null).XmlSerializer(resultFile);
                // Merging into the table read from the file appends the second run, giving x = 0,
                // 10, 5 and y = 1, 2, 3.
                DataTable merged = second.CombineToTatable(resultFile.XmlDeserializer(typeof(DataTable)) as DataTable);
                merged.XmlSerializer(resultFile);

                CalculationEntity read = CalculationEntity.From(resultFile.XmlDeserializer(typeof(DataTable)) as DataTable);
                Assert.Equal(new[] { "x" }, read.GetInputNames());
                Assert.Equal(new[] { "y" }, read.GetOutputNames());
                Assert.Equal(new double[,] { { 0 }, { 10 }, { 5 } }, read.GetDesVariable());
                Assert.Equal(new double[,] { { 1 }, { 2 }, { 3 } }, read.GetResVariable());
                // The first row of the merged table is flagged IsInput and the second is not.
                Assert.True(Convert.ToBoolean(merged.Rows[0]["IsInput"]));
                Assert.False(Convert.ToBoolean(merged.Rows[1]["IsInput"]));

                // A pass over other variables starts a new table.
                var other = new CalculationEntity { DesignValues = { new[] { "z" }, new[] { 7.0 } }, ResultValues = { new[] { "y" }, new[] { 4.0 } } };
                // other uses z instead of x, so the merge keeps only its own run and the design
                // values are just {7}.
                Assert.Equal(new double[,] { { 7 } }, CalculationEntity.From(other.CombineToTatable(merged)).GetDesVariable());
            }
            finally
            {
                File.Delete(resultFile);
            }
            // Once the file is deleted, XmlDeserializer returns null for it.
            Assert.Null(resultFile.XmlDeserializer(typeof(DataTable)));
        }
    }
}

/*
 * Tests the converters that turn a model file into a marked document. Input conversion replaces
 * each value with the text MarkText gives for its parameter. Output conversion leaves the content
 * as it is and records where each value lies. Each test writes lines to a temporary file through
 * TempFile, runs a text, XML, file or other converter, and compares parameter names, default
 * values and marked content. A repeated name gets a number no other parameter uses. The name a
 * document records in Converter must lead MarkedDocumentConverterManager back to the same
 * converter type.
 */
using System;
using System.IO;
using System.Linq;
using Welvarix.Controls.GUIExtractEngineLibrary;
using Welvarix.Controls.GUIExtractEngineLibrary.Converters;
using Welvarix.FrameBase.Service;
using Xunit;

namespace Welvarix.Tests
{
    public class GUIExtractEngineTests
    {
        /// <summary>
        /// A GUID gives each test its own file, so tests never read each other's files.
        /// </summary>
        private static string TempFile(string extension, params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Ends every line, including the last, with Environment.NewLine, as File.WriteAllLines
        /// does, so expected content can be compared exactly with content read from those files.
        /// </summary>
        private static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        [Fact]
        public void TextInputMarksEveryPairKeepingTheLine()
        {
            // Covers '=' and ':' separators, spaces around '=', a colon inside a value, an empty
            // value, a header line with no separator and a repeated name.
            string path = TempFile(".txt", "[model]", "a = 1.5", "time: 12:30", "empty=", "a=2");
            InputMarkedDocument doc = new TextDocumentConverter().ConvertToInputMarkedDocument(path);

            // The header gives no parameter, and the second "a" becomes "a1" because that name is
            // still free.
            Assert.Equal(new[] { "a", "time", "empty", "a1" }, doc.Parameters.Select(p => p.Name));
            Assert.Equal(new object[] { "1.5", "12:30", "", "2" }, doc.Parameters.Select(p => p.DefaultValue));
            Assert.All(doc.Parameters, p => Assert.Equal(ParameterDirection.In, p.Direction));
            // Only the value part is replaced: "a = " keeps its spaces and the header passes
            // through unchanged.
            Assert.Equal(Lines("[model]", "a = " + doc.MarkText("a"), "time: " + doc.MarkText("time"), "empty=" + doc.MarkText("empty"), "a=" + doc.MarkText("a1")), doc.MarkedContent);
            Assert.Equal(File.ReadAllText(path), doc.OriginalContent);
        }

        [Fact]
        public void XmlInputMarksTextNodesAndAttributes()
        {
            string path = TempFile(".xml", "<model name=\"m1\"><length unit=\"mm\">12</length><width>3</width></model>");
            InputMarkedDocument doc = new XMLDocumentConverter().ConvertToInputMarkedDocument(path);

            // Attributes are listed before element text: name, then unit, then the text of length,
            // then width.
            Assert.Equal(new[] { "name", "unit", "length", "width" }, doc.Parameters.Select(p => p.Name));
            Assert.Equal(new object[] { "m1", "mm", "12", "3" }, doc.Parameters.Select(p => p.DefaultValue));
            Assert.Contains("<model name=\"" + doc.MarkText("name") + "\">", doc.MarkedContent);
            Assert.Contains("<length unit=\"" + doc.MarkText("unit") + "\">" + doc.MarkText("length") + "</length>", doc.MarkedContent);
            Assert.Contains("<width>" + doc.MarkText("width") + "</width>", doc.MarkedContent);
        }

        [Fact]
        public void RepeatedNamesGetASuffixNoOtherParameterHas()
        {
            // x2 is taken by the first line, so the second "x" cannot become x2 and gets x3; both
            // converters must agree on this.
            string text = TempFile(".txt", "x2=0", "x=1", "x=2");
            string xml = TempFile(".xml", "<m><x2>0</x2><x>1</x><x>2</x></m>");

            Assert.Equal(new[] { "x2", "x", "x3" }, new TextDocumentConverter().ConvertToInputMarkedDocument(text).Parameters.Select(p => p.Name));
            Assert.Equal(new[] { "x2", "x", "x3" }, new XMLDocumentConverter().ConvertToInputMarkedDocument(xml).Parameters.Select(p => p.Name));
        }

        [Fact]
        public void XmlConverterReportsAFileItCannotRead()
        {
            string broken = TempFile(".xml", "<model><a>1</a>");

            // A truncated XML file raises an XmlException and a missing path raises
            // FileNotFoundException, rather than producing an empty document.
            Assert.ThrowsAny<System.Xml.XmlException>(() => new XMLDocumentConverter().ConvertToInputMarkedDocument(broken));
            Assert.Throws<FileNotFoundException>(() => new XMLDocumentConverter().ConvertToOutputMarkedDocument(broken + ".missing"));
        }

        [Fact]
        public void FileConverterKeepsALineWithASecondSeparator()
        {
            // Each line is split at its first separator only, so "12:30" and "b=c" survive whole
            // as values.
            string path = TempFile(".txt", "time: 12:30", "a=b=c");
            InputMarkedDocument input = new FileDocumentConverter().ConvertToInputMarkedDocument(path);
            OutputMarkedDocument output = new FileDocumentConverter().ConvertToOutputMarkedDocument(path);

            Assert.Equal(new object[] { "12:30", "b=c" }, input.Parameters.Select(p => p.DefaultValue));
            // Unlike the text converter, neither marked form keeps the space after "time:".
            Assert.Equal(Lines("time:" + input.MarkText("time"), "a=" + input.MarkText("a")), input.MarkedContent);
            Assert.Equal(Lines(output.MarkText("time") + ":12:30", output.MarkText("a") + "=b=c"), output.MarkedContent);
        }

        [Fact]
        public void TextOutputMapsEachValueToItsPlaceInTheContent()
        {
            // Lines without a separator become groups, the empty line makes none, and "url=x=1"
            // splits at its first '='.
            string path = TempFile(".txt", "Results", "force = 12.5", "url=x=1", "", "Stress", "max=300");
            OutputMarkedDocument doc = new TextDocumentConverter().ConvertToOutputMarkedDocument(path);

            // Output conversion leaves the content as it is; the mapping only points into it.
            Assert.Equal(File.ReadAllText(path), doc.MarkedContent);
            Assert.Equal(new[] { "Results", "Stress" }, doc.Mapping.GroupName);
            // Each mapping entry holds a group, the text before the value and a
            // StartIndex/ValueLength span: "force " keeps its trailing space and " 12.5" its
            // leading one.
            var found = doc.Parameters.Select(p => doc.Mapping.TxtParameterMapping[p.ID]).Select(h => h.GroupName + "|" + h.StartParameter + "|" + doc.MarkedContent.Substring(h.StartIndex, h.ValueLength));
            Assert.Equal(new[] { "Results|force | 12.5", "Results|url|x=1", "Stress|max|300" }, found);
            Assert.All(doc.Parameters, p => Assert.Equal(ParameterDirection.Out, p.Direction));
        }

        [Fact]
        public void FillingATemplatePrefersTheEditedValue()
        {
            string path = TempFile(".txt", "a=1", "b=2", "c=3");
            InputMarkedDocument doc = new TextDocumentConverter().ConvertToInputMarkedDocument(path);
            // Only a gets an edited Value; b keeps just its default.
            doc.Parameters[0].Value = "10";

            // Given a Parameter, the edited Value wins over the default (a becomes 10, b stays 2);
            // the name overload writes "30" for c directly.
            doc.ReplaceMarkedTextToValue(doc.Parameters[0]);
            doc.ReplaceMarkedTextToValue(doc.Parameters[1]);
            doc.ReplaceMarkedTextToValue("c", "30");

            Assert.Equal(Lines("a=10", "b=2", "c=30"), doc.MarkedContent);
        }

        [Fact]
        public void EachConverterIsFoundAgainByTheNameItRecords()
        {
            string text = TempFile(".txt", "a=1");
            string xml = TempFile(".xml", "<a>1</a>");
            // Each converter's recorded name must resolve to a converter of the same type, and an
            // unknown name must resolve to null.
            IMarkedDocumentConverter[] converters = { new FileDocumentConverter(), new TextDocumentConverter(), new XMLDocumentConverter(), new OtherDocumentConverter() };

            foreach (IMarkedDocumentConverter converter in converters)
            {
                // Only the XML converter gets the XML file; the others all read the text file.
                string recorded = converter.ConvertToInputMarkedDocument(converter is XMLDocumentConverter ? xml : text).Converter;
                Assert.IsType(converter.GetType(), MarkedDocumentConverterManager.GetConverter(recorded));
            }
            Assert.Null(MarkedDocumentConverterManager.GetConverter("NoSuchConverter"));
        }
    }
}

/*
 * Implements three console commands, each of which checks its argument count first and returns 2
 * through Usage on a mismatch, or 0 on success. Mark chooses a converter by file extension, then
 * writes the marked template and one Name=DefaultValue line per parameter. Fill loads a template
 * and substitutes each name=value argument. Python runs a script file through DLRUtils with the
 * same pairs as string variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welvarix.Controls.GUIExtractEngineLibrary;
using Welvarix.FrameBase.ScriptEngine;

namespace Welvarix.Example
{
    /// <summary>The script engine and document extraction commands: mark, fill, python.</summary>
    internal static class ScriptCommands
    {
        /// <summary>mark: writes the file with its values replaced by placeholders, and one name=value line per parameter.</summary>
        public static int Mark(string[] args)
        {
            if (args.Length != 3)
                return Usage("mark <text or XML file> <template out> <parameter list out>");
            // Only a ".xml" extension, in any letter case, selects the XML converter; any other
            // file, including one without an extension, is read as text.
            string converter = Path.GetExtension(args[0]).Equals(".xml", StringComparison.OrdinalIgnoreCase) ? "XMLDocumentConverter" : "TextDocumentConverter";
            InputMarkedDocument doc = MarkedDocumentConverterManager.GetConverter(converter).ConvertToInputMarkedDocument(args[0]);
            File.WriteAllText(args[1], doc.MarkedContent);
            File.WriteAllLines(args[2], doc.Parameters.Select(p => p.Name + "=" + p.DefaultValue));
            Console.WriteLine(doc.Parameters.Count + " parameters marked by " + converter);
            return 0;
        }

        /// <summary>fill: replaces each named placeholder of the template with its value.</summary>
        public static int Fill(string[] args)
        {
            if (args.Length < 2)
                return Usage("fill <template> <output> [name=value ...]");
            var doc = new InputMarkedDocument() { MarkedContent = File.ReadAllText(args[0]) };
            // Pairs are applied from a dictionary, so a name given twice uses only its last value.
            foreach (var pair in Pairs(args.Skip(2)))
                doc.ReplaceMarkedTextToValue(pair.Key, pair.Value.ToString());
            File.WriteAllText(args[1], doc.MarkedContent);
            return 0;
        }

        /// <summary>python: runs the script file with each name=value pair as a string variable.</summary>
        public static int Python(string[] args)
        {
            if (args.Length < 1)
                return Usage("python <script file> [name=value ...]");
            DLRUtils.Execute("py", File.ReadAllText(args[0]), Pairs(args.Skip(1)));
            return 0;
        }

        private static Dictionary<string, object> Pairs(IEnumerable<string> args)
        {
            var pairs = new Dictionary<string, object>();
            foreach (string arg in args)
            {
                // Splitting into at most two parts keeps later '=' signs in the value: "a=b=c"
                // gives name "a" and value "b=c", while "flag" alone gives an empty value.
                string[] parts = arg.Split(new[] { '=' }, 2);
                pairs[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
            }
            return pairs;
        }

        private static int Usage(string usage)
        {
            Console.Error.WriteLine("usage: Welvarix.Example " + usage);
            return 2;
        }
    }
}

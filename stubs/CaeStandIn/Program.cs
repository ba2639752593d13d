// Stand-in for the Ansys and Patran programs: checks and records the script it is handed, runs nothing.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaeStandIn
{
    internal static class Program
    {
        /// <summary>
        /// Ansys: -b -i &lt;input&gt; -o &lt;output&gt;; Patran: -b -sfp &lt;session file&gt;.
        /// </summary>
        private static int Main(string[] args)
        {
            string commandLine = string.Join(" ", args);
            int i = Array.IndexOf(args, "-i"), o = Array.IndexOf(args, "-o"), sfp = Array.IndexOf(args, "-sfp");
            if (i >= 0 && o >= 0)
                return Ansys(commandLine, args[i + 1], args[o + 1]);
            if (sfp >= 0)
                return Patran(commandLine, args[sfp + 1]);
            Console.Error.WriteLine("usage: CaeStandIn -b -i <input> -o <output> | -b -sfp <session file>");
            return 2;
        }

        /// <summary>
        /// Echoes the input into the output; a missing input or a parameter ID left in it is an error.
        /// </summary>
        private static int Ansys(string commandLine, string input, string output)
        {
            string script = File.Exists(input) ? File.ReadAllText(input) : null;
            Match placeholder = script == null ? Match.Empty : Regex.Match(script, "[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}");
            string error = script == null ? "*** ERROR *** input file not found: " + input
                : placeholder.Success ? "*** ERROR *** unknown parameter " + placeholder.Value : null;
            File.WriteAllText(output, commandLine + Environment.NewLine + script + Environment.NewLine + error);
            return error == null ? 0 : 1;
        }

        /// <summary>
        /// Checks the !!INPUT files and the files of the main_execute call, then writes OK or the error to its watch file.
        /// </summary>
        private static int Patran(string commandLine, string sessionFile)
        {
            string[] lines = File.ReadAllLines(sessionFile);
            File.WriteAllText(sessionFile + ".log", commandLine + Environment.NewLine + string.Join(Environment.NewLine, lines));
            string[] inputs = lines.Where(l => l.StartsWith("!!INPUT ")).Select(l => l.Substring(8).Trim()).ToArray();
            Match call = lines.Select(l => Regex.Match(l, "^main_execute\\(\"([^\"]*)\",\"([^\"]*)\",\"([^\"]*)\",\"([01])\",\"([01])\"\\)$")).FirstOrDefault(m => m.Success);
            if (call == null)
                return 1;
            string db = call.Groups[1].Value, script = call.Groups[2].Value, watch = call.Groups[3].Value;
            string error = inputs.Where(f => !File.Exists(f)).Select(f => "no file " + f).FirstOrDefault();
            if (error == null && !File.Exists(db))
                error = "no database " + db;
            if (error == null && call.Groups[4].Value == "0" && !File.Exists(script))
                error = "no script " + script;
            if (error == null && call.Groups[4].Value == "1" && !inputs.Any(f => Regex.IsMatch(File.ReadAllText(f), "FUNCTION\\s+" + Regex.Escape(script.TrimEnd('(', ')')) + "\\s*\\(", RegexOptions.IgnoreCase)))
                error = "no function " + script;
            File.WriteAllText(watch, error == null ? "OK" : "ERROR: " + error);
            return error == null ? 0 : 1;
        }
    }
}

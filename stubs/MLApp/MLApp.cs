// Stand-in for MATLAB's COM automation server (MLApp): a shared workspace of what was put; commands are recorded, no MATLAB runs.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MLApp
{
    public class MLAppClass
    {
        private static readonly Dictionary<string, Dictionary<string, object>> Workspaces = new Dictionary<string, Dictionary<string, object>>();
        private static readonly Regex Call = new Regex(@"^\s*\[(?<out>[^\]]*)\]\s*=\s*(?<name>\w+)\((?<in>[^)]*)\)\s*;?\s*$");

        /// <summary>Every command given to Execute, in order.</summary>
        public static readonly List<string> Commands = new List<string>();

        /// <summary>The functions "[o1,o2]=name(i1,i2)" can call: inputs from the base workspace in, outputs out.</summary>
        public static readonly Dictionary<string, Func<object[], object[]>> Functions = new Dictionary<string, Func<object[], object[]>>();

        public int Visible { get; set; }

        /// <summary>
        /// Unlike MATLAB's Execute, which evaluates any command and returns its printed output,
        /// this one handles only a call of the form [a,b]=f(x,y) to a function in Functions. It
        /// reads the inputs from the base workspace and writes the outputs there, and it returns an
        /// empty string for every other command.
        /// </summary>
        public string Execute(string command)
        {
            lock (Workspaces)
            {
                Commands.Add(command);
                Match call = Call.Match(command);
                if (!call.Success)
                    return string.Empty;
                Func<object[], object[]> function;
                string name = call.Groups["name"].Value;
                if (!Functions.TryGetValue(name, out function))
                    return "Undefined function '" + name + "'.";
                Dictionary<string, object> workspace = Workspace("base");
                string[] inputs = Names(call.Groups["in"].Value);
                var arguments = new object[inputs.Length];
                for (int i = 0; i < inputs.Length; i++)
                    arguments[i] = workspace[inputs[i]];
                object[] results = function(arguments);
                string[] outputs = Names(call.Groups["out"].Value);
                for (int i = 0; i < outputs.Length && i < results.Length; i++)
                    workspace[outputs[i]] = results[i];
                return string.Empty;
            }
        }

        public void PutWorkspaceData(string name, string workspace, object data)
        {
            lock (Workspaces)
                Workspace(workspace)[name] = data;
        }

        /// <summary>A 1-by-1 numeric comes back as double, anything else as it was put; an unknown name throws.</summary>
        public void GetWorkspaceData(string name, string workspace, out object data)
        {
            lock (Workspaces)
            {
                object value;
                if (!Workspace(workspace).TryGetValue(name, out value))
                    throw new ArgumentException("Undefined variable '" + name + "'.");
                var matrix = value as double[,];
                data = matrix != null && matrix.Length == 1 ? matrix[0, 0] : value;
            }
        }

        private static Dictionary<string, object> Workspace(string name)
        {
            Dictionary<string, object> workspace;
            if (!Workspaces.TryGetValue(name, out workspace))
                Workspaces[name] = workspace = new Dictionary<string, object>();
            return workspace;
        }

        private static string[] Names(string list)
        {
            return list.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}

/*
 * Sends the first command-line argument, matched without regard to case, to one of the example
 * commands along with the remaining arguments. The command's return value becomes the process exit
 * code.
 */
using System;
using System.Collections.Generic;

namespace Welvarix.Example
{
    /// <summary>The libraries' example: one command per job that runs without WPF.</summary>
    internal static class Program
    {
        private static readonly Dictionary<string, Func<string[], int>> Commands = new Dictionary<string, Func<string[], int>>(StringComparer.OrdinalIgnoreCase)
        {
            { "mark", ScriptCommands.Mark },
            { "fill", ScriptCommands.Fill },
            { "python", ScriptCommands.Python },
            { "robot", RobotCommand.Run },
        };

        private static int Main(string[] args)
        {
            Func<string[], int> command;
            // With no arguments or an unknown command name, the usage line lists the registered
            // names and the exit code is 2.
            if (args.Length == 0 || !Commands.TryGetValue(args[0], out command))
            {
                Console.Error.WriteLine("usage: Welvarix.Example <command> [args]; commands: " + string.Join(", ", Commands.Keys));
                return 2;
            }
            // rest is args without the command name: for robot, folder and x=1 it holds folder and
            // x=1.
            var rest = new string[args.Length - 1];
            Array.Copy(args, 1, rest, 0, rest.Length);
            return command(rest);
        }
    }
}

/*
 * Runs script text through one IronPython runtime that is created once and shared by every call.
 * Both public methods get an engine by language name from that runtime, make a new scope, and copy
 * each caller variable into it before anything runs, so nothing set by one call is seen by the
 * next. Execute drops blank lines from its statements and returns nothing. Evaluate runs an
 * optional setup script in the same scope and then returns the value of the expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using Microsoft.Scripting;

namespace Welvarix.FrameBase.ScriptEngine
{
    public static class DLRUtils
    {
        /// <summary>
        /// Built by the static initializer on first use of the class; only engines and scopes are
        /// made per call.
        /// </summary>
        private static ScriptRuntime s_runtime = IronPython.Hosting.Python.CreateRuntime();

        /// <summary>
        /// 执行脚本
        /// </summary>
        /// <param name="language">脚本语言类型</param>
        /// <param name="script">脚本内容(不添加)</param>
        /// <param name="scopeVars">参数集合</param>
        public static void Execute(string language, string script, Dictionary<string, object> scopeVars)
        {
            Microsoft.Scripting.Hosting.ScriptEngine engine = s_runtime.GetEngine(language);
            ScriptScope scope = engine.CreateScope();
            if (scopeVars != null)
            {
                foreach (var item in scopeVars)
                {
                    // Dictionary keys are unique, so each name is set once; script code can then
                    // read and rebind these names.
                    scope.SetVariable(item.Key, item.Value);
                }
            }

            // A null or empty script runs nothing, though the variables were still copied into a
            // scope that is then dropped.
            if (script != null && script != "")
            {
                string scriptNew = GetFomartScript(script);
                // Statements kind allows several lines and compound statements; any value it
                // produces is not returned.
                ScriptSource source = engine.CreateScriptSourceFromString(scriptNew, SourceCodeKind.Statements);
                source.Execute(scope);
            }
        }


        /// <summary>
        /// 执行表达式,返回表达式的运算结果
        /// </summary>
        /// <param name="language">脚本语言类型</param>
        /// <param name="environmentScript">脚本内容</param>
        /// <param name="expression">表达式</param> 
        /// <param name="scopeVars">参数集合</param>
        /// <returns>执行表达式后返回的结果</returns>
        public static object Evaluate(string language, string environmentScript, string expression, Dictionary<string, object> scopeVars)
        {
            Microsoft.Scripting.Hosting.ScriptEngine engine = s_runtime.GetEngine(language);
            ScriptScope scope = engine.CreateScope();
            if (scopeVars != null)
            {
                foreach (var item in scopeVars)
                {
                    scope.SetVariable(item.Key, item.Value);
                }
            }

            ScriptSource environmentSource;
            // The setup script shares the scope, so the expression can use names it defines. It is
            // not passed through GetFomartScript, so its blank lines are kept.
            if (environmentScript != null && environmentScript != "")
            {
                environmentSource = engine.CreateScriptSourceFromString(environmentScript, SourceCodeKind.Statements);
                environmentSource.Execute(scope);
            }

            // Expression kind takes a single expression; its result object is returned as the
            // engine gives it.
            ScriptSource source = engine.CreateScriptSourceFromString(expression, SourceCodeKind.Expression);
            return source.Execute(scope);
        }

        /// <summary>
        /// 格式化脚本文本(去除空白行)
        /// </summary>
        /// <param name="sourceScript">脚本内容</param>
        /// <returns></returns>
        private static string GetFomartScript(string sourceScript)
        {
            // Splits on '\n' only, so a '\r' from CRLF text stays at the end of each piece; a
            // piece holding just '\r' trims to empty and is dropped.
            string[] sourceStrings = sourceScript.Split("\n".ToCharArray());
            StringBuilder sb = new StringBuilder();
            foreach (string item in sourceStrings)
            {
                // Empty and whitespace-only lines are skipped; kept lines keep their leading
                // indentation, which indentation-sensitive code needs.
                if (item == "\n" || item.Trim() == "\n" || item.Trim() == string.Empty)
                {
                    continue;
                }
                else
                {

                    // The newline goes before each kept line, so the result starts with '\n' and
                    // has no trailing one: "x=1\n\n  y=2" becomes "\nx=1\n  y=2".
                    sb.Append("\n");
                    sb.Append(item);
                }
            }
            return sb.ToString();

        }
    }
}

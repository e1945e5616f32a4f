// Stand-in for the Dialogue System asset's Lua bridge: registered C# functions called by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// Functions registered for dialogue scripts. Run calls them: "Name()" or "Name(1, 'text')",
    /// several separated by ';' or new lines.
    /// </summary>
    public static class Lua
    {
        private static readonly Dictionary<string, KeyValuePair<object, MethodInfo>> s_functions = new Dictionary<string, KeyValuePair<object, MethodInfo>>();

        static Lua()
        {
            EngineLoop.Resetting += () => { s_functions.Clear(); };
        }

        /// <summary>Registers method (on target, or static when target is null) under the name.</summary>
        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            s_functions[functionName] = new KeyValuePair<object, MethodInfo>(target, method);
        }

        /// <summary>Removes the function.</summary>
        public static void UnregisterFunction(string functionName)
        {
            s_functions.Remove(functionName);
        }

        /// <summary>Host: runs the calls in code; returns the last call's result.</summary>
        public static object Run(string code)
        {
            object result = null;
            foreach (string part in code.Split(';', '\n'))
            {
                string call = part.Trim();
                if (call.Length == 0) continue;
                string name;
                string[] texts = SplitCall(call, out name);
                KeyValuePair<object, MethodInfo> function;
                if (!s_functions.TryGetValue(name, out function))
                {
                    Debug.LogWarning("Lua: unknown function '" + name + "'");
                    continue;
                }
                ParameterInfo[] parameterInfos = function.Value.GetParameters();
                object[] values = new object[parameterInfos.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    string text = i < texts.Length ? texts[i].Trim('"', '\'') : null;
                    values[i] = text == null ? null : Convert.ChangeType(text, parameterInfos[i].ParameterType, CultureInfo.InvariantCulture);
                }
                result = function.Value.Invoke(function.Key, values);
            }
            return result;
        }

        /// <summary>Splits "Name(a, b)" (or "Name") into the name and the trimmed arguments.</summary>
        internal static string[] SplitCall(string call, out string name)
        {
            int open = call.IndexOf('(');
            int close = call.LastIndexOf(')');
            name = (open < 0 ? call : call.Substring(0, open)).Trim();
            string args = open < 0 ? string.Empty : call.Substring(open + 1, (close > open ? close : call.Length) - open - 1);
            return args.Trim().Length == 0 ? new string[0] : Array.ConvertAll(args.Split(','), a => a.Trim());
        }
    }
}

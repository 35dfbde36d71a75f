using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

// The stand-in machine is named by a process-wide environment variable, and forms share one
// settings object: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelbeNex.Tests
{
    /// <summary>
    /// Points the port-driver stand-in at a machine description: the one in stubs/, or a variant.
    /// </summary>
    internal static class TestMachine
    {
        public static string Stubs([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "stubs"));
        }

        public static string Standard
        {
            get { return File.ReadAllText(Path.Combine(Stubs(), "machine.txt")); }
        }

        /// <summary>
        /// The 256 SPD bytes of a slot of the standard description.
        /// </summary>
        public static byte[] Spd(int slot)
        {
            string line = Standard.Split('\n').Single(text => text.StartsWith("slot " + slot + " spd "));
            return Enumerable.Range(0, 256).Select(i => Convert.ToByte(line.Substring(11 + i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// Writes the description to a file of its own and names it in OLS_MACHINE.
        /// </summary>
        public static string Use(string description)
        {
            string path = Path.Combine(Path.GetTempPath(), "pelbenex-test-machine.txt");
            File.WriteAllText(path, description);
            Environment.SetEnvironmentVariable("OLS_MACHINE", path);
            return path;
        }

        public static T Find<T>(Control root, string name = null) where T : Control
        {
            foreach (Control control in root.Controls)
            {
                if (control is T && (name == null || control.Name == name))
                    return (T)control;
                T found = Find<T>(control, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static List<T> FindAll<T>(Control root) where T : Control
        {
            List<T> result = new List<T>();
            foreach (Control control in root.Controls)
            {
                if (control is T)
                    result.Add((T)control);
                result.AddRange(FindAll<T>(control));
            }
            return result;
        }

        public static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        public static object Field(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Runs the message loop until the condition holds or the time (five seconds) passes.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return condition();
        }
    }
}

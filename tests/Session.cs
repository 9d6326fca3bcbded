using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Host;
using SimpleFileBrowser;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh run of the program in a new data folder: the host's shell, as a user types to it.
    /// Static state of the game's scripts is set back as a new process would have it.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly string Data;
        public Shell Shell { get; private set; }

        public Session(string data = null)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "lanes-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Data);
            Restart();
        }

        public string Levels { get { return Path.Combine(Data, "levels"); } }

        // The game's static fields as a new process has them, taken before the first run.
        static readonly List<KeyValuePair<FieldInfo, object>> initial = Statics();

        static List<KeyValuePair<FieldInfo, object>> Statics()
        {
            List<KeyValuePair<FieldInfo, object>> fields = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in typeof(LevelDecompiler).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) fields.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
            }
            return fields;
        }

        static object Copy(object value)
        {
            if (value is Array array) return array.Clone();
            if (value is IList list) return Activator.CreateInstance(value.GetType(), list);
            return value;
        }

        // A new start of the program on the same data folder.
        public void Restart()
        {
            FileBrowser.Cancel();
            Player.Reset();
            foreach (KeyValuePair<FieldInfo, object> f in initial) f.Key.SetValue(null, Copy(f.Value));
            Shell = new Shell(Data);
        }

        // Runs commands, one a line; returns what the last one printed.
        public string Run(params string[] lines)
        {
            string output = "";
            foreach (string line in lines)
            {
                output = Shell.Execute(line);
                Assert.False(output.StartsWith("no ") || output.StartsWith("unknown") || output.StartsWith("bad"), line + ": " + output);
            }
            return output;
        }

        public string Show() { return Shell.Execute("show"); }

        public void Dispose()
        {
            Player.Reset();
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}

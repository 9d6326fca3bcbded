using System;
using System.IO;
using System.Reflection;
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

        // A new start of the program on the same data folder.
        public void Restart()
        {
            FileBrowser.Cancel();
            Player.Reset();
            foreach (Type type in typeof(LevelDecompiler).Assembly.GetTypes())
            {
                if (type.TypeInitializer != null && !type.ContainsGenericParameters) type.TypeInitializer.Invoke(null, null);
            }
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

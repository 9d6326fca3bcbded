using System;

namespace Host
{
    /// <summary>
    /// The start: `dotnet run --project host -- [data folder]`. Reads typed commands, one a line,
    /// until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Shell shell = new Shell(args.Length > 0 ? args[0] : "data");
            string line;
            while (!shell.Quit && (line = Console.ReadLine()) != null)
            {
                string output = shell.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            return 0;
        }
    }
}

using System;
using System.IO;
using System.Text;

namespace Play
{
    /// <summary>
    /// dotnet run --project play [--data DIR] [commands-file]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Path.GetTempPath(), "play-phone"), file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                    file = args[i];
            }
            Console.OutputEncoding = Encoding.UTF8;
            SceneBuilder.Boot(Path.GetFullPath(data));
            var input = file == null ? Console.In : new StreamReader(file);
            string line;
            do
            {
                // The end of the commands closes the app.
                line = input.ReadLine() ?? "quit";
            }
            while (Commands.Run(line));
            // The game's network thread does not end on its own.
            Environment.Exit(0);
            return 0;
        }
    }
}

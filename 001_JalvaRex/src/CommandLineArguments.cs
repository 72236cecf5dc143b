using System;

namespace JalvaRex
{
    /// <summary>
    /// The program's command line switches. A switch starts with '/' or '-' and its case is
    /// ignored ("/demo", "-Demo"); other arguments are ignored.
    /// </summary>
    public class CommandLineArguments
    {
        public CommandLineArguments(string[] args)
        {
            foreach (var arg in args ?? Array.Empty<string>())
            {
                if (arg == null || arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                {
                    continue;
                }

                switch (arg.Substring(1).ToLowerInvariant())
                {
                    case "demo":
                        DemoMode = true;
                        break;
                    case "help":
                        Help = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs with the demo scanner only.
        /// </summary>
        public bool DemoMode { get; }

        /// <summary>
        /// Shows the command line help at startup.
        /// </summary>
        public bool Help { get; }
    }
}

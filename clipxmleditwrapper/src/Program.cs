using System;
using System.Linq;
using System.Diagnostics;
using RSG.Base.OS;

namespace clipxmleditwrapper
{
    /// <summary>
    /// Builds the converter's command line from the parsed options and runs it.
    /// </summary>
    class Program
    {
        private static readonly String OPTION_XML = "xml";
        private static readonly String OPTION_CLIP = "clip";
        private static readonly String OPTION_EXE = "exe";

        /// <summary>
        /// Run a process.
        /// </summary>
        /// <param name="strExe">Process exe.</param>
        /// <param name="strArgs">Arguments string.</param>
        /// <returns>Process exit code.</returns>
        private static int RunProcess(String strExe, String strArgs)
        {
            ProcessStartInfo start = new ProcessStartInfo();
            start.Arguments = strArgs;
            start.FileName = strExe;
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.CreateNoWindow = true;
            start.RedirectStandardOutput = true;
            // Redirecting standard output requires UseShellExecute to be false.
            start.UseShellExecute = false;

            Process proc = Process.Start(start);
            // Read all redirected output before waiting, because a child that fills the pipe
            // buffer would block and WaitForExit would never return.
            proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            return proc.ExitCode;
        }

		// Main entry-point.
		static void Main(string[] args)
		{
            LongOption[] lo = new LongOption[] {
                new LongOption(OPTION_XML, LongOption.ArgType.None, "convert to xml format."),
                new LongOption(OPTION_CLIP, LongOption.ArgType.None, "convert to clip format."),
                new LongOption(OPTION_EXE, LongOption.ArgType.Optional, "clip executable.")
            };
            Getopt g = new Getopt(args, lo);
            bool isXml = g.HasOption(OPTION_XML);
            bool isClip = g.HasOption(OPTION_CLIP);
            String clipEditExe = g[OPTION_EXE] as String;
            string[] clips = g.TrailingOptions;
            if (clipEditExe == null)
            {
                Console.Error.WriteLine("--exe=<clip executable> is needed.");
                Environment.ExitCode = 1;
                return;
            }
            
            String commandLine = String.Empty;      
            // The two flags are not exclusive: both, one or neither may be passed through.
            if (isXml)
            {
                commandLine += "-toXml ";
            }
            if (isClip)
            {
                commandLine += "-toClip ";
            }
            // Clip paths are quoted, so a path may hold spaces, and joined with commas, for example
            // "a.clip" and "b.clip" give -clips "a.clip","b.clip", which the converter reads as
            // a.clip,b.clip. With no trailing arguments the line ends in "-clips ".
            commandLine += "-clips " + String.Join(",", clips.Select(clip => "\"" + clip + "\""));
            Environment.ExitCode = RunProcess(clipEditExe, commandLine);
      	}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace spbCmdRun.Tests
{
    public class CommandLineTests
    {
        private static readonly string CmdRunExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spbCmdRun.exe");

        internal static string Run(string exe, string arguments, out int exitCode)
        {
            var startInfo = new ProcessStartInfo("mono", $"\"{exe}\" {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        internal static string Run(string arguments)
        {
            return Run(CmdRunExe, arguments, out _);
        }

        [Fact]
        public void HelpFormsPrintTheHelpTextAndStartNothing()
        {
            foreach (var help in new[] { "help", "/HELP", "-help", "?", "/?", "-?" })
            {
                var output = Run(help);

                Assert.Contains("Usage: spbCmdRun.exe [command]", output);
                Assert.Contains("mergeconfig/<config file>", output);
                Assert.DoesNotContain("SafePSTBackup received", output);
                Assert.DoesNotContain("An error occured", output);
            }
        }
    }
}

/*
 * Runs spbCmdRun.exe under mono as a child process and checks its captured standard output for
 * each command-line form it handles. Both Run overloads share one path: the arguments are appended
 * after the quoted executable path, output is read to the end, and the exit code comes back
 * through an out parameter. Lines starting with "SafePSTBackup received" come from the program
 * spbCmdRun starts, which prints its argument count and each argument in square brackets, so their
 * presence or absence shows what was forwarded.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace spbCmdRun.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Resolved against the test run's base directory, so spbCmdRun.exe must be in the test
        /// output folder.
        /// </summary>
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
                // Output is read fully before WaitForExit, because waiting first could block
                // forever once the child fills the redirected pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        /// <summary>
        /// Most tests use this overload and discard the exit code.
        /// </summary>
        internal static string Run(string arguments)
        {
            return Run(CmdRunExe, arguments, out _);
        }

        [Fact]
        public void HelpFormsPrintTheHelpTextAndStartNothing()
        {
            // Every spelling must print the usage text without starting the host program or
            // reporting a start error.
            foreach (var help in new[] { "help", "/HELP", "-help", "?", "/?", "-?" })
            {
                var output = Run(help);

                Assert.Contains("Usage: spbCmdRun.exe [command]", output);
                Assert.Contains("mergeconfig/<config file>", output);
                Assert.DoesNotContain("SafePSTBackup received", output);
                Assert.DoesNotContain("An error occured", output);
            }
        }

        [Fact]
        public void NoArgumentsStartsSafePstBackupWithNone()
        {
            // An empty argument string still starts the host, with zero arguments.
            Assert.Contains("SafePSTBackup received 0 argument(s):", Run(""));
        }

        [Fact]
        public void StartIsForwardedWithOnFinish()
        {
            var output = Run("start /onfinish=shutdown");

            // The /onfinish option stays with start and is forwarded as a second argument.
            Assert.Contains("Accepted command line arguments: start /onfinish=shutdown", output);
            Assert.Contains("SafePSTBackup received 2 argument(s): [start] [/onfinish=shutdown]", output);
        }

        [Fact]
        public void PlainCommandIsForwardedAndEndsTheParsing()
        {
            var output = Run("Unload stop");

            // The newline right after Unload shows that stop was neither accepted nor appended,
            // because parsing ends at the first plain command.
            Assert.Contains("Accepted command line arguments: Unload" + Environment.NewLine, output);
            Assert.Contains("SafePSTBackup received 1 argument(s): [Unload]", output);
        }

        [Fact]
        public void MergeConfigIsForwardedOnlyWhenTheFileExists()
        {
            // GetTempFileName creates the file, so the first run sees an existing path.
            var configFile = Path.GetTempFileName();
            try
            {
                // The quotes keep a path with spaces as one argument, and the slash is dropped, so
                // mergeconfig/C:\t.tmp is forwarded as mergeconfigC:\t.tmp.
                Assert.Contains($"SafePSTBackup received 1 argument(s): [mergeconfig{configFile}]",
                    Run($"\"mergeconfig/{configFile}\""));
            }
            finally
            {
                File.Delete(configFile);
            }

            // The same argument after deletion reports the missing file and forwards nothing that
            // starts with mergeconfig.
            var output = Run($"\"mergeconfig/{configFile}\"");
            Assert.Contains("Unable to locate config file. Make sure file path is correct and file is accessible. File path: " + configFile, output);
            Assert.DoesNotContain("[mergeconfig", output);
        }

        [Fact]
        public void EncryptIsForwardedOrReportsEmptyText()
        {
            // The slash after encrypt is dropped, and the text, space included, is forwarded as
            // one argument.
            Assert.Contains("SafePSTBackup received 1 argument(s): [encryptmy secret]", Run("\"encrypt/my secret\""));

            // An empty text after the slash gives the empty-parameter message and forwards no
            // encrypt argument.
            var output = Run("encrypt/");
            Assert.Contains("parameter is null or empty.", output);
            Assert.DoesNotContain("[encrypt", output);
        }

        [Fact]
        public void UnrecognizedArgumentIsReportedAndPassedOnAsItIs()
        {
            var output = Run("/silent stop");

            // Unrecognized words are reported but still forwarded unchanged and in order.
            Assert.Contains("Unrecognized command line arguments: /silent stop", output);
            Assert.Contains("SafePSTBackup received 2 argument(s): [/silent] [stop]", output);
        }

        [Fact]
        public void MissingSafePstBackupPrintsAnErrorLine()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                // A copy alone in a fresh folder has no host program beside it to start.
                var lonelyExe = Path.Combine(folder, "spbCmdRun.exe");
                File.Copy(CmdRunExe, lonelyExe);

                var output = Run(lonelyExe, "start", out var exitCode);

                Assert.Contains("An error occured while trying to start Safe PST Backup", output);
                // The start failure is only printed, and the exit code stays 0.
                Assert.Equal(0, exitCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

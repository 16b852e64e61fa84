/*
 * Launches SafePSTBackup.exe from this executable's own folder, first filtering the command line
 * so that only recognized commands are forwarded. Each argument is lowercased and trimmed for
 * matching, but the trimmed original spelling is what gets passed on. Parsing stops at the first
 * argument handled by any branch other than the "start" branch or the unrecognized case. Help
 * requests print text and launch nothing; any unrecognized argument causes the whole original
 * command line to be forwarded instead of the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using ForTeam.Helpers.Texts;

namespace spbCmdRun
{
    internal class Program
    {
        private static readonly string HELP = "help";
        private static readonly string STOP = "stop";
        private static readonly string BREAK = "break";
        private static readonly string UNLOAD = "unload";
        private static readonly string SHUTDOWN = "shutdown";
        private static readonly string RELOAD_CONFIG = "reloadconfig";
        private static readonly string DELETE_CONFIG = "deleteconfig";
        private static readonly string MERGE_CONFIG = "mergeconfig";
        private static readonly string ENCRYPT_STRING = "encrypt";

        private static void Main(string[] args)
        {
            try
            {
                // The backup executable is looked up in the directory of the running assembly, not
                // in the process working directory.
                var sCdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (string.IsNullOrEmpty(sCdir))
                {
                    throw new Exception("Could not get current working directory.");
                }

                if (args.Length != 0)
                {
                    // Set by a "start" argument; /onfinish is recognized only after it.
                    var startWithStart = false;
                    // Holds the arguments to forward, in trimmed original case; the shouldBreak
                    // helper also appends to it.
                    var acceptedCommands = new List<string>();

                    // Returns true and records the argument only when its normalized form equals
                    // compareTo and the trimmed original is not already recorded; a repeat returns
                    // false, so the remaining checks are tried.
                    bool shouldBreak(string trimmedParam, string untrimmedParam, string compareTo)
                    {
                        if (!trimmedParam.Equals(compareTo) || acceptedCommands.Contains(untrimmedParam.Trim()))
                            return false;

                        acceptedCommands.Add(untrimmedParam.Trim());
                        return true;
                    }

                    // Cleared by any argument that no branch recognizes; the loop keeps going
                    // after that.
                    var startProcess = true;
                    var showedHelp = false;
                    var helpCommands = new List<string>
                        {
                            HELP,
                            $"/{HELP}",
                            $"-{HELP}",
                            "?",
                            "/?",
                            "-?",
                        };

                    // Every branch except "start" and the unrecognized case ends the loop with
                    // break, so any later arguments are ignored.
                    foreach (var untrimmedArg in args)
                    {
                        var arg = untrimmedArg.ToLower().Trim();
                        if (arg.Equals("start"))
                        {
                            if (!acceptedCommands.Contains(untrimmedArg.Trim()))
                                acceptedCommands.Add(untrimmedArg.Trim());

                            startWithStart = true;
                        }
                        else if (arg.Contains("/onfinish") && startWithStart)
                        {
                            // With no "=", IndexOf gives -1, so the whole argument is taken; that
                            // matches none of the cases and adds nothing.
                            var value = arg.Substring(arg.IndexOf("=") + 1).Trim();

                            string modifiedValue = string.Empty;
                            // Only unload, shutdown and nothing are accepted, and the argument is
                            // forwarded as typed, so "/OnFinish=Shutdown" keeps its case.
                            switch (value)
                            {
                                case "unload":
                                    modifiedValue = untrimmedArg.Trim();
                                    break;

                                case "shutdown":
                                    modifiedValue = untrimmedArg.Trim();
                                    break;

                                case "nothing":
                                    modifiedValue = untrimmedArg.Trim();
                                    break;
                            }

                            if (!string.IsNullOrEmpty(modifiedValue) && !acceptedCommands.Contains(modifiedValue))
                                acceptedCommands.Add(modifiedValue);
                            // The loop ends after /onfinish even when its value was rejected.
                            break;
                        }
                        else if (arg.Contains(MERGE_CONFIG))
                        {
                            // The path is everything after the first slash in the original-case
                            // argument; with no slash, IndexOf is -1 and the whole argument,
                            // command word included, becomes the path.
                            var configFilePath = untrimmedArg.Substring(untrimmedArg.IndexOf("/") + 1).Trim();
                            if (string.IsNullOrEmpty(configFilePath) || !File.Exists(configFilePath))
                            {
                                Console.WriteLine(
                                    "Unable to locate config file. Make sure file path is correct and file is accessible. File path: " +
                                    configFilePath);
                                // A missing file forwards nothing for this argument; if no "start"
                                // came before it, the backup program is then launched with no
                                // arguments.
                                break;
                            }

                            // Forwarded as the command word joined directly to the path and
                            // wrapped in quotes, so mergeconfig/C:\a b.xml becomes
                            // "mergeconfigC:\a b.xml" and the space stays inside one argument.
                            var newConfigFileArg = MERGE_CONFIG + configFilePath;
                            if (acceptedCommands.Contains(newConfigFileArg)) break;
                            acceptedCommands.Add($"\"{newConfigFileArg}\"");
                            break;
                        }
                        else if (arg.Contains(ENCRYPT_STRING))
                        {
                            // Same extraction as for mergeconfig: encrypt/abc gives "abc", which
                            // is forwarded as "encryptabc" in quotes.
                            var parameter = untrimmedArg.Substring(untrimmedArg.IndexOf("/") + 1).Trim();
                            if (string.IsNullOrEmpty(parameter))
                            {
                                Console.WriteLine("parameter is null or empty.");
                                break;
                            }

                            var newParameter = ENCRYPT_STRING + parameter;
                            if (acceptedCommands.Contains(newParameter)) break;
                            acceptedCommands.Add($"\"{newParameter}\"");
                            break;
                        }
                        else if (shouldBreak(arg, untrimmedArg, STOP) || shouldBreak(arg, untrimmedArg, BREAK) ||
                                 shouldBreak(arg, untrimmedArg, UNLOAD) || shouldBreak(arg, untrimmedArg, RELOAD_CONFIG) ||
                                 shouldBreak(arg, untrimmedArg, DELETE_CONFIG))
                        {
                            // The || chain stops at the first match, so only one command word is
                            // recorded; the comparison is exact, so "stopnow" matches nothing
                            // here.
                            break;
                        }
                        else if (helpCommands.Contains(arg))
                        {
                            // Help counts only when it is the whole argument; once it is shown,
                            // nothing is launched, even if earlier arguments were accepted.
                            Console.WriteLine(CommandLine.HelpText);
                            showedHelp = true;
                            break;
                        }
                        else
                        {
                            // For example, "/onfinish=unload" with no "start" before it ends up
                            // here, because the unload check needs an exact match.
                            startProcess = false;
                        }
                    }

                    if (!showedHelp)
                    {
                        if (!startProcess)
                        {
                            // The original arguments are forwarded rather than the filtered list,
                            // joined by single spaces with no quotes added.
                            var unrecognizedCommandLine = string.Join(" ", args);
                            Console.WriteLine(string.Format(CommandLine.UnrecognizedCommandLineArgument, unrecognizedCommandLine));

                            try
                            {
                                Process.Start(Path.Combine(sCdir, "SafePSTBackup.exe"), unrecognizedCommandLine);
                            }
                            catch (Exception)
                            {
                                Console.WriteLine("An error occured while trying to start Safe PST Backup");
                            }
                        }
                        else
                        {
                            // For example, the arguments Start and /onFinish=Shutdown are
                            // forwarded as "Start /onFinish=Shutdown".
                            if (acceptedCommands.Count > 0)
                            {
                                var newCommandLineArgs = string.Join(" ", acceptedCommands);
                                Console.WriteLine($"{CommandLine.AcceptedCommandLineArgument} " + newCommandLineArgs);

                                try
                                {
                                    Process.Start(Path.Combine(sCdir, "SafePSTBackup.exe"), newCommandLineArgs);
                                }
                                catch (Exception)
                                {
                                    Console.WriteLine("An error occured while trying to start Safe PST Backup");
                                }
                            }
                            else
                            {
                                // Reached when parsing accepted nothing, such as a mergeconfig
                                // path that does not exist.
                                try
                                {
                                    Process.Start(Path.Combine(sCdir, "SafePSTBackup.exe"));
                                }
                                catch (Exception)
                                {
                                    Console.WriteLine("An error occured while trying to start Safe PST Backup");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no arguments at all, the backup program is started without any.
                    try
                    {
                        Process.Start(Path.Combine(sCdir, "SafePSTBackup.exe"));
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("An error occured while trying to start Safe PST Backup");
                    }
                }
            }
            catch (Exception e)
            {
                // Catches the directory error thrown above and anything else outside the inner
                // launch handlers, printing its message.
                Console.WriteLine("An Error has occured while parsing command line arguments." + e.Message);
            }
        }
    }
}

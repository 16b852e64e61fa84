// Stand-in for Safe PST Backup (SafePSTBackup.exe), the host program that spbCmdRun starts.
// The real program can't be had here: this one only prints the arguments it received and exits.
using System;
using System.Linq;

namespace SafePSTBackup
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine($"SafePSTBackup received {args.Length} argument(s):" +
                              string.Concat(args.Select(arg => $" [{arg}]")));
        }
    }
}

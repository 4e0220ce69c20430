using System;
using System.Threading;
using SwUpdates;

namespace SwUpdatesExample
{
    /// <summary>
    /// Example of the update checker: SwUpdatesExample.exe settingsFile changelogUrl [seconds].
    /// Prints each notification of the checker while it waits (5 s unless given).
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: SwUpdatesExample.exe ccu.ini changelogUrl [seconds]");
                return;
            }

            CheckUpdates checkUpdates = new CheckUpdates(args[0], args[1]);
            checkUpdates.delegator = sender => Console.WriteLine(sender);

            Thread.Sleep(1000 * (args.Length > 2 ? int.Parse(args[2]) : 5));
        }
    }
}

/*
 * Stand-in for the device tool ndcucfg.exe, which saves the registry to flash. There is no such
 * registry here: it records the request it got (time and arguments) in ndcucfg.log beside itself
 * and exits 0.
 */
using System;
using System.IO;

static class Ndcucfg
{
    static int Main(string[] args)
    {
        File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ndcucfg.log"),
            DateTime.Now.ToString("s") + " " + string.Join(" ", args) + System.Environment.NewLine);
        return 0;
    }
}

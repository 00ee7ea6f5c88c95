/*
 * Stand-in for Terranova.API, the device's process library, which can't be had here. It lists the
 * real processes of this machine; a Mono program's path is the .exe in its command line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Terranova.API
{
    public class ProcessInfo
    {
        private readonly int id;

        public ProcessInfo(int id, string fullPath)
        {
            this.id = id;
            FullPath = fullPath;
        }

        public string FullPath { get; private set; }

        public void Kill()
        {
            try
            {
                Process.GetProcessById(id).Kill();
            }
            catch (ArgumentException)
            {
                // already ended
            }
        }
    }

    public static class ProcessCE
    {
        public static ProcessInfo[] GetProcesses()
        {
            List<ProcessInfo> result = new List<ProcessInfo>();
            foreach (Process process in Process.GetProcesses())
            {
                result.Add(new ProcessInfo(process.Id, PathOf(process.Id)));
            }
            return result.ToArray();
        }

        private static string PathOf(int id)
        {
            try
            {
                string[] args = File.ReadAllText("/proc/" + id + "/cmdline").Split('\0');
                foreach (string arg in args)
                {
                    if (arg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        return arg;
                }
                return args[0];
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}

// Stand-in for Terranova.API's ProcessCE: lists this machine's processes, each with the
// Windows CE style path of the program it runs (the script or .exe a host program was given),
// and kills them.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Terranova.API
{
    public class ProcessInfo
    {
        private readonly int _id;

        public ProcessInfo(int id, string fullPath)
        {
            _id = id;
            FullPath = fullPath;
        }

        public string FullPath { get; private set; }

        public void Kill()
        {
            Process.GetProcessById(_id).Kill();
        }
    }

    public static class ProcessCE
    {
        public static ProcessInfo[] GetProcesses()
        {
            var processes = new List<ProcessInfo>();
            foreach (var folder in Directory.GetDirectories("/proc"))
            {
                int id;
                if (!int.TryParse(Path.GetFileName(folder), out id))
                    continue;
                string[] arguments;
                try
                {
                    arguments = File.ReadAllText(Path.Combine(folder, "cmdline")).Split('\0');
                }
                catch (IOException)
                {
                    continue;
                }
                // A program run by a host (mono, a shell) is known by the file it was given.
                string program = arguments.FirstOrDefault(a => a.EndsWith(".exe", System.StringComparison.OrdinalIgnoreCase)) ?? arguments[0];
                processes.Add(new ProcessInfo(id, program.Replace('/', '\\')));
            }
            return processes.ToArray();
        }
    }
}

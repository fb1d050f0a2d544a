using System;
using System.IO;
using System.Reflection;

namespace BelleVia
{
    /// <summary>
    /// Where the program keeps its files: the directory its assemblies were loaded from.
    /// </summary>
    public static class ApplicationEnvironment
    {
        /// <summary>
        /// The file in the directory of this assembly's CodeBase, as a local path. It is the
        /// directory Utils.ApplicationPath gives (there as a "file:" URI on Mono), so both name
        /// the same database.
        /// </summary>
        public static string QualifyPath(string fileName)
        {
            string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.Combine(Path.GetDirectoryName(new Uri(codeBase).LocalPath), fileName);
        }
    }
}

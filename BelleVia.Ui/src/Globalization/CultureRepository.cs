/*
 * Collects the cultures the Ui resources exist in: the assembly's neutral resources language, plus
 * each subfolder beside it that holds a satellite assembly. AvailableCultureNames maps each
 * culture name to its native name, for example "es" to "español".
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace BelleVia.Globalization
{
    /// <summary>
    /// The cultures the Ui texts are written in: the neutral one and each satellite beside the
    /// resources assembly.
    /// </summary>
    public class CultureRepository
    {
        public CultureRepository()
        {
            var assembly = typeof(BelleVia.Localization.Resources.Ui).Assembly;
            var neutral = assembly.GetCustomAttribute<NeutralResourcesLanguageAttribute>();
            AvailableCultureNames = new Dictionary<string, string>();
            if (neutral != null)
                Add(neutral.CultureName);
            // For a resources assembly named N, the satellite file looked for is
            // "N.resources.dll".
            string satelliteName = assembly.GetName().Name + ".resources.dll";
            foreach (var folder in Directory.GetDirectories(Path.GetDirectoryName(assembly.Location)))
            {
                // The folder's name is taken as the culture name; a name that is not a valid
                // culture makes GetCultureInfo throw.
                if (File.Exists(Path.Combine(folder, satelliteName)))
                    Add(Path.GetFileName(folder));
            }
        }

        public Dictionary<string, string> AvailableCultureNames { get; private set; }

        public CultureInfo GetByName(string name)
        {
            return CultureInfo.GetCultureInfo(name);
        }

        private void Add(string name)
        {
            // Indexer assignment, so a satellite folder for the neutral culture overwrites its
            // entry and does not throw as a duplicate.
            AvailableCultureNames[name] = GetByName(name).NativeName;
        }
    }
}

/*
 * Keeps the terminal's remembered user, password and environment in a plain text file of key=value
 * lines. The constructor resolves the path once. Load fills the properties from the file if it
 * exists, and Save rewrites it with all three lines.
 */
using System.IO;

namespace BelleVia.Configuration
{
    /// <summary>
    /// The profile kept in a text file of lines User=, Password= and Env=.
    /// </summary>
    public class ApplicationProfileCacheFile : IApplicationProfileCache
    {
        private readonly string _fileName;

        public ApplicationProfileCacheFile(string fileName)
        {
            _fileName = ApplicationEnvironment.QualifyPath(fileName);
        }

        public string Environment { get; private set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public void Load()
        {
            // With no file, every property keeps its current value, which is null unless set
            // before.
            if (!File.Exists(_fileName))
                return;
            foreach (var line in File.ReadAllLines(_fileName))
            {
                // Splits at the first '=', so "Password=a=b" gives the value "a=b".
                int separator = line.IndexOf('=');
                if (separator < 0)
                    continue;
                string value = line.Substring(separator + 1).Trim();
                // Keys other than these three are ignored, and a repeated key keeps its last
                // value.
                switch (line.Substring(0, separator).Trim())
                {
                    case "User": Username = value; break;
                    case "Password": Password = value; break;
                    case "Env": Environment = value; break;
                }
            }
        }

        public void Save()
        {
            // A null property is written as the bare key, so it reads back as "" and not null.
            File.WriteAllLines(_fileName, new[] { "User=" + Username, "Password=" + Password, "Env=" + Environment });
        }
    }
}

/*
 * Where the program keeps its files: the settings, the library database and the licence
 * activation in a folder of its own under the user's application data, created when missing, and
 * the sounds in a Sounds folder beside the program.
 */
using System;
using System.IO;

namespace TextExp.Services
{
    public static class AppPaths
    {
        public static string SettingsPath => Path.Combine(DataFolder, "settings.json");

        public static string DatabasePath => Path.Combine(DataFolder, "library.db");

        public static string ActivationPath => Path.Combine(DataFolder, "activation.json");

        public static string GetSoundPath(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds", fileName);
        }

        private static string DataFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TextExp");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}

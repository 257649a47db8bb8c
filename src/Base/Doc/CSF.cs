using System.IO;

namespace CS.Base.Doc
{
    /// <summary>Folders and files of the program, all under the folder the program runs from.</summary>
    public static class CSF
    {
        public const string CoreVersion = "1.0";

        public static string Get(CSFolder folder)
        {
            string dir = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            switch (folder)
            {
                case CSFolder.Graphics: dir = Path.Combine(dir, "Graphics"); break;
                case CSFolder.LogsFolder: dir = Path.Combine(dir, "Logs"); break;
                case CSFolder.Help: dir = Path.Combine(dir, "Help"); break;
                case CSFolder.Temp: dir = Path.Combine(dir, "Temp"); break;
                case CSFolder.Rescue: dir = Path.Combine(dir, "Rescue"); break;
            }
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>A file of a folder, in this system's form of path.</summary>
        public static string GetFullFile(string file, CSFolder folder)
        {
            return Get(folder) + file.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}

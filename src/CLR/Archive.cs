using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace CLR
{
    /// <summary>
    /// Files of the program: objects saved as XML, and archives. An archive is a zip whose bytes are
    /// mixed with the key that GetMap gives (byte i XOR key[i % key.Length]); the same call undoes it.
    /// </summary>
    public static class Archive
    {
        /// <summary>
        /// The key is handed around as object, and Code casts it back, so any map given to these
        /// methods must be a non-empty byte[]. An empty key makes i % key.Length divide by zero.
        /// </summary>
        public static object GetMap()
        {
            return System.Text.Encoding.ASCII.GetBytes("CoSpaceRescue");
        }

        public static object Load_XMLObj(string file, Type type)
        {
            using (Stream s = File.OpenRead(file))
                return new XmlSerializer(type).Deserialize(s);
        }

        public static void Save_XMLObj(object obj, Type type, string file)
        {
            using (Stream s = File.Create(file))
                new XmlSerializer(type).Serialize(s, obj);
        }

        /// <summary>Zips the folder, under its own name, into zipFile, encoded with the key.</summary>
        public static void ZipFolder(string zipFile, string folder, object map)
        {
            string tmp = Path.GetTempFileName();
            // GetTempFileName creates the file, but CreateFromDirectory throws if its target
            // already exists, so the file is removed first.
            File.Delete(tmp);
            // Trimming a trailing separator keeps the folder's own name as the entry prefix; with
            // it, the base name would come out empty.
            ZipFile.CreateFromDirectory(LocalPath(folder).TrimEnd(Path.DirectorySeparatorChar), tmp, CompressionLevel.Optimal, true);
            // Code changes the array in place and returns that same array.
            File.WriteAllBytes(zipFile, Code(File.ReadAllBytes(tmp), map));
            File.Delete(tmp);
        }

        /// <summary>Unzips the encoded zipFile into the folder; an entry that would land outside it throws.</summary>
        public static void UnZipFolder(string zipFile, string folder, object map)
        {
            // The trailing separator makes the StartsWith test compare whole folder names: with
            // root "/a/out/", a target "/a/outside/x" is rejected.
            string root = Path.GetFullPath(LocalPath(folder)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive zip = Open(zipFile, map))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    // Entry names may use either separator. GetFullPath resolves any ".." parts
                    // before the check.
                    string target = Path.GetFullPath(Path.Combine(root, LocalPath(entry.FullName)));
                    if (!target.StartsWith(root, StringComparison.Ordinal)) throw new IOException(entry.FullName + " lies outside " + folder + ".");
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // Directory entries end in a separator and have an empty Name, so only their
                    // folder is created.
                    if (entry.Name.Length > 0) entry.ExtractToFile(target, true);
                }
            }
        }

        /// <summary>Unzips the one file that the encoded archive "name.enc" holds into "name".</summary>
        public static void UnZipFile(string encFile, object map)
        {
            // encFile must end in a 4-character suffix: "map.enc" extracts to "map". An archive
            // with no entries throws on Entries[0].
            using (ZipArchive zip = Open(encFile, map))
                zip.Entries[0].ExtractToFile(encFile.Substring(0, encFile.Length - 4), true);
        }

        /// <summary>A path written with either separator, in this system's form.</summary>
        static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        static ZipArchive Open(string zipFile, object map)
        {
            // The whole file is decoded into memory before the zip is read.
            return new ZipArchive(new MemoryStream(Code(File.ReadAllBytes(zipFile), map)));
        }

        static byte[] Code(byte[] data, object map)
        {
            byte[] key = (byte[])map;
            // XOR undoes itself, so this one loop both encodes and decodes. With a 13-byte key,
            // byte 13 reuses key[0].
            for (int i = 0; i < data.Length; i++) data[i] ^= key[i % key.Length];
            return data;
        }
    }
}

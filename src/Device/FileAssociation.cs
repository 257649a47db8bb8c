using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace CS.Device
{
    /// <summary>Whether the system has a program to open files of an extension (".pdf"), and how to open one with it.</summary>
    public static class FileAssociation
    {
        public static bool IsAssociated(string ext)
        {
            try
            {
                // On Windows, an extension counts as associated when its key under
                // HKEY_CLASSES_ROOT has a default value.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext))
                        return key != null && key.GetValue("") != null;
                // Elsewhere, the extension maps to a MIME type, and xdg-mime reports that type's
                // default program. Any output counts as associated.
                string mime = MimeType(ext);
                if (mime == null) return false;
                using (var p = Process.Start(new ProcessStartInfo("xdg-mime", "query default " + mime) { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    // Output is read to the end before WaitForExit, so a full pipe cannot stall
                    // the child.
                    string app = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return app.Trim().Length > 0;
                }
            }
            catch
            {
                // Any failure counts as not associated: a missing xdg-mime, a missing
                // /etc/mime.types or a registry error.
                return false;
            }
        }

        /// <summary>How to open a file with the program its extension is associated with: the shell on Windows, xdg-open elsewhere.</summary>
        public static ProcessStartInfo OpenWith(string file)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) return new ProcessStartInfo(file);
            return new ProcessStartInfo("xdg-open", "\"" + file + "\"") { UseShellExecute = false };
        }

        /// <summary>The MIME type of an extension, from the system's /etc/mime.types.</summary>
        static string MimeType(string ext)
        {
            foreach (string line in File.ReadAllLines("/etc/mime.types"))
            {
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // w[0] is the type and the rest are extensions without the dot. The search starts
                // at 1, and the first matching line wins: ".pdf" matches "application/pdf pdf".
                if (w.Length > 1 && !w[0].StartsWith("#") && Array.IndexOf(w, ext.TrimStart('.'), 1) > 0) return w[0];
            }
            return null;
        }
    }
}

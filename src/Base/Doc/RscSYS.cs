/*
 * Holds the platform list read from XML, the platform in use with its map, and the language that
 * picks between each English and Chinese text. Init must run first. It fills Platforms and calls
 * Select, and GetDeafault_AppID reads the chosen platform, so it needs one to be selected.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CS.Base.Doc
{
    /// <summary>The simulator's platforms, the chosen one, and texts in the user's language.</summary>
    public static class RscSYS
    {
        public enum RSCAppID
        {
            VSS2009,
            RSCVSS2009,
            RSCVSS2010,
            Comp_Eveyone,
            RescueA,
            RescueB,
            RescueR,
            LineR,
            Mock_Event2014_DemoFirst,
            RC_Optimized,
            RC_TALRAZO,
            Plt_Air
        }

        public const string RSCVersion = "16.1";

        public static List<RscPlatform> Platforms = new List<RscPlatform>();
        public static RscPlatform curPltfm;
        public static RscMap curMap;

        /// <summary>1: English, 2: Chinese.</summary>
        public static int Language = 1;

        /// <summary>Reads the platform list "&lt;app&gt;_Platforms.xml" beside the program; the first one is chosen until the user picks another.</summary>
        public static void Init(string app, int language)
        {
            Language = language;
            // RSC_Binary has no case in CSF.Get, so the list is looked for in the program's own
            // folder, and that folder is created if it is missing.
            string file = CSF.Get(CSFolder.RSC_Binary) + app + "_Platforms.xml";
            using (Stream s = File.OpenRead(file))
                Platforms = (List<RscPlatform>)new XmlSerializer(typeof(List<RscPlatform>)).Deserialize(s);
            // Only RDIFile becomes a full path here; MapFile stays relative.
            foreach (RscPlatform p in Platforms)
                p.RDIFile = CSF.Get(CSFolder.RSC_Binary) + p.RDIFile;
            // An empty list makes Platforms[0] throw, so the file needs at least one platform.
            Select(Platforms[0]);
        }

        public static void Select(RscPlatform platform)
        {
            curPltfm = platform;
            // Each selection builds a new map object, so a map taken earlier keeps the old file.
            curMap = new RscMap { MapFile = platform.MapFile };
        }

        public static RSCAppID GetDeafault_AppID()
        {
            return curPltfm.AppID;
        }

        public static string Get(string en, string cn)
        {
            // Any Language other than 2 gives the English text.
            return Language == 2 ? cn : en;
        }

        public static void Show(string en, string cn)
        {
            MessageBox.Show(Get(en, cn));
        }

        public static DialogResult Show(string en, string cn, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(Get(en, cn), caption, buttons);
        }
    }
}

using System.Collections.Generic;

namespace CS.Device
{
    /// <summary>The ports that connected robots use, to notice when one is unplugged.</summary>
    public static class CsDevManager
    {
        static readonly List<string> inUse = new List<string>();

        public static void Register(string port)
        {
            lock (inUse) if (!inUse.Contains(port)) inUse.Add(port);
        }

        public static void Unregister(string port)
        {
            lock (inUse) inUse.Remove(port);
        }

        /// <summary>How many ports in use are gone since the last call.</summary>
        public static int DetectUnplug()
        {
            List<string> present = ComPortInfo.GetUSBComPort();
            lock (inUse) return inUse.RemoveAll(p => !present.Contains(p));
        }
    }
}

/*
 * Finds the gamepads that Windows' winmm joystick API reports and keeps each one's id, product
 * name and last read state. SearchGameSticks rebuilds the list and must run before Update, which
 * only re-reads the sticks already found. A gamepad plugged in later is seen only after another
 * search. Both paths fill GameStickState through Set, which turns raw positions into -1000..1000
 * and flags changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALVETIA.Rescue
{
    /// <summary>The gamepads found (winmm joysticks) and their state at the last Update.</summary>
    public class GameControllers : IDisposable
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct JOYCAPS
        {
            public ushort wMid, wPid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public uint wXmin, wXmax, wYmin, wYmax, wZmin, wZmax, wNumButtons, wPeriodMin, wPeriodMax;
            public uint wRmin, wRmax, wUmin, wUmax, wVmin, wVmax, wCaps, wMaxAxes, wNumAxes, wMaxButtons;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szRegKey;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szOEMVxD;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct JOYINFOEX
        {
            public int dwSize, dwFlags, dwXpos, dwYpos, dwZpos, dwRpos, dwUpos, dwVpos;
            public int dwButtons, dwButtonNumber, dwPOV, dwReserved1, dwReserved2;
        }

        /// <summary>
        /// Asks joyGetPosEx for every axis and the buttons on each read.
        /// </summary>
        const int JOY_RETURNALL = 0xFF;

        [DllImport("winmm.dll")]
        static extern int joyGetNumDevs();
        [DllImport("winmm.dll", CharSet = CharSet.Ansi)]
        static extern int joyGetDevCaps(IntPtr id, ref JOYCAPS caps, int size);
        [DllImport("winmm.dll")]
        static extern int joyGetPosEx(int id, ref JOYINFOEX info);

        public List<GameStickInfo> gsic = new List<GameStickInfo>();

        public void SearchGameSticks()
        {
            gsic.Clear();
            try
            {
                int n = joyGetNumDevs();
                for (int id = 0; id < n; id++)
                {
                    JOYCAPS caps = new JOYCAPS();
                    // dwSize must hold the struct's size before the call, so it is set on every
                    // new struct.
                    JOYINFOEX info = new JOYINFOEX { dwSize = Marshal.SizeOf(typeof(JOYINFOEX)), dwFlags = JOY_RETURNALL };
                    // A device id that fails either call (zero means success) is skipped, so the
                    // ids in gsic can have gaps, for example 0 and 2.
                    if (joyGetDevCaps((IntPtr)id, ref caps, Marshal.SizeOf(typeof(JOYCAPS))) != 0 || joyGetPosEx(id, ref info) != 0)
                        continue;
                    GameStickInfo stick = new GameStickInfo { ID = id, gsd = new GameStickDevice { ProductName = caps.szPname } };
                    stick.gss.Set(info.dwXpos, info.dwYpos, info.dwRpos, info.dwUpos, info.dwButtons);
                    gsic.Add(stick);
                }
            }
            catch (Exception)
            {
                // If the winmm calls can't be made at all, for instance when winmm.dll is absent,
                // the list is left empty and no error escapes.
                gsic.Clear();
            }
        }

        public void Update()
        {
            foreach (GameStickInfo stick in gsic)
            {
                JOYINFOEX info = new JOYINFOEX { dwSize = Marshal.SizeOf(typeof(JOYINFOEX)), dwFlags = JOY_RETURNALL };
                // A failed read, such as a pad unplugged since the search, keeps its last values
                // but clears both change flags, so nothing acts on them again.
                if (joyGetPosEx(stick.ID, ref info) == 0)
                    stick.gss.Set(info.dwXpos, info.dwYpos, info.dwRpos, info.dwUpos, info.dwButtons);
                else
                    stick.gss.bChanged = stick.gss.bAxsChanged = false;
            }
        }

        public void Dispose()
        {
            // Only empties the list; the shown code holds no native handle.
            gsic.Clear();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace CS.Device
{
    /// <summary>
    /// The serial ports a robot may be on: the USB ones (COMn on Windows, ttyUSB/ttyACM elsewhere) and those
    /// that the setting CSR_COM_PORTS (an environment variable, names separated by ';') adds while they exist.
    /// </summary>
    public static class ComPortInfo
    {
        static List<string> ports = new List<string>();

        public static List<string> GetUSBComPort()
        {
            lock (ports) return new List<string>(ports);
        }

        public static void Update_COMPortsInfo()
        {
            var found = new List<string>();
            foreach (string p in SerialPort.GetPortNames())
                if (p.StartsWith("COM") || p.Contains("ttyUSB") || p.Contains("ttyACM")) found.Add(p);
            string extra = Environment.GetEnvironmentVariable("CSR_COM_PORTS");
            if (extra != null)
                foreach (string p in extra.Split(';'))
                    if (p.Length > 0 && File.Exists(p)) found.Add(p);
            lock (ports)
            {
                ports.Clear();
                ports.AddRange(found);
            }
        }
    }
}

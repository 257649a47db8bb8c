using System;
using System.Collections.Generic;
using System.IO.Ports;
using CS.Base.RobotDesign;
using CS.Device;
using Microsoft.Robotics.Simulation;
using Microsoft.Robotics.Simulation.Engine;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// A real robot on a serial port. It speaks in lines of text: the program sends "ID", "SPD left right",
    /// "PLAY", "PAUSE", "STOP" and "DATA"; the robot answers "ID id" and "DATA v1 ... vN teleport", its sensor
    /// values in the order of the robot design file and its teleport request (0 none). Answers are read when
    /// the program asks for them (the tick polls; serial events are not used).
    /// </summary>
    public class WheelBot_Real : VisualEntity
    {
        public string nickname;
        public string MyID;

        readonly RE_Interface design;
        ComPara para;
        SerialPort port;
        string robotID = "";
        string lastSpeed = "SPD 0 0";
        string pending = "";
        int[] values;
        int teleport;
        DateTime lastAnswer = DateTime.MinValue;

        public WheelBot_Real(string name, ComPara para, string id, RE_Interface inter)
        {
            nickname = name;
            this.para = para;
            MyID = id;
            design = inter;
        }

        public EntityState EntityState
        {
            get { return State; }
        }

        public bool bConnected
        {
            get { return port != null && port.IsOpen; }
        }

        /// <summary>Whether the robot answered in the last two seconds.</summary>
        public bool bCommunicating
        {
            get { return bConnected && (DateTime.Now - lastAnswer).TotalSeconds < 2; }
        }

        public RE_Interface Get_RE_Interface()
        {
            return design;
        }

        /// <summary>Opens the port and asks the robot its id; it must answer within a second, with id when one is given.</summary>
        public bool Connect(ComPara para, string id)
        {
            Close();
            try
            {
                port = new SerialPort(para.PortName, para.BaudRate) { NewLine = "\n", ReadTimeout = 100, WriteTimeout = 500 };
                port.Open();
            }
            catch (Exception)
            {
                port = null;
                return false;
            }
            this.para = para;
            robotID = null;
            Send("ID");
            DateTime until = DateTime.Now.AddSeconds(1);
            while (robotID == null && DateTime.Now < until)
            {
                System.Threading.Thread.Sleep(20);
                Poll();
            }
            if (robotID == null || (id != null && id.Length > 0 && id != robotID))
            {
                Close();
                return false;
            }
            MyID = robotID;
            CsDevManager.Register(para.PortName);
            return true;
        }

        public int Close()
        {
            if (port == null) return 0;
            Send("STOP");
            CsDevManager.Unregister(para.PortName);
            try { port.Close(); } catch (Exception) { }
            port = null;
            return 0;
        }

        public string GetID()
        {
            return robotID;
        }

        public void SetSpeed(int left, int right)
        {
            lastSpeed = "SPD " + left + " " + right;
            Send(lastSpeed);
        }

        public void Stop() { Send("STOP"); }
        public void Play() { Send("PLAY"); }
        public void Pause() { Send("PAUSE"); }

        /// <summary>Sends the last speeds again and asks for the sensor values.</summary>
        public void ReSendCmd()
        {
            Send(lastSpeed);
            Send("DATA");
            Poll();
        }

        public bool GetData(out int[] values)
        {
            Poll();
            values = this.values;
            return values != null;
        }

        public int GetTeleport()
        {
            Poll();
            return teleport;
        }

        void Send(string line)
        {
            if (!bConnected) return;
            try { port.Write(line + "\n"); } catch (Exception) { }
        }

        /// <summary>Reads the answers that have come.</summary>
        void Poll()
        {
            if (!bConnected) return;
            try
            {
                if (port.BytesToRead > 0) pending += port.ReadExisting();
            }
            catch (Exception) { return; }
            int nl;
            while ((nl = pending.IndexOf('\n')) >= 0)
            {
                string[] w = pending.Substring(0, nl).Trim().Split(' ');
                pending = pending.Substring(nl + 1);
                if (w[0] == "ID" && w.Length == 2)
                {
                    robotID = w[1];
                    lastAnswer = DateTime.Now;
                }
                if (w[0] == "DATA" && w.Length > 1)
                {
                    var v = new List<int>();
                    int n;
                    for (int i = 1; i < w.Length; i++) if (int.TryParse(w[i], out n)) v.Add(n);
                    if (v.Count != w.Length - 1) continue;
                    teleport = v[v.Count - 1];
                    v.RemoveAt(v.Count - 1);
                    values = v.ToArray();
                    lastAnswer = DateTime.Now;
                }
            }
        }
    }
}

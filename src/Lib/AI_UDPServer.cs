using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// Lets an AI program outside the simulator drive a virtual robot over UDP on the loopback: it sends a line
    /// "left right action" (the wheel speeds and action of an AI step, applied while a game runs) and gets back
    /// a line of the robot's sensor values (GetData). Other datagrams are ignored.
    /// </summary>
    public static class AI_UDPServer
    {
        class Server
        {
            public UdpClient udp;
            public DIY_WheelWithArm_RobotEntity robot;
        }

        static readonly Dictionary<int, Server> servers = new Dictionary<int, Server>();

        public static void StartBlue(int port, DIY_WheelWithArm_RobotEntity robot) { Start(port, robot); }
        public static void StartRed(int port, DIY_WheelWithArm_RobotEntity robot) { Start(port, robot); }

        static void Start(int port, DIY_WheelWithArm_RobotEntity robot)
        {
            Server s;
            if (!servers.TryGetValue(port, out s))
                servers[port] = s = new Server { udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)) };
            s.robot = robot;
        }

        /// <summary>Answers the datagrams that have come.</summary>
        public static void Update()
        {
            foreach (Server s in servers.Values)
            {
                while (s.udp.Available > 0)
                {
                    IPEndPoint from = null;
                    string[] w = Encoding.ASCII.GetString(s.udp.Receive(ref from)).Trim().Split(' ');
                    int left, right, action;
                    if (w.Length != 3 || !int.TryParse(w[0], out left) || !int.TryParse(w[1], out right) || !int.TryParse(w[2], out action))
                        continue;
                    if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
                        s.robot.ApplyAIOutput(left, right, action);
                    int[] values;
                    s.robot.GetData(out values);
                    byte[] reply = Encoding.ASCII.GetBytes(string.Join(" ", values) + "\n");
                    s.udp.Send(reply, reply.Length, from);
                }
            }
        }
    }
}

/*
 * Drives robots from outside the form. A UDP client on loopback sends wheel commands to port 12679
 * and reads back sensor values. A gamepad is simulated by a file of 8-byte records whose path is
 * given in CSR_JOYSTICK. Each input is followed by frames and form ticks before its effect is
 * checked.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using CS.Base.Doc;
using Xunit;
using ZALVETIA.Rescue;

namespace CS.Rescue.Tests
{
    public class InputTests
    {
        [Fact]
        public void UdpProgramDrivesTheRobotDuringAGameAndGetsItsSensorValues()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueR);
            // Port 0 binds any free local port; the 500 ms timeout turns a missing reply into
            // SocketException, which Send maps to null.
            using (var ai = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { Client = { ReceiveTimeout = 500 } })
            {
                var server = new IPEndPoint(IPAddress.Loopback, 12679);
                string Send(string line)
                {
                    // ASCII has one byte per character, so line.Length is also the byte count.
                    ai.Send(Encoding.ASCII.GetBytes(line), line.Length, server);
                    Sim.Frames(50);
                    Sim.Tick(form);
                    IPEndPoint from = null;
                    try { return Encoding.ASCII.GetString(ai.Receive(ref from)); }
                    catch (SocketException) { return null; }
                }
                // Before play, a command still gets a 13-value reply, but Red1's wheels stay at 0.
                Assert.Equal(13, Send("30 -30 0").Trim().Split(' ').Length);
                Assert.Equal(0, Sim.Get(Sim.Robot(form, RobotID.Red1), "LeftSpeed"));

                Sim.Click(form, "pB_GamePlay_Click");
                Assert.NotNull(Send("30 -30 0"));
                Assert.Equal(30, Sim.Get(Sim.Robot(form, RobotID.Red1), "LeftSpeed"));
                Assert.Equal(0, Sim.Get(Sim.Robot(form, RobotID.Blue1), "LeftSpeed"));
                // A line without numbers, or with only two, gets no reply, and the earlier right
                // speed of -30 stays.
                Assert.Null(Send("forward please"));
                Assert.Null(Send("10 20"));
                Assert.Equal(-30, Sim.Get(Sim.Robot(form, RobotID.Red1), "RightSpeed"));
            }
            form.Dispose();
        }

        static byte[] Event(short value, byte type, byte number)
        {
            // Bytes 0 to 3 stay zero, the 16-bit value fills bytes 4 and 5, and the type and
            // number take bytes 6 and 7.
            var e = new byte[8];
            BitConverter.GetBytes(value).CopyTo(e, 4);
            e[6] = type;
            e[7] = number;
            return e;
        }

        [Fact]
        public void GamepadDrivesTheSelectedRobotUntilItIsLeft()
        {
            string pad = Path.Combine(Path.GetTempPath(), "csr-gamepad");
            // One record is written before start; the test expects exactly one controller to be
            // found.
            File.WriteAllBytes(pad, Event(0, 0x81, 0));
            Environment.SetEnvironmentVariable("CSR_JOYSTICK", pad);
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueR);
            var pads = (GameControllers)Sim.Get(form, "game_controlers");
            Assert.Single(pads.gsic);
            var blue = Sim.Robot(form, RobotID.Blue1);

            // After a record with value 1, type 1 and number 0 is appended, the test expects
            // LeftSpeed 80 after one tick, RightSpeed 80 after the next, and LeftSpeed 0 after a
            // third.
            using (var f = new FileStream(pad, FileMode.Append)) f.Write(Event(1, 1, 0), 0, 8);
            Sim.Tick(form);
            Assert.Equal(80, Sim.Get(blue, "LeftSpeed"));
            Sim.Tick(form);
            Assert.Equal(80, Sim.Get(blue, "RightSpeed"));
            Sim.Tick(form);
            Assert.Equal(0, Sim.Get(blue, "LeftSpeed"));
            // A record with value 0 follows; after that the Up key drives at the keyboard speed of
            // 40.
            using (var f = new FileStream(pad, FileMode.Append)) f.Write(Event(0, 1, 0), 0, 8);
            for (int i = 0; i < 3; i++) Sim.Tick(form);
            Sim.Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.Up));
            Sim.Tick(form);
            Sim.Tick(form);
            Assert.Equal(40, Sim.Get(blue, "LeftSpeed"));

            Sim.AnswerMessage("Yes");
            // Closing asks for confirmation; once the form is closed the controller list is empty.
            form.Close();
            Assert.Empty(pads.gsic);

            // A path with no file gives no controllers, and a tick still runs.
            Environment.SetEnvironmentVariable("CSR_JOYSTICK", pad + "-unplugged");
            form = Sim.Start(RscSYS.RSCAppID.RescueR);
            Assert.Empty(((GameControllers)Sim.Get(form, "game_controlers")).gsic);
            Sim.Tick(form);
            form.Dispose();
            Environment.SetEnvironmentVariable("CSR_JOYSTICK", null);
        }
    }
}

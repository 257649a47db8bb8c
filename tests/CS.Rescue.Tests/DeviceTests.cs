/*
 * Checks a real robot on a serial port from start to finish. Device launches an external process,
 * takes the first line it prints as the port name, publishes it through CSR_COM_PORTS and
 * refreshes ComPortInfo so the application lists that port; Tell then writes command lines to the
 * process. The tests connect through the AddRealRobotForm dialog and advance the form with Ticks.
 * They then check the robot's ID, sensor values and teleport requests, and what happens once the
 * process is killed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CS.Base.Doc;
using CS.Device;
using Xunit;
using ZALVETIA.Rescue;
using ZALVETIA.Rescue.Lib;

namespace CS.Rescue.Tests
{
    /// <summary>The device stand-in (stubs/device/robot_device) as a real robot on a serial port.</summary>
    sealed class Device : IDisposable
    {
        readonly Process p;
        public readonly string Port;

        public Device(string id)
        {
            p = Process.Start(new ProcessStartInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "robot_device"), id)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // ReadLine blocks until the process prints its port name, so the constructor returns
            // only once the process has written that line.
            Port = p.StandardOutput.ReadLine();
            // Setting the variable alone is not enough: ComPortInfo is refreshed right after so
            // the application's port list includes this port.
            Environment.SetEnvironmentVariable("CSR_COM_PORTS", Port);
            ComPortInfo.Update_COMPortsInfo();
        }

        public void Tell(string line) => p.StandardInput.WriteLine(line);

        public void Dispose()
        {
            // The HasExited check lets Dispose run twice, as happens when a test disposes the
            // device itself and the using block disposes it again.
            if (!p.HasExited) p.Kill();
            p.WaitForExit();
            Environment.SetEnvironmentVariable("CSR_COM_PORTS", null);
        }
    }

    public class DeviceTests
    {
        static void Connect(ControlForm form, string port, string id)
        {
            // The answer is registered before the click because PB_RealBlue_Click is what opens
            // the dialog; the handler fills in the port and ID and confirms.
            Sim.Answer<AddRealRobotForm>(f =>
            {
                Sim.Find<ComboBox>(f, "cb_Port").Text = port;
                Sim.Find<TextBox>(f, "tb_ID").Text = id;
                Sim.Find<Button>(f, "bt_OK").PerformClick();
            });
            Sim.Click(form, "PB_RealBlue_Click");
        }

        static void Ticks(ControlForm form, int n)
        {
            // Each form tick is followed by 20 simulation frames; for example Ticks(form, 8) means
            // 8 ticks and 160 frames.
            for (int i = 0; i < n; i++) { Sim.Tick(form); Sim.Frames(20); }
        }

        [Fact]
        public void RealRobotConnectsDrivesSendsItsValuesAndIsUnplugged()
        {
            using (var device = new Device("B7"))
            {
                ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueA);
                Ticks(form, 10);
                Assert.True(Sim.Find<PictureBox>(form, "PB_RealBlue").Enabled);
                var real = (WheelBot_Real)Sim.Entities(form, "Real_Blue");
                // The process was started with ID B7, so connecting with XX is expected to leave
                // bConnected false.
                Connect(form, device.Port, "XX");
                Assert.False(real.bConnected);
                Connect(form, device.Port, "B7");
                Assert.Same(real, Sim.Entities(form, "SelectedRobot"));
                Assert.Equal("B7", real.GetID());

                Ticks(form, 8);
                int[] values;
                Assert.True(real.GetData(out values));
                Assert.Equal(13, values.Length);
                // Before driving, the test expects slot 10 to read 90; after Up and 20 ticks it
                // expects a value between 95 and 120.
                Assert.Equal(90, values[10]);
                Sim.Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.Up));
                Ticks(form, 20);
                real.GetData(out values);
                Assert.InRange(values[10], 95, 120);

                device.Tell("teleport 2");
                Ticks(form, 8);
                Assert.Equal(2, real.GetTeleport());

                // Killing the process and refreshing the port list unplugs the device; within 10
                // ticks the robot must disconnect and the selection must fall back to the virtual
                // Blue1.
                device.Dispose();
                ComPortInfo.Update_COMPortsInfo();
                Ticks(form, 10);
                Assert.False(real.bConnected);
                Assert.Same(Sim.Robot(form, RobotID.Blue1), Sim.Entities(form, "SelectedRobot"));
                form.Dispose();
            }
        }

        [Fact]
        public void CoSpaceGameTeleportsTheTeamsVirtualRobotWhenItsRealRobotAsks()
        {
            using (var device = new Device("B7"))
            {
                ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueA);
                Sim.Click(form, "lb_GameCoSpace_Click");
                Sim.Answer<RealbotConfigForm>(f =>
                {
                    // This inner answer must be in place before bt_Blue is clicked, because that
                    // click opens AddRealRobotForm from inside the configuration dialog.
                    Sim.Answer<AddRealRobotForm>(a => { Sim.Find<ComboBox>(a, "cb_Port").Text = device.Port; Sim.Find<TextBox>(a, "tb_ID").Text = "B7"; Sim.Find<Button>(a, "bt_OK").PerformClick(); });
                    Sim.Find<Button>(f, "bt_Blue").PerformClick();
                    Sim.Find<Button>(f, "bt_OK").PerformClick();
                });
                string asked = null;
                // Answering Yes to the red team's quit question starts the game with blue alone;
                // the handler also keeps the question text for the assert below.
                Sim.AnswerMessage("Yes", m => asked = m);
                Sim.Click(form, "pB_GamePlay_Click");
                Assert.Equal("World2", Sim.State);
                Assert.Equal("Red team : Quit?", asked);
                Assert.False(Sim.Team(RobotID.Blue1).bQuit);
                Assert.True(Sim.Robot(form, RobotID.Blue1).Position.X > 900);

                // With the start moved 3.5 minutes back, the test expects the device's teleport
                // request to be honoured and the team score to read 200.
                Sim.SetGame("GameStart_time", DateTime.Now.AddMinutes(-3.5));
                device.Tell("teleport 2");
                Ticks(form, 8);
                Assert.True(Sim.Team(RobotID.Blue1).RobA.bTeleported);
                Assert.Equal(200, Sim.Team(RobotID.Blue1).Score);
                FieldDesigner b = Sim.Field(form, 2);
                // The virtual robot's Z, taken relative to field 2's position, must match
                // TeleportBlue[2].Z within 0.2.
                Assert.InRange(Sim.Robot(form, RobotID.Blue1).Position.Z - b.Position.Z - b.field_info.TeleportBlue[2].Z, -0.2f, 0.2f);
                form.Dispose();
            }
        }
    }
}

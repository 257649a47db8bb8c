/*
 * Tests one virtual robot, Blue1, on a RescueA form. xUnit builds a new RobotTests for each test,
 * so every test gets a freshly started form with Blue1 posed at (0.6, 0.4) and run for 100 frames,
 * and Dispose closes that form. The tests cover loading an AI, stepping it with ExeAI, the
 * collecting states, teleport and debug text passed through from the AI, the sensor panel, manual
 * driving, and where the AI may read its position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CS.Base.Doc;
using Xunit;
using ZALVETIA.Rescue;
using ZALVETIA.Rescue.Lib;
using xna = Microsoft.Xna.Framework;

namespace CS.Rescue.Tests
{
    public class RobotTests : IDisposable
    {
        readonly ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueA);
        readonly DIY_WheelWithArm_RobotEntity blue;

        public RobotTests()
        {
            blue = Sim.Robot(form, RobotID.Blue1);
            blue.SetPose(new xna.Vector3(0.6f, 0.022f, 0.4f), new xna.Vector3(0, 0, 0));
            // The 100 frames let the new pose take effect before any test reads the robot.
            Sim.Frames(100);
        }

        public void Dispose() => form.Dispose();

        [Fact]
        public void LoadAIGivesTheTeamNameAndRefusesOtherFiles()
        {
            Sim.LoadAI(form, RobotID.Blue1, Sim.AI("BlueAI.dll"));
            Assert.Equal("Blue AI", Sim.Team(RobotID.Blue1).Name);
            Assert.Equal(Sim.AI("BlueAI.dll"), blue.AI_File);

            string message = null;
            Sim.AnswerMessage("OK", m => message = m);
            // A C source file is refused: the message is answered with OK and captured, and Red1
            // keeps no AI file.
            Sim.LoadAI(form, RobotID.Red1, Sim.AI("BlueAI.c"));
            Assert.Contains("Failed to Load", message);
            Assert.Null(Sim.Robot(form, RobotID.Red1).AI_File);
        }

        [Fact]
        public void AIStepDrivesTheRobotAndModeTenHoldsIt()
        {
            Assert.True(blue.LoadAI(Sim.AI("BlueAI.dll")));
            // Called with time 100, 0 and mode 0, then run for 400 frames, the robot moves past Z
            // 0.45 and turns by between 5 and 90.
            blue.ExeAI(100, 0, 0);
            Sim.Frames(400);
            Assert.True(blue.Position.Z > 0.45f, "drove forward");
            Assert.InRange(blue.Rotation.Y, 5, 90);

            // Mode 10 freezes the robot: its position is unchanged after 200 frames.
            blue.ExeAI(100, 0, 10);
            xna.Vector3 held = blue.Position;
            Sim.Frames(200);
            Assert.Equal(held, blue.Position);
            Assert.Contains("mode=10", blue.GetDebugInfo());
        }

        [Fact]
        public void CollectActionStopsTheRobotUntilFound()
        {
            Assert.True(blue.LoadAI(Sim.AI("BlueAI.dll")));
            blue.ExeAI(100, 0, 0);
            Sim.Frames(100);
            // At time 2000 the state becomes Collecting; the unload points sit 0.08 m apart and
            // 0.089 m from the robot's centre in the horizontal plane.
            blue.ExeAI(2000, 0, 0);
            Assert.Equal(DIY_WheelWithArm_RobotEntity.SearchState.Collecting, blue.RobSearchState);
            xna.Vector3 left = blue.RulePos_Unload.Left_CS_Pos, right = blue.RulePos_Unload.Right_CS_Pos;
            Assert.Equal(0.08f, xna.Vector3.Distance(left, right), 3);
            Assert.Equal(0.089f, xna.Vector3.Distance(new xna.Vector3(blue.Position.X, left.Y, blue.Position.Z), left), 2);
            xna.Vector3 stopped = blue.Position;
            // After 3300 frames of collecting the state is Found, and the robot has not moved.
            Sim.Frames(3300);
            Assert.Equal(DIY_WheelWithArm_RobotEntity.SearchState.Found, blue.RobSearchState);
            Assert.Equal(stopped, blue.Position);
            // After StartSearch, a step at time 3000 moves the state to Unload_post.
            blue.StartSearch();
            blue.ExeAI(3000, 0, 0);
            Assert.Equal(DIY_WheelWithArm_RobotEntity.SearchState.Unload_post, blue.RobSearchState);
        }

        [Fact]
        public void TeleportSuperObjectAndDebugTextPassThrough()
        {
            Assert.Equal(0, blue.GetTeleport());
            Assert.True(blue.LoadAI(Sim.AI("BlueAI.dll")));
            blue.ExeAI(5000, 0, 1);
            // The super-object values reach the AI, and its debug text ends with them.
            blue.SetSuperObj(10, 20, 1);
            Assert.Equal(2, blue.GetTeleport());
            Assert.Contains("time=5000;mode=1;inputs=13", blue.GetDebugInfo());
            Assert.EndsWith("super=10,20,1", blue.GetDebugInfo());
            // Unloading resets both the teleport request and the debug text.
            blue.UnLoadAI();
            Assert.Equal(0, blue.GetTeleport());
            Assert.Equal("", blue.GetDebugInfo());
        }

        [Fact]
        public void SensorPanelShowsOneBarPerSensorValue()
        {
            int[] values;
            Assert.True(blue.GetData(out values));
            var bars = (List<SensorDrawingInfo>)Sim.Get(form, "sensorCC");
            Assert.Equal(13, bars.Count);
            Assert.Equal(bars.Count, values.Length);
            // The GUI update copies each sensor value into its bar; for example, bar 3 shows
            // values[3].
            Sim.Call(form, "UpdateSensorValueToGUI");
            Assert.Equal(values[3], bars[3].Value);
        }

        [Fact]
        public void ArrowKeysAndJoystickDriveTheSelectedRobot()
        {
            Sim.Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.Up));
            // Up gives LeftSpeed 40, and KeyUp brings RightSpeed back to 0.
            Assert.Equal(40, Sim.Get(blue, "LeftSpeed"));
            Sim.Call(form, "ControlForm_KeyUp", form, new KeyEventArgs(Keys.Up));
            Assert.Equal(0, Sim.Get(blue, "RightSpeed"));

            PictureBox stick = Sim.Find<PictureBox>(form, "picJoystickA");
            // Dragging to the top centre of the pad is full forward, 80 on both wheels; MouseUp
            // stops the robot.
            Sim.Call(form, "picJoystickA_MouseMove", stick, new MouseEventArgs(MouseButtons.Left, 0, stick.Width / 2, 0, 0));
            Assert.Equal(80, Sim.Get(blue, "LeftSpeed"));
            Assert.Equal(80, Sim.Get(blue, "RightSpeed"));
            Sim.Call(form, "picJoystickA_MouseUp", stick, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            Assert.Equal(0, Sim.Get(blue, "LeftSpeed"));
        }

        [Fact]
        public void PositionOnTheFieldIsGivenOnlyWhereTheAIMayHaveIt()
        {
            int[] values;
            Sim.Frames(100);
            blue.GetData(out values);
            // On the starting field, slot 9 reads 0.
            Assert.Equal(0, values[9]);

            Sim.Call(form, "LoakAtField", 2);
            FieldDesigner field2 = (FieldDesigner)Sim.Entities(form, "Field2");
            // The view moves to field 2 and blue sits at X +0.6, Z -0.5 from that field's
            // position, where slot 9 is expected near 60 and slot 10 near 40.
            blue.SetPose(new xna.Vector3(field2.Position.X + 0.6f, 0.022f, field2.Position.Z - 0.5f), new xna.Vector3());
            Sim.Frames(100);
            blue.GetData(out values);
            Assert.InRange(values[9], 59, 61);
            Assert.InRange(values[10], 39, 41);
            // Inside a blind area, both position slots read 0 again.
            blue.bInBlindArea = true;
            Sim.Frames(100);
            blue.GetData(out values);
            Assert.Equal(0, values[9]);
            Assert.Equal(0, values[10]);
        }
    }
}

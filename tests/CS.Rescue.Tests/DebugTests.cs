/*
 * Two xUnit tests drive the control form through the Sim helper, which clicks handlers, calls
 * methods and reads fields by name. One checks which robot's debug text the debug window shows and
 * which variables its config hides. The other checks which team the AI editor's library is loaded
 * into, and that another app asks before opening the editor.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CS.Base.Doc;
using RED_StateMachine;
using Xunit;
using ZALVETIA.Rescue;

namespace CS.Rescue.Tests
{
    public class DebugTests
    {
        [Fact]
        public void DebugWindowShowsTheChosenRobotsTextAndHidesWhatConfigUnticks()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueR);
            Sim.LoadAI(form, RobotID.Blue1, Sim.AI("BlueAI.dll"));
            Sim.LoadAI(form, RobotID.Red1, Sim.AI("RedAI.dll"));
            Sim.Click(form, "pB_GamePlay_Click");
            Sim.Click(form, "pB_AIDebug_Click");
            var debug = (RobotDebugInfo)Sim.Get(form, "RobotDebugForm");
            // Each robot runs its AI once before the tick, so both have debug text; Blue's is
            // expected while no team radio has been changed.
            Sim.Robot(form, RobotID.Blue1).ExeAI(111, 0, 1);
            Sim.Robot(form, RobotID.Red1).ExeAI(222, 0, 1);
            Sim.Call(form, "MyUpdate_Tick", null, EventArgs.Empty);
            Assert.Equal(Sim.Robot(form, RobotID.Blue1).GetDebugInfo(), Sim.Get(debug, "SensorDataString"));

            // Choosing Red, then calling UpdateDebugInfo before the tick, switches the window to
            // Red1, as _bBlue turning false confirms.
            Sim.Find<RadioButton>(debug, "rB_RedA").Checked = true;
            Sim.Robot(form, RobotID.Red1).ExeAI(333, 0, 1);
            Sim.Call(debug, "UpdateDebugInfo", "", true);
            Sim.Call(form, "MyUpdate_Tick", null, EventArgs.Empty);
            string shown = (string)Sim.Get(debug, "SensorDataString");
            Assert.Equal(Sim.Robot(form, RobotID.Red1).GetDebugInfo(), shown);
            Assert.False((bool)Sim.Get(debug, "_bBlue"));

            using (var bmp = new System.Drawing.Bitmap(200, 200))
            using (var g = System.Drawing.Graphics.FromImage(bmp)) debug.PaintInfo(g);
            // The answer for the config dialog is registered before the click that opens it. It
            // unticks only "mode", so every other Red variable must stay displayed.
            Sim.Answer<DebugConfig>(c =>
            {
                var list = Sim.Find<CheckedListBox>(c, "list_Vars");
                list.SetItemChecked(list.Items.IndexOf("mode"), false);
                Sim.Find<Button>(c, "bt_OK").PerformClick();
            });
            Sim.Call(debug, "bt_Config_Click", null, EventArgs.Empty);
            foreach (object v in (IList)Sim.Get(debug, "VarList_Red"))
                Assert.Equal((string)Sim.Get(v, "Name") != "mode", (bool)Sim.Get(v, "bDisp"));
            form.Dispose();
        }

        [Fact]
        public void AIButtonLoadsTheEditorsLibraryIntoTheTeamItWasTestedFor()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueR);
            // The editor is answered with RedAI.dll and Test as Red; the stub's Test button stores
            // the path in AIDLL and clears bTestingBlue.
            Sim.Answer<RED_StateMachineForm>(f =>
            {
                Sim.Find<TextBox>(f, "tb_File").Text = Sim.AI("RedAI.dll");
                Sim.Find<RadioButton>(f, "rb_Red").Checked = true;
                Sim.Find<Button>(f, "bt_Test").PerformClick();
            });
            Sim.Click(form, "pB_AI_Click");
            Assert.Equal(Sim.AI("RedAI.dll"), Sim.Robot(form, RobotID.Red1).AI_File);
            Assert.Null(Sim.Robot(form, RobotID.Blue1).AI_File);
            Assert.Equal("Red AI", Sim.Team(RobotID.Red1).Name);
            Assert.Equal("World2", Sim.State);
            Assert.True(form.Visible);
            form.Dispose();

            // Under RC_Optimized the click asks a question first. Answering No, the message must
            // mention CSR_AI and no editor form is kept.
            form = Sim.Start(RscSYS.RSCAppID.RC_Optimized);
            string asked = null;
            Sim.AnswerMessage("No", m => asked = m);
            Sim.Click(form, "pB_AI_Click");
            Assert.Contains("CSR_AI", asked);
            Assert.Null(Sim.Get(form, "SMAI_Form"));
            form.Dispose();
        }
    }
}

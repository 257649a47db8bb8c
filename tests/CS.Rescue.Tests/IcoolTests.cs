/*
 * Plays RescueR games in ICOOL mode with only the blue AI. Played shows that play is refused until
 * an AI is loaded and then starts the game in World2. End moves the start back by 8.1 minutes and
 * registers the save-dialog answer, so the next tick ends the game and writes the submission file.
 * The tests unpack that file, check what happens when the AI's source is missing, and check both
 * F1 help messages.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CLR;
using CS.Base.Doc;
using CS.Device;
using Xunit;
using ZALVETIA.Rescue;

namespace CS.Rescue.Tests
{
    public class IcoolTests
    {
        static ControlForm Played(string ai)
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueR, icool: true);
            // Without an AI the click only shows a message, and the state stays Ready.
            Assert.Contains("AI file isn't loaded", Sim.Said(() => Sim.Click(form, "pB_GamePlay_Click")));
            Assert.Equal("Ready", Sim.State);
            Sim.LoadAI(form, RobotID.Blue1, Sim.AI(ai));
            Sim.Click(form, "pB_GamePlay_Click");
            Assert.Equal("World2", Sim.State);
            return form;
        }

        static void End(ControlForm form, string ics)
        {
            // Deleting any earlier file first means a missing file proves that nothing was
            // written.
            File.Delete(ics);
            // Moving the start 8.1 minutes back puts the game past its end, so the next tick ends
            // it and asks where to save.
            Sim.SetGame("GameStart_time", DateTime.Now.AddMinutes(-8.1));
            Sim.AnswerFile("Save ICOOL Submission File", ics);
        }

        [Fact]
        public void IcoolGamePlaysBlueAloneAndSavesTheSubmissionAtTheEnd()
        {
            ControlForm form = Played("BlueAI.dll");
            Assert.True(Sim.Team(RobotID.Red1).bQuit);
            // Red is marked as quit and its robot is parked beyond X 90.
            Assert.True(Sim.Robot(form, RobotID.Red1).Position.X > 90);
            Assert.False(Sim.Find<Label>(form, "lb_WorldA").Enabled);
            Assert.False(Sim.Find<PictureBox>(form, "pB_GamePause").Enabled);
            Sim.Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.Up));
            // Keyboard driving is off in this mode: Up leaves LeftSpeed at 0.
            Assert.Equal(0, Sim.Get(Sim.Robot(form, RobotID.Blue1), "LeftSpeed"));
            // Three relocations are allowed; the fourth gets the "up to 3 times" message.
            for (int i = 0; i < 3; i++) Sim.Said(() => Sim.Click(form, "lb_Blue_Relocate_Click"), "Yes");
            Assert.Contains("up to 3 times", Sim.Said(() => Sim.Click(form, "lb_Blue_Relocate_Click")));

            string ics = Path.Combine(Path.GetTempPath(), "BlueAI.ics"), dir = Path.Combine(Path.GetTempPath(), "ics");
            End(form, ics);
            Sim.Tick(form);
            Assert.Equal("GameEnd", Sim.State);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Archive.UnZipFolder(ics, dir, Archive.GetMap());
            foreach (string f in new[] { "BlueAI.DLL", "BlueAI.c", "BlueAI.bmp", "CoSpaceGP.txt" })
                Assert.True(File.Exists(Path.Combine(dir, "BlueAI", f)), f);
            string gp = File.ReadAllText(Path.Combine(dir, "BlueAI", "CoSpaceGP.txt"));
            Assert.StartsWith("Blue AI: 100   AppID: RescueR", gp);
            Assert.Contains("Map File:CoSpace.map", gp);
            Assert.Contains("VirtualBlue_AIStart\r\nAI File: BlueAI.dll\r\nTeam: Blue AI\r\nMD5: ", gp);
            // No BlueAI folder may remain beside the AI file after packing.
            Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(Sim.AI("BlueAI.dll")), "BlueAI")));
            form.Dispose();
        }

        [Fact]
        public void IcoolSubmissionNeedsTheAIsSourceBesideIt()
        {
            ControlForm form = Played("RedAI.dll");
            string ics = Path.Combine(Path.GetTempPath(), "RedAI.ics");
            End(form, ics);
            // RedAI.dll has no source beside it, so generation fails and no submission file is
            // left.
            Assert.Contains("Failed to Generate File", Sim.Said(() => Sim.Tick(form)));
            Assert.False(File.Exists(ics));
            form.Dispose();
        }

        [Fact]
        public void F1OpensThePlatformsHelpOrSaysWhyNot()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueR);
            string help = CSF.GetFullFile("Rescue/RSC_RescueR.pdf", CSFolder.Help);
            Assert.True(File.Exists(help));
            Assert.False(FileAssociation.IsAssociated(".no-such-extension"));
            // The message is checked only where .pdf has no default program.
            if (!FileAssociation.IsAssociated(".pdf"))
                Assert.Contains("default application for opening \".pdf\"", Sim.Said(() => Sim.Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.F1))));
            // Moving the help file away, and back in finally, brings up the missing-file message.
            File.Move(help, help + ".away");
            try
            {
                Assert.Equal("Help file is not exist!", Sim.Said(() => Sim.Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.F1))));
            }
            finally
            {
                File.Move(help + ".away", help);
            }
            form.Dispose();
        }
    }
}

/*
 * Checks how the window starts: the key check, loading the chosen platform, the designer's click
 * wiring of panels and buttons, and the drawing of the score board. Windows are made directly or
 * through Sim.Start and disposed at the end. The board test draws several inputs and compares the
 * bitmaps pixel by pixel within regions.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CS.Base.Doc;
using Xunit;
using ZALVETIA.Rescue;

namespace CS.Rescue.Tests
{
    public class StartTests
    {
        [Fact]
        public void WrongKeyPostsShutDownAndClosesTheWindow()
        {
            OmMyShutDown posted = null;
            // The platform dialog is answered with its default selection.
            Sim.Answer<PlatformSlectionForm>(f => Sim.Find<Button>(f, "bt_OK").PerformClick());
            var form = new ControlForm("not the key");
            form.eventsPort = new DriveControlEvents(m => posted = m);
            // Queued before Show, as the box appears while the window starts.
            Sim.AnswerMessage("Yes");
            form.Show();
            // Processes pending messages so the close has taken effect before the checks.
            Application.DoEvents();
            Assert.NotNull(posted);
            Assert.False(form.Visible);
            Assert.False((bool)Sim.Get(form, "bLoaded"));
        }

        [Fact]
        public void ChosenPlatformIsLoadedWithItsWindow()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RC_Optimized);
            Assert.Equal(RscSYS.RSCAppID.RC_Optimized, RscSYS.curPltfm.AppID);
            Assert.True((bool)Sim.Get(form, "bLoaded"));
            Assert.True(Sim.Find<Label>(form, "lable_CaptureBMP").Visible);
            Assert.True(((Form)Sim.Get(form, "scoreForm")).Visible);
            form.Dispose();
        }

        [Fact]
        public void DesignerWiresTheClicksOfPanelsAndButtons()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueA);
            // Raises Click through OnClick as a user would, so the handlers the designer attached
            // are tested, not called by name.
            Click(Sim.Find<Label>(form, "lb_CompetitionPanel"));
            Assert.True(Sim.Find<PictureBox>(form, "pB_GameReset").Visible);
            Assert.False(Sim.Find<PictureBox>(form, "picJoystickA").Visible);
            Click(Sim.Find<Label>(form, "lb_PracricePanel"));
            Assert.True(Sim.Find<PictureBox>(form, "pB_AI").Visible);

            Panel map = Sim.Find<Panel>(form, "panel_Map"), sensors = Sim.Find<Panel>(form, "panel_Sensors");
            // The map panel starts collapsed at height 18 and grows to 164. The sensors panel
            // collapses to 18 and sits right under the map.
            Assert.Equal(new Size(211, 18), map.Size);
            Click(Sim.Find<PictureBox>(form, "pB_MapCtl"));
            Assert.Equal(new Size(211, 164), map.Size);
            Click(Sim.Find<PictureBox>(form, "pB_SensorsCtl"));
            Assert.Equal(new Size(211, 18), sensors.Size);
            Assert.Equal(map.Bottom, sensors.Top);
            // Ctrl+V shows the version box, built from RscSYS and CSF versions.
            Assert.Equal("Rescue RCAP Ver:" + RscSYS.RSCVersion + "   Core Ver :" + CSF.CoreVersion, Sim.Said(() => Sim.PressWithControl(form, Keys.V)));
            form.Dispose();
        }

        /// <summary>
        /// OnClick is protected, so it is called by reflection.
        /// </summary>
        static void Click(Control c) => Sim.Call(c, "OnClick", System.EventArgs.Empty);

        [Fact]
        public void ScoreBoardDrawsTimeScoresAndTheLastFourEvents()
        {
            var board = new ScoreBoardForm();
            board.Show();
            Sim.Team(RobotID.Blue1).Score = 100;
            Bitmap Draw(string time, params string[] events)
            {
                // The first letter's character code picks the team: "A" (65) is odd and goes to
                // Red, "B" (66) is even and goes to Blue.
                var items = events.Select(e => new ControlForm.SBInfoItem(e[0] % 2 == 0 ? RobotID.Blue1 : RobotID.Red1, e)).ToList();
                // Updates are repeated, up to four times, until the board is visible, then once
                // more. A copy of the background is returned so that later draws leave it
                // unchanged.
                for (int i = 0; i < 4 && !board.Visible; i++) board.UpdateInfo(time, items);
                board.UpdateInfo(time, items);
                return new Bitmap(Sim.Find<PictureBox>(board, "pictureBox1").BackgroundImage);
            }
            Bitmap five = Draw("05:00", "A", "B", "C", "D", "E");
            Bitmap lastFour = Draw("05:00", "B", "C", "D", "E");
            Bitmap otherTime = Draw("04:59", "B", "C", "D", "E");
            Sim.Team(RobotID.Blue1).Score = 123;
            Bitmap otherScore = Draw("04:59", "B", "C", "D", "E");
            Bitmap firstFour = Draw("04:59", "A", "B", "C", "D");

            // Five events draw the same as their last four, so only four are shown. A new time
            // changes only the time region, a new score only the score region, and other events
            // only the area from X 1000.
            Assert.Equal(0, Differ(five, lastFour, new Rectangle(0, 0, 1366, 97)));
            Assert.True(Differ(lastFour, otherTime, new Rectangle(600, 38, 160, 40)) > 0);
            Assert.Equal(0, Differ(lastFour, otherTime, new Rectangle(0, 0, 590, 97)));
            Assert.True(Differ(otherTime, otherScore, new Rectangle(449, 38, 120, 40)) > 0);
            Assert.True(Differ(otherScore, firstFour, new Rectangle(1000, 0, 366, 97)) > 0);
            board.Dispose();
        }

        static int Differ(Bitmap a, Bitmap b, Rectangle r)
        {
            // Counts differing pixels inside r; both bitmaps must cover the rectangle.
            int n = 0;
            for (int y = r.Top; y < r.Bottom; y++)
                for (int x = r.Left; x < r.Right; x++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) n++;
            return n;
        }
    }
}

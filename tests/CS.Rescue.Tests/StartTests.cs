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
            Sim.Answer<PlatformSlectionForm>(f => Sim.Find<Button>(f, "bt_OK").PerformClick());
            var form = new ControlForm("not the key");
            form.eventsPort = new DriveControlEvents(m => posted = m);
            Sim.AnswerMessage("Yes");
            form.Show();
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
    }
}

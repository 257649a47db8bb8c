/*
 * Drives the simulator's game rules through its own handlers and checks game flow, scoring,
 * loading, depositing, field hazards and the operator buttons. Each test first calls Start, which
 * opens a fresh window through Sim and picks out both robots. Start then runs one position-history
 * tick by hand and stops both window timers, so the game moves only when the test calls Sim.Tick
 * or PosHis_Tick. Rules that depend on time are reached by moving GameInfo's start time back
 * instead of waiting. Scores are checked as offsets from GameInfoStart, and Dispose closes the
 * window after each test.
 */
using System;
using System.IO;
using System.Linq;
using CS.Base.Doc;
using Xunit;
using ZALVETIA.Rescue;
using ZALVETIA.Rescue.Lib;
using xna = Microsoft.Xna.Framework;
using State = ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.SearchState;

namespace CS.Rescue.Tests
{
    public class RuleTests : IDisposable
    {
        /// <summary>
        /// Set by Start, which every test calls first; Dispose relies on it.
        /// </summary>
        ControlForm form;
        /// <summary>
        /// The virtual robots of both teams. Tests steer them by placing them and setting their
        /// search state rather than driving them.
        /// </summary>
        DIY_WheelWithArm_RobotEntity blue, red;
        /// <summary>
        /// Team state is kept in GameInfo rather than on the robot, so the score and load are read
        /// there.
        /// </summary>
        GameTeam Blue => Sim.Team(RobotID.Blue1);

        /// <summary>
        /// The window must exist before the robots can be read from its allEntities. Stopping both
        /// timers after the manual tick leaves the test as the only caller of the tick handlers.
        /// </summary>
        void Start(RscSYS.RSCAppID platform)
        {
            form = Sim.Start(platform);
            blue = Sim.Robot(form, RobotID.Blue1);
            red = Sim.Robot(form, RobotID.Red1);
            Sim.Call(form, "PosHis_Tick", null, EventArgs.Empty);
            ((System.Windows.Forms.Timer)Sim.Get(form, "PosHis")).Stop();
            ((System.Windows.Forms.Timer)Sim.Get(form, "MyUpdate")).Stop();
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// Uses a prefix match, so board entries that carry more text after the phrase still count.
        /// </summary>
        bool Said(string text) => Sim.Board(form).Any(i => i.ShowInfo.StartsWith(text));

        [Fact]
        public void World2GameRunsItsTimeThenEndsAndUnloadsTheAIs()
        {
            Start(RscSYS.RSCAppID.RescueR);
            Sim.LoadAI(form, RobotID.Blue1, Sim.AI("BlueAI.dll"));
            Sim.LoadAI(form, RobotID.Red1, Sim.AI("RedAI.dll"));
            // In RescueR, Play goes straight into World2.
            Sim.Click(form, "pB_GamePlay_Click");
            Assert.Equal("World2", Sim.State);
            Assert.Equal(GameInfoStart, Blue.Score);
            // With the duration set to 61 and the start just now, the clock text begins with
            // "60:", so the duration is counted in minutes and shown as what remains.
            Sim.SetGame("CompetitionDuration_VR", 61);
            Sim.Tick(form);
            Assert.StartsWith("60:", (string)Sim.Get(Sim.Get(form, "scoreForm"), "GameTime"));
            // The duration of 8 minutes is what the end-of-game tick below is measured against.
            Sim.SetGame("CompetitionDuration_VR", 8);
            // Checks that one tick has run the loaded AIs: blue reports mode=1 and red drives its
            // left wheel at 30.
            Assert.Contains("mode=1", blue.GetDebugInfo());
            Assert.Equal(30, Sim.Get(red, "LeftSpeed"));

            // Pausing stops the wheels. Play then resumes World2 instead of restarting the game.
            Sim.Click(form, "pB_GamePause_Click");
            Assert.Equal("Pause", Sim.State);
            Assert.Equal(0, Sim.Get(blue, "LeftSpeed"));
            Sim.Click(form, "pB_GamePlay_Click");
            Assert.Equal("World2", Sim.State);

            // A start 8.1 minutes ago is past the 8-minute duration. The next tick ends the game,
            // unloads both AI files and stops the robots.
            Sim.SetGame("GameStart_time", DateTime.Now.AddMinutes(-8.1));
            Sim.Tick(form);
            Assert.Equal("GameEnd", Sim.State);
            Assert.Null(blue.AI_File);
            Assert.Null(red.AI_File);
            Assert.Equal(0, Sim.Get(blue, "LeftSpeed"));
        }

        /// <summary>
        /// Team score right after Play; other checks add to it, e.g. +100 for a teleport or -20 for
        /// a trap.
        /// </summary>
        const int GameInfoStart = 100;

        [Fact]
        public void World1TeleportMovesTheTeamToItsPointInWorld2()
        {
            // In RescueA, Play starts in World1.
            Start(RscSYS.RSCAppID.RescueA);
            Sim.LoadAI(form, RobotID.Blue1, Sim.AI("BlueAI.dll"));
            Sim.Click(form, "pB_GamePlay_Click");
            Assert.Equal("World1", Sim.State);
            // At 3.5 minutes the first tick does not teleport yet and the second one does. Blue
            // then gains 100 points and the board says "Teleported", while red stays put.
            Sim.SetGame("GameStart_time", DateTime.Now.AddMinutes(-3.5));
            Sim.Tick(form);
            Assert.False(Blue.RobA.bTeleported);
            Sim.Tick(form);
            Assert.True(Blue.RobA.bTeleported);
            Assert.Equal(GameInfoStart + 100, Blue.Score);
            Assert.True(Said("Teleported"));
            Assert.False(Sim.Team(RobotID.Red1).RobA.bTeleported);

            // At 4.1 minutes two ticks move the game to World2. Four more ticks let the robot
            // settle at its point.
            Sim.SetGame("GameStart_time", DateTime.Now.AddMinutes(-4.1));
            Sim.Tick(form);
            Sim.Tick(form);
            Assert.Equal("World2", Sim.State);
            for (int i = 0; i < 4; i++) Sim.Tick(form);
            FieldDesigner b = Sim.Field(form, 2);
            // TeleportBlue points are field-local, so the field's position is subtracted from the
            // robot's before comparing, with 0.2 tolerance in X and Z.
            xna.Vector4 point = b.field_info.TeleportBlue[2];
            Assert.InRange(blue.Position.X - b.Position.X - point.X, -0.2f, 0.2f);
            Assert.InRange(blue.Position.Z - b.Position.Z - point.Z, -0.2f, 0.2f);
        }

        [Fact]
        public void StopAsksThenEndsTheGameAndWritesTheLog()
        {
            Start(RscSYS.RSCAppID.RescueR);
            Sim.Click(form, "pB_GamePlay_Click");
            // Counting competition logs before and after shows that the reset writes exactly one
            // new file.
            string logs = CSF.Get(CSFolder.LogsFolder);
            int before = Directory.GetFiles(logs, "Competition-*.xml").Length;
            // The answer must be queued before the click, because the confirmation box is modal.
            // "No" leaves the game running in World2.
            Sim.AnswerMessage("No");
            Sim.Click(form, "pB_GameStop_Click");
            Assert.Equal("World2", Sim.State);
            Sim.AnswerMessage("Yes");
            Sim.Click(form, "pB_GameReset_Click");
            Assert.Equal("Ready", Sim.State);
            // The newest log by write time is taken as the one the reset wrote.
            string log = Directory.GetFiles(logs, "Competition-*.xml").OrderBy(File.GetLastWriteTime).Last();
            Assert.Equal(before + 1, Directory.GetFiles(logs, "Competition-*.xml").Length);
            Assert.Contains("Single Virtual Competition", File.ReadAllText(log));
        }

        /// <summary>
        /// Collected gems are moved far off the fields (X above 900, as asserted later), so the X
        /// below 100 filter skips gems already taken. First throws if no such gem remains.
        /// </summary>
        AIGemInfo Gem(GemType type, int field)
        {
            var gems = (System.Collections.Generic.List<AIGemInfo>)Sim.Get(form, "All_AIGems");
            return gems.First(g => g.type == type && (int)g.FID == field && g.gem.Position.X < 100);
        }

        /// <summary>
        /// Acts as a report of a find: both sensor points of RulePos_Unload are set at the gem, the
        /// right one 0.08 further along X, and the state is set to Found. One tick then lets the
        /// rules judge it.
        /// </summary>
        void Collect(DIY_WheelWithArm_RobotEntity robot, xna.Vector3 at)
        {
            robot.RulePos_Unload = new RulePos { Left_CS_Pos = at, Right_CS_Pos = at + new xna.Vector3(0.08f, 0, 0) };
            robot.RobSearchState = State.Found;
            Sim.Tick(form);
        }

        [Fact]
        public void CollectingLoadsAndScoresUpToTheLimitButNotTheOtherTeamsSuperObjects()
        {
            Start(RscSYS.RSCAppID.RescueR);
            Sim.Click(form, "pB_GamePlay_Click");
            // Field 2 is where the World2 gems are looked up below.
            Sim.Place(blue, Sim.Field(form, 2), -0.9f, 0.6f);
            AIGemInfo gem = Gem(GemType.NormalIndoor, 2);
            xna.Vector3 at = gem.gem.Position;
            Collect(blue, at);
            // A normal gem adds its own score, counts as one load, is moved off the field and puts
            // the robot back into Search.
            Assert.Equal(GameInfoStart + gem.score, Blue.Score);
            Assert.Equal(1, Blue.RobA.GetTotalGemNum());
            Assert.True(gem.gem.Position.X > 900);
            Assert.Equal(State.Search, blue.RobSearchState);

            // A red super object placed on field 2 is not taken by the blue robot, so the load
            // stays at 1.
            Sim.Call(form, "PlaceSuperGem", GemType.SuperRed);
            AIGemInfo super = Gem(GemType.SuperRed, 2);
            Collect(blue, super.gem.Position);
            Assert.Equal(1, Blue.RobA.GetTotalGemNum());

            // Five direct loads bring the total to 6 without a "Fully Loaded" message. A further
            // collection then adds neither score nor load, so 6 is the limit.
            for (int i = 0; i < 5; i++) Blue.RobA.LoadOneGem(10, GemType.NormalGrass);
            Assert.True(Said("Fully Loaded") == false);
            AIGemInfo next = Gem(GemType.NormalGrass, 2);
            int score = Blue.Score;
            Collect(blue, next.gem.Position);
            Assert.Equal(score, Blue.Score);
            Assert.Equal(6, Blue.RobA.GetTotalGemNum());
        }

        [Fact]
        public void DepositingScoresTheLoadAndMakesASuperObjectUnlessRelocated()
        {
            Start(RscSYS.RSCAppID.RescueA);
            Sim.Click(form, "pB_GamePlay_Click");
            // Loads the AI straight into the robot; the call returns true when it succeeds.
            Assert.True(blue.LoadAI(Sim.AI("BlueAI.dll")));
            FieldDesigner a = Sim.Field(form, 1);
            // Three normal gems of 20 each make the 60 points expected after depositing.
            foreach (GemType t in new[] { GemType.NormalIndoor, GemType.NormalGrass, GemType.NormalBridge }) Blue.RobA.LoadOneGem(20, t);
            Sim.Place(blue, a, 0, 0);
            Sim.Tick(form);
            // Unload_post puts "Depositing..." on the board.
            blue.RobSearchState = State.Unload_post;
            Sim.Tick(form);
            Assert.True(Said("Depositing..."));
            // Unloaded with the last relocation 10 seconds back sets bUnloadingGem. Moving the
            // robot to (0.6, 0.2) then completes the deposit.
            blue.RobSearchState = State.Unloaded;
            Blue.RobA.LastReplace_Time = DateTime.Now.AddSeconds(-10);
            Sim.Tick(form);
            Assert.True(Blue.RobA.bUnloadingGem);
            Sim.Place(blue, a, 0.6f, 0.2f);
            Sim.Tick(form);
            // The deposit scores the 60 points, empties the load and creates a blue super object
            // on the field.
            Assert.Equal(GameInfoStart + 60, Blue.Score);
            Assert.Equal(0, Blue.RobA.GetTotalGemNum());
            Assert.True(Said(GemType.SuperBlue + " created"));
            Assert.Contains(((System.Collections.Generic.List<AIGemInfo>)Sim.Get(form, "All_AIGems")), g => g.type == GemType.SuperBlue && g.gem.Position.X < 100);
            // The debug text shows the super object's place until two position-history ticks have
            // run; after them it reads super=0,0,0.
            Assert.DoesNotContain("super=0,0,0", blue.GetDebugInfo());
            Sim.Call(form, "PosHis_Tick", null, EventArgs.Empty);
            Sim.Call(form, "PosHis_Tick", null, EventArgs.Empty);
            Assert.Contains("super=0,0,0", blue.GetDebugInfo());

            // With the last relocation set to now, a deposit under way is cancelled and scores
            // nothing, so the score stays at +60.
            Blue.RobA.LoadOneGem(20, GemType.NormalIndoor);
            Blue.RobA.bUnloadingGem = true;
            Blue.RobA.LastReplace_Time = DateTime.Now;
            Sim.Tick(form);
            Assert.False(Blue.RobA.bUnloadingGem);
            Assert.Equal(GameInfoStart + 60, Blue.Score);
        }

        [Fact]
        public void TrapSwampBlindAreaAndLeavingTheField()
        {
            Start(RscSYS.RSCAppID.RescueA);
            Sim.Click(form, "pB_GamePlay_Click");
            FieldDesigner a = Sim.Field(form, 1);
            Blue.RobA.LoadOneGem(20, GemType.NormalIndoor);
            // On field 1 at (0.8, 0.54) the robot is on a trap: the team loses 20 points and its
            // whole load.
            Sim.Place(blue, a, 0.8f, 0.54f);
            Sim.Tick(form);
            Assert.Equal(GameInfoStart - 20, Blue.Score);
            Assert.Equal(0, Blue.RobA.GetTotalGemNum());

            // At (-0.8, -0.56) the robot is in swampland and its speed ratio drops to 0.2.
            Sim.Place(blue, a, -0.8f, -0.56f);
            Sim.Tick(form);
            Assert.Equal(0.2f, blue.SpeedRatio);
            Assert.True(Said("In Swampland"));

            // At (1.5, 0.3) the robot is outside the field. It gets 9000 / 50 - 1 = 179 penalty
            // ticks, is put back inside, and has its wheel speeds held at 0.
            Sim.Place(blue, a, 1.5f, 0.3f);
            Sim.Tick(form);
            Assert.Equal(9000 / 50 - 1, Blue.RobA.PenaltyTime);
            Assert.False(a.IsOutField_NoFrame(blue.Position.X, blue.Position.Z));
            Assert.True(Said("Penalty"));
            xna.Vector3 frozen = blue.Position;
            blue.SetSpeed(40, 40);
            Sim.Tick(form);
            Assert.Equal(0, Sim.Get(blue, "LeftSpeed"));

            // Switches to World2 by hand, without waiting for the World1 time: world label, World
            // enum, then Enter_World2. The centre of field 2 is a blind area.
            Sim.Click(form, "lb_WorldB_Click");
            Sim.SetGame("World", Enum.Parse(Sim.AppType("ZALVETIA.Rescue.GameWorld"), "World2"));
            Sim.Call(form, "Enter_World2");
            Sim.Place(blue, Sim.Field(form, 2), 0, 0);
            Sim.Tick(form);
            Assert.True(blue.bInBlindArea);
            Assert.True(Said("Position info lost"));
        }

        [Fact]
        public void StandingStillRelocatesAndUsedObjectsComeBack()
        {
            Start(RscSYS.RSCAppID.RescueR);
            Sim.Click(form, "pB_GamePlay_Click");
            Sim.Tick(form);
            Sim.Place(blue, Sim.Field(form, 2), 0.3f, 0.5f);
            xna.Vector3 stuck = blue.Position;
            // Six position-history ticks with the robot not moving are enough to relocate it.
            for (int i = 0; i < 6; i++) Sim.Call(form, "PosHis_Tick", null, EventArgs.Empty);
            Assert.True(Said("Relocated"));
            Assert.NotEqual(stuck, blue.Position);

            // The backup gem list is read live, so changes made by GenerateGems show up in it.
            var backups = (System.Collections.Generic.List<AIGemInfo>)Sim.Get(form, "BkGemPoses_FieldB");
            AIGemInfo gem = Gem(backups[0].type, 2);
            Collect(blue, gem.gem.Position);
            Assert.True(gem.gem.Position.X > 900);
            // Stops as soon as the list holds an entry for field 2, or after 400 calls.
            for (int i = 0; i < 400 && !backups.Any(g => (int)g.FID == 2); i++) Sim.Call(form, "GenerateGems");
            Assert.Contains(backups, g => (int)g.FID == 2);
        }

        [Fact]
        public void QuitAndPenaltyButtonsFreezeTheChosenTeams()
        {
            Start(RscSYS.RSCAppID.RescueR);
            Sim.Click(form, "pB_GamePlay_Click");
            // The penalty dialog's answer is queued before the click. Only the red box is checked,
            // so red gets 180 and blue 0.
            Sim.Answer<PenaltyForm>(f => { Sim.Find<System.Windows.Forms.CheckBox>(f, "cb_Red").Checked = true; Sim.Find<System.Windows.Forms.Button>(f, "bt_OK").PerformClick(); });
            Sim.Click(form, "lb_GamePenalty_Click");
            Assert.Equal(180, Sim.Team(RobotID.Red1).RobA.PenaltyTime);
            Assert.Equal(0, Blue.RobA.PenaltyTime);
            Sim.AnswerMessage("Yes");
            // A confirmed quit marks the team as quit and moves its robot off the fields, beyond X
            // 90.
            Sim.Click(form, "lb_Blue_Quit_Click");
            Assert.True(Blue.bQuit);
            Assert.True(blue.Position.X > 90);
        }
    }
}

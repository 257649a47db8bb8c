/*
 * Runs the form's per-tick game loop and a second, slower timer that watches robot movement.
 * MyUpdate_Tick measures tick timing, polls the UDP server, controllers and real-robot links,
 * advances GameInfo.elapse_time, and then hands the game logic to one of three mode methods chosen
 * by GameInfo.World and bCoSpaceGame. In the two-stage modes, a robot whose GetTeleport returns an
 * index above zero earns 100 points. It is then placed near the matching teleport point on Field2
 * for a fixed number of ticks before its AI runs there. PosHis_Tick keeps a ring buffer of
 * positions and rotations in HisPos/HisRot and relocates robots that stay still. The methods share
 * state through GameInfo and the form's PlaceCount_*, TeleportPos_* and history fields.
 */
namespace ZALVETIA.Rescue
{
    using ZALVETIA.Rescue.Lib;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using xXNA = Microsoft.Xna.Framework;
    using aiLib = ZALVETIA.Rescue.Lib;

    public partial class ControlForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Second-stage update for a game with real robots, used by MyUpdate_Tick when the world is
        /// not World1 and bCoSpaceGame is set. Teleport requests come from the real robots, and
        /// only the virtual robots are placed and driven on Field2.
        /// </summary>
        private void MyUpdate_RealToVirtualGame()
        {
            // Total game length in minutes. It is compared with the Minutes component of the
            // elapsed TimeSpan, not with TotalMinutes.
            int CompetitionDuration = GameInfo.CompetitionDuration_VR + GameInfo.CompetitionDuration_CS;
            int TeleportFlagB = allEntities.Real_Blue.GetTeleport();
            int TeleportFlagR = allEntities.Real_Red.GetTeleport();
            if (GameInfo.game_state != GameState.World2)
            {
                return;
            }
            if (GameInfo.elapse_time.Minutes >= CompetitionDuration)
            {
                StopRobot_and_EndGame();
                return;
            }
            // Reset window. With CompetitionDuration_CS = 5 and CompetitionDuration_CS_Diff = 1,
            // it covers the first 240 s. The local flags are zeroed here, before the teleport
            // checks below, so a request made in this window is ignored and scores nothing.
            if (GameInfo.elapse_time.TotalSeconds < (GameInfo.CompetitionDuration_CS - GameInfo.CompetitionDuration_CS_Diff) * 60)
            {
                this.PlaceCount_Blue = 0;
                this.PlaceCount_Red = 0;
                TeleportFlagB = 0;
                TeleportFlagR = 0;
                this.TeleportPosBlue = 0;
                this.TeleportPosRed = 0;
                GameInfo.BlueTeam.RobA.bTeleported = false;
                GameInfo.RedTeam.RobA.bTeleported = false;
            }
            // Acts only on the first tick that reports an index. bTeleported latches, so the 100
            // points and the sound are given once per game.
            if (!GameInfo.BlueTeam.RobA.bTeleported && TeleportFlagB > 0)
            {
                GameInfo.BlueTeam.RobA.bTeleported = true;
                GameInfo.BlueTeam.Score += 100;
                this.AddSBInfo(RobotID.Blue1, "Teleported", "Blue Teleports");
                PlaySound("Teleport.wav");
                this.TeleportPosBlue = TeleportFlagB;
            }
            if (!GameInfo.RedTeam.RobA.bTeleported && TeleportFlagR > 0)
            {
                GameInfo.RedTeam.RobA.bTeleported = true;
                GameInfo.RedTeam.Score += 100;
                this.AddSBInfo(RobotID.Red1, "Teleported", "Red Teleports");
                PlaySound("Teleport.wav");
                this.TeleportPosRed = TeleportFlagR;
            }
            // After CompetitionDuration_CS minutes, both robots count as teleported even without a
            // request. TeleportPos stays at whatever it holds, which is 0 if no request came, so
            // placement uses entry 0 of the teleport table.
            if (GameInfo.elapse_time.Minutes >= GameInfo.CompetitionDuration_CS)
            {
                GameInfo.BlueTeam.RobA.bTeleported = true;
                GameInfo.RedTeam.RobA.bTeleported = true;
            }
            FieldDesigner CurField = allEntities.Field2;
            // Cleared on every tick and set again only in the branch that runs the AI freely.
            // Other code reading bInGame therefore sees true only for robots actually in play.
            GameInfo.BlueTeam.RobA.bInGame = false;
            GameInfo.RedTeam.RobA.bInGame = false;
            // Time in hundredths of a second. For example, 2 min 5.37 s gives 2*6000 + 5*100 + 37
            // = 12537.
            int elapse_time = ((GameInfo.elapse_time.Minutes * 100) * 60) + (GameInfo.elapse_time.Seconds * 100) + (GameInfo.elapse_time.Milliseconds/10);
            if (GameInfo.BlueTeam.RobA.bTeleported)
            {
                // For the first 12 ticks after teleporting, the virtual robot is held still and
                // re-posed every tick, and the real robot is stopped. This keeps the placement
                // fixed while the simulation settles.
                if (this.PlaceCount_Blue < 12)
                {
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    // ExeAI gets 10 as its third argument while the robot is held, 1 while it
                    // plays freely in World2, and 0 in World1.
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 10);
                    allEntities.Real_Blue.Stop();
                    allEntities.Real_Blue.SetSpeed(0, 0);
                    this.PlaceCount_Blue++;
                    // FindNearestPoint_ForPlacing works in field-local X/Z. OriginP adds the
                    // field's world position back when the pose is set.
                    xXNA.Vector4 OriginP = new xXNA.Vector4(allEntities.Field2.Position.X, 0.03f, allEntities.Field2.Position.Z, 0);
                    xXNA.Vector4 TeleportP = allEntities.Field2.field_info.TeleportBlue[this.TeleportPosBlue];
                    // The teleport entry's X, Y and Z give the target point, and its W is used as
                    // the Y rotation. Obstacles passed in are the other virtual robot, all agents
                    // and the gem positions, all shifted into field-local coordinates by
                    // GetOppoRobotPos.
                    var movepos = CurField.FindNearestPoint_ForPlacing(new xXNA.Vector3(TeleportP.X, TeleportP.Y, TeleportP.Z), GetOppoRobotPos(RobotID.Blue1, GetGemPoses()));
                    // A team that has quit is parked at (1000, 0.01, 1000), far from the field,
                    // instead of being placed.
                    if (GameInfo.BlueTeam.bQuit)
                        allEntities.Virtual_Blue.SetPose(new xXNA.Vector3(1000, 0.01f, 1000), new xXNA.Vector3(0, 0, 0));
                    else
                        allEntities.Virtual_Blue.SetPose(new xXNA.Vector3(movepos.X + OriginP.X, 0.022f, movepos.Z + OriginP.Z), new xXNA.Vector3(0, TeleportP.W, 0));
                }
                else if ((GameInfo.BlueTeam.RobA.PenaltyTime > 0) || (GameInfo.BlueTeam.bQuit))
                {
                    // Penalty or quit after placement: both the real and the virtual robot are
                    // held at zero speed.
                    allEntities.Real_Blue.SetSpeed(0, 0);
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 10);
                }
                else
                {
                    // Normal play: the virtual robot's AI runs and the robot counts as in game.
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 1);
                    GameInfo.BlueTeam.RobA.bInGame = true;
                }
            }
            if (GameInfo.RedTeam.RobA.bTeleported)
            {
                // Red mirrors blue with its own counter, teleport index and teleport table. The
                // quit test is written the other way round but gives the same choice.
                if (this.PlaceCount_Red < 12)
                {
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 10);
                    allEntities.Real_Red.Stop();
                    allEntities.Real_Red.SetSpeed(0, 0);
                    this.PlaceCount_Red++;
                    xXNA.Vector4 OriginP = new xXNA.Vector4(allEntities.Field2.Position.X, 0.03f, allEntities.Field2.Position.Z, 0);

                    xXNA.Vector4 TeleportP = allEntities.Field2.field_info.TeleportRed[this.TeleportPosRed];
                    var movepos = CurField.FindNearestPoint_ForPlacing(new xXNA.Vector3(TeleportP.X, TeleportP.Y, TeleportP.Z), GetOppoRobotPos(RobotID.Red1, GetGemPoses()));
                    if (!GameInfo.RedTeam.bQuit)
                        allEntities.Virtual_Red.SetPose(new xXNA.Vector3(movepos.X + OriginP.X, 0.022f, movepos.Z + OriginP.Z), new xXNA.Vector3(0, TeleportP.W, 0));
                    else
                        allEntities.Virtual_Red.SetPose(new xXNA.Vector3(1000,0.01f, 1000), new xXNA.Vector3(0, 0, 0));
                }
                else if ((GameInfo.RedTeam.RobA.PenaltyTime > 0) || (GameInfo.RedTeam.bQuit))
                {
                    allEntities.Real_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 10);
                }
                else
                {
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 1);
                    GameInfo.RedTeam.RobA.bInGame = true;
                }
            }
        }

        /// <summary>
        /// Update for the fully virtual two-stage game. World1 collects teleports and records each
        /// robot's TeleportTime. Once both robots are done, the clock is rewound and World2 is
        /// entered, so each robot restarts there at the time it left World1.
        /// </summary>
        private void MyUpdate_VirtualToVirtualGame()
        {
            int CompetitionDuration = GameInfo.CompetitionDuration_VR + GameInfo.CompetitionDuration_CS;
            if (GameInfo.game_state == GameState.World2)
            {
                // The end-of-game check applies only in World2. World1 ends through the teleport
                // handover below.
                if (GameInfo.elapse_time.Minutes >= CompetitionDuration)
                {
                    StopRobot_and_EndGame();
                    return;
                }
            }

            if (GameInfo.game_state == GameState.World1)
            {
                // Same reset window as in the real-robot mode. Teleport state and placement
                // counters are cleared until (CS − Diff) minutes have passed.
                if (GameInfo.elapse_time.TotalSeconds < (GameInfo.CompetitionDuration_CS - GameInfo.CompetitionDuration_CS_Diff) * 60)
                {
                    GameInfo.BlueTeam.RobA.bTeleported = false;
                    GameInfo.RedTeam.RobA.bTeleported = false;
                    this.PlaceCount_Blue = 0;
                    this.PlaceCount_Red = 0;
                    this.TeleportPosBlue = 0;
                    this.TeleportPosRed = 0;
                }
                else
                {
                    // A returned index above zero means the robot has asked to teleport. The index
                    // selects the entry in the teleport table used later on Field2.
                    int TeleportPosIndexB = allEntities.Virtual_Blue.GetTeleport();
                    int TeleportPosIndexR = allEntities.Virtual_Red.GetTeleport();
                    // Both robots have either teleported or quit, so the handover to World2
                    // starts.
                    if ((GameInfo.BlueTeam.RobA.bTeleported || GameInfo.BlueTeam.bQuit) && (GameInfo.RedTeam.RobA.bTeleported || GameInfo.RedTeam.bQuit))//遥控第二阶段启动
                    {
                        // The clock is set to the earlier of the two teleport times.
                        if (GameInfo.RedTeam.RobA.TeleportTime < GameInfo.BlueTeam.RobA.TeleportTime)
                            GameInfo.elapse_time = GameInfo.RedTeam.RobA.TeleportTime;
                        else
                            GameInfo.elapse_time = GameInfo.BlueTeam.RobA.TeleportTime;
                        // Rewinds the start time so that the next tick's elapse_time (Now −
                        // GameStart_time) is the earlier teleport time minus 2 s. For example,
                        // with teleports at 3:10 and 3:40, World2 begins at 3:08. The next line
                        // makes the current tick agree with that.
                        GameInfo.GameStart_time = DateTime.Now - GameInfo.elapse_time + new TimeSpan(0, 0, 2);
                        GameInfo.elapse_time -= new TimeSpan(0, 0, 2);
                        this.Enter_World2();

                    }
                    // A robot not yet teleported is checked for a request first, then for the
                    // CompetitionDuration_CS deadline.
                    if (!GameInfo.BlueTeam.RobA.bTeleported)
                    {
                        if (TeleportPosIndexB > 0)
                        {
                            // On teleport, the robot is parked at (1000, 0, 1000) off the field.
                            // TeleportTime stores when it left, which World2 uses to stagger the
                            // restart.
                            allEntities.Virtual_Blue.SetPose(new xXNA.Vector3(1000, 0, 1000), new xXNA.Vector3(0, 0, 0));
                            GameInfo.BlueTeam.RobA.bTeleported = true;
                            GameInfo.BlueTeam.RobA.TeleportTime = GameInfo.elapse_time;
                            GameInfo.BlueTeam.Score += 100;
                            this.TeleportPosBlue = TeleportPosIndexB;
                            this.AddSBInfo(RobotID.Blue1, "Teleported", "Blue Teleports");
                            PlaySound("Teleport.wav");
                        }
                        else if (GameInfo.elapse_time.TotalSeconds > GameInfo.CompetitionDuration_CS * 60)
                        {
                            // Forced teleport at the deadline: the robot is parked with its
                            // TeleportTime recorded, but gets no points and keeps its current
                            // teleport index.
                            allEntities.Virtual_Blue.SetPose(new xXNA.Vector3(1000, 0, 1000), new xXNA.Vector3(0, 0, 0));
                            GameInfo.BlueTeam.RobA.bTeleported = true;
                            GameInfo.BlueTeam.RobA.TeleportTime = GameInfo.elapse_time;
                        }
                    }
                    if (!GameInfo.RedTeam.RobA.bTeleported)
                    {
                        if (TeleportPosIndexR > 0)
                        {
                            allEntities.Virtual_Red.SetPose(new xXNA.Vector3(1000, 0, 1000), new xXNA.Vector3(0, 0, 0));
                            GameInfo.RedTeam.RobA.bTeleported = true;
                            GameInfo.RedTeam.RobA.TeleportTime = GameInfo.elapse_time;
                            GameInfo.RedTeam.Score += 100;
                            this.TeleportPosRed = TeleportPosIndexR;
                            this.AddSBInfo(RobotID.Red1, "Teleported", "Red Teleports");
                            PlaySound("Teleport.wav");
                        }
                        else if (GameInfo.elapse_time.TotalSeconds > GameInfo.CompetitionDuration_CS * 60)//比赛时间已到
                        {
                            allEntities.Virtual_Red.SetPose(new xXNA.Vector3(1000, 0, 1000), new xXNA.Vector3(0, 0, 0));
                            GameInfo.RedTeam.RobA.bTeleported = true;
                            GameInfo.RedTeam.RobA.TeleportTime = GameInfo.elapse_time;
                        }
                    }
                }
            }
            // Hundredths of a second, computed the same way as in the other modes.
            int elapse_time = ((GameInfo.elapse_time.Minutes * 100) * 60) + (GameInfo.elapse_time.Seconds * 100) + (GameInfo.elapse_time.Milliseconds / 10);

            if (GameInfo.game_state == GameState.World1)
            {
                // In World1, a teleported robot is simply frozen while it waits for the other one.
                if (GameInfo.BlueTeam.RobA.bTeleported)
                {
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    GameInfo.BlueTeam.RobA.bInGame = false;
                }
                else if ((GameInfo.BlueTeam.RobA.PenaltyTime > 0) || (GameInfo.BlueTeam.bQuit))//暂停或离开比赛
                {
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    GameInfo.BlueTeam.RobA.bInGame = false;
                }
                else
                {
                    // The AI runs with 0 as its third argument in World1.
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 0);
                    GameInfo.BlueTeam.RobA.bInGame = true;
                }
                // Red follows the same three cases. Its frozen branches also zero the real red
                // robot's speed.
                if (GameInfo.RedTeam.RobA.bTeleported)
                {
                    allEntities.Real_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    GameInfo.RedTeam.RobA.bInGame = false;
                }
                else if ((GameInfo.RedTeam.RobA.PenaltyTime > 0) || (GameInfo.RedTeam.bQuit))//暂停或离开比赛
                {
                    allEntities.Real_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    GameInfo.RedTeam.RobA.bInGame = false;
                }
                else
                {
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 0);
                    GameInfo.RedTeam.RobA.bInGame = true;
                }
            }
            else if (GameInfo.game_state == GameState.World2)
            {
                // Staggered restart. While the clock is at least 2 s before this robot's own
                // TeleportTime, the robot is held and parked. In the example above, blue (3:10)
                // waits until 3:08 and red (3:40) waits until 3:38.
                if ((GameInfo.elapse_time - GameInfo.BlueTeam.RobA.TeleportTime).TotalSeconds <= -2)
                {
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 10);
                    GameInfo.BlueTeam.RobA.bInGame = false;
                    // It is parked for at most 3 ticks. PlaceCount_Blue is also the counter for
                    // the placement limit of 15 below, so those ticks reduce the placement ticks
                    // left.
                    if (this.PlaceCount_Blue < 3)
                    {
                        this.PlaceCount_Blue++;
                        allEntities.Virtual_Blue.SetPose(new xXNA.Vector3(1000, 0, 1000), new xXNA.Vector3(0, 0, 0));
                    }
                }
                else if ((GameInfo.BlueTeam.RobA.PenaltyTime > 0) || (GameInfo.BlueTeam.bQuit))//暂停
                {
                    allEntities.Real_Blue.SetSpeed(0, 0);
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    GameInfo.BlueTeam.RobA.bInGame = false;
                }
                else if (GameInfo.elapse_time <= GameInfo.BlueTeam.RobA.TeleportTime)
                {
                    // Within the last 2 s before its TeleportTime, the robot is held at its
                    // teleport point on Field2. This repeats until PlaceCount_Blue reaches 15,
                    // after which it is only held still.
                    GameInfo.BlueTeam.RobA.bInGame = false;
                    allEntities.Virtual_Blue.SetSpeed(0, 0);
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 10);
                    if (this.PlaceCount_Blue < 15)
                    {
                        this.PlaceCount_Blue++;
                        FieldDesigner CurField = allEntities.Field2;
                        xXNA.Vector4 OriginP = new xXNA.Vector4(CurField.Position.X, 0.03f, CurField.Position.Z, 0);

                        // TeleportPosBlue is the index stored when the robot teleported in World1,
                        // or the value left there after a deadline teleport.
                        xXNA.Vector4 TeleportP = CurField.field_info.TeleportBlue[this.TeleportPosBlue];

                        var movepos = CurField.FindNearestPoint_ForPlacing(new xXNA.Vector3(TeleportP.X, TeleportP.Y, TeleportP.Z), GetOppoRobotPos(RobotID.Blue1, GetGemPoses()));

                        allEntities.Virtual_Blue.SetPose(new xXNA.Vector3(movepos.X + OriginP.X, 0.022f, movepos.Z + OriginP.Z), new xXNA.Vector3(0, TeleportP.W, 0));
                    }
                }
                else
                {
                    // Once the clock passes its TeleportTime, the robot's AI runs freely in
                    // World2.
                    allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 1);
                    GameInfo.BlueTeam.RobA.bInGame = true;
                }
                // Red uses the same timing against its own TeleportTime and counters.
                if ((GameInfo.elapse_time - GameInfo.RedTeam.RobA.TeleportTime).TotalSeconds <= -2)
                {
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 10);
                    GameInfo.RedTeam.RobA.bInGame = false;
                    if (this.PlaceCount_Red < 3)
                    {
                        this.PlaceCount_Red++;
                        allEntities.Virtual_Red.SetPose(new xXNA.Vector3(1000, 0, 1000), new xXNA.Vector3(0, 0, 0));
                    }
                }
                else if ((GameInfo.RedTeam.RobA.PenaltyTime > 0) || (GameInfo.RedTeam.bQuit))//暂停
                {
                    allEntities.Real_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    GameInfo.RedTeam.RobA.bInGame = false;
                }
                else if (GameInfo.elapse_time <= GameInfo.RedTeam.RobA.TeleportTime)
                {
                    allEntities.Virtual_Red.SetSpeed(0, 0);
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 10);
                    GameInfo.RedTeam.RobA.bInGame = false;
                    if (this.PlaceCount_Red < 15)
                    {
                        this.PlaceCount_Red++;
                        FieldDesigner CurField = allEntities.Field2;
                        xXNA.Vector4 OriginP = new xXNA.Vector4(CurField.Position.X, 0.03f, CurField.Position.Z, 0);

                        xXNA.Vector4 TeleportP = CurField.field_info.TeleportRed[this.TeleportPosRed];
                        var movepos = CurField.FindNearestPoint_ForPlacing(new xXNA.Vector3(TeleportP.X, TeleportP.Y, TeleportP.Z), GetOppoRobotPos(RobotID.Red1, GetGemPoses()));

                        allEntities.Virtual_Red.SetPose(new xXNA.Vector3(movepos.X + OriginP.X, 0.022f, movepos.Z + OriginP.Z), new xXNA.Vector3(0, TeleportP.W, 0));
                    }
                }
                else
                {
                    allEntities.Virtual_Red.ExeAI(elapse_time, 0, 1);
                    GameInfo.RedTeam.RobA.bInGame = true;
                }
            }
        }

        /// <summary>
        /// Update for a single-world virtual game. It only runs in World2: it ends the game when
        /// time is up, and otherwise runs or holds each robot according to its penalty and quit
        /// state.
        /// </summary>
        private void MyUpdate_SingleVirtualGame()
        {
            int CompetitionDuration = GameInfo.CompetitionDuration_VR + GameInfo.CompetitionDuration_CS;
            if (GameInfo.game_state != GameState.World2)
            {
                return;
            }
            if (GameInfo.elapse_time.Minutes >= CompetitionDuration)
            {
                StopRobot_and_EndGame();
                return;
            }
            int elapse_time = ((GameInfo.elapse_time.Minutes * 100) * 60) + (GameInfo.elapse_time.Seconds * 100) + (GameInfo.elapse_time.Milliseconds / 10);
            // A robot under penalty or whose team has quit is held at zero speed, both real and
            // virtual, and is marked as not in game.
            if ((GameInfo.BlueTeam.RobA.PenaltyTime > 0) || (GameInfo.BlueTeam.bQuit))
            {
                allEntities.Real_Blue.SetSpeed(0, 0);
                allEntities.Virtual_Blue.SetSpeed(0, 0);
                GameInfo.BlueTeam.RobA.bInGame = false;
            }
            else
            {
                allEntities.Virtual_Blue.ExeAI(elapse_time, 0, 1);
                GameInfo.BlueTeam.RobA.bInGame = true;
            }
            if ((GameInfo.RedTeam.RobA.PenaltyTime > 0) || (GameInfo.RedTeam.bQuit))
            {
                allEntities.Real_Red.SetSpeed(0, 0);
                allEntities.Virtual_Red.SetSpeed(0, 0);
                GameInfo.RedTeam.RobA.bInGame = false;
            }
            else
            {
                allEntities.Virtual_Red.ExeAI(elapse_time, 0, 1);
                GameInfo.RedTeam.RobA.bInGame = true;
            }
        }

        /// <summary>
        /// Main timer handler. It runs timing, communication and UI work on every tick, and game
        /// logic only while the state is World1 or World2.
        /// </summary>
        private void MyUpdate_Tick(object sender, EventArgs e)
        {
            // The interval since the previous tick is recorded in Dues. curTime is updated before
            // the bLoaded check, so intervals are measured even before loading finishes.
            int spent = (int)(DateTime.Now - curTime).TotalMilliseconds;
            this.Dues.Add(spent);
            this.curTime = DateTime.Now;
            if (!this.bLoaded) return;

            AI_UDPServer.Update();
            // Agents are moved only in World2, and only when the current platform's
            // MovingObjInWorld2 is positive.
            if (CS.Base.Doc.RscSYS.curPltfm.MovingObjInWorld2 > 0 && GameInfo.game_state == GameState.World2)
            {
                foreach (var agent in allEntities.IAgents)
                    agent.Move();
            }
            // End-of-game countdown. Once the value is set above 1, the real robots are
            // disconnected on the tick it drops to 1. On the next tick it drops to 0 and stops.
            if (iGameEndCount > 0)
            {
                iGameEndCount--;
                if (iGameEndCount == 1)
                {
                    DisConectRealRobot(allEntities.Real_Blue);
                    DisConectRealRobot(allEntities.Real_Red);
                }
            }
            this.tick_count++;
            // Every 10th tick, the device manager is checked for unplugged hardware and the robot
            // buttons are refreshed.
            if (this.tick_count % 10 == 0)
            {
                #region 检测真实机器人是否掉线

                int nDectUnplug = CS.Device.CsDevManager.DetectUnplug();
                if (nDectUnplug>0)
                {
                    this.DisConectRealRobot(allEntities.Real_Red);
                    this.DisConectRealRobot(allEntities.Real_Blue);
                    SelectRobot(allEntities.Virtual_Blue);
                }
                #endregion
                this.UpdateRobotButtons();
            }
            this.UpdateMapBKImage();

            // Commands are resent to each real robot every 4th tick. Blue resends on counts 1, 5,
            // 9… and red on 3, 7, 11…, so the two never resend on the same tick.
            this.ReSendCount++;
            if (this.allEntities.Real_Blue != null && this.ReSendCount % 4 == 1)
                this.allEntities.Real_Blue.ReSendCmd();
            if (this.allEntities.Real_Red != null && this.ReSendCount % 4 == 3)
                this.allEntities.Real_Red.ReSendCmd();

            game_controlers.Update();
            DriveRobotByJoyStick();
            this.UpdateSensorValueToGUI();
            // The clock advances only in the two game states. The mode is chosen by GameWorld:
            // World1 means the virtual two-stage game, and otherwise bCoSpaceGame picks the
            // real-robot or the single virtual mode.
            if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
            {
                GameInfo.elapse_time = System.DateTime.Now - GameInfo.GameStart_time;
                if (GameInfo.World == GameWorld.World1)
                {
                    MyUpdate_VirtualToVirtualGame();
                }
                else
                {
                    if (GameInfo.bCoSpaceGame)
                        MyUpdate_RealToVirtualGame();
                    else
                        MyUpdate_SingleVirtualGame();
                }
            }
            int elapse_time_cs = GameInfo.elapse_time.Minutes * 6000 + GameInfo.elapse_time.Seconds * 100 + GameInfo.elapse_time.Milliseconds / 10;
            // Remaining time is the full duration in minutes minus the elapsed time. It is
            // negative once time has run out.
            TimeSpan dur = new TimeSpan(0, GameInfo.CompetitionDuration_CS + GameInfo.CompetitionDuration_VR, 0);
            dur -= GameInfo.elapse_time;
            // bCountDown latches, so the countdown sound plays once when fewer than 10 s remain.
            // It is re-armed only if the remaining time goes back to 10 s or more.
            if (dur.TotalSeconds < 10)
            {
                if (!this.bCountDown)
                    PlaySound("CountDown.wav");
                this.bCountDown = true;
            }
            else
                this.bCountDown = false;
            string sCuntDown="";
            // Format is MM:SS followed by a newline. For example, 4 min 7.5 s left gives
            // "04:07\n". Zero or negative time shows "00:00".
            if(dur.TotalSeconds>0)
            {
                sCuntDown=((int)dur.TotalMinutes).ToString("00")+":";
                if(dur.Seconds<10)sCuntDown+="0";
                sCuntDown+=dur.Seconds.ToString()+"\n";
            }else
            {
                sCuntDown="00:00";
            }

            // Any exception from the score form or camera view updates is caught and ignored, so
            // the rest of the tick still runs.
            try
            {
                this.scoreForm.UpdateInfo(sCuntDown, SBInfoRec, null);
                // In camera view, the map panel shows the selected virtual robot's front camera.
                // Only that robot's bShowFrontCam flag is set.
                if (this.bShowCSRCamera && this.bMapPanelExpanded)
                {
                    if (this.allEntities.SelectedRobot==this.allEntities.Virtual_Blue)
                    {
                        PB_FieldMap.BackgroundImage = this.allEntities.Virtual_Blue.FrontCamBMP;
                        allEntities.Virtual_Blue.bShowFrontCam = true;
                        allEntities.Virtual_Red.bShowFrontCam = false;
                    }
                    else if (this.allEntities.SelectedRobot==this.allEntities.Virtual_Red)
                    {
                        PB_FieldMap.BackgroundImage = this.allEntities.Virtual_Red.FrontCamBMP;
                        allEntities.Virtual_Blue.bShowFrontCam = false;
                        allEntities.Virtual_Red.bShowFrontCam = true;
                    }
                    else
                    {
                        // With no virtual robot selected, the panel switches back to the field map
                        // and camera view is turned off.
                        allEntities.Virtual_Blue.bShowFrontCam = false;
                        allEntities.Virtual_Red.bShowFrontCam = false;
                        PB_FieldMap.BackgroundImage = allEntities.FieldMap1;
                        this.bShowCSRCamera = false;
                        UpdateLable(this.lable_Map_Map, true);
                        UpdateLable(this.lable_Map_Camera, false);
                        this.label_MapPanel.Text = "Map";
                    }
                }
            }
            catch
            {
            }
            if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
            {
                // The score is passed by ref, so RobotGameInfoUpdate can change the team score
                // directly.
                RobotGameInfoUpdate(allEntities.Virtual_Blue, ref GameInfo.BlueTeam.Score, GameInfo.BlueTeam.RobA, RobotID.Blue1, GameInfo.BlueTeam.bQuit);
                RobotGameInfoUpdate(allEntities.Virtual_Red, ref GameInfo.RedTeam.Score, GameInfo.RedTeam.RobA, RobotID.Red1, GameInfo.RedTeam.bQuit);
            }
            if (RobotDebugForm.IsHandleCreated && !RobotDebugForm.IsDisposed)
            {
                string str = "";
                // DebugRobot 11 selects blue and 21 selects red. The bool passed to
                // UpdateDebugInfo is true for blue.
                if (RobotDebugForm.DebugRobot == 11)
                {
                    str = allEntities.Virtual_Blue.GetDebugInfo();
                    RobotDebugForm.UpdateDebugInfo(str, true);
                }
                else if (RobotDebugForm.DebugRobot == 21)
                {
                    str = allEntities.Virtual_Red.GetDebugInfo();
                    RobotDebugForm.UpdateDebugInfo(str, false);
                }
            }
            if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
            {
                // PenaltyTime counts down once per tick during the game and is not clamped, so it
                // goes below zero. The checks above treat any value of 0 or less as no penalty.
                GameInfo.BlueTeam.RobA.PenaltyTime--;
                GameInfo.RedTeam.RobA.PenaltyTime--;
            }
            allEntities.ViewUpdater.FieldID = this.allEntities.CurField.ID;

            // The form is brought to the front only while the score form's StableCount is between
            // 2 and 5.
            if (scoreForm.StableCount>1 && scoreForm.StableCount<6)
                this.BringToFront();
        }


        /// <summary>
        /// Euclidean distance between two points. For example, (0,0,0) to (3,0,4) gives 5.
        /// </summary>
        private float DisV3(xXNA.Vector3 P1, xXNA.Vector3 P2)
        {
            float x = P1.X - P2.X;
            float y = P1.Y - P2.Y;
            float z = P1.Z - P2.Z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }
        /// <summary>
        /// Overloads repeat the same distance formula for XNA and Microsoft.Robotics vectors in any
        /// mix, so history entries of either type can be compared.
        /// </summary>
        private float DisV3(xXNA.Vector3 P1, Microsoft.Robotics.PhysicalModel.Vector3 P2)
        {
            float x = P1.X - P2.X;
            float y = P1.Y - P2.Y;
            float z = P1.Z - P2.Z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }
        private float DisV3(Microsoft.Robotics.PhysicalModel.Vector3 P1, Microsoft.Robotics.PhysicalModel.Vector3 P2)
        {
            float x = P1.X - P2.X;
            float y = P1.Y - P2.Y;
            float z = P1.Z - P2.Z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// Stuck-robot check. The robot's current pose is stored in slot TimeIndexCM % MaxP of its
        /// HisPos/HisRot row. If slot 0 is within 0.03 in position and 6 in rotation of every other
        /// slot, the robot is relocated.
        /// </summary>
        private void CheckMovement_New(aiLib.DIY_WheelWithArm_RobotEntity robot, aiLib.DIY_WheelWithArm_RobotEntity oppo_robot, ref int score, GameRobot GIR, RobotID robID, bool bQuit)
        {
            float DisThreshold = 0.03f;
            float RotThreshold = 6;
            // The pose is recorded even when the team has quit or the robot is out of game. This
            // keeps the history current for when checking resumes.
            this.HisPos[(int)robID, this.TimeIndexCM % MaxP] = robot.Position;
            this.HisRot[(int)robID, this.TimeIndexCM % MaxP] = robot.Rotation;
            if (bQuit) return;
            if (!GIR.bInGame) return;
            bool bMoved = false;
            // Only slot 0 is compared with each other slot. The first difference over either
            // threshold counts as movement and ends the check.
            for (int i = 1; i < MaxP; i++)
            {
                if (this.DisV3(this.HisPos[(int)robID, 0], this.HisPos[(int)robID, i]) > DisThreshold)
                {
                    bMoved = true; break;
                }
                if (this.DisV3(this.HisRot[(int)robID, 0], this.HisRot[(int)robID, i]) > RotThreshold)
                {
                    bMoved = true; break;
                }
            }
            if (bMoved) return;

            // Writing a far-off sentinel into the current slot makes the next checks find movement
            // until that slot is overwritten MaxP ticks later. This limits relocation to at most
            // once per full pass over the buffer.
            this.HisPos[(int)robID, this.TimeIndexCM % MaxP] = new Microsoft.Xna.Framework.Vector3(1000, 1000, 1000);
            if (robID == RobotID.Blue1) Relocate_BlueA(false);
            if (robID == RobotID.Red1) Relocate_RedA(false);
        }
        /// <summary>
        /// Slower timer that advances the history index, runs the movement checks and gem
        /// generation during the game, and counts down the super-object timers.
        /// </summary>
        private void PosHis_Tick(object sender, EventArgs e)
        {
            try
            {
                this.TimeIndexCM++;
                if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
                {
                    CheckMovement_New(allEntities.Virtual_Blue, allEntities.Virtual_Red, ref GameInfo.BlueTeam.Score, GameInfo.BlueTeam.RobA, RobotID.Blue1, GameInfo.BlueTeam.bQuit);
                    CheckMovement_New(allEntities.Virtual_Red, allEntities.Virtual_Blue, ref GameInfo.RedTeam.Score, GameInfo.RedTeam.RobA, RobotID.Red1, GameInfo.RedTeam.bQuit);
                }

                if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
                   this.GenerateGems();
                // Without a current platform, the super-object countdown is skipped, but the
                // checks above have already run.
                if (CS.Base.Doc.RscSYS.curPltfm == null) return;
                if (CS.Base.Doc.RscSYS.curPltfm.AppID != CS.Base.Doc.RscSYS.RSCAppID.Plt_Air)
                {
                    // On platforms other than Plt_Air, iPlaceSuperGem[0] (blue) and [1] (red)
                    // count down once per timer tick. When one reaches 0, that robot's super
                    // object is reset with SetSuperObj(0, 0, 0).
                    if (iPlaceSuperGem[0] > 0)
                    {
                        iPlaceSuperGem[0]--;
                        if(iPlaceSuperGem[0] == 0)
                            allEntities.Virtual_Blue.SetSuperObj(0, 0, 0);
                    }

                    if (iPlaceSuperGem[1] > 0)
                    {
                        iPlaceSuperGem[1]--;
                        if (iPlaceSuperGem[1] == 0)
                            allEntities.Virtual_Red.SetSuperObj(0, 0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in this handler is shown to the user in a message box instead of
                // being thrown out of the timer.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds the obstacle list for placing a robot: the other virtual robot, every agent and
        /// any extra positions passed in. A robot ID other than Blue1 or Red1 adds no robot, only
        /// agents and extras.
        /// </summary>
        private List<Microsoft.Xna.Framework.Vector3> GetOppoRobotPos(RobotID robID,List<Microsoft.Xna.Framework.Vector3> oppoPoses=null)
        {
            List<Microsoft.Xna.Framework.Vector3> oPoses = new List<Microsoft.Xna.Framework.Vector3>();
            switch (robID)
            {
                case RobotID.Blue1:
                    oPoses.Add(this.allEntities.Virtual_Red.GetPosition());
                    break;
                case RobotID.Red1:
                    oPoses.Add(this.allEntities.Virtual_Blue.GetPosition());
                    break;
            }
            if (this.allEntities.IAgents != null)
            {
                foreach (IAgent item in this.allEntities.IAgents)
                    oPoses.Add(item.Position);
            }

            if (oppoPoses != null)
                oPoses.AddRange(oppoPoses);

            // Each point is moved into field-local coordinates by subtracting CurField's X and Z,
            // with Y unchanged. For example, with the field at (2, 0, −1), the point (2.5, 0.02,
            // 0.3) becomes (0.5, 0.02, 1.3).
            for (int j = 0; j < oPoses.Count; j++)
            {
                oPoses[j] = new Microsoft.Xna.Framework.Vector3(oPoses[j].X - this.allEntities.CurField.Position.X, oPoses[j].Y, oPoses[j].Z - this.allEntities.CurField.Position.Z);
            }
            return oPoses;
        }
    }
}

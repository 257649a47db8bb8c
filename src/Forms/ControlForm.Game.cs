/*
 * Runs the simulator's match control for this form. It turns joystick, gamepad and mouse input
 * into clamped left and right wheel speeds for the selected robot, and draws the on-screen
 * joystick. Play, pause, stop and reset move GameInfo.game_state between Ready, World1, World2,
 * Pause and GameEnd. Along the way it logs, resets gems, positions the virtual robots and points
 * the camera at the active field. UpdateButtons is called after each state change and derives
 * every control's enabled state, colour and image from that shared state. AI loading and field
 * switching also store per-field robot poses in GameInfo for later restore.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CLR;
using Microsoft.Xna.Framework;
using ZALVETIA.Rescue.Lib;
using CS.Base.Doc;
using Microsoft.Robotics.Simulation.Engine;

namespace ZALVETIA.Rescue
{
    public partial class ControlForm : Form
    {
        #region Drive Robot Blue/Red
        /// <summary>
        /// Mixes a joystick-style (x, y) pair into wheel speeds and sends them only to a
        /// WheelBot_Real or DIY_WheelWithArm_RobotEntity, matched by type name text. For |x| &lt;
        /// 160 x is zeroed as a dead zone. Each sum is divided by 20 with truncation toward zero,
        /// clamped to ±5 and multiplied by 16, so output speeds are multiples of 16 in −80..80.
        /// Example: (1000, 1000) gives 2000 and 0, then 100 and 0, clamped to 5 and 0, so
        /// SetSpeed(80, 0).
        /// </summary>
        void DriveRobot(int x, int y)
        {
            if (allEntities.SelectedRobot == null) return;
            int LWS, RWS;
            int coe = 20;
            if (x > -160 && x < 160) x = 0;

            // At or below y = −100 the sign of x is swapped, so the turn direction stays mirrored
            // while reversing.
            if (y > -100)
            {
                LWS = y + x;
                RWS = y - x;
            }
            else
            {
                LWS = y - x;
                RWS = y + x;
            }

            LWS /= coe;
            RWS /= coe;
            if (LWS > 5) LWS = 5;
            if (RWS > 5) RWS = 5;
            if (LWS < -5) LWS = -5;
            if (RWS < -5) RWS = -5;

            if (allEntities.SelectedRobot.GetType().ToString().Contains("WheelBot_Real"))
                ((WheelBot_Real)allEntities.SelectedRobot).SetSpeed(LWS * 16, RWS * 16);
            else if (allEntities.SelectedRobot.GetType().ToString().Contains("DIY_WheelWithArm_RobotEntity"))
                ((DIY_WheelWithArm_RobotEntity)allEntities.SelectedRobot).SetSpeed(LWS * 16, RWS * 16);
        }

        /// <summary>
        /// Polls only the first game controller and drives robot slot 1. Command_Count[1] is zeroed
        /// on every input change and incremented on every call. When it reaches 3, which is the
        /// second call after the last change, a single stop command is sent, so the robot halts
        /// shortly after input stops.
        /// </summary>
        void DriveRobotByJoyStick()
        {
            int gsiCount = game_controlers.gsic.Count;

            int gsiIndex = 0;
            int RobotIndex = 1;
            if (gsiCount <= gsiIndex) return;

            bool bXBox360 = false;


            // Any product name containing "360" is handled as an Xbox 360 pad (analog sticks).
            // Other devices use buttons plus axes.
            if (game_controlers.gsic[gsiIndex].gsd.ProductName.Contains("360")) bXBox360 = true;

            int x = 0, y = 0;
            if (!bXBox360)
            {
                if (game_controlers.gsic[gsiIndex].gss.bChanged)
                {
                    Command_Count[RobotIndex] = 0;

                    // Button 0 sets y to 10000, well past the clamp, so it gives full forward
                    // speed. The other three buttons give ±1000.
                    if (game_controlers.gsic[gsiIndex].gss.bButtons[0])
                        y = 10000;

                    if (game_controlers.gsic[gsiIndex].gss.bButtons[2])
                        y = -1000;

                    if (game_controlers.gsic[gsiIndex].gss.bButtons[1])
                        x = 1000;

                    if (game_controlers.gsic[gsiIndex].gss.bButtons[3])
                        x = -1000;

                    // When the axes changed too, their values replace anything the buttons set.
                    if (game_controlers.gsic[gsiIndex].gss.bAxsChanged)
                    {
                        x = game_controlers.gsic[gsiIndex].gss.x;
                        y = game_controlers.gsic[gsiIndex].gss.y;
                    }


                    DriveRobot(x, y);
                }
                else
                {
                    if (!game_controlers.gsic[gsiIndex].gss.bButtons[0] && !game_controlers.gsic[gsiIndex].gss.bButtons[2] &&
                        !game_controlers.gsic[gsiIndex].gss.bButtons[1] && game_controlers.gsic[gsiIndex].gss.bButtons[3])
                    {

                        DriveRobot(0, 0);
                    }
                }
            }
            else
            {
                if (game_controlers.gsic[gsiIndex].gss.bChanged)
                {
                    Command_Count[RobotIndex] = 0;

                    if (game_controlers.gsic[gsiIndex].gss.bAxsChanged)
                    {
                        x = game_controlers.gsic[gsiIndex].gss.x;
                        y = game_controlers.gsic[gsiIndex].gss.y;
                        // When the left stick sits inside ±20 on both axes, the right stick is
                        // used instead.
                        if (Math.Abs(x) < 20 && Math.Abs(y) < 20)
                        { x = game_controlers.gsic[gsiIndex].gss.rx; y = game_controlers.gsic[gsiIndex].gss.ry; }

                        // y is negated so that pushing the stick up drives forward.
                        DriveRobot(x, -y);
                    }

                }


            }

            Command_Count[RobotIndex]++;
            if (Command_Count[RobotIndex] == 3)
                DriveRobot(0, 0);
        }
        #endregion

        #region Draw JoyStick
        /// <summary>
        /// Renders the joystick on a shaded ellipse and sets it as the PictureBox Image. The axis
        /// curves are the same as in DrawJoystick.
        /// </summary>
        void DrawJoystick_Old(PictureBox picJoystick, int x, int y)
        {
            Bitmap pBmp = new Bitmap(picJoystick.Width, picJoystick.Height);
            Graphics g = Graphics.FromImage(pBmp);

            int W = pBmp.Width - 1;
            int H = pBmp.Height - 1;

            g.Clear(Color.Transparent);
            g.SmoothingMode = SmoothingMode.HighQuality;

            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(0, 0, W, H);

            PathGradientBrush brush = new PathGradientBrush(path);
            brush.CenterPoint = new PointF((float)W / 3, (float)H / 3);
            brush.CenterColor = Color.White;
            brush.SurroundColors = new Color[] { Color.LightGray };
            g.FillPath(brush, path);
            g.DrawPath(Pens.Black, path);

            int y2;
            // Scales y (±1000 nominal) so full deflection bows the curve to about 45% of the
            // height. Example: H = 99, y = 1000 gives 99000/2200 = 45. Positive values draw the
            // upper half-arc, negative the lower, and zero a straight line.
            y2 = y * H / 2200;
            if (y2 > 0)
            {
                g.DrawArc(Pens.Black, 0, (H / 2) - y2, W, 2 * y2, 180, 180);
            }
            else if (y2 == 0)
            {
                g.DrawLine(Pens.Black, 0, H / 2, W, H / 2);
            }
            else
            {
                g.DrawArc(Pens.Black, 0, (H / 2) + y2, W, -2 * y2, 0, 180);
            }

            y2 = x * W / 2200;
            if (y2 > 0)
            {
                g.DrawArc(Pens.Black, (W / 2) - y2, 0, 2 * y2, H, 270, 180);
            }
            else if (y2 == 0)
            {
                g.DrawLine(Pens.Black, W / 2, 0, W / 2, H);
            }
            else
            {
                g.DrawArc(Pens.Black, (W / 2) + y2, 0, -2 * y2, H, 90, 180);
            }

            picJoystick.Image = pBmp;
        }

        /// <summary>
        /// Draws two silver curves, one per axis, showing stick deflection on a transparent bitmap
        /// assigned as BackgroundImage. The replaced image is disposed after the new one is set, so
        /// each redraw does not leave the previous bitmap alive.
        /// </summary>
        void DrawJoystick(PictureBox picJoystick, int x, int y)
        {
            Bitmap pBmp = new Bitmap(picJoystick.Width, picJoystick.Height);
            Graphics g = Graphics.FromImage(pBmp);

            int W = pBmp.Width - 1;
            int H = pBmp.Height - 1;

            // Vertical deflection: an ellipse of height 2*y2 centred on H/2. Positive y takes the
            // 180° to 360° (upper) half.
            int y2 = y * H / 2200;
            if (y2 > 0)
            {
                g.DrawArc(Pens.Silver, 0, (H / 2) - y2, W, 2 * y2, 180, 180);
            }
            else if (y2 == 0)
            {
                g.DrawLine(Pens.Silver, 0, H / 2, W, H / 2);
            }
            else
            {
                g.DrawArc(Pens.Silver, 0, (H / 2) + y2, W, -2 * y2, 0, 180);
            }

            // Horizontal deflection: the same scheme across the width, taking the right half for
            // positive x and the left half for negative x.
            y2 = x * W / 2200;
            if (y2 > 0)
            {
                g.DrawArc(Pens.Silver, (W / 2) - y2, 0, 2 * y2, H, 270, 180);
            }
            else if (y2 == 0)
            {
                g.DrawLine(Pens.Silver, W / 2, 0, W / 2, H);
            }
            else
            {
                g.DrawArc(Pens.Silver, (W / 2) + y2, 0, -2 * y2, H, 90, 180);
            }
            g.Dispose();

            Image old = picJoystick.BackgroundImage;
            picJoystick.BackgroundImage = pBmp;
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// Negates ay, so screen-down becomes negative y, then redraws. Only picJoystickA also
        /// drives the robot, which makes the mouse pad an alternative to a hardware controller.
        /// </summary>
        public void UpdateJoystickAxes(PictureBox picJoystick, int ax, int ay)
        {
            int x = ax;
            int y = -ay;
            DrawJoystick(picJoystick, x, y);
            if (picJoystick == picJoystickA) DriveRobot(x, y);
        }

        private void picJoystickA_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Clamps the pointer into 0..Width and 0..Height, so dragging outside the box
                // still reads as full deflection.
                int x = Math.Min(picJoystickA.Width, Math.Max(e.X, 0));
                int y = Math.Min(picJoystickA.Height, Math.Max(e.Y, 0));

                // Maps pixels to −1000..1000. Example: Width 100, e.X = 75 gives 75*2000/100 −
                // 1000 = 500. The top edge gives y = −1000, which becomes +1000 (forward) after
                // the negation in UpdateJoystickAxes.
                x = x * 2000 / picJoystickA.Width - 1000;
                y = y * 2000 / picJoystickA.Height - 1000;


                UpdateJoystickAxes(picJoystickA, x, y);
            }
        }

        /// <summary>
        /// Leaving the pad or releasing the button recentres the stick and sends (0, 0), stopping
        /// the robot.
        /// </summary>
        private void picJoystickA_MouseLeave(object sender, EventArgs e)
        {
            UpdateJoystickAxes(picJoystickA, 0, 0);
        }

        private void picJoystickA_MouseUp(object sender, MouseEventArgs e)
        {
            picJoystickA_MouseLeave(sender, e);
        }

        #endregion

        /// <summary>
        /// Closing needs a Yes. Game controllers are disposed only when the close goes ahead.
        /// </summary>
        private void ControlForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MessageBox.Show("Quit CSR Simulator?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.No)
                e.Cancel = true;
            else
                if (game_controlers != null) game_controlers.Dispose();

        }



        /// <summary>
        /// Starts a match from Ready or GameEnd. GameEnd is first reset through Enter_Ready. World1
        /// goes straight to Enter_World1. Otherwise a virtual (World2) match starts, with an extra
        /// real-robot setup step for CoSpace games. It then resets the scoreboard and quit flags
        /// and refreshes the buttons.
        /// </summary>
        void StartGame()
        {
            // On the iCOOL platform the match cannot start until the blue virtual robot has an AI
            // file.
            if (PlatformSlectionForm.bICOOL)
                if (allEntities.Virtual_Blue.AI_File == null || allEntities.Virtual_Blue.AI_File.Length < 1)
                {
                    RscSYS.Show("AI file isn't loaded", "没装载程序"); return;
                }
            
            if (GameInfo.game_state == GameState.GameEnd) Enter_Ready();
            if (GameInfo.World == GameWorld.World1)
            {
                Enter_World1();
            }
            else
            {
                //------CoSpace--Link--Forcing
                if ( GameInfo.bCoSpaceGame)
                {
                    PB_VirtualBlue_Click(null, null);

                    // The real-robot configuration dialog is modal. Cancelling it aborts the start
                    // before any state changes.
                    RealbotConfigForm realCfgFrm = new RealbotConfigForm(allEntities);
                    realCfgFrm.ShowDialog();

                    if (realCfgFrm.DialogResult == DialogResult.Cancel) return;

                    // Stopping both real robots before Play restarts them from a clean state.
                    // Teleport flags are cleared so PlayGame will resume them after a pause.
                    allEntities.Real_Blue.Stop();
                    allEntities.Real_Red.Stop();
                    allEntities.Real_Blue.Play();
                    allEntities.Real_Red.Play();

                    GameInfo.BlueTeam.RobA.bTeleported = false;
                    GameInfo.RedTeam.RobA.bTeleported = false;

                    allEntities.Virtual_Blue.SetPose(new Vector3(1.0f * 1000, 0 * 1000, 1.0f * 1000), new Vector3(0, 0, 0));
                    allEntities.Virtual_Red.SetPose(new Vector3(1.0f * 1000, 0 * 1000, 1.0f * 1000), new Vector3(0, 0, 0));

                }
                myLog.Log.Add("Single Virtual Competition(Blue Team:" + GameInfo.BlueTeam.Name + "; Red Team:" + GameInfo.RedTeam.Name + ")");
                myLog.Log.Add("Red Game Start:Red Score = " + GameInfo.RedTeam.Score + ";--" + GameInfo.elapse_time);
                myLog.Log.Add("Blue Game Start:Blue Score = " + GameInfo.BlueTeam.Score + ";--" + GameInfo.elapse_time);
                ResetGems(allEntities.CurField);
                GameInfo.GameStart_time = DateTime.Now;
                // Two successive clock reads, giving an elapsed time of about zero.
                GameInfo.elapse_time = DateTime.Now - DateTime.Now;

                Enter_World2();

                //------CoSpace--Link--Forcing
                if (GameInfo.bCoSpaceGame)
                {
                    // Repeated after Enter_World2 because its LoakAtField(2) places the robots at
                    // the stored Field 2 poses. This overrides those poses with the fixed CoSpace
                    // start point.
                    allEntities.Virtual_Blue.SetPose(new Vector3(1.0f * 1000, 0 * 1000, 1.0f * 1000), new Vector3(0, 0, 0));
                    allEntities.Virtual_Red.SetPose(new Vector3(1.0f * 1000, 0 * 1000, 1.0f * 1000), new Vector3(0, 0, 0));
                }
            }

              SBInfoRec.Clear();
              AddSBInfo(RobotID.Blue1, "Start  +100", "Blue team start game 100 points");
              AddSBInfo(RobotID.Red1, "Start  +100", "Blue team start game 100 points");


              GameInfo.RedTeam.bQuit = false;
              GameInfo.BlueTeam.bQuit = false;
              // In a CoSpace game, a team whose real robot is not communicating is marked as quit
              // through its Quit handler.
              if (GameInfo.bCoSpaceGame && !allEntities.Real_Blue.bCommunicating) lb_Blue_Quit_Click(null, null);
              if (GameInfo.bCoSpaceGame && !allEntities.Real_Red.bCommunicating) lb_Red_Quit_Click(null, null);


              if (PlatformSlectionForm.bICOOL)
              {
                  // On iCOOL the red team is always out of the match, and its virtual robot is
                  // parked at (100, 0.2, 100) with its current rotation.
                  GameInfo.RedTeam.bQuit = true;
                  allEntities.Virtual_Red.SetPose(new Vector3(100, 0.2f, 100), allEntities.Virtual_Red.Rotation);
              }

              if (PlatformSlectionForm.bICOOL) UpdateMapBKImage();

              UpdateButtons();

        }
        /// <summary>
        /// Appends one scoreboard record holding the robot ID and the short text.
        /// </summary>
        void AddSBInfo(RobotID rID, string sw_info, string sp_info)
        {
            SBInfoRec.Add(new SBInfoItem(rID, sw_info));
        }

        /// <summary>
        /// Zeroes every robot's speed. Real robots may be null and are skipped, but both virtual
        /// robots must exist.
        /// </summary>
        void StopAllRobots()
        {
            if (allEntities.Real_Blue != null) allEntities.Real_Blue.SetSpeed(0, 0);
            if (allEntities.Real_Red != null) allEntities.Real_Red.SetSpeed(0, 0);
            allEntities.Virtual_Blue.SetSpeed(0, 0);
            allEntities.Virtual_Red.SetSpeed(0, 0);
        }

        /// <summary>
        /// Resumes from Pause, or starts a new match from any other state. Resuming shifts the
        /// start time back by the elapsed time so the clock continues. Example: paused at 30 s,
        /// resumed at T, start becomes T − 30 s. It restores the state PauseGame saved and resumes
        /// only real robots that have not been teleported.
        /// </summary>
        void PlayGame()
        {
            if (GameInfo.game_state == GameState.Pause)
            {
                GameInfo.GameStart_time = DateTime.Now - GameInfo.elapse_time;
                GameInfo.game_state = cur_game_state;

                if (GameInfo.bCoSpaceGame && !GameInfo.BlueTeam.RobA.bTeleported) allEntities.Real_Blue.Play();
                if (GameInfo.bCoSpaceGame && !GameInfo.RedTeam.RobA.bTeleported) allEntities.Real_Red.Play();
            }
            else
                StartGame();
        }

        /// <summary>
        /// Pauses the real robots and halts all wheels. The current state is saved into
        /// cur_game_state before it is overwritten, because PlayGame restores it from there.
        /// </summary>
        void PauseGame()
        {
            if (allEntities.Real_Blue != null) allEntities.Real_Blue.Pause();
            if (allEntities.Real_Red != null) allEntities.Real_Red.Pause();

            StopAllRobots();
            cur_game_state = GameInfo.game_state;
            GameInfo.game_state = GameState.Pause;
        }

        /// <summary>
        /// Ends the match: the submit result is generated first, then the real robots are stopped,
        /// both virtual AIs are unloaded and wheels are zeroed. The state becomes GameEnd and the
        /// buttons are refreshed.
        /// </summary>
        void StopRobot_and_EndGame()
        {
            ICool_GenerateSumbitRusult();

            if (allEntities.Real_Blue != null) allEntities.Real_Blue.Stop();
            if (allEntities.Real_Red != null) allEntities.Real_Red.Stop();

            iGameEndCount = 32;

            allEntities.Virtual_Blue.UnLoadAI();
            allEntities.Virtual_Red.UnLoadAI();

            StopAllRobots();
            GameInfo.game_state = GameState.GameEnd;

            UpdateButtons();
        }


        /// <summary>
        /// Returns everything to the pre-match Ready state. A non-empty competition log is archived
        /// first, then the log and scoreboard are cleared, game info and gems are reset, and start
        /// positions are set on both fields. The camera moves to field 2 for CoSpace or World2
        /// games and to field 1 otherwise.
        /// </summary>
        void Enter_Ready()
        {
            StopAllRobots();
            if (myLog.Log.Count > 0)
            {
                string sdir = CSF.Get(CSFolder.LogsFolder);
                // The file name is built as day-month-year-hour-minute-second from separate
                // DateTime.Now reads.
                Archive.Save_XMLObj(myLog, typeof(CompetitionLog), sdir + "Competition-" + DateTime.Now.Day.ToString() + "-"
                    + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Hour.ToString()
                    + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString() + ".xml");
            }
            myLog.Log.Clear();
            SBInfoRec.Clear();
            GameInfo.game_state = GameState.Ready;

            GameInfo.InitGameInfo();
            ResetGems(allEntities.CurField);

            InitRobotStartPosition(allEntities.Field1);
            InitRobotStartPosition(allEntities.Field2);

            if (GameInfo.bCoSpaceGame ||GameInfo.World == GameWorld.World2)
                LoakAtField(2);
            else
                LoakAtField(1);

            // Agent poses are reset only when the current platform has moving objects in World 2.
            if (RscSYS.curPltfm.MovingObjInWorld2 > 0)
            {
                foreach (IAgent ent in allEntities.IAgents)
                    ent.ResetPose();
            }
        }
        /// <summary>
        /// Returns true when the match was stopped and reset to Ready. There is no confirmation
        /// while an AI DLL is loaded in SMAI_Form. Otherwise the user must answer Yes, and No
        /// returns false with nothing changed.
        /// </summary>
        bool StopGame()
        {
            if (SMAI_Form != null && SMAI_Form.AIDLL != null)
            {
                StopRobot_and_EndGame(); Enter_Ready();
                return true;
            }
            else
            {
                if (MessageBox.Show("Stop?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    StopRobot_and_EndGame(); Enter_Ready();

                    return true;
                }
                else return false;

            }
        }
        /// <summary>
        /// Same end-and-ready sequence as StopGame, always behind a Yes/No prompt.
        /// </summary>
        void ResetGame()
        {
            if (MessageBox.Show("Reset?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                StopRobot_and_EndGame(); Enter_Ready();
            }
        }
        /// <summary>
        /// Starts a World 1 match: sets the state, logs the teams and starting scores, resets gems
        /// and the timer, and makes Field1 current. The Enabled flags set here are then recomputed
        /// by UpdateButtons for the World1 state.
        /// </summary>
        void Enter_World1()
        {
            GameInfo.game_state = GameState.World1;


            myLog.Log.Add("CoSpace Competition(Blue Team:" + GameInfo.BlueTeam.Name + "; Red Team:" + GameInfo.RedTeam.Name + ")");

            myLog.Log.Add("Red Game Start:Red Score = " + GameInfo.RedTeam.Score + ";--" + GameInfo.elapse_time);
            myLog.Log.Add("Blue Game Start:Blue Score = " + GameInfo.BlueTeam.Score + ";--" + GameInfo.elapse_time);
            ResetGems(allEntities.CurField);
            GameInfo.GameStart_time = DateTime.Now;
            GameInfo.elapse_time = DateTime.Now - DateTime.Now;
            pB_GamePlay.Enabled = false;
            pB_AI.Enabled = false;

            allEntities.CurField = allEntities.Field1;
            pB_GameStop.Enabled = true;
            pB_GamePause.Enabled = true;
      
            UpdateButtons();
            UpdateMapBKImage();
        }

        /// <summary>
        /// Enters the World 2 state, prepares both blue and red robot slots for the virtual game,
        /// and moves robots and camera to field 2.
        /// </summary>
        void Enter_World2()
        {
            GameInfo.game_state = GameState.World2;
            GameInfo.BlueTeam.RobA.InitForVirtualGame();
            GameInfo.RedTeam.RobA.InitForVirtualGame();
            LoakAtField(2);
            UpdateButtons();
        }

        /// <summary>
        /// Points the virtual robots and camera at field 1 or 2. The field offset is the field's
        /// centre: (Dimension.X/2, 0, −Dimension.Y/2) plus the field position. Example: a 240×180
        /// field at the origin gives (120, 0, −90). Robots are placed at the poses stored in
        /// GameInfo for that field. If the field is missing the method returns before the camera
        /// and map update. For any other id only the pose-update reset and the view update run.
        /// </summary>
        void LoakAtField(int fid)
        {
            Vector3 hight_edge = new Vector3(0, 0, 0);
            // Pose updates to the AI are reset to mode 0 first, so field 1 always runs without
            // them.
            allEntities.Virtual_Blue.SetAIPoseUpdate(0);
            allEntities.Virtual_Red.SetAIPoseUpdate(0);
            if (fid == 1)
            {
                FieldDesigner fld = allEntities.Field1;
                if (fld == null) return;
                Vector3 myView = new Vector3(fld.field_info.Dimension.X / 2, 0, -fld.field_info.Dimension.Y / 2);
                myView = myView + new Vector3(fld.Position.X, fld.Position.Y, fld.Position.Z);
                allEntities.Virtual_Blue.SetFieldOffset(myView);
                allEntities.Virtual_Red.SetFieldOffset(myView);

                allEntities.Virtual_Blue.SetPose(GameInfo.BlueTeam.RobA.PosInFld1 + hight_edge, GameInfo.BlueTeam.RobA.RotInFld1);
                allEntities.Virtual_Red.SetPose(GameInfo.RedTeam.RobA.PosInFld1 + hight_edge, GameInfo.RedTeam.RobA.RotInFld1);
                allEntities.CurField = allEntities.Field1;
            }
            if (fid == 2)
            {
                FieldDesigner fld = allEntities.Field2;
                if (fld == null) return;
                Vector3 myView = new Vector3(fld.field_info.Dimension.X / 2, 0, -fld.field_info.Dimension.Y / 2);
                myView = myView + new Vector3(fld.Position.X, fld.Position.Y, fld.Position.Z);
                allEntities.Virtual_Blue.SetFieldOffset(myView);
                allEntities.Virtual_Red.SetFieldOffset(myView);

                allEntities.Virtual_Blue.SetPose(GameInfo.BlueTeam.RobA.PosInFld2 + hight_edge, GameInfo.BlueTeam.RobA.RotInFld2);
                allEntities.Virtual_Red.SetPose(GameInfo.RedTeam.RobA.PosInFld2 + hight_edge, GameInfo.RedTeam.RobA.RotInFld2);
                // Only on field 2 with a platform that has coordinates is pose feedback turned on:
                // mode 1 for RescueR and LineR, mode 2 for other apps.
                if (RscSYS.curPltfm.bHasCordinate)
                {
                    if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.RescueR || RscSYS.curPltfm.AppID == RscSYS.RSCAppID.LineR)
                    {
                        allEntities.Virtual_Blue.SetAIPoseUpdate(1);
                        allEntities.Virtual_Red.SetAIPoseUpdate(1);
                    }
                    else
                    {
                        allEntities.Virtual_Blue.SetAIPoseUpdate(2);
                        allEntities.Virtual_Red.SetAIPoseUpdate(2);
                    }
                }

                allEntities.CurField = allEntities.Field2;
            }


            allEntities.ViewUpdater.FieldID = fid;
            allEntities.ViewUpdater.UpdateCameraView();
            UpdateMapBKImage();
        }


        /// <summary>
        /// Colours a label green when selected and white otherwise. Disabled or hidden labels are
        /// left unchanged, so they keep their previous colour.
        /// </summary>
        private void UpdateLable(Label myLable, bool bSel)
        {
            if (!myLable.Enabled) return;
            if (!myLable.Visible) return;

            if (bSel)
                myLable.ForeColor = Color.FromArgb(60, 220, 60);
            else
                myLable.ForeColor = Color.White;
        }
        /// <summary>
        /// Picks the enabled or disabled bitmap from the control's current Enabled flag, so it must
        /// run after Enabled is final.
        /// </summary>
        private void UpdatePicBt(PictureBox PB, Bitmap PicEnabled, Bitmap PicDisabled)
        {
            if (PB.Enabled)
                PB.Image = PicEnabled;
            else
                PB.Image = PicDisabled;
        }
        /// <summary>
        /// Rebuilds the whole control panel from the game state. Everything is enabled first, then
        /// state rules disable controls, then quit teams lose their controls, then colours and
        /// images are applied. The order matters: the colour and image helpers read the final
        /// Enabled flags.
        /// </summary>
        private void UpdateButtons()
        {
            lable_CaptureBMP.Enabled = true;
            lable_Map_Camera.Enabled = true;
            lable_Map_Edit.Enabled = true;
            lable_Map_Map.Enabled = true;

            lb_Blue_Load.Enabled = true;
            lb_Blue_Relocate.Enabled = true;
            lb_Blue_Quit.Enabled = true;

            lb_Red_Load.Enabled = true;
            lb_Red_Relocate.Enabled = true;
            lb_Red_Quit.Enabled = true;

            lb_GameVirtual.Enabled = true;
            lb_GameCoSpace.Enabled = true;
            lb_GamePenalty.Enabled = true;

            pB_GamePlay.Enabled = true;
            pB_GamePause.Enabled = true;
            pB_GameStop.Enabled = true;
            pB_AI.Enabled = true;
            pB_AIDebug.Enabled = true;
            pB_GameReset.Enabled = true;

            lb_WorldA.Enabled = true;
            lb_WorldB.Enabled = true;

            picJoystickA.Enabled = true;

            

            // While a match is running, loading, mode and world switches, Play and the mouse
            // joystick are locked. On iCOOL, Pause and Penalty are locked too.
            if (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)
            {
                lb_Blue_Load.Enabled = false;
                lb_Red_Load.Enabled = false;
                lb_GameVirtual.Enabled = false;
                lb_GameCoSpace.Enabled = false;

                pB_GamePlay.Enabled = false;
                pB_AI.Enabled = false;

                lb_WorldA.Enabled = false;
                lb_WorldB.Enabled = false;

                picJoystickA.Enabled = false;

                if (PlatformSlectionForm.bICOOL)
                {
                    pB_GamePause.Enabled = false;
                    lb_GamePenalty.Enabled = false;
                }
                lable_CaptureBMP.Enabled = false;
                lable_Map_Camera.Enabled = false;
                lable_Map_Edit.Enabled = false;
                lable_Map_Map.Enabled = false;
                
            }
            else if (GameInfo.game_state == GameState.Pause)
            {
                lb_Blue_Load.Enabled = false;
                lb_Red_Load.Enabled = false;
                lb_GameVirtual.Enabled = false;
                lb_GameCoSpace.Enabled = false;

                pB_GamePause.Enabled = false;
                pB_AI.Enabled = false;

                lb_WorldA.Enabled = false;
                lb_WorldB.Enabled = false;

                lable_Map_Camera.Enabled = false;
                lable_Map_Edit.Enabled = false;
                lable_Map_Map.Enabled = false;

            }
            else if (GameInfo.game_state == GameState.Ready || GameInfo.game_state == GameState.GameEnd)
            {
                lb_GameCoSpace.Enabled = true;
                lb_GamePenalty.Enabled = false;

                pB_GamePause.Enabled = false;
                pB_GameStop.Enabled = false;
                pB_AIDebug.Enabled = false;

                // Leaving a match closes the robot debug window when it is open and the iCOOL
                // submit status is 0.
                if (RobotDebugForm.IsHandleCreated && !RobotDebugForm.IsDisposed && iCoolSumbitStatus == 0) //UI Window is active. 
                {
                    RobotDebugForm.Close();
                }

                if (GameInfo.bCoSpaceGame) lb_WorldA.Enabled = false;
            }

            // A team that has quit loses its Load, Relocate and Quit controls for the rest of the
            // match.
            if (GameInfo.BlueTeam.bQuit)
            {
                lb_Blue_Load.Enabled = false;
                lb_Blue_Relocate.Enabled = false;
                lb_Blue_Quit.Enabled = false;
            }
            if (GameInfo.RedTeam.bQuit)
            {
                lb_Red_Load.Enabled = false;
                lb_Red_Relocate.Enabled = false;
                lb_Red_Quit.Enabled = false;
            }


            UpdateLable(lb_Blue_Load, false);
            UpdateLable(lb_Blue_Relocate, false);
            UpdateLable(lb_Blue_Quit, false);
            UpdateLable(lb_Red_Load, false);
            UpdateLable(lb_Red_Relocate, false);
            UpdateLable(lb_Red_Quit, false);



            if (GameInfo.bCoSpaceGame)
            {
                UpdateLable(lb_GameVirtual, false);
                UpdateLable(lb_GameCoSpace, true);
            }
            else
            {
                UpdateLable(lb_GameVirtual, true);
                UpdateLable(lb_GameCoSpace, false);
            }

            UpdateLable(lb_GamePenalty, false);

            if (GameInfo.World == GameWorld.World1)
            {
                UpdateLable(lb_WorldA, true);
                UpdateLable(lb_WorldB, false);
            }
            else
            {
                UpdateLable(lb_WorldA, false);
                UpdateLable(lb_WorldB, true);
            }

            UpdatePicBt(pB_GamePlay, Properties.Resources.Game_Play_Normal, Properties.Resources.Game_Play_Disable);
            UpdatePicBt(pB_GamePause, Properties.Resources.Game_Pause_Normal, Properties.Resources.Game_Pause_Disable);
            UpdatePicBt(pB_GameStop, Properties.Resources.Game_Stop_Normal, Properties.Resources.Game_Stop_Disable);
            UpdatePicBt(pB_AI, Properties.Resources.Game_AI_Normal, Properties.Resources.Game_AI_Disable);
            UpdatePicBt(pB_AIDebug, Properties.Resources.Game_Debug_Normal, Properties.Resources.Game_Debug_Disable);
            UpdatePicBt(pB_GameReset, Properties.Resources.Game_Reset_Normal, Properties.Resources.Game_Reset_Disable);
            // On iCOOL, mode and world labels are always disabled after colouring, so they keep
            // the colours set above. The image buttons are unaffected.
            if (PlatformSlectionForm.bICOOL)
            {
                lb_GameVirtual.Enabled = false;
                lb_GameCoSpace.Enabled = false;
                lb_GamePenalty.Enabled = false;
                lb_WorldB.Enabled = false;
                lb_WorldA.Enabled = false;

            }
        }


        /// <summary>
        /// Lets the user choose the blue AI file, seeded with the current one. On OK the path is
        /// stored and the AI is loaded as team 1. On a load failure a message is shown and the team
        /// name is left unchanged, though the new path is already stored. Any exception is reported
        /// in a message box.
        /// </summary>
        void LoadAI_BLueA()
        {
            try
            {
                LoadAIForm LoadAIForm1 = new LoadAIForm(GameInfo.BlueTeam.RobA.AIFile, allEntities.Virtual_Blue);
                LoadAIForm1.SetTitle("Load AI --- Virtual Blue");

                if (LoadAIForm1.ShowDialog() == DialogResult.OK)
                {
                    GameInfo.BlueTeam.RobA.AIFile = LoadAIForm1.AIFile;
                    allEntities.Virtual_Blue.AI_TeamID = 1;
                    if (!allEntities.Virtual_Blue.LoadAI(GameInfo.BlueTeam.RobA.AIFile))
                    {
                        MessageBox.Show("Failed to Load " + GameInfo.BlueTeam.RobA.AIFile + ".");
                        return;

                    }
                    GameInfo.BlueTeam.Name = allEntities.Virtual_Blue.GetTeamName();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The red counterpart of LoadAI_BLueA, loading the chosen AI as team 2.
        /// </summary>
        void LoadAI_RedA()
        {
            try
            {
                LoadAIForm LoadAIForm1 = new LoadAIForm(GameInfo.RedTeam.RobA.AIFile, allEntities.Virtual_Red);
                LoadAIForm1.SetTitle("Load AI --- Virtual Red");

                if (LoadAIForm1.ShowDialog() == DialogResult.OK)
                {
                    GameInfo.RedTeam.RobA.AIFile = LoadAIForm1.AIFile;
                    allEntities.Virtual_Red.AI_TeamID = 2;
                    if (!allEntities.Virtual_Red.LoadAI(GameInfo.RedTeam.RobA.AIFile))
                    {
                        MessageBox.Show("Failed to Load " + GameInfo.RedTeam.RobA.AIFile + ".");
                        return;
                    }
                    GameInfo.RedTeam.Name = allEntities.Virtual_Red.GetTeamName();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Switches the view to the world in GameInfo.World. The robots' current poses are first
        /// stored as their poses for the other field (field 2 when World1 is selected, field 1 when
        /// World2 is). A robot that is out of the current field keeps its previously stored pose.
        /// </summary>
        void SelectWorld()
        {
            if (GameInfo.World == GameWorld.World1)
            {
                if (!IsOutOfField(allEntities.Virtual_Blue, allEntities.CurField))
                {
                    GameInfo.BlueTeam.RobA.PosInFld2 = allEntities.Virtual_Blue.Position;
                    GameInfo.BlueTeam.RobA.RotInFld2 = allEntities.Virtual_Blue.Rotation;
                }
                if (!IsOutOfField(allEntities.Virtual_Red, allEntities.CurField))
                {
                    GameInfo.RedTeam.RobA.PosInFld2 = allEntities.Virtual_Red.Position;
                    GameInfo.RedTeam.RobA.RotInFld2 = allEntities.Virtual_Red.Rotation;
                }
                LoakAtField(1);
            }

            if (GameInfo.World == GameWorld.World2)
            {
                if (!IsOutOfField(allEntities.Virtual_Blue, allEntities.CurField))
                {
                    GameInfo.BlueTeam.RobA.PosInFld1 = allEntities.Virtual_Blue.Position;
                    GameInfo.BlueTeam.RobA.RotInFld1 = allEntities.Virtual_Blue.Rotation;
                }
                if (!IsOutOfField(allEntities.Virtual_Red, allEntities.CurField))
                {
                    GameInfo.RedTeam.RobA.PosInFld1 = allEntities.Virtual_Red.Position;
                    GameInfo.RedTeam.RobA.RotInFld1 = allEntities.Virtual_Red.Rotation;
                }
                LoakAtField(2);
            }
        }

        


    }
}

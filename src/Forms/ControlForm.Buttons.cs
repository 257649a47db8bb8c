/*
 * Turns the control form's buttons, labels, keys and map clicks into changes on the shared
 * GameInfo state, on the robot entities held in allEntities and on the form's own layout, for a
 * match between a Blue and a Red robot. Penalty, relocate and quit actions move a virtual robot.
 * The reset or placing point is worked out relative to the current field's center, and the field
 * offset is added back before SetPose. Play, stop and the AI editing and loading actions unload or
 * load robot AI and then call UpdateButtons so the controls match the new state. Layout helpers
 * switch between a competition and a practice panel, and collapse or expand the map and sensor
 * panels by recomputing the form size from sizes captured on first use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVETIA.Rescue.Map;
using ZALVETIA.Rescue.Lib;
using CS.Base.Doc;
using Microsoft.Xna.Framework;
using Microsoft.Robotics.Simulation.Engine;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;

namespace ZALVETIA.Rescue
{
    public partial class ControlForm : System.Windows.Forms.Form
    {       
        #region Edit AI module
        /// <summary>
        /// Opens the AI editor dialog modally. Both virtual robots have their AI unloaded first,
        /// and both this form and scoreForm are hidden while the dialog is open. The editor form is
        /// created once and reused on later calls, so anything it holds, such as AIDLL, carries
        /// over between openings.
        /// </summary>
        private void EditAI()
        {
            // On vision platforms the user is asked first, and answering No leaves everything
            // untouched, including the robots' loaded AI.
            if (RscSYS.curPltfm.bHasVision == true)
            {
                if (MessageBox.Show(RscSYS.Get("For vision based Virtual robot AI, please use the AI template at 'MRDS Folder\\CS.C\\User\\Rescue\\CSR_AI\\' to develop. Continue develop real robot AI with this AI develop Panel?",
                                               "基于视觉的虚拟小车智能请利用目录下的模板'MRDS Folder\\CS.C\\User\\Rescue\\CSR_AI\\'开发。继续用当前开发工具开发实体机器人智能程序？"),
                                    RscSYS.Get("Continue","继续"), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }

            // Unloading happens before the editor opens, so no robot keeps running an AI whose
            // file the editor may rebuild.
            allEntities.Virtual_Red.UnLoadAI();
            allEntities.Virtual_Blue.UnLoadAI();


            // TopMost is dropped before hiding, so neither form stays above the modal editor.
            scoreForm.TopMost = false;
            this.TopMost = false;
            scoreForm.Hide();
            this.Hide();

            if (SMAI_Form == null) {
                SMAI_Form = new RED_StateMachine.RED_StateMachineForm(AIFormString);
            }
            SMAI_Form.ShowDialog();

            // Restores both windows only after ShowDialog returns, that is, once the editor is
            // closed.
            scoreForm.TopMost = true;
            this.TopMost = true;
            scoreForm.Show();
            this.Show();
        }
        #endregion

        #region Button input
        /// <summary>
        /// Puts the robot back on the nearest reset point and freezes it by writing a tick count
        /// into the caller's PenaltyTime through ref. It also clears the team's unloading flag and
        /// stamps LastReplace_Time, and then posts a scoreboard message.
        /// </summary>
        private void PanaltyRobot(
            DIY_WheelWithArm_RobotEntity rob,
            RobotID robID,
            ref int PenaltyTime,
            String RobStr)
        {
            FieldDesigner field = allEntities.CurField;
            // Reset points are searched in field-local coordinates, so the field's X and Z
            // position is subtracted first. Y is left at 0 so the height is not shifted. For a
            // field at X=10, Z=-5 and a robot at (12, 0.1, -3), the search gets (2, 0.1, 2).
            Vector3 CenterOffSet = new Vector3(allEntities.CurField.Position.X, 0, allEntities.CurField.Position.Z);
            Vector4 ResetInfo = field.FindNearestResetPoint(rob.Position - CenterOffSet,
                                                            rob.Rotation,
                                                            GetOppoRobotPos(robID, GetGemPoses()),
                                                            false);

            // X, Y and Z of the result give the field-local position and W gives the heading,
            // which is applied as the rotation about Y.
            rob.SetPose(new Vector3(ResetInfo.X, ResetInfo.Y, ResetInfo.Z) + CenterOffSet, new Vector3(0, ResetInfo.W, 0));
            // PenaltyTime is counted in update ticks, so the fixed 9000 is divided by the update
            // interval. With an Interval of 50 this gives 180 ticks, and with 100 it gives 90.
            PenaltyTime = 9000 / MyUpdate.Interval;
            // Any robot ID other than Blue1 is treated as the Red robot here.
            if (robID == RobotID.Blue1)
            {
                GameInfo.BlueTeam.RobA.bUnloadingGem = false;
                GameInfo.BlueTeam.RobA.LastReplace_Time = DateTime.Now;
            }
            else
            {
                GameInfo.RedTeam.RobA.bUnloadingGem = false;
                GameInfo.RedTeam.RobA.LastReplace_Time = DateTime.Now;
            }
            if (robID == RobotID.Blue1)
                AddSBInfo(robID, "Penalty, Frozen 10sec", "Blue team penalty. Frozen 10 seconds.");
            else
                AddSBInfo(robID, "Penalty, Frozen 10sec", "Red team penalty. Frozen 10 seconds.");
        }
        

        /// <summary>
        /// Applies a penalty to the virtual Red robot, passing its PenaltyTime field by reference
        /// so PanaltyRobot can set it.
        /// </summary>
        private void Penalty_Red()
        {
            PanaltyRobot(allEntities.Virtual_Red,
                         RobotID.Red1,
                         ref GameInfo.RedTeam.RobA.PenaltyTime,
                         "Red");

        }
        
        /// <summary>
        /// Applies a penalty to the virtual Blue robot, the same way as Penalty_Red.
        /// </summary>
        private void Penalty_Blue()
        {
            PanaltyRobot(allEntities.Virtual_Blue,
                         RobotID.Blue1,
                         ref GameInfo.BlueTeam.RobA.PenaltyTime,
                         "Blue");
        }

        /// <summary>
        /// Static, so the lock and the flag below are shared by every ControlForm instance.
        /// </summary>
        static Object _MSGLock = new object();
        static bool bInRelocate = false;

        /// <summary>
        /// Moves the virtual Blue robot to the nearest reset point. With bShowDialog false it does
        /// so without asking and without a freeze. With true it first asks for confirmation, and
        /// after relocating it sets the freeze time.
        /// </summary>
        private void Relocate_BlueA(bool bShowDialog)
        {
            lock (_MSGLock)
            {
                // Monitor locks are reentrant, so a nested call on the same thread would pass the
                // lock, for example one made while the modal dialog below pumps messages. The flag
                // makes such a call return at once.
                if (bInRelocate == true) return;
                bInRelocate = true;

                FieldDesigner field = allEntities.CurField;

                DIY_WheelWithArm_RobotEntity rob = allEntities.Virtual_Blue;
                RobotID robID = RobotID.Blue1;
                GameRobot curRob = GameInfo.BlueTeam.RobA;


                Vector3 CenterOffSet = new Vector3(allEntities.CurField.Position.X, 0, allEntities.CurField.Position.Z);
                // bRelocate starts true only when no dialog is wanted. Otherwise the user's answer
                // decides.
                bool bRelocate = !bShowDialog;
                if (bRelocate == false)
                {
                    // Under ICOOL the prompt shows how many relocations were already used. The
                    // count rises only when the user confirms, and pB_GamePlay_Click resets it to
                    // 0.
                    if (PlatformSlectionForm.bICOOL == true)
                    {
                        bRelocate = (RscSYS.Show("Virtual Blue : Relocate?\r\n\r\n(Allowed to rolocate up to 3 times, already relcoted "+ ICOOL_Relocate_Count+" times.)",
                                                     "重置蓝色机器人? \r\n\r\n每场比赛最多可重置3次，已经重置 "+ ICOOL_Relocate_Count + " 次。", 
                                                     RscSYS.Get("Confirm","重置"),
                                                     MessageBoxButtons.YesNo) == DialogResult.Yes);
                        if (bRelocate) ICOOL_Relocate_Count++;
                    }
                    else
                    {
                        bRelocate = RscSYS.Show("Virtual Blue : Relocate?", 
                                                "重置蓝色机器人?",
                                                RscSYS.Get("Confirm", "确认"),
                                                MessageBoxButtons.YesNo) == DialogResult.Yes;
                    }
                }

                if (bRelocate == true)
                {
                    // The time is stamped before the robot moves, and it is stamped only when a
                    // relocation actually happens.
                    GameInfo.BlueTeam.RobA.LastReplace_Time = DateTime.Now;
                                                    
                    Vector4 ResetInfo = field.FindNearestResetPoint(rob.Position - CenterOffSet,
                                                                    rob.Rotation,
                                                                    GetOppoRobotPos(robID, GetGemPoses()),
                                                                    true);
                    rob.SetPose(new Vector3(ResetInfo.X, ResetInfo.Y, ResetInfo.Z) + CenterOffSet, new Vector3(0, ResetInfo.W, 0));


                    // A relocation while the robot was depositing is reported and logged as a
                    // failed deposit. Otherwise it is reported as a plain relocation. The flag
                    // ends up false in both cases.
                    if (curRob.bUnloadingGem == true)
                    {
                        curRob.bUnloadingGem = false;
                        AddSBInfo(RobotID.Blue1, "Deposited unsuccessfully",
                                                 "Blue team deposited unsucessfully");
                        myLog.Log.Add("BlueA Unloading Failed.!Blue Score = " + GameInfo.BlueTeam.Score + ";--" + GameInfo.elapse_time);
                    }
                    else
                    {
                        curRob.bUnloadingGem = false;
                        AddSBInfo(RobotID.Blue1, "Relocated",
                                                 "Blue team Relocated");
                        myLog.Log.Add("BlueA Lack of Progress!Blue Score = " + GameInfo.BlueTeam.Score + ";--" + GameInfo.elapse_time);
                    }


                    // A freeze applies only to relocations the user asked for through the dialog.
                    // Automatic calls with bShowDialog false leave PenaltyTime unchanged.
                    if (bShowDialog == true)
                    {
                        curRob.PenaltyTime = 9000 / MyUpdate.Interval;
                    }
                }
                // Cleared inside the lock, so the next call, whether nested or later, can relocate
                // again.
                bInRelocate = false;
            }
        }

        /// <summary>
        /// Does the same steps for the virtual Red robot as Relocate_BlueA, but it asks through a
        /// plain MessageBox and keeps no ICOOL relocate count.
        /// </summary>
        private void Relocate_RedA(bool bShowDialog)
        {
            FieldDesigner field = allEntities.CurField;

            DIY_WheelWithArm_RobotEntity rob = allEntities.Virtual_Red;
            RobotID robID = RobotID.Red1;
            GameRobot curRob = GameInfo.RedTeam.RobA;


            Vector3 CenterOffSet = new Vector3(allEntities.CurField.Position.X, 0, allEntities.CurField.Position.Z);
            // Because of short-circuit evaluation, the dialog is shown only when bShowDialog is
            // true.
            if ((bShowDialog == false) || (MessageBox.Show("Virtual Red : Relocate?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes))
            {
                GameInfo.RedTeam.RobA.LastReplace_Time = DateTime.Now;
                Vector4 ResetInfo = field.FindNearestResetPoint(rob.Position - CenterOffSet,
                                                                rob.Rotation,
                                                                GetOppoRobotPos(robID, GetGemPoses()),
                                                                true);
                rob.SetPose(new Vector3(ResetInfo.X, ResetInfo.Y, ResetInfo.Z) + CenterOffSet, new Vector3(0, ResetInfo.W, 0));


                if (curRob.bUnloadingGem == true)
                {
                    curRob.bUnloadingGem = false;
                    AddSBInfo(RobotID.Red1, "Deposited unsuccessfully",
                                             "Red team deposited unsucessfully");
                    myLog.Log.Add("RedA Unloading Failed.!Red Score = " + GameInfo.RedTeam.Score + ";--" + GameInfo.elapse_time);
                }
                else
                {
                    curRob.bUnloadingGem = false;
                    AddSBInfo(RobotID.Red1, "Relocated",
                                             "Red team Relocated");
                    myLog.Log.Add("RedA Lack of Progress!Red Score = " + GameInfo.RedTeam.Score + ";--" + GameInfo.elapse_time);
                }


                if (bShowDialog == true)
                {
                    curRob.PenaltyTime = 9000 / MyUpdate.Interval;
                }
            }
        }

        /// <summary>
        /// Opens a new debug window only when the current one has no window handle, for example
        /// when it was never shown or has been closed. A window that is already open is left as it
        /// is. RobotDebugForm must already refer to an object, since it is read before any new one
        /// is made.
        /// </summary>
        private void ShowDebugInfo()
        {
            if (RobotDebugForm.IsHandleCreated == false)
            {
                RobotDebugForm = new RobotDebugInfo();
                RobotDebugForm.Show();
            }
        }

        /// <summary>
        /// Once confirmed, the Red team is marked as quit, and its robot keeps its rotation but is
        /// parked at a fixed far point.
        /// </summary>
        private void QuitRed()
        {
            if (MessageBox.Show("Red team : Quit?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                GameInfo.RedTeam.bQuit = true;
                allEntities.Virtual_Red.SetPose(new Vector3(100, 0.2f, 100), allEntities.Virtual_Red.Rotation);
            }
        }
        private void QuitBlue()
        {
            if (MessageBox.Show("Blue team : Quit?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                GameInfo.BlueTeam.bQuit = true;
                // Blue is parked at X=99, one unit from Red's X=100, so the two parked robots do
                // not land on the same point.
                allEntities.Virtual_Blue.SetPose(new Vector3(99, 0.2f, 100), allEntities.Virtual_Blue.Rotation);
            }
        }

        #endregion
        

        private void pB_GamePlay_Click(object sender, EventArgs e)
        {
            // The ICOOL relocate limit counts per game, so the counter restarts whenever play is
            // pressed, including the automatic start in pB_AI_Click.
            ICOOL_Relocate_Count = 0;
            PlayGame();
            UpdateButtons();
        }

        private void pB_GamePause_Click(object sender, EventArgs e)
        {
            PauseGame();
            UpdateButtons();
        }

        private void pB_GameStop_Click(object sender, EventArgs e)
        {
            // When StopGame reports false, the buttons are not refreshed and no robot is stopped.
            if (StopGame() == false) return;
            UpdateButtons();

            // Each robot entity may be absent, so each one is checked for null. Virtual robots
            // also lose their AI, while real robots are only stopped.
            if (allEntities.Virtual_Red != null)
            {
                allEntities.Virtual_Red.UnLoadAI();
                allEntities.Virtual_Red.Stop();
            }
            if (allEntities.Virtual_Blue != null)
            {
                allEntities.Virtual_Blue.UnLoadAI();
                allEntities.Virtual_Blue.Stop();
            }
            if (allEntities.Real_Blue != null) allEntities.Real_Blue.Stop();
            if (allEntities.Real_Red != null)  allEntities.Real_Red.Stop();

        }

        private void pB_GameReset_Click(object sender, EventArgs e)
        {
            ResetGame();
            UpdateButtons();
        }

        /// <summary>
        /// Runs the practice flow. It selects the virtual Blue robot, unloads both AIs and opens
        /// the editor. If the editor then holds an AI file, it switches to the practice panel,
        /// loads that file into the robot chosen by bTestingBlue and starts the game.
        /// </summary>
        private void pB_AI_Click(object sender, EventArgs e)
        {
            // Calling the selection handler with null arguments makes the virtual Blue robot the
            // selected one, just as a click would.
            PB_VirtualBlue_Click(null, null);
            if (allEntities.Virtual_Blue != null) allEntities.Virtual_Blue.UnLoadAI();
            if (allEntities.Virtual_Red != null) allEntities.Virtual_Red.UnLoadAI();

            EditAI();

            UpdateButtons();

            // Returning here leaves both robots without AI, because they were unloaded above, and
            // the game is not started.
            if (SMAI_Form == null) return;
            if (SMAI_Form.AIDLL == null) return;

            // The sender is passed so the handler behaves as for a real click. The handler itself
            // does nothing if the practice panel is already shown.
            lb_PracricePanel_Click(lb_PracricePanel,null);

            // bTestingBlue picks the robot that receives the editor's file. On a load failure the
            // user is told and the game is not started. On success, the team name is read back
            // from the loaded AI.
            if (SMAI_Form.bTestingBlue == true)
            {
                GameInfo.BlueTeam.RobA.AIFile = SMAI_Form.AIDLL;
                if (allEntities.Virtual_Blue.LoadAI(GameInfo.BlueTeam.RobA.AIFile) == false)
                {
                    MessageBox.Show("Failed to Load " + GameInfo.BlueTeam.RobA.AIFile + ".");
                    return;
                }
                GameInfo.BlueTeam.Name = allEntities.Virtual_Blue.GetTeamName();
            }
            else
            {
                GameInfo.RedTeam.RobA.AIFile = SMAI_Form.AIDLL;
                if (allEntities.Virtual_Red.LoadAI(GameInfo.RedTeam.RobA.AIFile) == false)
                {
                    MessageBox.Show("Failed to Load " + GameInfo.RedTeam.RobA.AIFile + ".");
                    return;
                }
                GameInfo.RedTeam.Name = allEntities.Virtual_Red.GetTeamName();
            }            
            // Starting through the Play handler also resets the ICOOL relocate count and refreshes
            // the buttons.
            pB_GamePlay_Click(null, null);
        }

        private void pB_AIDebug_Click(object sender, EventArgs e)
        {
            ShowDebugInfo();
            UpdateButtons();
        }

        /// <summary>
        /// Clears any AI file left in the editor before loading the Blue AI the normal way. After
        /// that, pB_AI_Click goes on only if the editor sets AIDLL again.
        /// </summary>
        private void lb_Blue_Load_Click(object sender, EventArgs e)
        {
            if (SMAI_Form != null) SMAI_Form.AIDLL = null;

            LoadAI_BLueA();
            UpdateButtons();      

            // The colour form is closed and the field set to null, so a later use has to create a
            // new one.
            if (ColorDef_Form != null)
            {
                ColorDef_Form.Close();
                ColorDef_Form = null;
            }
        }

        private void lb_Red_Load_Click(object sender, EventArgs e)
        {
            if (SMAI_Form != null) SMAI_Form.AIDLL = null;

            LoadAI_RedA();
            UpdateButtons();

            if (ColorDef_Form != null)
            {
                ColorDef_Form.Close();
                ColorDef_Form = null;
            }
        }

        /// <summary>
        /// Under ICOOL, a fourth relocation is refused with a message. Otherwise the relocation
        /// goes through the confirming path, which also sets the freeze time.
        /// </summary>
        private void lb_Blue_Relocate_Click(object sender, EventArgs e)
        {
            if (PlatformSlectionForm.bICOOL && ICOOL_Relocate_Count >= 3)
            {
                RscSYS.Show("Allowed to rolocate up to 3 times, already relcoted 3 times!", "每场比赛最多可重置3次.\r\n已用完3次重置！");
                return;
            }

            Relocate_BlueA(true);
            UpdateButtons();
        }

        private void lb_Red_Relocate_Click(object sender, EventArgs e)
        {
            Relocate_RedA(true);
            UpdateButtons();
        }

        private void lb_Blue_Quit_Click(object sender, EventArgs e)
        {
            QuitBlue();
            UpdateButtons();
            UpdateMapBKImage();
        }

        private void lb_Red_Quit_Click(object sender, EventArgs e)
        {
            QuitRed();
            UpdateButtons();
            UpdateMapBKImage();
        }

        /// <summary>
        /// Selecting the world that is already active does nothing, not even a button refresh.
        /// </summary>
        private void lb_WorldA_Click(object sender, EventArgs e)
        {
            if (GameInfo.World == GameWorld.World1)
            {
                return;
            }

            GameInfo.World = GameWorld.World1;
            SelectWorld();

            UpdateButtons();
        }

        private void lb_WorldB_Click(object sender, EventArgs e)
        {
            // Unlike lb_WorldA_Click, this one still refreshes the buttons when World2 is already
            // active. lb_GameCoSpace_Click relies on that, since it makes no refresh call of its
            // own.
            if (GameInfo.World == GameWorld.World2)
            {
                UpdateButtons();
                return;
            }

            GameInfo.World = GameWorld.World2;
            SelectWorld();

            UpdateButtons();
        }

        private void lb_GameVirtual_Click(object sender, EventArgs e)
        {
            GameInfo.bCoSpaceGame = false;
            UpdateButtons();
        }

        /// <summary>
        /// Setting the game-mode flag also forces World2, and the button refresh then happens
        /// through lb_WorldB_Click.
        /// </summary>
        private void lb_GameCoSpace_Click(object sender, EventArgs e)
        {
            GameInfo.bCoSpaceGame = true;
            lb_WorldB_Click(null , null);
        }

        /// <summary>
        /// The penalty dialog can select both teams at once. Blue is then penalized before Red.
        /// </summary>
        private void lb_GamePenalty_Click(object sender, EventArgs e)
        {
            PenaltyForm ppForm = new PenaltyForm();
            ppForm.ShowDialog();
            if (ppForm.bBlueA) Penalty_Blue();
            if (ppForm.bRedA) Penalty_Red();
            UpdateButtons();
        }

        /// <summary>
        /// Copies the current pose of every simulated Block object back into the two worlds' field
        /// object lists, and then writes the obstacle bitmaps from the updated data.
        /// </summary>
        private void UpdateVirtualEnv()
        {
            foreach (FieldObject fO in _VE.World1.FieldObjects)
            {
                if (fO.ObjType != FieldObjectType.Block) continue;
                // Each Block is matched to its simulated entity through the name "EO_" followed by
                // its ID. Objects without a matching entity keep their old values.
                string EntityName = "EO_" + fO.MyID;               
                foreach (TriangleMeshEnvironmentEntity en in allEntities.EnObjs)
                {
                    if (EntityName.Equals(en.State.Name) == false) continue;


                    // The field's CX and CY take the entity's X and Z, so the field's plane axes
                    // are world X and Z, and CV holds the height from world Y.
                    fO.CX = en.Position.X;
                    fO.CY = en.Position.Z;
                    fO.CV = en.Position.Y;

                    fO.rX = en.Rotation.X;
                    fO.rZ = en.Rotation.Z;
                    fO.Rot = en.Rotation.Y;
                    // Negative headings are moved into the 0 to 360 range, so -90 is stored as
                    // 270.
                    if (fO.Rot < 0) fO.Rot += 360;
                    break;
                }
            }

            foreach (FieldObject fO in _VE.World2.FieldObjects)
            {
                if (fO.ObjType != FieldObjectType.Block) continue;
                string EntityName = "EO_" + fO.MyID;
                foreach (TriangleMeshEnvironmentEntity en in allEntities.EnObjs)
                {
                    if (EntityName.Equals(en.State.Name) == false) continue;


                    // World2 objects are stored relative to Field2's position, while World1
                    // objects above are stored in raw world coordinates. With Field2 at X=50, an
                    // entity at X=53 is stored with CX=3.
                    fO.CX = en.Position.X - allEntities.Field2.Position.X;
                    fO.CY = en.Position.Z - allEntities.Field2.Position.Z;
                    fO.CV = en.Position.Y - allEntities.Field2.Position.Y;

                    fO.rX = en.Rotation.X;
                    fO.rZ = en.Rotation.Z;
                    fO.Rot = en.Rotation.Y;
                    if (fO.Rot < 0) fO.Rot += 360;
                    break;
                }
            }

            // Runs after both worlds are updated, so the bitmaps are drawn from the current poses.
            ObjToBMP ob = new ObjToBMP();
            ob.SaveObstacleBMP(Map_DesignDir + "Entity\\", _VE, Map_ObstacleBMP_A,Map_ObstacleBMP_B);
        }

        /// <summary>
        /// F1 opens help. Ctrl+F10 saves the field, and Ctrl+V shows the versions. The arrow keys
        /// then drive the selected robot, but not during ICOOL play.
        /// </summary>
        private void ControlForm_KeyDown(object sender, KeyEventArgs e)
        {                        
            if (e.KeyCode == Keys.F1)
            {
                bt_Help_Click(null, null);
            }
            // ModifierKeys must be exactly Control, so Ctrl+Shift+F10, for example, does nothing.
            if (((Control.ModifierKeys == Keys.Control) && (e.KeyCode == Keys.F10)))
            {
                DialogResult dr = MessageBox.Show("Update CoSpace Field?", "CoSpace Field", MessageBoxButtons.YesNo);
                if (dr == DialogResult.No) return;
                
                UpdateVirtualEnv();
                
                // The environment is saved to the map file first and only then zipped, so the
                // archive contains the freshly saved design.
                CLR.Archive.Save_XMLObj(_VE, typeof(VirtualEnv), Map_MapFile);
          
                CLR.Archive.ZipFolder(Map_ArchiveFile, Map_RootDir + "Design\\", CLR.Archive.GetMap());
            }
            if (((Control.ModifierKeys == Keys.Control) && (e.KeyCode == Keys.V)))
            {
                MessageBox.Show("Rescue RCAP Ver:" + RscSYS.RSCVersion + "   Core Ver :" + CSF.CoreVersion);
            }
            
            // Under ICOOL, manual driving is blocked while a world is being played. The F1 and
            // Ctrl shortcuts above still work.
            if((PlatformSlectionForm.bICOOL == true) && 
               ((GameInfo.game_state == GameState.World1) || (GameInfo.game_state == GameState.World2))) return;
            if ((e.KeyCode == Keys.Up) )
            {
                // The selected robot counts as virtual when its runtime type equals the virtual
                // Blue robot's type. Any other robot is cast to WheelBot_Real. The two values are
                // the left and right wheel speeds, so Up drives both wheels forward at 40.
                if (allEntities.SelectedRobot.GetType() == allEntities.Virtual_Blue.GetType())
                    ((DIY_WheelRobot_Entity)allEntities.SelectedRobot).SetSpeed(40, 40);
                else
                    ((WheelBot_Real)allEntities.SelectedRobot).SetSpeed(40, 40);
            }
            if ((e.KeyCode == Keys.Down))
            {
                if (allEntities.SelectedRobot.GetType() == allEntities.Virtual_Blue.GetType())
                    ((DIY_WheelRobot_Entity)allEntities.SelectedRobot).SetSpeed(-40, -40);
                else
                    ((WheelBot_Real)allEntities.SelectedRobot).SetSpeed(-40, -40);
            }
            // Opposite speeds of 20 turn the robot on the spot. Left runs the left wheel backward,
            // and Right, below, mirrors it.
            if ((e.KeyCode == Keys.Left) )
            {
                if (allEntities.SelectedRobot.GetType() == allEntities.Virtual_Blue.GetType())
                    ((DIY_WheelRobot_Entity)allEntities.SelectedRobot).SetSpeed(-20, 20);
                else
                    ((WheelBot_Real)allEntities.SelectedRobot).SetSpeed(-20, 20);
            }
            if ((e.KeyCode == Keys.Right))
            {
                if (allEntities.SelectedRobot.GetType() == allEntities.Virtual_Blue.GetType())
                    ((DIY_WheelRobot_Entity)allEntities.SelectedRobot).SetSpeed(20, -20);
                else
                    ((WheelBot_Real)allEntities.SelectedRobot).SetSpeed(20, -20);
            }
        }

        /// <summary>
        /// Switches to the competition layout, and does nothing if that layout is already shown. It
        /// highlights the active label, hides the practice-only AI controls, shows the match
        /// controls and moves Play, Pause and Stop to their competition positions.
        /// </summary>
        private void lb_CompetitionPanel_Click(object sender, EventArgs e)
        {
            if (bInPracricePanel == false) return;
            bInPracricePanel = false;
            lb_CompetitionPanel.ForeColor = Color.FromArgb(89, 255, 73);
            lb_CompetitionPanel.BackColor = Color.Gray;
            lb_PracricePanel.ForeColor = Color.White;
            lb_PracricePanel.BackColor = Color.FromArgb(80 ,80, 80);

            picJoystickA.Visible = false;
            pB_AI.Visible = false;
            pB_AIDebug.Visible = false;
            pB_GameReset.Visible = true;
            lb_GameCoSpace.Visible = true;
            lb_GamePenalty.Visible = true;
            lb_GameVirtual.Visible = true;

            // The three game buttons are spaced differently in the two layouts. The practice
            // positions are set in lb_PracricePanel_Click.
            pB_GamePlay.Location = new Point(12, 93);
            pB_GamePause.Location = new Point(52 , 93);
            pB_GameStop.Location = new Point(97, 93);

            // Platforms without World1 get a background without that area, and both game-mode
            // labels are hidden as well.
            if (RscSYS.curPltfm.bHasWorld1)
                panel_Game.BackgroundImage = Properties.Resources.Rescue_UI_ControlBGB;
            else
            {
                panel_Game.BackgroundImage = Properties.Resources.Rescue_UI_ControlBGB_NoWorld1;
                lb_GameCoSpace.Visible = false;
                lb_GameVirtual.Visible = false;
            }
            panel_Game.Invalidate();
        }

        /// <summary>
        /// Switches to the practice layout, the mirror image of lb_CompetitionPanel_Click. It shows
        /// the joystick and the AI buttons and hides reset, penalty and the game-mode labels.
        /// </summary>
        private void lb_PracricePanel_Click(object sender, EventArgs e)
        {
            if (bInPracricePanel == true) return;
            bInPracricePanel = true;
            lb_PracricePanel.ForeColor = Color.FromArgb(89, 255, 73);
            lb_PracricePanel.BackColor = Color.Gray;
            lb_CompetitionPanel.ForeColor = Color.White;
            lb_CompetitionPanel.BackColor = Color.FromArgb(80, 80, 80);

            picJoystickA.Visible = true;
            pB_AI.Visible = true;
            pB_AIDebug.Visible = true;
            pB_GameReset.Visible = false;
            lb_GameCoSpace.Visible = false;
            lb_GamePenalty.Visible = false;
            lb_GameVirtual.Visible = false;

            pB_GamePlay.Location = new Point(5, 93);
            pB_GamePause.Location = new Point(40, 93);
            pB_GameStop.Location = new Point(80, 93);

            panel_Game.BackgroundImage = Properties.Resources.Rescue_UI_ControlBGA;
            panel_Game.Invalidate();
        }

        /// <summary>
        /// Toggles the map panel and lays out both panels again. When the map is expanded on a
        /// platform with coordinates, it also re-applies the view currently chosen, camera or map,
        /// by calling that label's handler.
        /// </summary>
        private void pB_MapCtl_Click(object sender, EventArgs e)
        {
            bMapPanelExpanded = !bMapPanelExpanded;
            UpdateMapSensorPanel();

            if (bMapPanelExpanded && RscSYS.curPltfm.bHasCordinate)
            {
                if (bShowCSRCamera) label_Map_Camera_Click(null, null);
                else                label_Map_Map_Click(null, null);
            }
        }

        /// <summary>
        /// Places the selected virtual robot where the map was clicked. Clicks are ignored in
        /// camera view, when no map image is shown, and during ICOOL play. Real robots are never
        /// moved, and a team that has quit is not moved either.
        /// </summary>
        private void PB_FieldMap_MouseClick(object sender, MouseEventArgs e)
        {
            if (bShowCSRCamera) return;

            if (PB_FieldMap.BackgroundImage == null) return;
            if ((PlatformSlectionForm.bICOOL == true) && 
                ((GameInfo.game_state == GameState.World1) || (GameInfo.game_state == GameState.World2))) return;

            FieldDesigner field = allEntities.CurField;
            Vector3 pos;
            // The pixel position becomes a field-local point, and both axes are flipped. On a
            // 200-pixel-wide map, a click at X=50 gives -(0.25-0.5) = 0.25 of the field's X
            // dimension, and a click in the center gives 0.
            pos.X = -(((float)e.X / PB_FieldMap.Width) - 0.5f) * field.field_info.Dimension.X;
            pos.Z = -(((float)e.Y / PB_FieldMap.Height) - 0.5f) * field.field_info.Dimension.Y;
            // A fixed small height is used before the placing search. The rotation below is always
            // zero, so a placed robot always faces the same way.
            pos.Y = 0.06f;
            Vector3 CenterOffSet = new Vector3(allEntities.CurField.Position.X, 0, allEntities.CurField.Position.Z);
            Vector3 rot = new Vector3(0, 0, 0);
            if (allEntities.SelectedRobot == allEntities.Virtual_Blue)
            {
                if (GameInfo.BlueTeam.bQuit) return;
                // The clicked point is adjusted by FindNearestPoint_ForPlacing, which is given the
                // opponent's position, before the field offset is added back for SetPose.
                pos = field.FindNearestPoint_ForPlacing(pos, GetOppoRobotPos(RobotID.Blue1, GetGemPoses()));
                allEntities.Virtual_Blue.SetPose(pos + CenterOffSet, rot);

            }

            if (allEntities.SelectedRobot == allEntities.Virtual_Red)
            {
                if (GameInfo.RedTeam.bQuit) return;
                pos = field.FindNearestPoint_ForPlacing(pos, GetOppoRobotPos(RobotID.Red1, GetGemPoses()));
                allEntities.Virtual_Red.SetPose(pos + CenterOffSet, rot);
            }
        }


        /// <summary>
        /// Shows the map of the active field for the selected robot, or clears it when that robot
        /// cannot be placed from the map.
        /// </summary>
        private void UpdateMapBKImage()
        {
            // Real robots and virtual robots whose team has quit never get a map image. This is
            // also why the quit handlers call this method.
            if ((allEntities.SelectedRobot == allEntities.Real_Red) ||
              (allEntities.SelectedRobot == allEntities.Real_Blue) ||
              ((allEntities.SelectedRobot == allEntities.Virtual_Blue) && (GameInfo.BlueTeam.bQuit == true)) ||
              ((allEntities.SelectedRobot == allEntities.Virtual_Red) && (GameInfo.RedTeam.bQuit == true)))
            {
                PB_FieldMap.BackgroundImage = null;
                return;
            }
            // While a world is running or paused, a virtual robot that is not in the game gets no
            // map either.
            if ((
                (GameInfo.game_state == GameState.World1) || 
                (GameInfo.game_state == GameState.World2) ||
                (GameInfo.game_state == GameState.Pause)) )
            {
                if ((allEntities.SelectedRobot == allEntities.Virtual_Blue) && (GameInfo.BlueTeam.RobA.bInGame == false))
                {
                    PB_FieldMap.BackgroundImage = null;
                    return;
                }
                if ((allEntities.SelectedRobot == allEntities.Virtual_Red) && (GameInfo.RedTeam.RobA.bInGame == false))
                {
                    PB_FieldMap.BackgroundImage = null;
                    return;
                }
            }

            // FieldID 1 selects the first field's map. Any other value selects the second.
            if (allEntities.ViewUpdater.FieldID == 1) PB_FieldMap.BackgroundImage = allEntities.FieldMap1;
            else PB_FieldMap.BackgroundImage = allEntities.FieldMap2;
        }


        /// <summary>
        /// Lays out the map and sensor panels from the two expanded flags. A collapsed panel is 211
        /// by 18 pixels, and the form's height shrinks by the height each collapsed panel gives up.
        /// </summary>
        private void UpdateMapSensorPanel()
        {
            // The first call records the designer layout as the fully expanded baseline. It has to
            // run before any panel is collapsed, because every later size is computed from these
            // saved values.
            if (bFirstUpdateMapSensorPanel == true)
            {
                MapPanel_Location = panel_Map.Location;
                MapPanel_Size = panel_Map.Size;
                SensorPanel_Location = panel_Sensors.Location;
                SensorPanel_Size = panel_Sensors.Size;
                ControlFormSize = Size;
                bFirstUpdateMapSensorPanel = false;
            }

            panel_Map.Location = MapPanel_Location;
            if (bMapPanelExpanded == true)
            {
                pB_MapCtl.BackgroundImage = Properties.Resources.zoom_out_hightlight;
                panel_Map.Size = MapPanel_Size;
                panel_Sensors.Location = SensorPanel_Location;
                if (bSensorPanelExpanded == true)
                {
                    pB_SensorsCtl.BackgroundImage = Properties.Resources.zoom_out_hightlight;
                    panel_Sensors.Size = SensorPanel_Size;
                    Size = ControlFormSize;
                }
                else
                {
                    pB_SensorsCtl.BackgroundImage = Properties.Resources.zoom_in_normal;
                    panel_Sensors.Size = new Size(211, 18);
                    // With the sensors collapsed, the form loses the sensor panel's height apart
                    // from its 18-pixel strip. A 150-pixel sensor panel shrinks the form by 132.
                    Size = ControlFormSize - new Size(0, SensorPanel_Size.Height - 18);
                }
            }
            else
            {
                pB_MapCtl.BackgroundImage = Properties.Resources.zoom_in_normal;
                panel_Map.Size = new Size(211, 18);
                // With the map collapsed, the sensor panel moves up to sit directly under the
                // map's 18-pixel strip.
                panel_Sensors.Location = MapPanel_Location + new Size(0, 18);
                if (bSensorPanelExpanded == true)
                {

                    pB_SensorsCtl.BackgroundImage = Properties.Resources.zoom_out_hightlight;
                    panel_Sensors.Size = SensorPanel_Size;
                    Size = ControlFormSize - new Size(0, MapPanel_Size.Height - 18);
                }
                else
                {
                    pB_SensorsCtl.BackgroundImage = Properties.Resources.zoom_in_normal;
                    panel_Sensors.Size = new Size(211, 18);
                    // With both panels collapsed, a 200-pixel map and a 150-pixel sensor panel
                    // shrink the form by 200 + 150 - 28 = 322 pixels.
                    Size = ControlFormSize - new Size(0, MapPanel_Size.Height + SensorPanel_Size.Height - 28);
                }
            }
        }

        /// <summary>
        /// Toggles the sensor panel and applies the new layout, which also updates both zoom icons.
        /// </summary>
        private void pB_SensorsCtl_Click(object sender, EventArgs e)
        {
            bSensorPanelExpanded = !bSensorPanelExpanded;
            UpdateMapSensorPanel();
        }
    }
}

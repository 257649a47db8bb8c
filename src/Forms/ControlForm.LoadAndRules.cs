/*
 * Builds the simulated arena when the control window loads and applies the per-update game rules
 * that score the two virtual robots. The load handler creates the ground, fields, virtual and real
 * robots, the score board, a background port-polling thread and two UDP servers, then enables the
 * update timer. RobotGameInfoUpdate is the per-robot rule entry: it reads the robot's
 * RobSearchState to pick up objects, announce and start deposits, then checks swamp, blind area,
 * trap and out-of-field penalties, and finally scores pending deposits for both teams. The rule
 * methods share state through the GameRobot record (loaded objects, bUnloadingGem, bInSwampland,
 * PenaltyTime), scores passed by ref, the All_AIGems list and the bUnloadObjectStart array.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using CDI = CS.Device.ComPortInfo;

// Microsoft CCR and DSS Runtime

// Simulation namespaces
using Microsoft.Robotics.PhysicalModel;
using Microsoft.Robotics.Simulation.Physics;
using Microsoft.Robotics.Simulation.Engine;
using PM = Microsoft.Robotics.PhysicalModel;

using Vector3 = Microsoft.Xna.Framework.Vector3;
using ZALVETIA.Rescue.Lib;
using CS.Base.Doc;
using ZALVETIA.Rescue.Map;



namespace ZALVETIA.Rescue
{
	public partial class ControlForm : Form
	{
		#region Form Load
		/// <summary>
		/// Runs once when the window opens; every later rule method relies on the entities and
		/// fields created here.
		/// </summary>
		private void ControlForm_Load(object sender, EventArgs e)
		{
			// When the two keys differ, a shutdown message is posted to the event port and the
			// form closes without building any scene.
			if (!YourKey.Equals(MyKey))
			{
				OmMyShutDown MyShut = new OmMyShutDown();
				eventsPort.Post(MyShut);
				this.Close();
			}
			else
			{
				// Competition durations are copied from the current platform before anything else,
				// so timing is ready before the robots and timer start.
				GameInfo.CompetitionDuration_CS = CS.Base.Doc.RscSYS.curPltfm.CompetitionDuration_CS;
				GameInfo.CompetitionDuration_CS_Diff = CS.Base.Doc.RscSYS.curPltfm.CompetitionDuration_CS_Diff;
				GameInfo.CompetitionDuration_VR = CS.Base.Doc.RscSYS.curPltfm.CompetitionDuration_VR;
				game_controlers.SearchGameSticks();
				//reset 2 sticks indicator
				UpdateJoystickAxes(picJoystickA, 0, 0);

				// create ground
				BoxShapeProperties meshShader = new BoxShapeProperties(1000, new Pose(new PM.Vector3(0, 0, 0)), new PM.Vector3(100, 0.02f, 100));
				meshShader.DiffuseColor = new PM.Vector4(1, 1, 1, .0f);

				// The ground is a thin box, 100 by 0.02 by 100, raised slightly so its surface
				// sits just above zero height.
				SingleShapeEntity myGround = new SingleShapeEntity(new BoxShape(meshShader), new PM.Vector3(0, 0.009f, 0));
				myGround.State.Assets.DefaultTexture = CSF.Get(CSFolder.Graphics) + "RSC\\Background.jpg";

				// normal texture setting
				myGround.MeshScale = new PM.Vector3(1, 1, 1);

				// basic setting for Entity Data
				myGround.State.Flags = EntitySimulationModifiers.Kinematic;
				// Marked kinematic above, so physics forces do not move the ground.
				myGround.State.Name = "Forest";
				SimulationEngine.GlobalInstancePort.Insert(myGround);

				// Fields must exist before the view category is chosen: walled platforms use the
				// eight-view layout, the others the four-view one.
				LoadFields_M2016();
				if (CS.Base.Doc.RscSYS.curPltfm.bHasWall)
					allEntities.ViewUpdater.Category = Communication.AroundView.FOV8;
				else
					allEntities.ViewUpdater.Category = Communication.AroundView.FOV4_60;

				// Robot Game info
				AddCsBot_VirtualBlue(GameInfo.BlueTeam.RobA.PosInFld1, GameInfo.BlueTeam.RobA.RotInFld1);
				// Both virtual robots start at the first-field position and rotation stored in
				// their team's game info.
				AddCsBot_VirtualRed(GameInfo.RedTeam.RobA.PosInFld1, GameInfo.RedTeam.RobA.RotInFld1);


				// Real Robots
				AddRobot_Real(ref allEntities.Real_Blue, "Real Blue");
				AddRobot_Real(ref allEntities.Real_Red, "Real Red");

				Add_IAgent();

				// Entered only after every robot and agent has been added.
				Enter_Ready();


				// Finalize Setting
				bLoaded = true;
				// bLoaded is set before the blue virtual robot is selected and the GUI is
				// refreshed for the first time.
				allEntities.SelectedRobot = allEntities.Virtual_Blue;
				UpdateGUI_forFormLoad();

				//Show ScoreBoard
				scoreForm = new ScoreBoardForm();
				scoreForm.Show();

				// AI cameras start off here and are switched back on below only for the
				// RC_Optimized platform.
				allEntities.Virtual_Blue.bAICam = false;
				allEntities.Virtual_Red.bAICam = false;
				allEntities.ViewUpdater.UpdateCameraView();

				//Start Communication Device Detector
				Thread CSDev = new Thread(CSDevThread);
				// A background thread does not keep the process alive after the window closes.
				CSDev.IsBackground = true;
				CSDev.Start();

				
				// The update timer is enabled only after the scene, score board and device thread
				// are all in place.
				MyUpdate.Enabled = true;
				if (!CS.Base.Doc.RscSYS.curPltfm.bHasWorld1)
				{
					// Platforms without a first world switch straight to world B.
					lb_WorldB_Click(null, null);
				}

				if (CS.Base.Doc.RscSYS.curPltfm.AppID == CS.Base.Doc.RscSYS.RSCAppID.RC_Optimized)
				{
					allEntities.Virtual_Blue.bAICam = true;
					allEntities.Virtual_Red.bAICam = true;
					lable_CaptureBMP.Visible = true;
				}
				// Each virtual robot gets its own UDP server: blue on port 12678, red on 12679.
				ZALVETIA.Rescue.Lib.AI_UDPServer.StartBlue(12678, allEntities.Virtual_Blue);
				ZALVETIA.Rescue.Lib.AI_UDPServer.StartRed(12679, allEntities.Virtual_Red);
				// In this mode the form is forced into world B and the virtual game, and all game
				// and world selectors are then disabled so the user cannot change them.
				if (PlatformSlectionForm.bICOOL)
				{
					lb_WorldB_Click(lb_WorldB, null);
					lb_GameVirtual_Click(lb_GameVirtual, null);
					lb_GameVirtual.Enabled = false;
					lb_GameCoSpace.Enabled = false;
					lb_GamePenalty.Enabled = false;
					lb_WorldB.Enabled = false;
					lb_WorldA.Enabled = false;
				}
			}
		}
		#endregion

		//for comm device thread
		static void CSDevThread()
		{
			// Loops for the life of the process, refreshing COM port information every two seconds
			// and counting passes in DevThreadCount.
			while (true)
			{
				CDI.Update_COMPortsInfo();
				//check usb2serial
				System.Threading.Thread.Sleep(2000);
				DevThreadCount++;

				if ((DevThreadCount % FieldLength) == 2)
				{
				}
			}
		}



		#region GET & Display Sensor Values

		#region UpdateSensorValue_Virtual

		/// <summary>
		/// Copies the robot's sensor readings into the sensor controls one to one. A null robot, a
		/// failed read or a count that differs from sensorCC leaves every control unchanged.
		/// </summary>
		private void UpdateSensorValueGUI_Virtual(DIY_WheelWithArm_RobotEntity robot)
		{
			if (robot == null) return;
			int[] values;
			if (!robot.GetData(out values)) return;

			if (!(values.Length == sensorCC.Count)) return;
			for (int i = 0; i < (sensorCC.Count); i++)
			{
				sensorCC[i].Value = values[i];
			}
		}

		/// <summary>
		/// Same copy for a real robot; a length mismatch skips the update entirely instead of
		/// filling only part of the controls.
		/// </summary>
		private void UpdateSensorValueGUI_Real(WheelBot_Real robot, int rob_col)
		{
			if (robot == null) return;
			int[] values;
			if (!robot.GetData(out values)) return;

			if (!(values.Length == sensorCC.Count)) return;
			for (int i = 0; i < (sensorCC.Count); i++)
			{
				sensorCC[i].Value = values[i];
			}
		}


		private void UpdateSensorValueToGUI()
		{
			if (allEntities.SelectedRobot != null)
			{
				// A virtual robot is recognised by exact runtime type equality with the blue
				// virtual robot, while a real robot is matched by a substring of the type name.
				if (allEntities.SelectedRobot.GetType()
					== allEntities.Virtual_Blue.GetType())
				{
					UpdateSensorValueGUI_Virtual((DIY_WheelWithArm_RobotEntity)allEntities.SelectedRobot);
				}
				if ((allEntities.SelectedRobot.GetType().ToString()).Contains("WheelBot_Real"))
				{
					UpdateSensorValueGUI_Real((WheelBot_Real)allEntities.SelectedRobot, 1);
				}
			}
			// The sensor panel is repainted even when no robot is selected.
			pB_Sensors.Invalidate();
		}

		#endregion

		#endregion

		#region Helper Functions

		//Helpers

		public List<Vector3> GetGemPoses()
		{
			// Returns null rather than an empty list when the platform has no vision, so callers
			// must check for null.
			if (!CS.Base.Doc.RscSYS.curPltfm.bHasVision)
				return null;
			List<Vector3> aiGems = new List<Vector3>();
			foreach (AIGemInfo gem in All_AIGems)
			{
				if (gem.gem == null) continue;
				// Objects outside X from -20 to 20 are left out; collected objects are pushed 1600
				// units away in FoundTreasure, so they disappear from this list.
				if (gem.gem.Position.X > 20 || gem.gem.Position.X < -20)
				{
					continue;
				}				
				aiGems.Add(gem.gem.Position);
			}
			return aiGems;			
		}
		
		/// <summary>
		/// Compares positions in the ground plane only, with Y set to zero, and keeps the object
		/// nearest to either sensor point. It reports success when that distance is under 0.09; for
		/// example, left 0.12 and right 0.05 give 0.05, which succeeds. With no objects, min stays
		/// at 1000 and the result is false.
		/// </summary>
		bool DoesRobotFindObject(Vector3 left_CS,Vector3 Right_CS,out AIGemInfo FoundObject)
		{
			FoundObject = new AIGemInfo();
			DateTime curTime = DateTime.Now;

			Vector3 Pos_Left = new Vector3(left_CS.X, 0, left_CS.Z);
			Vector3 Pos_Right = new Vector3(Right_CS.X, 0, Right_CS.Z);

			float min = 1000;
			foreach (AIGemInfo gem in All_AIGems)
			{
				Vector3 Pos_Obj = gem.gem.Position; Pos_Obj.Y = 0;

				float dis2 = Vector3.Distance(Pos_Right, Pos_Obj);
				float dis1 = Vector3.Distance(Pos_Left, Pos_Obj);
				dis1 = dis1 > dis2 ? dis2 : dis1;
				if (min > dis1)
				{
					FoundObject = gem;
					min = dis1;
				}
			}
			if (min < 0.09) return true;
			return false;
		}

		/// <summary>
		/// Finds the nearest object of a given kind within 0.2 units and inside a cone of plus or
		/// minus 8 degrees around the robot's heading. FoundObject stays a fresh default when
		/// nothing matches.
		/// </summary>
		bool DoesRobotFindObject_Vision(Vector3 robPos, Vector3 robRot, int objtype, out AIGemInfo FoundObject)
		{
			FoundObject = new AIGemInfo();
			DateTime curTime = DateTime.Now;

			Vector3 pos_robtmp = robPos;
			Vector3 Pos_Rob = new Vector3(pos_robtmp.X, 0, pos_robtmp.Z);

			float max = 20;
			foreach (AIGemInfo gem in All_AIGems)
			{
				Vector3 Pos_Obj = gem.gem.Position; Pos_Obj.Y = 0;
				float dis = Vector3.Distance(Pos_Rob, Pos_Obj);
				if (dis > 0.2) continue;
				int type = (int)gem.type;
				// Raw object types are mapped to the caller's numbering: 0, 1 and 2 become 1, 2
				// and 3; 3 and 4 both become 3; anything above 4 becomes 5; negative values stay
				// unchanged.
				if (type > 4 ) type = 5;
				else if (type > 2) type = 3;
				else if (type >= 0 ) type++;

				if (type != objtype)
					continue;

				// Bearing is Atan2 of the X and Z differences in degrees, minus the robot's Y
				// rotation, wrapped into the range -180 to 180. For example, an object at dx 0.1
				// and dz 0.1 lies at 45 degrees, so a robot yawed to 40 degrees sees it at 5
				// degrees and accepts it.
				double angle_360 = Math.Atan2(Pos_Obj.X - Pos_Rob.X, Pos_Obj.Z - Pos_Rob.Z);
				angle_360 = (angle_360 * 180 / Math.PI);
				double angle_4Q = angle_360 - robRot.Y;
				if (angle_4Q < -180) angle_4Q += 360;
				if (angle_4Q > 180) angle_4Q -= 360;

				if ((angle_4Q) > 8 ) continue;
				if ((angle_4Q) < -8 ) continue;

				if (dis < max)
				{
				    FoundObject = gem;
				    max = dis;
				}
			}
			// Only objects within 0.2 can lower max from 20, so any match at all returns true.
			if (max < 1f) return true;
			return false;
		}


		/// <summary>
		/// Runs when the robot reports Found. It tests the unload rule positions against all
		/// objects, rejects objects of the opposing colour, then collects the object, adds its
		/// score and records it in the team's load.
		/// </summary>
		void FoundTreasure(DIY_WheelWithArm_RobotEntity robot, ref int score, GameRobot GIR, RobotID robID)
		{
			AIGemInfo FoundObject;
			if (!DoesRobotFindObject(robot.RulePos_Unload.Left_CS_Pos, robot.RulePos_Unload.Right_CS_Pos, out FoundObject))
				return;
			if ((robID == RobotID.Blue1) && ((FoundObject.type == GemType.Red) || (FoundObject.type == GemType.RedSuper))) return;
			if ((robID == RobotID.Red1) && ((FoundObject.type == GemType.Blue) || (FoundObject.type == GemType.BlueSuper))) return;
			// Moving the object 1600 units away takes it out of play instead of deleting it, and
			// its coordinates then fall outside the range GetGemPoses reports.
			FoundObject.gem.SetPose(FoundObject.gem.Position + new Vector3(1600, 0, 1600));
			score = score + FoundObject.score;	
			GIR.LoadOneGem(FoundObject.score, FoundObject.type);
			if (robID == RobotID.Blue1)
			{
				myLog.Log.Add("BlueA  Find Treasure : Blue Score = " + GameInfo.BlueTeam.Score + ";  --" + GameInfo.elapse_time);
				AddSBInfo(RobotID.Blue1, "Found " + FoundObject.type + "  +" + FoundObject.score, "Blue team found a" + FoundObject.type + " object  +"+FoundObject.score+"points.");
				if ((FoundObject.type == GemType.BlueSuper) ||
					(FoundObject.type == GemType.Blue))
				{
					// Sounds are suppressed while bCountDown is set; the score and messages are
					// still recorded.
					if(!bCountDown) PlaySound("SuperTreasure.wav");
				}
				else
				{
					if (!bCountDown) PlaySound("Treasure.wav");
				}
				// The fully loaded notice appears only when the load count is exactly six after
				// this pickup.
				if (GIR.GetTotalGemNum() == 6)
					AddSBInfo(RobotID.Blue1, "Fully Loaded ", "Blue team is fully loaded");
			}
            if (robID == RobotID.Red1)
            {
				myLog.Log.Add("RedA Find Treasure : Red Score = " + GameInfo.RedTeam.Score + ";  --" + GameInfo.elapse_time);
				AddSBInfo(RobotID.Red1, "Found " + FoundObject.type + "  +" + FoundObject.score, "Red team found a" + FoundObject.type + " object +"+FoundObject.score+"points.");
				if ((FoundObject.type == GemType.Red) ||
					(FoundObject.type == GemType.RedSuper))
				{
					if (!bCountDown) PlaySound("SuperTreasure.wav");
				}
				else
				{
					if (!bCountDown) PlaySound("Treasure.wav");
				}
				if (GIR.GetTotalGemNum() == 6)
					AddSBInfo(RobotID.Red1, "Fully Loaded ", "Red team is fully loaded");
            }
		}

		/// <summary>
		/// Scores a deposit that UnloadTreasure has started. Nothing happens unless bUnloadingGem
		/// is set.
		/// </summary>
		void UpdateUnLoadedScore(DIY_WheelWithArm_RobotEntity robot, GameRobot GIR, ref int score, RobotID robID)
		{
			if (!GIR.bUnloadingGem) return;
			DateTime cur_Time = DateTime.Now;
			// Within six seconds of LastReplace_Time the pending deposit is dropped and searching
			// restarts; the check further down then fails because the flag is cleared.
			if ((DateTime.Now - GIR.LastReplace_Time).TotalSeconds < 6)
			{
				robot.StartSearch();
				GIR.bUnloadingGem = false;
			}

			// Robots outside plus or minus 20 in X or Z are not scored.
			if (robot.Position.X > 20 ||
				robot.Position.X < -20) return;
			if (robot.Position.Z > 20 ||
				robot.Position.Z < -20) return;

			FieldDesigner field = allEntities.CurField;
            FieldObjectType Attr_Right;
            FieldObjectType Attr_Left;
				// On the default RC_Optimized app, the red robot in World2 is tested against the
				// red object boxes. Every other case uses the common boxes, with positions taken
				// relative to the field origin.
				if ((CS.Base.Doc.RscSYS.GetDeafault_AppID() == CS.Base.Doc.RscSYS.RSCAppID.RC_Optimized) && (robot == allEntities.Virtual_Red) && (GameInfo.game_state == GameState.World2))
				{
					Attr_Right = field.IsInObjectBox_Red(robot.RulePos_Current.Right_CS_Pos.X - field.Position.X, robot.RulePos_Current.Right_CS_Pos.Z - field.Position.Z);
					Attr_Left = field.IsInObjectBox_Red(robot.RulePos_Current.Left_CS_Pos.X - field.Position.X, robot.RulePos_Current.Left_CS_Pos.Z - field.Position.Z);
				}
				else
				{
					Attr_Right = field.IsInObjectBox(robot.RulePos_Current.Right_CS_Pos.X - field.Position.X, robot.RulePos_Current.Right_CS_Pos.Z - field.Position.Z);
					Attr_Left = field.IsInObjectBox(robot.RulePos_Current.Left_CS_Pos.X - field.Position.X, robot.RulePos_Current.Left_CS_Pos.Z - field.Position.Z);
				}
			// Both sensor points must lie in a _1001 area and the deposit must still be pending.
			if ((Attr_Right == FieldObjectType._1001) && (Attr_Left == FieldObjectType._1001) && (GIR.bUnloadingGem))
			{
				string msg = "";
				LoadGem super_gem = GIR.GetSuperGem(robID, out msg);
				// On RC_TALRAZO, coloured super results are turned into Null with a fixed reward:
				// 180 for Blue or Red, 90 for BlueSuper or RedSuper. Null also stops a new object
				// from being placed below.
				if(CS.Base.Doc.RscSYS.curPltfm.AppID == CS.Base.Doc.RscSYS.RSCAppID.RC_TALRAZO)
				{
					if (super_gem.type == GemType.Blue)
					{ super_gem.type = GemType.Null; super_gem.reward = 180; }
					if (super_gem.type == GemType.Red)
					{ super_gem.type = GemType.Null; super_gem.reward = 180; }
					if (super_gem.type == GemType.BlueSuper)
					{ super_gem.type = GemType.Null; super_gem.reward = 90; }
					if (super_gem.type == GemType.RedSuper)
					{ super_gem.type = GemType.Null; super_gem.reward = 90; }
				}
				// The deposit adds the loaded objects' total plus the super reward; for example,
				// 30 loaded and a reward of 90 add 120. The first message reports only the 30.
				int gem_score = GIR.GetTotalGemScore();
                int depositscore = gem_score + super_gem.reward;
					score = score + depositscore;

				GIR.ClearLoadGems();
				GIR.bUnloadingGem = false;
				string teamname = "Blue";
				if (robID != RobotID.Blue1) teamname = "Red";
					AddSBInfo(robID, "Deposited successfully  +" + gem_score, teamname + " team deposited sucessfully, add " + gem_score + " points");
					if (!bCountDown) PlaySound("TreasureBox.wav");
				if (msg.Length > 0 && super_gem.reward > 0)
					AddSBInfo(robID, msg + " Deposited  +" + super_gem.reward, teamname + " team deposited " + msg + ", add " + super_gem.reward + " points");
				if ((super_gem.score > 0) && (super_gem.type != GemType.Null))
				{
					// A new object is placed only for a positive score and a non-Null type.
					PlaceSuperGem(super_gem.type);
					AddSBInfo(robID, super_gem.type + " created", teamname + " team created a " + super_gem.type + " object");
				}
			}
		}

		/// <summary>
		/// Announces the start of a deposit once, on entry to Unload_post, when both sensor points
		/// are in the same D_Start box and no deposit is already pending.
		/// </summary>
		void UnloadTreasureStart(DIY_WheelWithArm_RobotEntity robot, GameRobot GIR, RobotID robID)
		{
			FieldDesigner field = allEntities.CurField;
			FieldObjectType Attr_Right = FieldObjectType._1001;
            FieldObjectType Attr_Left = FieldObjectType._1001;
			if ((CS.Base.Doc.RscSYS.GetDeafault_AppID() == CS.Base.Doc.RscSYS.RSCAppID.RC_Optimized) && (robot == allEntities.Virtual_Red) && (GameInfo.game_state == GameState.World2))
			{
                Attr_Right = field.IsInObjectBox_Red(robot.RulePos_Current.Right_CS_Pos.X - field.Position.X, robot.RulePos_Current.Right_CS_Pos.Z - field.Position.Z);
                Attr_Left = field.IsInObjectBox_Red(robot.RulePos_Current.Left_CS_Pos.X - field.Position.X, robot.RulePos_Current.Left_CS_Pos.Z - field.Position.Z);
			}
			else
			{
                Attr_Right = field.IsInObjectBox(robot.RulePos_Current.Right_CS_Pos.X - field.Position.X, robot.RulePos_Current.Right_CS_Pos.Z - field.Position.Z);
                Attr_Left = field.IsInObjectBox(robot.RulePos_Current.Left_CS_Pos.X - field.Position.X, robot.RulePos_Current.Left_CS_Pos.Z - field.Position.Z);
			}
			// Points in different boxes, or in _1001, never count as a deposit start.
			if ((Attr_Right != Attr_Left) || (Attr_Right == FieldObjectType._1001)) return;

			if (Attr_Right == FieldObjectType.D_Start)
			{
				if (robID == RobotID.Blue1)
				{
                    if (!GIR.bUnloadingGem)
                        AddSBInfo(RobotID.Blue1, "Depositing...", "Blue team is depositing");
				}
                else if (robID == RobotID.Red1)
                {
                    if (!GIR.bUnloadingGem)
                        AddSBInfo(RobotID.Red1, "Depositing...", "Red team is depositing");
                }
			}

		}

        /// <summary>
        /// Runs when the robot reports Unloaded. It marks a deposit as pending if both points are
        /// in D_Start, and UpdateUnLoadedScore awards the points later.
        /// </summary>
        void UnloadTreasure(DIY_WheelWithArm_RobotEntity robot, ref int score, GameRobot GIR, RobotID robID)
		{
			FieldDesigner field = allEntities.CurField;
				FieldObjectType Attr_Right;
                FieldObjectType Attr_Left;
            if ((CS.Base.Doc.RscSYS.GetDeafault_AppID() == CS.Base.Doc.RscSYS.RSCAppID.RC_Optimized) && (robot == allEntities.Virtual_Red) && (GameInfo.game_state == GameState.World2))
			{
				Attr_Right = field.IsInObjectBox_Red(robot.RulePos_Current.Right_CS_Pos.X - field.Position.X, robot.RulePos_Current.Right_CS_Pos.Z - field.Position.Z);
                Attr_Left = field.IsInObjectBox_Red(robot.RulePos_Current.Left_CS_Pos.X - field.Position.X, robot.RulePos_Current.Left_CS_Pos.Z - field.Position.Z);
			}
			else
			{
				Attr_Right = field.IsInObjectBox(robot.RulePos_Current.Right_CS_Pos.X - field.Position.X, robot.RulePos_Current.Right_CS_Pos.Z - field.Position.Z);
                Attr_Left = field.IsInObjectBox(robot.RulePos_Current.Left_CS_Pos.X - field.Position.X, robot.RulePos_Current.Left_CS_Pos.Z - field.Position.Z);
			}
			if ((Attr_Right != Attr_Left) || (Attr_Right == FieldObjectType._1001)) return;
			if (Attr_Right == FieldObjectType.D_Start)
			{
				// A robot still serving a penalty cannot start a deposit, although the unload is
				// still logged.
				if(GIR.PenaltyTime <= 0)
                GIR.bUnloadingGem = true;
				if (robID == RobotID.Blue1)
				{
					myLog.Log.Add("BlueA  Unload Treasure : Blue Score = " + GameInfo.BlueTeam.Score + ";  --" + GameInfo.elapse_time);
				}
				else if (robID == RobotID.Red1)
				{
					myLog.Log.Add("RedA Unload Treasure : Red Score = " + GameInfo.RedTeam.Score + ";  --" + GameInfo.elapse_time);
				}
			}
		}

		/// <summary>
		/// On the bump field of platforms with coordinates, only the robot's centre is tested,
		/// against the field without its frame. Elsewhere the robot counts as out only when both
		/// sensor points are outside the framed field, so one point inside keeps it in.
		/// </summary>
		bool IsOutOfField(DIY_WheelWithArm_RobotEntity robot, FieldDesigner field)
		{
			bool is_bump = (field == allEntities.Field2) && (CS.Base.Doc.RscSYS.curPltfm.bHasCordinate);  // if the field has coordinate and is the bump field
			if (is_bump)
				return (allEntities.CurField.IsOutField_NoFrame(robot.Position.X - field.Position.X, robot.Position.Z - field.Position.Z));  // bump field position detection
			else
			{
				Vector3 leftPt = robot.RulePos_Current.Left_CS_Pos;
				Vector3 rightPt = robot.RulePos_Current.Right_CS_Pos;
				return (allEntities.CurField.IsOutField_WithFrame(leftPt.X - field.Position.X, leftPt.Z - field.Position.Z) &&
						allEntities.CurField.IsOutField_WithFrame(rightPt.X - field.Position.X, rightPt.Z - field.Position.Z));  // no bump filed position detection
			}
		}

		void TestingOutsideField(DIY_WheelWithArm_RobotEntity robot, ref int score, GameRobot GIR, RobotID robID)
		{
			// Robots with X above 100 are not checked.
			if ((robot.Position.X > 100 ))
				return;
			FieldDesigner field = allEntities.CurField;
			if (IsOutOfField(robot, field))
			{
				// Going out gives a penalty and cancels any pending deposit, announcing it as
				// unsuccessful.
				PanaltyRobot(robot, robID, ref GIR.PenaltyTime, "Outside");
				if (GIR.bUnloadingGem)
				{
					GIR.bUnloadingGem = false;
					if (robID == RobotID.Red1)
					{
						AddSBInfo(RobotID.Red1, "Deposited unsuccessfully", "Red team deposited unsucessfully");
						myLog.Log.Add("RedA Unloading Failed.!Red Score = " + GameInfo.RedTeam.Score + ";--" + GameInfo.elapse_time);
					}
					else
					{
					    AddSBInfo(RobotID.Blue1, "Deposited unsuccessfully", "Blue team deposited unsucessfully");
						myLog.Log.Add("BlueA Unloading Failed.!Blue Score = " + GameInfo.BlueTeam.Score + ";--" + GameInfo.elapse_time);
					}
				}
			}
		}

		/// <summary>
		/// Applies terrain effects, using sensor points relative to the field origin; one point in
		/// an area is enough to trigger it.
		/// </summary>
		void TestingTrap(DIY_WheelWithArm_RobotEntity robot, ref int score, GameRobot GIR, RobotID robID)
		{
			FieldDesigner field = allEntities.CurField;
			Vector3 leftPt = robot.RulePos_Current.Left_CS_Pos;
			Vector3 rightPt = robot.RulePos_Current.Right_CS_Pos;
			float lr_x = leftPt.X - field.Position.X;
			float lr_z = leftPt.Z - field.Position.Z;
			float rr_x = rightPt.X - field.Position.X;
			float rr_z = rightPt.Z - field.Position.Z;
			string teamName="Red ";
			if (robID == RobotID.Blue1) teamName = "Blue ";

			if ((field.IsInSwampLand(rr_x, rr_z) || field.IsInSwampLand(lr_x, lr_z)))
			{
				// Swamp limits speed to 0.2 of normal. The message and sound play only on entry,
				// because bInSwampland is set after the first pass.
				robot.SpeedRatio = 0.2f;
				if (!GIR.bInSwampland)
				{
					AddSBInfo(robID, "In Swampland, Speed Resticted", teamName + "team is driving in swampland. Speed restricted.");
					if (!bCountDown) PlaySound("Swampland.wav");
				}
				GIR.bInSwampland = true;
			}
			else
			{
				robot.SpeedRatio = 1.0f;
				GIR.bInSwampland = false;
			}

			// Blind areas are checked only on platforms that have them, and the notice likewise
			// fires only on entry.
			if (CS.Base.Doc.RscSYS.curPltfm.bHasBlindArea)
			{
				if (field.IsInBlindArea(rr_x, rr_z) || field.IsInBlindArea(lr_x, lr_z))
				{
					if (!robot.bInBlindArea)
					{
						AddSBInfo(robID, "Position info lost", teamName + "team position info lost!");
						if (!bCountDown) PlaySound("BlindZone.wav");
					}
					robot.bInBlindArea = true;
				}
				else
					robot.bInBlindArea = false;
			}

			// Traps cost the loaded objects' total score and empty the load; for example, 40
			// loaded reduces the score by 40. After the load is cleared the total is 0, so staying
			// in the trap costs nothing more.
			int gem_score = GIR.GetTotalGemScore();
			if (gem_score == 0) return;
			if (field.IsInTrap(rr_x, rr_z) || field.IsInTrap(lr_x, lr_z))
			{
				score = score - gem_score;
				AddSBInfo(robID, "In Trap  " + (-gem_score), teamName + "team drove in trap. Lose " + -gem_score + " points.");
				if (!bCountDown) PlaySound("Trap.wav");
                if (robID == RobotID.Blue1)
                {
                    myLog.Log.Add("BlueA  In Trap : Blue Score = " + GameInfo.BlueTeam.Score + ";  --" + GameInfo.elapse_time);
                }
                else if (robID == RobotID.Red1)
                {
                    myLog.Log.Add("RedA In Trap : Red Score = " + GameInfo.RedTeam.Score + ";  --" + GameInfo.elapse_time);
                }
				GIR.ClearLoadGems();

			}
		}

		/// <summary>
		/// Per-update rule entry for one virtual robot, skipped when the robot is null or bQuit is
		/// set. The order matters: pickups and deposit states are handled first, then terrain and
		/// boundary checks, then deposit scoring.
		/// </summary>
		void RobotGameInfoUpdate(DIY_WheelWithArm_RobotEntity robot, ref int score, GameRobot GIR, RobotID robID, bool bQuit)
		{
			if ((robot != null) && (!bQuit))
			{
				int Loaded_Num = GIR.GetTotalGemNum();

				// if the robot is searching for objects
                if (robot.RobSearchState == DIY_WheelWithArm_RobotEntity.SearchState.Found)
				{
					// At the load limit the find is ignored, but searching still restarts so the
					// Found state does not repeat.
					if (Loaded_Num < allEntities.CurField.field_info.MaxLoadGem)
						FoundTreasure(robot, ref score, GIR, robID);
					robot.StartSearch();
				}

				// This flag works as a one-shot trigger: it is re-armed in any state other than
				// Unload_post, so UnloadTreasureStart runs only on the first update in
				// Unload_post.
				if (robot.RobSearchState != DIY_WheelWithArm_RobotEntity.SearchState.Unload_post)
				{
					bUnloadObjectStart[(int)robID] = true;
				}
				if (bUnloadObjectStart[(int)robID] && robot.RobSearchState == DIY_WheelWithArm_RobotEntity.SearchState.Unload_post)
				{
					bUnloadObjectStart[(int)robID] = false;
					UnloadTreasureStart(robot, GIR, robID);
				}
				if(robot.RobSearchState == DIY_WheelWithArm_RobotEntity.SearchState.Unloaded)
				{
					UnloadTreasure(robot, ref score, GIR, robID);
					robot.StartSearch();
				}

				TestingTrap(robot, ref score, GIR, robID);
				TestingOutsideField(robot, ref score, GIR, robID);

				// Each call runs deposit scoring for both teams, not only for robID.
				UpdateUnLoadedScore(allEntities.Virtual_Blue, GameInfo.BlueTeam.RobA, ref GameInfo.BlueTeam.Score, RobotID.Blue1);
				UpdateUnLoadedScore(allEntities.Virtual_Red, GameInfo.RedTeam.RobA, ref GameInfo.RedTeam.Score, RobotID.Red1);
			}
		}

		#endregion
	}
}

/*
 * Builds the simulated competition scene and the sensor panel for the control form, driven by the
 * flags of the current platform in RscSYS.curPltfm. LoadFields_M2016 extracts the map archive,
 * reads the field description, creates two FieldDesigner fields and inserts their
 * TreasureHuntField, mesh and view entities into the simulation engine. It then blocks until both
 * treasure fields have updated once. UpdateGUI_forFormLoad adjusts controls for the platform,
 * fires the default click handlers and calls LoadConditionPanel, which rebuilds sensorCC from the
 * selected robot's interface. Helpers cover real robot creation, start poses, moving agents,
 * process runs, recursive deletion and unlocked bitmap loading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Robotics.Simulation.Engine;

using Microsoft.Xna.Framework;

using CS.Base.Doc;
using CS.Base.RobotDesign;
using ZALVETIA.Rescue.Map;
using ZALVETIA.Rescue.Lib;

namespace ZALVETIA.Rescue
{
    public partial class ControlForm : Form
    {
        #region Form Event

        /// <summary>
        /// Replaces the caller's robot variable only on success and returns true. A missing
        /// interface file or any exception shows a message box and returns false, leaving the
        /// variable as it was.
        /// </summary>
        private bool AddRobot_Real(ref WheelBot_Real robot, string rob_name)
        {
            try
            {
                RE_Interface inter = null;
                // The interface description path comes from the current platform, so each platform
                // can describe a different set of robot components.
                string robot_file = RscSYS.curPltfm.RDIFile;
                if (File.Exists(robot_file))
                    inter = (RE_Interface)CLR.Archive.Load_XMLObj(robot_file, typeof(RE_Interface));
                else
                {
                    MessageBox.Show("Failed to load robot interface file: " + robot_file);
                    return false;
                }
                robot = new WheelBot_Real(rob_name, new CS.Device.ComPara(), "012345", inter);

                // The entity state name is set to rob_name as well as being passed to the
                // constructor, so simulation lookups by name find this robot.
                robot.EntityState.Name = rob_name;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Loading DIY Wheel Robot : " + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Turns the field's stored start points into world positions for the A robot of each team.
        /// Example: field at (0,0,10), Virtual_Blue at Y 0.5 and a start point of (1,0,2,90) give
        /// position (1,0.51,12) and rotation (0,90,0). IDs other than 1 or 2 change nothing.
        /// </summary>
        private void InitRobotStartPosition(FieldDesigner field)
        {
            Vector4 V;

            // The offset's W is 0, so after the addition V.W still holds the start point's W,
            // which becomes the Y rotation. The Y comes from the blue virtual robot's height plus
            // 0.01.
            Vector4 FirldPosition = new Vector4(field.Position.X, allEntities.Virtual_Blue.Position.Y + 0.01f, field.Position.Z, 0);

            if (field.ID == 1)
            {
                V = field.field_info.StartPoint_BlueA + FirldPosition;
                GameInfo.BlueTeam.RobA.PosInFld1 = new Vector3(V.X, V.Y, V.Z);
                GameInfo.BlueTeam.RobA.RotInFld1 = new Vector3(0, V.W, 0);

                V = field.field_info.StartPoint_RedA + FirldPosition;
                GameInfo.RedTeam.RobA.PosInFld1 = new Vector3(V.X, V.Y, V.Z);
                GameInfo.RedTeam.RobA.RotInFld1 = new Vector3(0, V.W, 0);
            }
            else if (field.ID == 2)
            {
                V = field.field_info.StartPoint_BlueA + FirldPosition;
                GameInfo.BlueTeam.RobA.PosInFld2 = new Vector3(V.X, V.Y, V.Z);
                GameInfo.BlueTeam.RobA.RotInFld2 = new Vector3(0, V.W, 0);

                V = field.field_info.StartPoint_RedA + FirldPosition;
                GameInfo.RedTeam.RobA.PosInFld2 = new Vector3(V.X, V.Y, V.Z);
                GameInfo.RedTeam.RobA.RotInFld2 = new Vector3(0, V.W, 0);
            }

        }



        private TreasureHuntField Add_TreasureHuntField(FieldDesigner field)
        {
            // Field 1 always gets the TreasureHunt type; field 2 gets TreasureHunt_M2015 unless
            // the platform has walls.
            TreasureHuntField.FieldType FType = TreasureHuntField.FieldType.TreasureHunt_M2015;
            if (RscSYS.curPltfm.bHasWall || field.ID == 1) FType = TreasureHuntField.FieldType.TreasureHunt;

            TreasureHuntField tmpField = new TreasureHuntField(FType, field.field_info, field.Position);
            tmpField.State.Name = "TreasureHunt Field" + field.ID;
            // The field is marked Kinematic, so physics does not move it, and it is registered
            // with the engine under a name that includes the field ID.
            tmpField.State.Flags = Microsoft.Robotics.Simulation.Physics.EntitySimulationModifiers.Kinematic;
            SimulationEngine.GlobalInstancePort.Insert(tmpField);
            return tmpField;
        }

        /// <summary>
        /// Lays out a 14-row sensor panel with one red, green and blue trio at rows 6 to 8 and rows
        /// 3 to 5 disabled. Any other count leaves sensorCC untouched, so indexes 0 to 13 always
        /// exist when assigned. Without coordinates, rows 9 and 10 are disabled too and the spacing
        /// is wider.
        /// </summary>
        private void ResetSensorsBarPoses_OneCS()
        {
            if (RscSYS.curPltfm.bHasCordinate)
            {
                if (sensorCC.Count != 14) return;
                sensorCC[0].BarPos = new Point(64, 33); sensorCC[0].bSteadyColor = true;
                sensorCC[1].BarPos = new Point(64, 52); sensorCC[1].bSteadyColor = true;
                sensorCC[2].BarPos = new Point(64, 70); sensorCC[2].bSteadyColor = true;
                sensorCC[3].Enable = false;
                sensorCC[4].Enable = false;
                sensorCC[5].Enable = false;
                sensorCC[6].BarPos = new Point(64, 118); sensorCC[6].FillColor = Color.Red; sensorCC[6].TextBrush = Brushes.Red;
                sensorCC[7].BarPos = new Point(64, 138); sensorCC[7].FillColor = Color.Lime; sensorCC[7].TextBrush = Brushes.Lime;
                sensorCC[8].BarPos = new Point(64, 158); sensorCC[8].FillColor = Color.Blue; sensorCC[8].TextBrush = Brushes.Blue;
                sensorCC[9].BarPos = new Point(64, 203); sensorCC[9].bSteadyColor = true;
                sensorCC[10].BarPos = new Point(64, 224); sensorCC[10].bSteadyColor = true;
                sensorCC[11].Enable = false;
                sensorCC[12].BarPos = new Point(64, 262); sensorCC[12].bSteadyColor = true;
                sensorCC[13].BarPos = new Point(64, 297); sensorCC[13].bSteadyColor = true;

            }
            else
            {
                if (sensorCC.Count != 14) return;
                sensorCC[0].BarPos = new Point(64, 43); sensorCC[0].bSteadyColor = true;
                sensorCC[1].BarPos = new Point(64, 66); sensorCC[1].bSteadyColor = true;
                sensorCC[2].BarPos = new Point(64, 89); sensorCC[2].bSteadyColor = true;
                sensorCC[3].Enable = false;
                sensorCC[4].Enable = false;
                sensorCC[5].Enable = false;
                sensorCC[6].BarPos = new Point(64, 147); sensorCC[6].FillColor = Color.Red; sensorCC[6].TextBrush = Brushes.Red;
                sensorCC[7].BarPos = new Point(64, 171); sensorCC[7].FillColor = Color.Lime; sensorCC[7].TextBrush = Brushes.Lime;
                sensorCC[8].BarPos = new Point(64, 194); sensorCC[8].FillColor = Color.Blue; sensorCC[8].TextBrush = Brushes.Blue;
                sensorCC[9].Enable = false;
                sensorCC[10].Enable = false;
                sensorCC[11].Enable = false;
                sensorCC[12].BarPos = new Point(64, 244); sensorCC[12].bSteadyColor = true;
                sensorCC[13].BarPos = new Point(64, 287); sensorCC[13].bSteadyColor = true;
            }
        }
        /// <summary>
        /// Lays out a 13-row panel with two red, green and blue trios, at rows 3 to 5 and 6 to 8.
        /// Other counts are ignored. Without coordinates, rows 9 and 10 are disabled and the
        /// remaining rows are spaced further apart.
        /// </summary>
        private void ResetSensorsBarPoses_TwoCS()
        {

            if (RscSYS.curPltfm.bHasCordinate)
            {
                if (sensorCC.Count != 13) return;
                sensorCC[0].BarPos = new Point(64, 30);  sensorCC[0].bSteadyColor = true;
                sensorCC[1].BarPos = new Point(64, 46);  sensorCC[1].bSteadyColor = true;
                sensorCC[2].BarPos = new Point(64, 62);  sensorCC[2].bSteadyColor = true;
                sensorCC[3].BarPos = new Point(64, 97);  sensorCC[3].FillColor = Color.Red;  sensorCC[3].TextBrush = Brushes.Red;
                sensorCC[4].BarPos = new Point(64, 113); sensorCC[4].FillColor = Color.Lime; sensorCC[4].TextBrush = Brushes.Lime;
                sensorCC[5].BarPos = new Point(64, 129); sensorCC[5].FillColor = Color.Blue; sensorCC[5].TextBrush = Brushes.Blue;
                sensorCC[6].BarPos = new Point(64, 152); sensorCC[6].FillColor = Color.Red;  sensorCC[6].TextBrush = Brushes.Red;
                sensorCC[7].BarPos = new Point(64, 168); sensorCC[7].FillColor = Color.Lime; sensorCC[7].TextBrush = Brushes.Lime;
                sensorCC[8].BarPos = new Point(64, 184); sensorCC[8].FillColor = Color.Blue; sensorCC[8].TextBrush = Brushes.Blue;
                sensorCC[9].BarPos = new Point(64, 221); sensorCC[9].bSteadyColor = true;
                sensorCC[10].BarPos = new Point(64, 237); sensorCC[10].bSteadyColor = true;
                sensorCC[11].BarPos = new Point(64, 267); sensorCC[11].bSteadyColor = true;
                sensorCC[12].BarPos = new Point(64, 297); sensorCC[12].bSteadyColor = true;
            }
            else
            {
                if (sensorCC.Count != 13) return;
                sensorCC[0].BarPos = new Point(64, 33);  sensorCC[0].bSteadyColor = true;
                sensorCC[1].BarPos = new Point(64, 51);  sensorCC[1].bSteadyColor = true;
                sensorCC[2].BarPos = new Point(64, 69);  sensorCC[2].bSteadyColor = true;
                sensorCC[3].BarPos = new Point(64, 111); sensorCC[3].FillColor = Color.Red;  sensorCC[3].TextBrush = Brushes.Red;
                sensorCC[4].BarPos = new Point(64, 128); sensorCC[4].FillColor = Color.Lime; sensorCC[4].TextBrush = Brushes.Lime;
                sensorCC[5].BarPos = new Point(64, 146); sensorCC[5].FillColor = Color.Blue; sensorCC[5].TextBrush = Brushes.Blue;
                sensorCC[6].BarPos = new Point(64, 172); sensorCC[6].FillColor = Color.Red;  sensorCC[6].TextBrush = Brushes.Red;
                sensorCC[7].BarPos = new Point(64, 190); sensorCC[7].FillColor = Color.Lime; sensorCC[7].TextBrush = Brushes.Lime;
                sensorCC[8].BarPos = new Point(64, 208); sensorCC[8].FillColor = Color.Blue; sensorCC[8].TextBrush = Brushes.Blue;
                sensorCC[9].Enable = false;
                sensorCC[10].Enable = false;
                sensorCC[11].BarPos = new Point(64, 248); sensorCC[11].bSteadyColor = true;
                sensorCC[12].BarPos = new Point(64, 287); sensorCC[12].bSteadyColor = true;
            }

        }
        /// <summary>
        /// Rebuilds the sensor display list for the selected robot. Clearing first means that every
        /// early return leaves an empty list rather than rows for an earlier robot.
        /// </summary>
        private void LoadConditionPanel()
        {
            sensorCC.Clear();
            RE_Interface inter = new RE_Interface();
            if (allEntities.SelectedRobot == null) return;
            // The robot type is matched by the text of its type name, so only these two types
            // supply an interface. Any other robot keeps the empty RE_Interface and returns at the
            // next check if it has no components.
            if (allEntities.SelectedRobot.GetType().ToString().Contains("DIY_WheelWithArm_RobotEntity"))
            {
                inter = ((DIY_WheelWithArm_RobotEntity)allEntities.SelectedRobot).Get_RE_Interface();
            }
            else if (allEntities.SelectedRobot.GetType().ToString().Contains("WheelBot_Real"))
            {
                inter = ((WheelBot_Real)allEntities.SelectedRobot).Get_RE_Interface();
            }
            if (inter == null || inter.Components == null || inter.Components.Count == 0) return;
            // Rows are 24 pixels apart with coordinates and 28 without. GapPosY counts only the
            // rows that are shown.
            int GapPosY = 0, GapSensorsH = 24;
            int _startY = 10;
            if(!RscSYS.curPltfm.bHasCordinate)
                GapSensorsH = 28;
            // The loop runs from Bottom up to, but not including, GPSReceiver3. Components the
            // interface lacks add no row.
            for (int i = (int)COMPONENT_ENUM.Bottom; i < (int)COMPONENT_ENUM.GPSReceiver3; i++)
            {
                RE_Component comp = DIY_Helper.FindComponent(inter, (COMPONENT_ENUM)i);
                if (comp == null)
                {

                }
                else
                {
                    SensorDrawingInfo SDI = new SensorDrawingInfo();
                    // The component's own picture is used if the file exists. Otherwise the image
                    // comes from the state machine form by component number.
                    if (File.Exists(comp.PictureFile))
                        SDI.Img = new Bitmap(comp.PictureFile);
                    else
                        SDI.Img = RED_StateMachine.RED_StateMachineForm.GetComponentImage((int)comp.Component);
                    // Example: the third shown row (GapPosY 2) with 24-pixel spacing puts the
                    // image at y 58 and the label and bar at y 62.
                    SDI.ImgPos = new Point(16, _startY + GapPosY * GapSensorsH);
                    SDI.labelPos = new Point(48, _startY + 4 + GapPosY * GapSensorsH);
                    SDI.SensorName = comp.Name1;
                    SDI.Min = comp.Min;
                    SDI.Max = comp.Max;
                    SDI.BarPos = new Point(131, _startY + 4 + GapPosY * GapSensorsH);
                    SDI.DrawType = SensorDrawingType.ProgressBar;
                    // Without coordinates, GPS receivers 1 and 2 are still added but disabled, and
                    // GapPosY is not advanced. The next row therefore takes their position and row
                    // indexes stay in step with the layout tables.
                    if (!RscSYS.curPltfm.bHasCordinate && (i == (int)COMPONENT_ENUM.GPSReceiver1 || i == (int)COMPONENT_ENUM.GPSReceiver2))
                        SDI.Enable = false;
                    else
                        GapPosY++;
                    sensorCC.Add(SDI);
                }
            }

            // This overrides the computed bar positions only when exactly 13 rows were added; any
            // other count keeps the x-131 positions set above.
            ResetSensorsBarPoses_TwoCS();
        }
        private void UpdateCompetitionPanelControls()
        {
            switch (GameInfo.game_state)
            {
                case GameState.Ready:
                case GameState.World1:
                case GameState.World2:
                    break;
                case GameState.Pause:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Runs a program without the shell and returns its standard error text followed by its
        /// standard output. On any exception it shows the message and returns the message text
        /// instead, so callers cannot tell failure from output by type.
        /// </summary>
        private string ShellRun(string Application, string Argument, string WorkingDirectory)
        {
            try
            {
                using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                {
                    p.StartInfo.FileName = Application;
                    p.StartInfo.Arguments = Argument;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.WorkingDirectory = WorkingDirectory;
                    p.Start();
                    // Standard error is drained asynchronously while standard output is read to
                    // the end. This keeps the child from blocking on a full error pipe while this
                    // thread waits on the output pipe.
                    System.Threading.Tasks.Task<string> strError = p.StandardError.ReadToEndAsync();
                    string strResult = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return strError.Result + strResult;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// Deletes a directory tree depth first. Every file and directory error is swallowed, so a
        /// locked file leaves its directories in place without any report.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))//如果存在这个文件夹删除之
            {
                foreach (string d in Directory.GetFiles(path))
                {
                    try
                    {
                        // Normal attributes are set first so that read-only files can also be
                        // deleted.
                        File.SetAttributes(d, FileAttributes.Normal);
                        File.Delete(d);//直接删除其中的文件
                    }
                    catch
                    {
                    }
                }

                foreach (string d in Directory.GetDirectories(path))
                {
                    DeleteDirectory(d);
                }
                try
                {
                    Directory.Delete(path);//删除已空文件夹
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Must run before robots are placed and agents added, because it fills allEntities.Field1,
        /// Field2, the field maps and the entity lists. It ends only after both treasure fields
        /// report an update.
        /// </summary>
        private void LoadFields_M2016()
        {
            string curDir = CSF.Get(CSFolder.RSC_Binary);




            // Map_ArchiveFile is the current map's archive under the binary folder; the extraction
            // target is the fixed Map folder next to it.
            Map_ArchiveFile = curDir + RscSYS.curMap.MapFile;
            curDir = CSF.Get(CSFolder.RSC_Binary) + @"CS.C\RSC\Map\";



            //Unzip map files
            Map_RootDir = curDir;

            // When the power user marker file exists and the password dialog succeeds, the
            // existing extracted folder is kept as is. Otherwise it is wiped and extracted again
            // from the archive.
            bool bPowerUser = false;
            if (File.Exists(CSF.Get(CSFolder.RSC_Binary) + @"CS.C\RSC\SYS\CLR_PowerUser.sys"))
            {
                PasswordForm pf = new PasswordForm();
                pf.ShowDialog();
                if (pf.bOK) bPowerUser = true;
            }
            if (!bPowerUser)
            {
                DeleteDirectory(curDir);
                CLR.Archive.UnZipFolder(Map_ArchiveFile, curDir, CLR.Archive.GetMap());
            }
            curDir += "Design\\";
            Map_DesignDir = curDir;


            System.Threading.Thread.Sleep(200);
            // Field.fd is read as a VirtualEnv holding World1 and World2; both fields and their
            // objects are built from it.
            Map_MapFile = curDir + "Field.fd";
            _VE = (VirtualEnv)CLR.Archive.Load_XMLObj(Map_MapFile, typeof(VirtualEnv));

            allEntities.Field1 = new FieldDesigner();
            allEntities.Field1.field_info.BackGroundPic = curDir + @"FieldA\Background.bmp";
            // The background is loaded through LoadBitmapUnlocked, so the extracted file is not
            // held open by the bitmap.
            allEntities.FieldMap1 = LoadBitmapUnlocked(allEntities.Field1.field_info.BackGroundPic);
            allEntities.Field1.LoadField2016(ref _VE.World1, false);
            // Field 1 sits at the origin and field 2 at Z 10. World2 objects are offset by that
            // position below, but World1 objects are not.
            allEntities.Field1.Position = new Microsoft.Robotics.PhysicalModel.Vector3(0, 0, 0);
            allEntities.Field1.ID = 1;

            TreasureHuntField th1 = Add_TreasureHuntField(allEntities.Field1);
            allEntities.Field1.InitFieldMapInfo(curDir + @"FieldA\ObjectBox.bmp", curDir + @"FieldA\Trap.bmp", curDir + @"FieldA\SpecialZone.bmp", curDir + @"FieldA\SwampLand.bmp", curDir + @"FieldA\Obstacle.bmp", null);

            LoadGems(allEntities.Field1);
            // Without World1, field 1 stays in the simulation for physics but is set to
            // PhysicsOnly, as are its background and every entry now in All_AIGems, so it is not
            // drawn.
            if (!RscSYS.curPltfm.bHasWorld1)
            {
                th1.Flags = Microsoft.Robotics.Simulation.Engine.VisualEntityProperties.PhysicsOnly;
                if (th1.backPicEn != null)
                    th1.backPicEn.Flags = Microsoft.Robotics.Simulation.Engine.VisualEntityProperties.PhysicsOnly;
                foreach (AIGemInfo ai_item in All_AIGems)
                {
                    ai_item.gem.Flags = Microsoft.Robotics.Simulation.Engine.VisualEntityProperties.PhysicsOnly;
                }
            }

            allEntities.Field2 = new FieldDesigner();
            allEntities.Field2.field_info.BackGroundPic = curDir + @"FieldB\Background.bmp";
            allEntities.FieldMap2 = LoadBitmapUnlocked(allEntities.Field2.field_info.BackGroundPic);
            allEntities.Field2.LoadField2016(ref _VE.World2, RscSYS.curPltfm.bHasBlindArea);
            allEntities.Field2.Position = new Microsoft.Robotics.PhysicalModel.Vector3(0, 0, 10);
            allEntities.Field2.ID = 2;
            allEntities.CurField = allEntities.Field1;

            TreasureHuntField th2 = Add_TreasureHuntField(allEntities.Field2);
            // Only the Mock_Event2014_DemoFirst app passes the extra ObjectBoxR bitmap to field 2.
            if (RscSYS.GetDeafault_AppID() != RscSYS.RSCAppID.Mock_Event2014_DemoFirst)
                allEntities.Field2.InitFieldMapInfo(curDir + @"FieldB\ObjectBox.bmp", curDir + @"FieldB\Trap.bmp", curDir + @"FieldB\SpecialZone.bmp", curDir + @"FieldB\SwampLand.bmp", curDir + @"FieldB\Obstacle.bmp", null);
            else
                allEntities.Field2.InitFieldMapInfo(curDir + @"FieldB\ObjectBox.bmp", curDir + @"FieldB\Trap.bmp", curDir + @"FieldB\SpecialZone.bmp", curDir + @"FieldB\SwampLand.bmp", curDir + @"FieldB\Obstacle.bmp", curDir + @"FieldB\ObjectBoxR.bmp");

            LoadGems(allEntities.Field2);

            Map_ObstacleBMP_A = curDir + @"FieldA\Obstacle.bmp";
            Map_ObstacleBMP_B = curDir + @"FieldB\Obstacle.bmp";

            allEntities.CurField = allEntities.Field1;
            PB_FieldMap.BackgroundImage = allEntities.FieldMap1;
            PB_FieldMap.BackgroundImageLayout = ImageLayout.Stretch;
            allEntities.EnObjs = new List<TriangleMeshEnvironmentEntity>();

            if (RscSYS.curPltfm.bHasWorld1)
            {
                foreach (FieldObject oitem in _VE.World1.FieldObjects)
                {
                    // Only Entity objects become meshes. Each one gets a new Guid, stored back on
                    // the FieldObject and used in the entity name, so the mesh can be matched to
                    // its object.
                    if (oitem.ObjType != FieldObjectType.Entity) continue;
                    String tmpobj = curDir + @"Entity\" + _VE.GetObj(oitem.ObjID);
                    TriangleMeshEnvironmentEntity obj = new TriangleMeshEnvironmentEntity(new Microsoft.Robotics.PhysicalModel.Vector3(oitem.CX, oitem.CV, oitem.CY), tmpobj, null);
                    obj.Rotation = new Vector3(oitem.rX, oitem.Rot, oitem.rZ);

                    oitem.MyID = Guid.NewGuid();
                    obj.State.Name = "EO_" + oitem.MyID;
                    SimulationEngine.GlobalInstancePort.Insert(obj);
                    allEntities.EnObjs.Add(obj);
                }
            }

            foreach (FieldObject oitem in _VE.World2.FieldObjects)
            {
                if (oitem.ObjType != FieldObjectType.Entity) continue;
                TriangleMeshEnvironmentEntity obj = new TriangleMeshEnvironmentEntity(new Microsoft.Robotics.PhysicalModel.Vector3(oitem.CX + allEntities.Field2.Position.X, oitem.CV, oitem.CY + allEntities.Field2.Position.Z), curDir + @"Entity\" + _VE.GetObj(oitem.ObjID), null);

                obj.Rotation = new Vector3(oitem.rX, oitem.Rot, oitem.rZ);

                oitem.MyID = Guid.NewGuid();
                obj.State.Name = "EO_" + oitem.MyID;
                SimulationEngine.GlobalInstancePort.Insert(obj);
                allEntities.EnObjs.Add(obj);
            }

            allEntities.ViewUpdater = new ViewUpdateEntity();
            allEntities.ViewUpdater.State.Name = "ViewUpdater";
            SimulationEngine.GlobalInstancePort.Insert(allEntities.ViewUpdater);

            // Blocks the calling thread, polling every 10 ms with no timeout, until each treasure
            // field has updated at least once.
            while (th1.iUpdateCount < 1)
                System.Threading.Thread.Sleep(10);
            while (th2.iUpdateCount < 1)
                System.Threading.Thread.Sleep(10);
        }
        

        #region Proc

        /// <summary>
        /// Decodes from an in-memory copy of the file and returns a second bitmap drawn from it.
        /// The returned bitmap depends on neither the file nor the stream, and the stream-backed
        /// one is disposed at once.
        /// </summary>
        private Bitmap LoadBitmapUnlocked(string file_name)
        {
            using (Bitmap b = new Bitmap(new MemoryStream(File.ReadAllBytes(file_name))))
            {
                return new Bitmap(b);
            }
        }

        /// <summary>
        /// Order matters here: platform-dependent controls are set first. The click handlers,
        /// called with null sender and args, then apply the default panel, game and map views.
        /// LoadConditionPanel reads allEntities.SelectedRobot, which this method sets only when the
        /// platform has a real robot.
        /// </summary>
        private void UpdateGUI_forFormLoad()
        {
            if (RscSYS.curPltfm.bHasRealBot)
            {
                SelectRobot(allEntities.Virtual_Blue);
                UpdateRobotButtons();
            }
            else
            {
                PB_RealBlue.Visible = false;
                PB_RealRed.Visible = false;
                // When the real robot buttons are hidden, the virtual ones shift 15 pixels right
                // to fill the gap.
                PB_VirtualBlue.Location = new Point(PB_VirtualBlue.Location.X + 15, PB_VirtualBlue.Location.Y);
                PB_VirtualRed.Location = new Point(PB_VirtualRed.Location.X + 15, PB_VirtualRed.Location.Y);
            }

            if (!RscSYS.curPltfm.bHasWorld1)
            {
                lb_GameVirtual.Visible = false;
                lb_GameCoSpace.Visible = false;
                lb_WorldA.Visible = false;
                lb_WorldB.Visible = false;
                panel_RobotWorld.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.Rescue_UI_RobotBG_NoWorld1;
            }

            lb_PracricePanel_Click(null, null);
            LoadConditionPanel();
            if (RscSYS.curPltfm.bHasCordinate)
            {
                pB_Sensors.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.RS_MGUI_Sensors;
            }
            else
            {
                pB_Sensors.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.RS_MUI_Sensors_Primary;
            }

            lb_GameVirtual_Click(null, null);
            pB_MapCtl_Click(null, null);
            if (!RscSYS.curPltfm.bHasVision)
            {
                lable_Map_Camera.Visible = false;
                lable_Map_Map.Visible = false;
                lable_Map_Edit.Visible = false;
                // Without vision, the camera, map and edit labels are hidden, and the map box
                // moves 20 pixels left.
                PB_FieldMap.Location -= new Size(20, 0);
            }
        }
        /// <summary>
        /// Plays a sound file relative to the Rescue folder. Any exception, such as a missing file,
        /// is ignored, so the call never interrupts the caller.
        /// </summary>
        private void PlaySound(string sound)
        {
            try
            {
                new System.Media.SoundPlayer(CSF.Get(CSFolder.Rescue) + sound).Play();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates one agent per moving object in World2 and inserts each into the engine. When the
        /// count is zero or negative it returns early and leaves allEntities.IAgents as it was.
        /// </summary>
        private void Add_IAgent()
        {
            if (RscSYS.curPltfm.MovingObjInWorld2 <= 0) return;
            // The list starts with both virtual robots and gains each agent after that agent is
            // built. Each constructor therefore receives the list as it stands at that point.
            List<VisualEntity> ddEns = new List<VisualEntity>();
            ddEns.Add(allEntities.Virtual_Blue);
            ddEns.Add(allEntities.Virtual_Red);

            allEntities.IAgents = new List<IAgent>();
            for (int i = 0; i < RscSYS.curPltfm.MovingObjInWorld2; i++)
            {
                IAgent _A = new IAgent(CSF.Get(CSFolder.RSC_Binary) + @"CS.C\RSC\Map\robot\Agent.obj", allEntities.Field2, ddEns);
                _A.State.Name = "IAgent-" + i;
                SimulationEngine.GlobalInstancePort.Insert(_A);
                allEntities.IAgents.Add(_A);
                ddEns.Add(_A);

            }

            // After all agents exist, each one gets the full list. Example: with 3 agents that
            // list has 5 entries, the two robots and all three agents, including the agent itself.
            foreach (IAgent _AAitem in allEntities.IAgents)
            {
                _AAitem.SetMovingObjs(ddEns);
            }

        }


        #endregion

    }
}

/*
 * Runs the competition side of the control form. It seeds each field's gems into the simulation,
 * respawns and resets them during play, places super gems for the virtual field, creates the two
 * virtual robots, and packages the blue team's AI into an ICOOL submission archive. LoadGems fills
 * the shared lists All_AIGems (gems living in the simulation) and the per-field backup pools;
 * ResetGems, GenerateGems and the super-gem methods then work only through those lists, so
 * LoadGems must run first for a field. Super gems wait parked at (1000, 1, 1000), and thresholds
 * on a gem's X coordinate decide whether it counts as free. Many methods read allEntities for the
 * current field and robots, and RscSYS.curPltfm for platform-specific behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALVETIA.Rescue.Lib;
using ZALVETIA.Rescue.Map;
using CS.Base.Doc;
using Microsoft.Robotics.PhysicalModel;
using Microsoft.Robotics.Simulation.Engine;
using xw = Microsoft.Xna.Framework;

using CS.Base.RobotDesign;

namespace ZALVETIA.Rescue
{
    public partial class ControlForm : Form
    {
        /// <summary>
        /// Field image size in pixels; ConvertImgPosToLocalPos centres on 300 and 225, half of
        /// FieldLength and FieldWidth.
        /// </summary>
        const int FieldWidth = 450, FieldLength = 600;

        #region Const Variables
        private const string MyKey = "MY_KEY_PLACEHOLDER";
        private string YourKey = null;
        public DriveControlEvents eventsPort;

        AllEntities allEntities;

        private CompetitionLog myLog = new CompetitionLog();

        int iCoolSumbitStatus = 0;
        /// <summary>
        /// Every gem inserted into the simulation: the normal gems LoadGems chose to place plus,
        /// for the virtual field, all super gems. Backup gems never enter this list.
        /// </summary>
        private System.Collections.Generic.List<AIGemInfo> All_AIGems = new System.Collections.Generic.List<AIGemInfo>();
        /// <summary>
        /// Normal gems of the Real field that LoadGems held back; their FID stays Backup until
        /// GenerateGems brings one into play.
        /// </summary>
        private System.Collections.Generic.List<AIGemInfo> BkGemPoses_FieldA = new System.Collections.Generic.List<AIGemInfo>();
        /// <summary>
        /// Held-back normal gems from any field other than Real; GenerateGems draws on this pool
        /// only when the current field is Virtual.
        /// </summary>
        private System.Collections.Generic.List<AIGemInfo> BkGemPoses_FieldB = new System.Collections.Generic.List<AIGemInfo>();
        /// <summary>
        /// PlaceSuperGem sets index 0 to 2 after placing a blue super gem and index 1 to 2 after a
        /// red one.
        /// </summary>
        private int[] iPlaceSuperGem = new int[3];
        #endregion

        #region Map Information
        // Sensor drawing setting
        private System.Collections.Generic.List<SensorDrawingInfo> sensorCC = new List<SensorDrawingInfo>();

        private string Map_ArchiveFile;
        private string Map_RootDir;
        private string Map_DesignDir;
        private string Map_MapFile = "";
        private string Map_ObstacleBMP_A = "";
        private string Map_ObstacleBMP_B = "";
        #endregion

        #region Remote Control
        private const int MaxP = 5;
        #endregion

        private bool bLoaded = false;

        private VirtualEnv _VE = null;

        private ScoreBoardForm scoreForm = null;
        private bool[] bUnloadObjectStart = new bool[3];

        private int TeleportPosBlue = 0;
        private int TeleportPosRed = 0;

        private int PlaceCount_Blue = 0;
        private int PlaceCount_Red = 0;

        private RobotDebugInfo RobotDebugForm = new RobotDebugInfo();

        private GameState cur_game_state;

        private int tick_count = 0;
        private List<int> Dues = new List<int>();

        private System.DateTime curTime = DateTime.Now;
        private bool bCountDown = true;
        private int ReSendCount = 0;
        /// <summary>
        /// Pose history stored as 4 rows by MaxP (5) samples.
        /// </summary>
        private xw.Vector3[,] HisPos = new xw.Vector3[4, MaxP];
        private xw.Vector3[,] HisRot = new xw.Vector3[4, MaxP];
        private int TimeIndexCM = 0;
        private bool[] bReseted = new bool[] { true, true, true, true };
        private List<SBInfoItem> SBInfoRec = new List<SBInfoItem>();
        private int iGameEndCount = 0;
        private RED_StateMachine.RED_StateMachineForm SMAI_Form = null;
        int ICOOL_Relocate_Count = 0;
        const string AIFormString = "AI_FORM_KEY_PLACEHOLDER";


        // state elements
        //
        private Bitmap _cameraImage;
        private System.Windows.Forms.Timer MyUpdate;
        private System.Windows.Forms.Timer PosHis;
        private PictureBox PB_FieldMap;
        private PictureBox PB_RealRed;
        private PictureBox PB_VirtualBlue;
        private PictureBox PB_VirtualRed;
        private PictureBox PB_RealBlue;
        private PictureBox picJoystickA;
        private PictureBox pB_MapCtl;
        private PictureBox pictureBox2;
        private Panel panel_Game;
        private PictureBox pB_SensorsCtl;
        private PictureBox pB_Sensors;
        private PictureBox pictureBox6;
        private Label label10;

        private IContainer components = null;

        bool bInPracricePanel = false;

        private Panel panel_Sensors;
        private Panel panel_Map;
        private PictureBox pictureBox7;
        private Label lb_Blue_Load;
        private Label lb_Red_Relocate;
        private Label lb_Blue_Relocate;
        private Label lb_Red_Quit;
        private Label lb_Blue_Quit;
        private Label lb_Red_Load;
        private Label lb_WorldA;
        private Label lb_WorldB;
        private Panel panel_RobotWorld;
        private PictureBox pB_GameStop;
        private PictureBox pB_GamePause;
        private PictureBox pB_GamePlay;
        private Label lb_GamePenalty;
        private Label lb_GameCoSpace;
        private Label lb_GameVirtual;
        private PictureBox pB_AIDebug;
        private PictureBox pB_AI;
        private PictureBox pB_GameReset;
        private Label lb_PracricePanel;
        private Label lb_CompetitionPanel;
        private Label label_MapPanel;
        private Label lable_Map_Camera;
        private Label lable_Map_Map;
        private Label lable_Map_Edit;
        private Label lable_CaptureBMP;
        bool bMapPanelExpanded = true;
        bool bSensorPanelExpanded = true;
        bool bFirstUpdateMapSensorPanel = true;
        private Point MapPanel_Location = new Point(0, 0);
        private Size MapPanel_Size = new Size(0, 0);
        private Point SensorPanel_Location = new Point(0, 0);
        private Size SensorPanel_Size = new Size(0, 0);
        private Size ControlFormSize = new Size(0, 0);
        bool bShowCSRCamera = false;
        private ColorDefinationForm ColorDef_Form = null;

        /// <summary>
        /// Keeps the passed key, builds the designer controls, turns on double buffering to reduce
        /// flicker and initialises RscSYS. It then shows the platform selection dialog modally, so
        /// the constructor does not return until that dialog is closed.
        /// </summary>
        public ControlForm(string CF)
        {
            YourKey = CF;
            InitializeComponent();
            this.DoubleBuffered = true;
            RscSYS.Init("RSC", 1);

            PlatformSlectionForm platformForm = new PlatformSlectionForm();
            platformForm.ShowDialog();
        }

        public bool HasShadow()
        {
            return RscSYS.curPltfm.bHasShadow;
        }

        /// <summary>
        /// Builds the blue team's ICOOL submission archive (.ics) and returns true only when the
        /// zip was written. It stages the AI DLL, its .smp and/or .c source, the field B background
        /// and a CoSpaceGP.txt summary in a folder beside the DLL. It then zips that folder to the
        /// file the user picks and deletes the folder. Any exception is shown in a message box and
        /// yields false.
        /// </summary>
        private bool ICool_GenerateSumbitRusult()
        {
            SaveFileDialog SF = null;
            try
            {
                // iCoolSumbitStatus is a busy flag: 1 while a submission is being built, 0
                // otherwise, so a second call during the save dialog returns false at once. Every
                // later exit, including the catch, sets it back to 0.
                if (iCoolSumbitStatus != 0) return false;
                iCoolSumbitStatus = 1;

                // Submissions are only built when the ICOOL platform was chosen in
                // PlatformSlectionForm.
                if (!PlatformSlectionForm.bICOOL)
                {
                    iCoolSumbitStatus = 0;
                    return false;
                }

                /* Blue team*/
                string AIFile = allEntities.Virtual_Blue.Get_AI_FileName();
                if (!System.IO.File.Exists(AIFile))
                {
                    RscSYS.Show(AIFile + "AI File is not existing.", AIFile + "AI文件不存在！");
                    iCoolSumbitStatus = 0;
                    return false;
                }

                System.IO.FileInfo fi = new System.IO.FileInfo(AIFile);
                // Strips the last four characters, i.e. a three-letter extension and its dot. For
                // C:\AI\Team1.dll, ori_name is Team1, des_dir is C:\AI\Team1 and fullname is
                // C:\AI\Team1\Team1, the prefix for every staged file.
                string ori_name = fi.Name.Substring(0, fi.Name.Length - 4);
                string ori_dir = fi.DirectoryName;
                string des_dir = ori_dir + "\\" + ori_name;
                string fullname = ori_dir + "\\" + ori_name + "\\" + ori_name;

                /*Save As.........*/
                SF = new SaveFileDialog();
                SF.AddExtension = true;
                SF.Filter = RscSYS.Get("ICOOL Submission File", "ICOOl提交文件") + "(*.ics)|*.ics";
                SF.Title = RscSYS.Get("Save ICOOL Submission File", "保存ICOOL提交文件");
                SF.RestoreDirectory = true;
                SF.FileName = ori_name + ".ics";
                SF.AddExtension = true;
                SF.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Cancelling the dialog abandons the submission before any folder is touched.
                if (SF.ShowDialog() != DialogResult.OK)
                {
                    iCoolSumbitStatus = 0;
                    return false;
                }

                //delete the folder if existing
                if (Directory.Exists(des_dir)) DeleteDirectory(des_dir);
                // A staging folder left from a previous call is removed first, so its old files do
                // not end up in the archive.
                if (!Directory.Exists(des_dir)) Directory.CreateDirectory(des_dir);

                //Prepare files
                File.Copy(AIFile, fullname + ".DLL", true);
                // des_dir plus an extension names a file beside the DLL, e.g. C:\AI\Team1.smp. At
                // least one of the .smp or .c must exist, and both are copied when present.
                if (!File.Exists(des_dir + ".smp") && !File.Exists(des_dir + ".c"))
                {
                    RscSYS.Show(des_dir + ".smp File and .c is not existing. Failed to Generate File.",
                        des_dir + ".smp文件和c不存在！无法生成ICOOL提交文件！");
                    iCoolSumbitStatus = 0;
                    return false;
                }
                if (File.Exists(des_dir + ".smp")) File.Copy(des_dir + ".smp", fullname + ".smp", true);
                if (File.Exists(des_dir + ".c")) File.Copy(des_dir + ".c", fullname + ".c", true);

                // The field B background is optional and is copied as fullname_W2_BK.bmp only if
                // it exists.
                string strWorld2_BK = CSF.Get(CSFolder.S3D) + @"ZALVETIA.C\RSC\Map\Design\FieldB\Background.bmp";
                if (File.Exists(strWorld2_BK)) File.Copy(strWorld2_BK, fullname + "_W2_BK.bmp", true);


                // Remaining time is the sum of both competition durations, taken as minutes, minus
                // the elapsed time. With 10 minutes total and 7:05 elapsed this gives 2:55,
                // formatted as 02:55 followed by a newline, while zero or negative time gives
                // 00:00 without one.
                System.TimeSpan ti = new TimeSpan(0, GameInfo.CompetitionDuration_CS + GameInfo.CompetitionDuration_VR, 0);
                ti -= GameInfo.elapse_time;
                string Inf = "";
                if (ti.TotalSeconds > 0)
                {
                    Inf = ((int)ti.TotalMinutes).ToString("00") + ":";
                    // Seconds are padded by hand, so 3 minutes 7 seconds becomes 03:07.
                    if (ti.Seconds < 10)
                    {
                        Inf = Inf + "0";
                    }
                    Inf = Inf + ti.Seconds.ToString() + "\n";
                }
                else
                {
                    Inf = "00:00";
                }
                // Hands the score form the time text, the records in SBInfoRec and fullname.bmp as
                // its target path.
                this.scoreForm.UpdateInfo(Inf, SBInfoRec, fullname + ".bmp");
                string AIString = "VirtualBlue_AIStart\r\n" + allEntities.Virtual_Blue.Get_AI_ArchiveString();

                // CoSpaceGP.txt starts with the team name, score, app id, local and UTC time,
                // followed by the map file and the blue AI's archive string.
                string AIString2 = GameInfo.BlueTeam.Name + ": " + GameInfo.BlueTeam.Score + "   AppID: " + RscSYS.curPltfm.AppID + "   Time: " + DateTime.Now + "  UTC Time:" + DateTime.UtcNow;
                AIString2 = AIString2 + "\r\nMap File:" + RscSYS.curMap.MapFile + "\r\n" + AIString;
                System.IO.File.WriteAllText(des_dir + "\\CoSpaceGP.txt", AIString2);

                // The archive is written to the path chosen in the dialog, and the staging folder
                // is deleted afterwards.
                CLR.Archive.ZipFolder(SF.FileName, des_dir + "\\", CLR.Archive.GetMap());
                DeleteDirectory(des_dir);
                iCoolSumbitStatus = 0;
            }
            catch (Exception e)
            {
                iCoolSumbitStatus = 0;
                MessageBox.Show(e.ToString());
                return false;
            }
            finally
            {
                // The dialog is disposed on every path, success or failure.
                if (SF != null) SF.Dispose();
            }
            return true;
        }

        #region Load & Reset

        /// <summary>
        /// Maps an image pixel to field-local simulation coordinates at 0.004 per pixel, with the
        /// image centre (300, 225) as origin and both axes flipped. Pixel (400, 125) gives X = -0.4
        /// and Z = 0.4, and Y is fixed at 0.06.
        /// </summary>
        private Vector3 ConvertImgPosToLocalPos(int imx, int imy)
        {
            Vector3 p = new Vector3();
            p.X = (300 - imx) * (0.004f);
            p.Z = (225 - imy) * (0.004f);
            p.Y = 0.06f;
            return p;
        }

        /// <summary>
        /// Same mapping for a vector whose X and Y hold the pixel column and row; its Z is ignored.
        /// </summary>
        private Vector3 ConvertImgPosToLocalPos(Vector3 imgpos)
        {
            Vector3 p = new Vector3();
            p.X = (300 - imgpos.X) * (0.004f);
            p.Z = (225 - imgpos.Y) * (0.004f);
            p.Y = 0.06f;
            return p;
        }

        /// <summary>
        /// Creates one super gem parked at X = 1000, where FindAvailableSuperGem later recognises
        /// it as free by its X above 999. Score and OriginScore start equal, and FID is Virtual.
        /// </summary>
        private void AddOneSuperGem(string Name, GemType type, int score, string objFile)
        {
            AIGemInfo info = new AIGemInfo();
            info.type = type;
            info.FID = ZALVETIA.Rescue.ControlForm.FieldID.Virtual;
            info.score = score;
            info.OriginScore = info.score;
            RE_GEM gem = new RE_GEM(new Vector3(1000, 1, 1000), type, objFile);
            gem.State.Name = Name;
            info.gem = gem;
            SimulationEngine.GlobalInstancePort.Insert(gem);
            All_AIGems.Add(info);
        }

        /// <summary>
        /// Inserts a random subset of the field's designed normal gems into the simulation and
        /// keeps the rest as backups. Each gem is kept with probability total_num divided by the
        /// designed count, so the number placed only averages the field's MaxGemNum. When that
        /// maximum is at least the designed count, every gem is placed because NextDouble stays
        /// below 1. The virtual field also gets its super gems.
        /// </summary>
        private void LoadGems(FieldDesigner field)
        {
            Vector3 original = field.Position;
            float height = 0.022f;
            int total_num = 20;
            FieldID fieldID = (FieldID)field.ID;
            if (fieldID == ZALVETIA.Rescue.ControlForm.FieldID.Real)
                total_num = GameInfo.MaxGemNum_FieldA;
            else
                total_num = GameInfo.MaxGemNum_FieldB;

            // A maximum of 20 gems over 40 designed positions gives 0.5, so each gem has an even
            // chance of being placed.
            double percent = total_num / (float)field.field_info.all_gem.Count;

            // Seeded from the millisecond part of the clock, so the seed lies between 0 and 999.
            System.Random rnd = new Random(DateTime.Now.Millisecond);
            string[] GemMeshs = new string[3];
            GemMeshs[0] = @"ZALVETIA.C\RSC\Map\GEM\Black";
            GemMeshs[1] = @"ZALVETIA.C\RSC\Map\GEM\Green";
            GemMeshs[2] = @"ZALVETIA.C\RSC\Map\GEM\Red";
            int flush_num = 0;
            foreach (GemInfo gemInfo in field.field_info.all_gem)
            {
                flush_num++;
                flush_num %= 10;

                AIGemInfo Ginfo = new AIGemInfo();
                Ginfo.type = gemInfo.type;
                xw.Vector3 pos = new xw.Vector3(gemInfo.x + original.X, height, gemInfo.z + original.Z);
                Ginfo.OriginPos = pos;
                Ginfo.FID = (FieldID)field.ID;
                // Base scores are 20 indoor, 15 grass and 10 bridge.
                if (gemInfo.type == GemType.NormalIndoor)
                {
                    Ginfo.score = 20;
                }
                else if (gemInfo.type == GemType.NormalGrass)
                {
                    Ginfo.score = 15;
                }
                else if (gemInfo.type == GemType.NormalBridge)
                {
                    Ginfo.score = 10;
                }

                // The position is turned back into field-relative coordinates for the zone test;
                // an indoor gem inside a special zone is worth 40.
                if (field.IsInSpecialZone(pos.X - field.Position.X, pos.Z - field.Position.Z))
                {
                    Ginfo.score = Ginfo.score * 2;
                }
                Ginfo.OriginScore = Ginfo.score;
                double p_value = rnd.NextDouble();
                // Backup gems are never inserted and get no RE_GEM. GenerateGems later uses only
                // their position, type and score.
                if (p_value > percent)
                {
                    if (fieldID == ZALVETIA.Rescue.ControlForm.FieldID.Real)
                        BkGemPoses_FieldA.Add(Ginfo);
                    else
                        BkGemPoses_FieldB.Add(Ginfo);
                    // The same instance sits in the backup list, so marking it Backup here is seen
                    // there too.
                    Ginfo.FID = FieldID.Backup;
                    continue;
                }

                RE_GEM gem = null;
                string strEnding = "";
                if (gemInfo.type == GemType.NormalIndoor)
                {
                    gem = new RE_GEM(new Vector3(gemInfo.x + original.X, height, gemInfo.z + original.Z), gemInfo.type, GemMeshs[0] + strEnding + ".obj");
                    gem.State.Name = "Black Gem--" + (gemIdxBlack++).ToString();
                    if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.VSS2009)
                        gem.MeshScale = new Vector3(1.3f, 1.0f, 1.3f);
                }
                else if (gemInfo.type == GemType.NormalGrass)
                {
                    gem = new RE_GEM(new Vector3(gemInfo.x + original.X, height, gemInfo.z + original.Z), gemInfo.type, GemMeshs[1] + strEnding + ".obj");
                    gem.State.Name = "Cyan Gem--" + (gemIdxGreen++).ToString();
                }
                else if (gemInfo.type == GemType.NormalBridge)
                {
                    gem = new RE_GEM(new Vector3(gemInfo.x + original.X, height, gemInfo.z + original.Z), gemInfo.type, GemMeshs[2] + strEnding + ".obj");
                    gem.State.Name = "Red Gem--" + (gemIdxRed++).ToString();
                }
                Ginfo.gem = gem;
                // Each placed gem gets a random yaw between 0 and 360, so identical meshes do not
                // all face the same way.
                gem.MeshRotation = new Vector3(0, (float)rnd.NextDouble() * 360, 0);
                SimulationEngine.GlobalInstancePort.Insert(gem);
                All_AIGems.Add(Ginfo);
            }

            if (fieldID == ZALVETIA.Rescue.ControlForm.FieldID.Virtual)
            {
                // Eight rounds create 8 SuperBlue and 8 SuperRed gems worth 90. The first four
                // rounds also create 4 of each score-double kind worth 180, for 24 super gems in
                // all, each parked until PlaceSuperGem uses it.
                for (int i = 0; i < 8; i++)
                {
                    AddOneSuperGem("SuperBlue_" + i, GemType.SuperBlue, 90, @"ZALVETIA.C\RSC\Map\GEM\SuperBlue.obj");
                    AddOneSuperGem("SuperRed_" + i, GemType.SuperRed, 90, @"ZALVETIA.C\RSC\Map\GEM\SuperRed.obj");
                    if (i >= 4) continue;
                    AddOneSuperGem("SuperPlusBlue_" + i, GemType.SuperBlueScoreDouble, 180, @"ZALVETIA.C\RSC\Map\GEM\SuperPlusBlue.obj");
                    AddOneSuperGem("SuperPlusRed_" + i, GemType.SuperRedScoreDouble, 180, @"ZALVETIA.C\RSC\Map\GEM\SuperPlusRed.obj");
                }
            }
        }

        /// <summary>
        /// Restores the starting gem layout. Normal gems go back to their original position and
        /// score, every other gem in All_AIGems is parked again at X = 1000, and all backups in
        /// both pools regain their original score and Backup status, so GenerateGems can draw them
        /// again.
        /// </summary>
        private void ResetGems(FieldDesigner field)
        {
            for (int i = 0; i < All_AIGems.Count; i++)
            {
                if (All_AIGems[i].type == GemType.NormalBridge || All_AIGems[i].type == GemType.NormalGrass
                    || All_AIGems[i].type == GemType.NormalIndoor)
                {
                    All_AIGems[i].score = All_AIGems[i].OriginScore;
                    All_AIGems[i].gem.SetPose(All_AIGems[i].OriginPos);
                }
                else
                {
                    All_AIGems[i].gem.SetPose(new xw.Vector3(1000, 1, 1000));
                }
            }
            foreach (AIGemInfo info in BkGemPoses_FieldA)
            {
                info.score = info.OriginScore;
                info.FID = ControlForm.FieldID.Backup;
            }
            foreach (AIGemInfo info in BkGemPoses_FieldB)
            {
                info.score = info.OriginScore;
                info.FID = ControlForm.FieldID.Backup;
            }
        }

        /// <summary>
        /// Decides whether a backup gem should appear and, if so, returns one from backupGems;
        /// otherwise it returns null. The chance grows by 0.08 for each normal gem of the current
        /// field whose X is at least 100: 5 such gems give 0.4, and 13 or more make it certain.
        /// </summary>
        private AIGemInfo FindBkGemPos(List<AIGemInfo> backupGems)
        {
            int Hitting_gem_count = 0;
            FieldID curField = (FieldID)allEntities.CurField.ID;
            foreach (AIGemInfo gem in All_AIGems)
            {
                if (gem.type != GemType.NormalBridge && gem.type != GemType.NormalGrass && gem.type != GemType.NormalIndoor)
                    continue;
                if (gem.gem.Position.X < 100)
                {
                    continue; //engaged or no longer exists
                }
                if (gem.FID != curField) continue;
                Hitting_gem_count++;
            }
            if (Hitting_gem_count == 0) return null;
            float chance = 0.08f * Hitting_gem_count;
            System.Random rnd = new Random(DateTime.Now.Millisecond);
            double hit = rnd.NextDouble();
            if (hit > chance) return null;
            // The start index is a random draw minus one, floored at 0. With 10 backups and a draw
            // of 0.55, scanning starts at index 4 and returns the first gem still marked Backup.
            // The scan does not wrap, so a free gem before the start index is not found.
            int skipNum = (int)(backupGems.Count * rnd.NextDouble()) - 1;
            if (skipNum < 0) skipNum = 0;
            for (int i = skipNum; i < backupGems.Count; i++)
            {
                if (backupGems[i].FID != ControlForm.FieldID.Backup) continue;
                return backupGems[i];
            }
            return null;
        }

        /// <summary>
        /// May bring a backup gem into play on the current field by moving an idle simulation gem
        /// of the same type to the backup's position. Only the Real field (pool A) and the Virtual
        /// field (pool B) are served; any other field, or no field, does nothing.
        /// </summary>
        private void GenerateGems()
        {
            if (allEntities.CurField == null)
                return;
            FieldID FID = (FieldID)allEntities.CurField.ID;
            System.Collections.Generic.List<AIGemInfo> bkList = null;
            if (FID == ControlForm.FieldID.Real)
                bkList = BkGemPoses_FieldA;
            else if (FID == ControlForm.FieldID.Virtual)
                bkList = BkGemPoses_FieldB;
            if (bkList == null) return;
            AIGemInfo info = FindBkGemPos(bkList);
            if (info != null)
            {
                foreach (var gemInfo in All_AIGems)
                {
                    if (gemInfo.FID != FID) continue;
                    // A gem with X of 900 or more counts as idle and can be reused. The first idle
                    // gem matching both field and type is moved.
                    if (gemInfo.gem.Position.X < 900)
                    {
                        continue; //engaged  or no longer exists
                    }
                    if (info.type != gemInfo.type)
                    {
                        continue;
                    }
                    gemInfo.gem.SetPose(info.OriginPos);
                    gemInfo.score = info.score;
                    // Marking the backup with the field ID stops FindBkGemPos from returning it
                    // again until ResetGems sets it back to Backup. If no idle gem matches, the
                    // backup stays available.
                    info.FID = FID;
                    break;
                }
            }
        }

        #endregion

        #region SuperGem

        /// <summary>
        /// Passes zeros to SetSuperObj, the counterpart of the (x, z, 1) call PlaceSuperGem makes
        /// when a super gem appears.
        /// </summary>
        private void ClearSuperGemInfo(ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity robot)
        {
            robot.SetSuperObj(0, 0, 0);
        }

        /// <summary>
        /// Returns a parked super gem of the requested type (X above 999). It scans from the end,
        /// so the last one added of that type, such as SuperBlue_7, is used first; it returns null
        /// once all are placed.
        /// </summary>
        private AIGemInfo FindAvailableSuperGem(ZALVETIA.Rescue.Lib.GemType type)
        {
            for (int i = All_AIGems.Count - 1; i >= 0; i--)
            {
                if (All_AIGems[i].type == type && All_AIGems[i].gem.Position.X > 999) return All_AIGems[i];
            }
            return null;
        }

        /// <summary>
        /// Moves one free super gem of the given type onto the current field and tells the matching
        /// robot its coordinates. allEntities.CurField must be set, as it is read without a null
        /// check. The VSS2009 platform never places super gems, and nothing happens when no free
        /// gem of the type remains.
        /// </summary>
        private void PlaceSuperGem(GemType type)
        {
            if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.VSS2009) return;

            FieldID fieldID = (FieldID)allEntities.CurField.ID;
            AIGemInfo info = FindAvailableSuperGem(type);
            if (info == null) return;
            xw.Vector3 localpos;
            int PX = 0;
            int PZ = 0;
            int px = 0;
            // Only the two RSCVSS platforms get coordinates back from the primary position method;
            // the others keep zeros for PX, PZ and px.
            if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.RSCVSS2009 || RscSYS.curPltfm.AppID == RscSYS.RSCAppID.RSCVSS2010)
                localpos = allEntities.CurField.GetSuperGemPos_Primary(out PX, out PZ, out px);
            else
                localpos = allEntities.CurField.GetSuperGemPos_Secondary();
            // The chosen position is field-local, so the field's X and Z offsets are added before
            // posing the gem.
            localpos += new xw.Vector3(allEntities.CurField.Position.X, 0, allEntities.CurField.Position.Z);
            info.gem.SetPose(localpos);
            info.FID = fieldID;

            // The values sent to the robot depend on the platform. RSCVSS2009 sends PX as its
            // first value, Comp_Eveyone and RescueA convert the world position through the blue
            // robot's field conversion, RescueB sends zeros, and RSCVSS2010 keeps the primary
            // method's PZ and px.
            if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.RSCVSS2009)
            {
                PZ = PX;
            }
            else if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.Comp_Eveyone
                || RscSYS.curPltfm.AppID == RscSYS.RSCAppID.RescueA)
            {
                xw.Vector3 pos = allEntities.Virtual_Blue.GonvertTo_PositionOnField(localpos);
                PZ = (int)pos.X;
                px = (int)pos.Z;
            }
            else if (RscSYS.curPltfm.AppID == RscSYS.RSCAppID.RescueB)
            {
                PZ = 0;
                px = 0;
            }

            // Blue kinds notify Virtual_Blue and red kinds notify Virtual_Red, with 1 as the third
            // argument.
            if (type == GemType.SuperBlueScoreDouble || type == GemType.SuperBlue)
            {
                allEntities.Virtual_Blue.SetSuperObj(PZ, px, 1);
                iPlaceSuperGem[0] = 2;
            }
            if (type == GemType.SuperRedScoreDouble || type == GemType.SuperRed)
            {
                allEntities.Virtual_Red.SetSuperObj(PZ, px, 1);
                iPlaceSuperGem[1] = 2;
            }
        }
        #endregion

        #region BottonNRoll

        /// <summary>
        /// Creates the blue virtual robot from the robot design interface XML named by the
        /// platform. On a missing file or any exception it shows a message and leaves
        /// allEntities.Virtual_Blue unchanged.
        /// </summary>
        private void AddCsBot_VirtualBlue(xw.Vector3 pos, xw.Vector3 rot)
        {
            try
            {
                CS.Base.RobotDesign.RE_Interface rdi = null;
                string RDIFile = RscSYS.curPltfm.RDIFile;
                if (File.Exists(RDIFile))
                    rdi = (CS.Base.RobotDesign.RE_Interface)CLR.Archive.Load_XMLObj(RDIFile, typeof(CS.Base.RobotDesign.RE_Interface));
                if (rdi != null)
                {
                    // Team 0 marks blue; the entity is added to the simulation before being stored
                    // in allEntities.
                    ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity aent = new ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity(
                        0,
                        new Microsoft.Robotics.PhysicalModel.Vector3(pos.X, pos.Y, pos.Z), rdi, RscSYS.curPltfm.bHasVision);
                    aent.State.Name = "Virtual Blue";
                    aent.Team = 0;
                    aent.Rotation = rot;
                    aent.State.Assets.Mesh = @"ZALVETIA.C\RSC\Map\robot\CsBot_Blue.bos";
                    SimulationEngine.GlobalInstancePort.Insert(aent);
                    allEntities.Virtual_Blue = aent;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Can not find robot design inferface file : " + RDIFile);
                    return;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Failed to load the blue robot.");
            }
        }

        /// <summary>
        /// Red counterpart of AddCsBot_VirtualBlue: team 1, red mesh, stored in
        /// allEntities.Virtual_Red. Failures likewise only show a message.
        /// </summary>
        private void AddCsBot_VirtualRed(xw.Vector3 pos, xw.Vector3 rot)
        {
            try
            {
                CS.Base.RobotDesign.RE_Interface rdi = null;
                string RDIFile = RscSYS.curPltfm.RDIFile;
                if (File.Exists(RDIFile))
                    rdi = (CS.Base.RobotDesign.RE_Interface)CLR.Archive.Load_XMLObj(RDIFile, typeof(CS.Base.RobotDesign.RE_Interface));
                if (rdi != null)
                {
                    ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity aent = new ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity(0,
                        new Microsoft.Robotics.PhysicalModel.Vector3(pos.X, pos.Y, pos.Z), rdi, RscSYS.curPltfm.bHasVision);
                    aent.State.Name = "Virtual Red";
                    aent.Rotation = rot;
                    aent.Team = 1;
                    aent.State.Assets.Mesh = @"ZALVETIA.C\RSC\Map\robot\CsBot_Red.bos";
                    SimulationEngine.GlobalInstancePort.Insert(aent);
                    allEntities.Virtual_Red = aent;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Can not find robot design inferface file : " + RDIFile);
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Failed to load the red robot.");
            }
        }

        /// <summary>
        /// BNR variant of the blue robot. It uses the four-argument entity constructor with fixed
        /// true and false flags instead of the platform's vision flag, plus the BNR blue mesh.
        /// </summary>
        private void AddCsBot_BNR_VirtualBlue(xw.Vector3 pos, xw.Vector3 rot)
        {
            try
            {
                RE_Interface rdi = null;
                string RDIFile = RscSYS.curPltfm.RDIFile;
                if (File.Exists(RDIFile))
                    rdi = (RE_Interface)CLR.Archive.Load_XMLObj(RDIFile, typeof(RE_Interface));
                if (rdi != null)
                {
                    ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity aent = new ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity(new Microsoft.Robotics.PhysicalModel.Vector3(pos.X, pos.Y, pos.Z), rdi, true, false);
                    aent.State.Name = "Virtual Blue";
                    aent.Team = 0;
                    aent.Rotation = rot;
                    aent.State.Assets.Mesh = @"ZALVETIA.C\RSC\robot\Blue_Bnr_Car.bos";
                    SimulationEngine.GlobalInstancePort.Insert(aent);
                    allEntities.Virtual_Blue = aent;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Can not find robot design inferface file : " + RDIFile);
                    return;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Failed to load the robot of blue team");
            }
        }

        /// <summary>
        /// BNR variant of the red robot, built like AddCsBot_BNR_VirtualBlue but with team 1, the
        /// red mesh and bBotNRoll set.
        /// </summary>
        private void AddCsBot_BNR_VirtualRed(xw.Vector3 pos, xw.Vector3 rot)
        {
            try
            {
                RE_Interface rdi = null;
                string RDIFile = RscSYS.curPltfm.RDIFile;
                if (File.Exists(RDIFile))
                    rdi = (RE_Interface)CLR.Archive.Load_XMLObj(RDIFile, typeof(RE_Interface));
                if (rdi != null)
                {
                    ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity aent = new ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity(new Microsoft.Robotics.PhysicalModel.Vector3(pos.X, pos.Y, pos.Z), rdi, true, false);
                    aent.State.Name = "Virtual Red";
                    aent.Rotation = rot;
                    aent.Team = 1;
                    aent.State.Assets.Mesh = @"ZALVETIA.C\RSC\robot\Red_Bnr_Car.bos";
                    aent.bBotNRoll = true;
                    SimulationEngine.GlobalInstancePort.Insert(aent);

                    allEntities.Virtual_Red = aent;

                }
                else
                {
                    MessageBox.Show("Can not find robot design inferface file : " + RDIFile);
                }
            }
            catch
            {
                MessageBox.Show("Failed to load the robot of red team");
            }
        }
        #endregion


    }
}
